using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.CodeRush.Wizards
{
	/// <summary>
	/// Serves as the base class for project wizard pages in the CodeRush project wizard.
	/// </summary>
	public class BaseProjectWizardPage : System.Windows.Forms.UserControl
	{
		private string _Caption;
		private Container components = null;

		public BaseProjectWizardPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Disposes the component container only on an explicit Dispose, never from the finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();
			
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			//
			// BaseProjectWizardPage
			//
			components = new Container();
		}
		
		protected void UpdateParent()
		{
		}
		
		/// <summary>
		/// Called when the Next, Finish, Back or Help buttons are clicked.
		/// </summary>
		/// <returns>Whether the wizard should proceed.</returns>
		protected internal virtual bool Validate()
		{
			// The base page accepts every button click; an override returns false to keep the
			// wizard on this page.
			return true;
		}
		/// <summary>
		/// Gets or sets the caption to use this wizard page.
		/// </summary>
		[DefaultValue("")]
		[Description("The caption that will appear in the CodeRush project wizard.")]
		public string Caption
		{
			get { return _Caption; }
			set 
			{ 
				// Assigning the caption it already holds does nothing.
				if (_Caption == value)
					return;
				
				_Caption = value;
			}
		}
	}
}
