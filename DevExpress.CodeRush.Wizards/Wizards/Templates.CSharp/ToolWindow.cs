/*
 * Tool window plug-in template that puts %TITLE% and %GUID% into its attributes; the %BEGINEVENTS%
 * and %ENDEVENTS% markers bracket the text from the WindowShow and WindowHide hookups through the
 * empty handlers.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;

namespace %NAMESPACE%
{
	[Title("%TITLE%")]
	[Guid("%GUID%")]
	public class %CLASSNAME% : ToolWindowPlugIn
	{
		public %CLASSNAME%()
		{
			((ISupportInitialize)this).BeginInit();
			((ISupportInitialize)this).EndInit();
		}

		public override void InitializePlugIn()
		{
			base.InitializePlugIn();
			%BEGINEVENTS%
			WindowShow += new EventHandler(WindowShown);
			WindowHide += new EventHandler(WindowHidden);
		}

		private void WindowShown(object sender, EventArgs e)
		{
		}

		private void WindowHidden(object sender, EventArgs e)
		{
			%ENDEVENTS%
		}
	}
}
