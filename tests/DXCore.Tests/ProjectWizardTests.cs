/*
 * Runs the CodeRush project wizard through Dte.LaunchWizard, passing a context array in the form
 * Visual Studio's New Project call uses. The class inherits COM registration, the install path and
 * a temporary root from RegisteredWizards. Each test queues its answers to the wizard's form with
 * Dialogs.Answer before launching, then checks the files and solution written under _Root. The
 * cases cover a C# plug-in with an options page, a plain Visual Basic project, declining to save
 * an open solution, and cancelling.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Wizards;
using EnvDTE;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// The CodeRush project wizard, run by the Visual Studio stand-in as its New Project dialog does.
	public class ProjectWizardTests : RegisteredWizards
	{
		/// <summary>
		/// The context holds a fixed GUID string, the project name, its folder under _Root, the
		/// install folder, a true flag, the solution name My.Plug-ins and a false flag. The .vsz is
		/// looked up in the template folder for the given kind.
		/// </summary>
		private wizardResult NewProject(string kind, string name)
		{
			object[] context = new object[] { "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", name, Path.Combine(_Root, name),
				AppDomain.CurrentDomain.BaseDirectory, true, "My.Plug-ins", false };
			return _Dte.LaunchWizard(Path.Combine(_Dte.Solution.get_TemplatePath(kind), "CR.CodeRushProjectWizard.vsz"), ref context);
		}

		[Fact]
		public void ANewPlugInProjectGetsItsFilesReferencesOutputPathAndOptionsPage()
		{
			Dialogs.Answer("New CodeRush Plug-in Project", delegate(Form form)
			{
				// Ticking the Include box adds the options page, whose category, file name and
				// page name the next lines fill in.
				Dialogs.Find<CheckEdit>(form, delegate(CheckEdit check) { return check.Text.StartsWith("Include"); }).Checked = true;
				Dialogs.Find<ComboBoxEdit>(form, delegate(ComboBoxEdit edit) { return true; }).Text = "Tools";
				Dialogs.Find<TextEdit>(form, delegate(TextEdit edit) { return edit.Name == "edtFileName"; }).Text = "Explorer";
				Dialogs.Find<TextEdit>(form, delegate(TextEdit edit) { return edit.Name == "edtPageName"; }).Text = "Explorer";
				Dialogs.Click(form, "&Finish");
			});
			Assert.Equal(wizardResult.wizardResultSuccess, NewProject("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CR_Explorer"));

			string folder = Path.Combine(_Root, "CR_Explorer");
			string project = File.ReadAllText(Path.Combine(folder, "CR_Explorer.csproj"));
			Assert.Contains("<RootNamespace>CR_Explorer</RootNamespace>", project);
			// The output path is the install folder's PlugIns, where DXCore loads plug-ins from.
			Assert.Contains("<OutputPath>" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PlugIns") + "</OutputPath>", project);
			Assert.Contains("<StartAction>Program</StartAction>", project);
			Assert.Contains("<Reference Include=\"DevExpress.CodeRush.Common\">", project);
			Assert.Contains("[assembly: AssemblyTitle(\"Explorer\")]", File.ReadAllText(Path.Combine(folder, "AssemblyInfo.cs")));
			Assert.Contains("public class PlugIn1 : StandardPlugIn", File.ReadAllText(Path.Combine(folder, "PlugIn1.cs")));
			Assert.Contains("return @\"Tools\";", File.ReadAllText(Path.Combine(folder, "OptExplorer.cs")));
			// The new project is entered in the solution named in the context.
			Assert.Contains("\"CR_Explorer\", \"CR_Explorer\\CR_Explorer.csproj\"", File.ReadAllText(Path.Combine(_Root, "My.Plug-ins.sln")));
		}
	
		/// <summary>
		/// Sorts in place and returns the same array, so the order Directory.GetFiles returns does
		/// not matter.
		/// </summary>
		private static string[] Sorted(string[] names)
		{
			Array.Sort(names);
			return names;
		}

		[Fact]
		public void ABasicProjectWithoutAnOptionsPageGetsOnlyItsPlugIn()
		{
			Dialogs.Answer("New CodeRush Plug-in Project", delegate(Form form) { Dialogs.Click(form, "&Finish"); });
			Assert.Equal(wizardResult.wizardResultSuccess, NewProject("{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Explorer"));

			string folder = Path.Combine(_Root, "Explorer");
			// Exactly three files: with no options page requested, no options page file is
			// written.
			Assert.Equal(new string[] { "AssemblyInfo.vb", "Explorer.vbproj", "PlugIn1.vb" }, Sorted(Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName)));
			Assert.Contains("<Assembly: AssemblyTitle(\"Explorer\")>", File.ReadAllText(Path.Combine(folder, "AssemblyInfo.vb")));
		}

		[Fact]
		public void AnsweringNoToSavingTheOpenSolutionClosesItUnsaved()
		{
			string before = Path.Combine(_Root, "Before");
			Directory.CreateDirectory(before);
			string solution = Path.Combine(before, "Before.sln");
			// Saves a solution and then adds a project without saving, so the open solution
			// differs from the file on disk.
			_Dte.Solution.Create(before, "Before");
			_Dte.Solution.SaveAs(solution);
			string saved = File.ReadAllText(solution);
			string project = Path.Combine(before, "P.csproj");
			File.WriteAllText(project, "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup /></Project>");
			_Dte.Solution.AddFromFile(project, false);

			Dialogs.Answer("New CodeRush Plug-in Project", delegate(Form form) { Dialogs.Click(form, "&Finish"); });
			// Answering No to the save prompt must leave the solution file as it was first saved.
			Dialogs.Answer("Microsoft Visual Studio", delegate(Form form) { Dialogs.Click(form, "No"); });
			Assert.Equal(wizardResult.wizardResultSuccess, NewProject("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CR_Explorer"));
			Assert.Equal(saved, File.ReadAllText(solution));
		}

		[Fact]
		public void CancellingTheFormCreatesNothing()
		{
			Dialogs.Answer("New CodeRush Plug-in Project", delegate(Form form) { Dialogs.Click(form, "&Cancel"); });
			Assert.Equal(wizardResult.wizardResultCancel, NewProject("{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CR_Explorer"));
			// Cancelling leaves neither a project folder nor an open solution.
			Assert.False(Directory.Exists(Path.Combine(_Root, "CR_Explorer")));
			Assert.False(_Dte.Solution.IsOpen);
		}
	}
}
