/*
 * Form template; %CLASSNAME% also fills the form's name and caption.
 */
using System;
using System.Windows.Forms;

namespace %NAMESPACE%
{
	public class %CLASSNAME% : Form
	{
		public %CLASSNAME%()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ClientSize = new System.Drawing.Size(400, 300);
			this.Name = "%CLASSNAME%";
			this.Text = "%CLASSNAME%";
			this.ResumeLayout(false);
		}
	}
}
