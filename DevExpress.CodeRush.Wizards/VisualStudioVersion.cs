namespace DevExpress.CodeRush.Wizards
{
	/// <summary>
	/// Has the same members and values as the enum in the Base namespace; keep the two matching.
	/// </summary>
	public enum VisualStudioVersion
	{
		Unknown = 0,
		VS2002 = 1,
		VS2003 = 2,
		VS2005 = 3
	}
}
