using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using DevExpress.CodeRush.VSCore;
using Microsoft.VisualStudio.TemplateWizard;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// A template wizard that the user cancels.
	public class CancellingTemplateWizard
	{
		/// <summary>
		/// The zip built in the last test names this class in its WizardExtension. Throwing
		/// WizardCancelledException from RunStarted cancels the template.
		/// </summary>
		public void RunStarted(object automationObject, Hashtable replacements)
		{
			throw new WizardCancelledException();
		}
	}

	// The new plug-in launcher, started by DXCore's New Plug-in action in the Visual Studio stand-in.
	public class LauncherTests : IDisposable
	{
		/// <summary>
		/// A fresh folder for each test. Dispose removes it only if a test created it.
		/// </summary>
		private string _Root = Path.Combine(Path.GetTempPath(), "dxcore-launcher-" + Guid.NewGuid().ToString("N"));
		private Dte _Dte = new Dte();
		/// <summary>
		/// Field initializers run in order, so this empty install exists before Connect is created,
		/// and the constructor then connects DXCore over it.
		/// </summary>
		private InstalledPlugIns _Install = new InstalledPlugIns(new string[0]);
		private Connect _DXCore = new Connect();

		public LauncherTests()
		{
			_DXCore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(_Dte));
		}

		public void Dispose()
		{
			_DXCore.OnDisconnection();
			_Install.Dispose();
			if (Directory.Exists(_Root))
				Directory.Delete(_Root, true);
		}

		private void Launch(string plugInType, string language, bool newSolution, string ok)
		{
			// Answer must be armed before ExecuteCommand shows the dialog modally, because its
			// timer fires inside that modal loop. Text boxes are found by their default text: the
			// location box ends in Projects and the name box holds CR_PlugIn1.
			Dialogs.Answer("New DXCore Plug-in", delegate(Form form)
			{
				Dialogs.Find<RadioButton>(form, delegate(RadioButton radio) { return radio.Text == plugInType; }).Checked = true;
				Dialogs.Find<ComboBox>(form, delegate(ComboBox box) { return true; }).SelectedItem = language;
				Dialogs.Find<TextBox>(form, delegate(TextBox box) { return box.Text.EndsWith("Projects"); }).Text = _Root;
				Dialogs.Find<TextBox>(form, delegate(TextBox box) { return box.Text == "CR_PlugIn1"; }).Text = "CR_Explorer";
				Dialogs.Find<RadioButton>(form, delegate(RadioButton radio) { return radio.Text == (newSolution ? "Create &new solution" : "&Add to the open solution"); }).Checked = true;
				Dialogs.Click(form, ok);
			});
			_Dte.ExecuteCommand("NewPlugIn", "");
		}
		private string OpenSolution()
		{
			// Creates and saves Before\Before.sln, so a solution is open that a test expects to
			// stay open or to be replaced.
			Directory.CreateDirectory(Path.Combine(_Root, "Before"));
			string fileName = Path.Combine(_Root, "Before", "Before.sln");
			_Dte.Solution.Create(Path.Combine(_Root, "Before"), "Before");
			_Dte.Solution.SaveAs(fileName);
			return fileName;
		}

		[Fact]
		public void AStandardPlugInGoesInANewSolution()
		{
			Launch("&Standard plug-in", "C#", true, "OK");
			// A new solution nests the project: _Root\CR_Explorer holds the .sln, and
			// _Root\CR_Explorer\CR_Explorer holds the project and its files.
			string folder = Path.Combine(_Root, "CR_Explorer", "CR_Explorer");
			Assert.Equal(Path.Combine(_Root, "CR_Explorer", "CR_Explorer.sln"), _Dte.Solution.FileName);
			Assert.Contains("<RootNamespace>CR_Explorer</RootNamespace>", File.ReadAllText(Path.Combine(folder, "CR_Explorer.csproj")));
			Assert.Contains("namespace CR_Explorer", File.ReadAllText(Path.Combine(folder, "PlugIn1.cs")));
			// The solution file refers to the project by its path relative to the solution.
			Assert.Contains("\"CR_Explorer\\CR_Explorer.csproj\"", File.ReadAllText(_Dte.Solution.FileName));
		}

		[Fact]
		public void AToolWindowPlugInGoesInTheOpenSolution()
		{
			string solution = OpenSolution();
			Launch("&Tool window plug-in", "Visual Basic", false, "OK");
			Assert.Equal(solution, _Dte.Solution.FileName);
			// Added to the open solution, the project goes in a folder beside Before.sln, and its
			// item file must have every $ template parameter replaced.
			string item = File.ReadAllText(Path.Combine(_Root, "Before", "CR_Explorer", "ToolWindow1.vb"));
			Assert.Contains("<Title(\"CR_Explorer\"), System.Runtime.InteropServices.Guid(\"", item);
			Assert.DoesNotContain("$", item);
			Assert.Contains("\"CR_Explorer\\CR_Explorer.vbproj\"", File.ReadAllText(solution));
		}

		[Fact]
		public void CancelInTheDialogChangesNothing()
		{
			string solution = OpenSolution();
			// With Cancel, no project folder is created and Before.sln stays the open solution.
			Launch("&Standard plug-in", "C#", true, "Cancel");
			Assert.Equal(solution, _Dte.Solution.FileName);
			Assert.False(Directory.Exists(Path.Combine(_Root, "CR_Explorer")));
		}

		[Fact]
		public void ACancelledTemplateWizardClosesTheNewSolutionAndReopensTheOpenOne()
		{
			string templates = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VisualStudio", "ProjectTemplates", "CSharp");
			string template = Path.Combine(templates, "DXStandardPlugIn.zip");
			// The real template is moved aside and put back in finally, even when an assertion
			// fails, so later tests get it again.
			File.Move(template, template + ".saved");
			try
			{
				using (ZipArchive zip = ZipFile.Open(template, ZipArchiveMode.Create))
				using (StreamWriter writer = new StreamWriter(zip.CreateEntry("Cancel.vstemplate").Open()))
					writer.Write("<VSTemplate Type=\"Project\"><WizardExtension><Assembly>DXCore.Tests</Assembly><FullClassName>DXCore.Tests.CancellingTemplateWizard</FullClassName></WizardExtension></VSTemplate>");
				string solution = OpenSolution();
				Launch("&Standard plug-in", "C#", true, "OK");
				// After the wizard cancels, the new solution is closed and Before.sln is open
				// again.
				Assert.Equal(solution, _Dte.Solution.FileName);
				Assert.True(_Dte.Solution.IsOpen);
			}
			finally
			{
				File.Delete(template);
				File.Move(template + ".saved", template);
			}
		}
	}
}
