/*
 * Context menu template; the container constructor adds the menu to the container before
 * initializing it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace %NAMESPACE%
{
	public class %CLASSNAME% : ContextMenuStrip
	{
		public %CLASSNAME%()
		{
			InitializeComponent();
		}

		public %CLASSNAME%(IContainer container)
		{
			container.Add(this);
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.Name = "%CLASSNAME%";
		}
	}
}
