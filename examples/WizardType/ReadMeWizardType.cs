using System.Windows.Forms;
using DevExpress.CodeRush.Wizards;

namespace Examples
{
	// A custom project wizard type: its page asks for the author (and won't let the wizard go on without one);
	// Execute adds a read-me file, with the arguments replaced, and a reference to System.Xml.
	public class ReadMeWizardType : BaseProjectWizardType
	{
		private AuthorPage _Page = new AuthorPage();

		protected override string Description { get { return "Read-me file"; } }
		protected override int WizardPageCount { get { return 1; } }
		protected override BaseProjectWizardPage GetWizardPage(int index) { return _Page; }

		protected override WizardResult Execute(WizardContext context)
		{
			string text = context.ReplaceArguments("Written by %AUTHOR% in Visual Studio %VERSION%.\r\n",
				new Argument[] { new Argument("AUTHOR", _Page.Author), new Argument("VERSION", context.VSVersion.ToString()) });
			context.AddFile("ReadMe.txt", text);
			context.AddReference("System.Xml.dll");
			return WizardResult.Succeeded;
		}
	}

	public class AuthorPage : BaseProjectWizardPage
	{
		private TextBox _Author = new TextBox();

		public AuthorPage()
		{
			Caption = "Who writes the project?";
			_Author.Name = "Author";
			_Author.Location = new System.Drawing.Point(10, 10);
			_Author.Width = 300;
			Controls.Add(_Author);
		}

		public string Author { get { return _Author.Text; } }

		protected override bool Validate()
		{
			return Author.Trim().Length > 0;
		}
	}
}
