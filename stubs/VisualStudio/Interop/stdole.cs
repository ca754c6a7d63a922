// Stand-in: the OLE picture types of stdole that the stdole package does not hold.
namespace stdole
{
	public enum PICTYPE
	{
		PICTYPE_UNINITIALIZED = -1,
		PICTYPE_NONE = 0,
		PICTYPE_BITMAP = 1,
		PICTYPE_METAFILE = 2,
		PICTYPE_ICON = 3,
		PICTYPE_ENHMETAFILE = 4
	}
}
