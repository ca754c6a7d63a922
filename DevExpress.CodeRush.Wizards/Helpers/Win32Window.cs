/*
 * Wraps a raw window handle as an IWin32Window so it can be passed as a dialog owner.
 */
using System;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Helpers
{
	[ ComVisible( false ) ]
	public class Win32Window : System.Windows.Forms.IWin32Window
	{
		private IntPtr _Handle;
		public Win32Window( IntPtr aHandle )
		{
			_Handle = aHandle;
		}

		public IntPtr Handle
		{
			get { return _Handle; }
		}
	}
}
