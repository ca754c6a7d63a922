/*
 * Turns a GDI+ Bitmap into an OLE picture object by filling a PICTDESC and passing it to
 * OleCreatePictureIndirect in oleaut32; the private constructor leaves only the static method to
 * call.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Win32
{
	public sealed class NativeMethods
	{
		[StructLayout(LayoutKind.Sequential)]
		private struct PICTDESC
		{
			public int cbSizeOfStruct;
			public int picType;
			public IntPtr hbitmap;
			public IntPtr hpal;
			public int unused;
		}

		[DllImport("oleaut32.dll", EntryPoint = "OleCreatePictureIndirect", PreserveSig = false)]
		private static extern void OleCreatePictureIndirect(ref PICTDESC pictdesc, ref Guid iid, bool fOwn, [MarshalAs(UnmanagedType.IUnknown)] out object picture);

		private NativeMethods()
		{
		}

		// An OLE picture (IPictureDisp) of the bitmap.
		public static object OleCreatePictureIndirect(Bitmap bmp)
		{
			PICTDESC desc = new PICTDESC();
			desc.cbSizeOfStruct = Marshal.SizeOf(typeof(PICTDESC));
			desc.picType = 1;
			desc.hbitmap = bmp.GetHbitmap();
			Guid iid = new Guid("7BF80981-BF32-101A-8BBB-00AA00300CAB");
			object picture;
			// Passing true for fOwn hands the HBITMAP made by GetHbitmap to the picture, which
			// destroys it with itself; because PreserveSig is false, a failing HRESULT arrives as
			// an exception.
			OleCreatePictureIndirect(ref desc, ref iid, true, out picture);
			return picture;
		}
	}
}
