/*
 * Runs example project-wizard types through CodeRushProjectForm.Run against a minimal C# project.
 * The project is added to a fresh Dte solution in a temporary folder, which Dispose deletes.
 * Dialogs.Answer drives the "Read-me file" form. The tests check that Finish is held back until
 * every page validates, that a successful run writes ReadMe.txt and adds a System.Xml reference,
 * and that Cancel adds nothing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.CodeRush.Wizards;
using DevExpress.CodeRush.Wizards.Helpers;
using Examples;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// An author's project wizard type (the example) run on a project of the Visual Studio stand-in.
	public class WizardTypeTests : IDisposable
	{
		private string _Root = Path.Combine(Path.GetTempPath(), "dxcore-wizardtype-" + Guid.NewGuid().ToString("N"));
		private Dte _Dte = new Dte();
		private VisualStudio.Project _Project;

		public WizardTypeTests()
		{
			Directory.CreateDirectory(_Root);
			string fileName = Path.Combine(_Root, "MyPlugIn.csproj");
			File.WriteAllText(fileName, "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup /></Project>");
			_Project = _Dte.Solution.AddFromFile(fileName, false);
		}

		public void Dispose()
		{
			Directory.Delete(_Root, true);
		}

		// The example with a second page that also asks for an author.
		private class TwoPageType : ReadMeWizardType
		{
			/// <summary>
			/// Kept in a field, so the form gets the same page, with its entered text, each time it
			/// asks for page 1.
			/// </summary>
			private AuthorPage _Second = new AuthorPage();
			protected override int WizardPageCount { get { return 2; } }
			/// <summary>
			/// Index 0 is the example's own page; any other index gets the second author page.
			/// </summary>
			protected override BaseProjectWizardPage GetWizardPage(int index) { return index == 0 ? base.GetWizardPage(0) : _Second; }
		}

		private WizardResult Run(BaseProjectWizardType type)
		{
			// Uses a parent window with a zero handle and C# as the language, against the project
			// made in the constructor.
			return CodeRushProjectForm.Run(type, ComProxy.Wrap<EnvDTE.DTE>(_Dte), new Win32Window(IntPtr.Zero),
				SupportedLanguage.CSharp, ComProxy.Wrap<EnvDTE.Project>(_Project));
		}

		[Fact]
		public void FinishRunsTheTypeOnceItsPageLetsTheWizardGoOn()
		{
			bool heldBack = false;
			// Finish with the author still empty must keep the form visible; once the author is
			// filled in, the second Finish completes.
			Dialogs.Answer("Read-me file", delegate(Form form)
			{
				Dialogs.Click(form, "&Finish");
				heldBack = form.Visible;
				Dialogs.Find<TextBox>(form, delegate(TextBox box) { return box.Name == "Author"; }).Text = "Jane";
				Dialogs.Click(form, "&Finish");
			});
			Assert.Equal(WizardResult.Succeeded, Run(new ReadMeWizardType()));
			Assert.True(heldBack);
			// The written text combines the entered author with the Visual Studio version.
			Assert.Equal("Written by Jane in Visual Studio VS2005.\r\n", File.ReadAllText(Path.Combine(_Root, "ReadMe.txt")));
			Assert.NotNull(((VisualStudio.VSProject)_Project.Object).References.Find("System.Xml"));
		}

		[Fact]
		public void FinishRunsTheTypeOnlyOnceEveryPageIsValidated()
		{
			bool heldBack = false;
			Dialogs.Answer("Read-me file", delegate(Form form)
			{
				Predicate<TextBox> author = delegate(TextBox box) { return box.Name == "Author"; };
				Dialogs.Find<TextBox>(form, author).Text = "Jane";
				Dialogs.Click(form, "&Finish");
				Dialogs.Click(form, "&Next >");
				Dialogs.Click(form, "&Finish");
				// DialogResult still None after Finish means the form refused to close while the
				// second page's author was blank.
				heldBack = form.DialogResult == DialogResult.None;
				Dialogs.Find<TextBox>(form, author).Text = "Jane";
				Dialogs.Click(form, "&Finish");
			});
			Assert.Equal(WizardResult.Succeeded, Run(new TwoPageType()));
			Assert.True(heldBack);
		}

		[Fact]
		public void CancelAddsNothing()
		{
			Dialogs.Answer("Read-me file", delegate(Form form) { Dialogs.Click(form, "&Cancel"); });
			Assert.Equal(WizardResult.Cancelled, Run(new ReadMeWizardType()));
			Assert.False(File.Exists(Path.Combine(_Root, "ReadMe.txt")));
			// Cancelling leaves no file and adds no references to the project.
			Assert.Equal(0, ((VisualStudio.VSProject)_Project.Object).References.Count);
		}
	}
}
