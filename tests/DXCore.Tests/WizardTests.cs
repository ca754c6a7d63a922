/*
 * Sets up and tests the CodeRush item wizards the way Visual Studio launches them.
 * RegisteredWizards points the install-path variable at the test folder and the settings variable
 * at a fresh temporary root, then registers the wizards assembly for COM; Dispose unregisters it
 * and deletes the root. WizardTests writes empty MSBuild projects under that root and adds them to
 * the Dte solution. It runs wizards either through LaunchWizard with a .vsz file, as Add New Item
 * does, or directly through BaseWizard.LaunchProjectItemWizard. The checks cover the registration
 * files, the generated item text, project items and references, and cancellation.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Wizards;
using DevExpress.CodeRush.Wizards.Base;
using EnvDTE;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// Wizards registered as regasm registers them, with DXCore installed in the test folder and settings of their own.
	public class RegisteredWizards : IDisposable
	{
		/// <summary>
		/// The assembly that holds the wizard types; both registration and unregistration use its
		/// location.
		/// </summary>
		protected static readonly string WizardsAssembly = typeof(StandardPlugInItemWizard).Assembly.Location;
		protected string _Root = Path.Combine(Path.GetTempPath(), "dxcore-wizards-" + Guid.NewGuid().ToString("N"));
		protected Dte _Dte = new Dte();

		public RegisteredWizards()
		{
			Environment.SetEnvironmentVariable(CodeRushPaths.InstallPathVariable, AppDomain.CurrentDomain.BaseDirectory);
			Environment.SetEnvironmentVariable(CodeRushPaths.SettingsPathVariable, Path.Combine(_Root, "settings"));
			// Passing true registers the assembly; Dispose passes false to undo it.
			ComRegistry.Register(WizardsAssembly, true);
		}

		public void Dispose()
		{
			ComRegistry.Register(WizardsAssembly, false);
			if (Directory.Exists(_Root))
				Directory.Delete(_Root, true);
		}
	}

	// The item wizards, registered as regasm registers them and run by the Visual Studio stand-in on a project.
	public class WizardTests : RegisteredWizards
	{
		/// <summary>
		/// Writes a minimal MSBuild project named MyPlugIn with the given extension under _Root and
		/// adds it to the solution. Calling it twice with one extension rewrites the same file.
		/// </summary>
		private VisualStudio.Project NewProject(string extension)
		{
			string fileName = Path.Combine(_Root, "MyPlugIn", "MyPlugIn" + extension);
			Directory.CreateDirectory(Path.GetDirectoryName(fileName));
			File.WriteAllText(fileName, "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><PropertyGroup /></Project>");
			return _Dte.Solution.AddFromFile(fileName, false);
		}
		/// <summary>
		/// The item template folder for the project's kind, where registration writes the .vsz
		/// files.
		/// </summary>
		private string TemplatePath(VisualStudio.Project project)
		{
			return _Dte.Solution.ProjectItemsTemplatePath(project.Kind);
		}
		// As Visual Studio's Add New Item does.
		private wizardResult AddNewItem(VisualStudio.Project project, string vsz, string itemName)
		{
			// The context holds a fixed GUID string, the project name, its wrapped ProjectItems,
			// the project folder, the new item's name, the install folder and false.
			object[] context = new object[] { "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", project.Name, ComProxy.Wrap(project.ProjectItems),
				Path.GetDirectoryName(project.FullName), itemName, AppDomain.CurrentDomain.BaseDirectory, false };
			return _Dte.LaunchWizard(Path.Combine(TemplatePath(project), vsz), ref context);
		}
		private string Item(VisualStudio.Project project, string name)
		{
			string fileName = Path.Combine(Path.GetDirectoryName(project.FullName), name);
			// Returns null when the wizard wrote no file with that name.
			return File.Exists(fileName) ? File.ReadAllText(fileName) : null;
		}

		[Fact]
		public void RegisteringWritesEachVszAndOneVsdirLineAndUnregisteringRemovesThem()
		{
			// Registering again on top of the constructor's registration must still leave 5 vsdir
			// lines, not twice as many.
			ComRegistry.Register(WizardsAssembly, true);
			foreach (string language in new string[] { ".csproj", ".vbproj" })
			{
				string templates = TemplatePath(NewProject(language));
				// The C# and Visual Basic template folders spell the local items folder
				// differently.
				string vsdir = Path.Combine(templates, language == ".csproj" ? "LocalProjectItems" : "Local Project Items", "CodeRush", "CodeRush.vsdir");
				Assert.Equal(5, File.ReadAllLines(vsdir).Length);
				// Each vsdir line points at its .vsz two folders up and at the WizardUI dll under
				// the install folder's Wizards\1033.
				Assert.Contains(@"..\..\CR.ToolWindowItemWizard.vsz|{13041012-50AF-4d13-A1E1-4978B21E49CD}|#101|2|#102|"
					+ Path.Combine(Path.GetDirectoryName(WizardsAssembly), "Wizards", "1033", "DevExpress.CodeRush.WizardUI.dll") + "|205|", File.ReadAllText(vsdir));
				// The Param line tells the wizard its language, CSharp or Basic, matching the
				// project type.
				Assert.Equal(new string[] { "VSWIZARD 7.0", "Wizard=DevExpress.CodeRush.Wizards.OptionsPageItemWizard", "Param=" + (language == ".csproj" ? "CSharp" : "Basic") },
					File.ReadAllLines(Path.Combine(templates, "CR.OptionsPageItemWizard.vsz")));
			}
			// After unregistering, the .vsz files are gone and the vsdir file remains but is
			// empty; the last line registers again, restoring the state the constructor left for
			// Dispose.
			ComRegistry.Register(WizardsAssembly, false);
			string csharp = TemplatePath(NewProject(".csproj"));
			Assert.Empty(Directory.GetFiles(csharp, "*.vsz"));
			Assert.Empty(File.ReadAllLines(Path.Combine(csharp, "LocalProjectItems", "CodeRush", "CodeRush.vsdir")));
			ComRegistry.Register(WizardsAssembly, true);
		}

		/// <summary>
		/// Each row gives the wizard type, the project language, text the generated item must
		/// contain, and custom parameters split on '|' (an empty string means none).
		/// </summary>
		[Theory]
		[InlineData(typeof(StandardPlugInItemWizard), ".csproj", "public class PlugIn1 : StandardPlugIn", "")]
		[InlineData(typeof(FormDesignerItemWizard), ".vbproj", "Public Class PlugIn1\r\n        Inherits Form", "")]
		[InlineData(typeof(PullDownDesignerItemWizard), ".csproj", "public class PlugIn1 : ContextMenuStrip", "")]
		[InlineData(typeof(ToolWindowItemWizard), ".csproj", "[Title(\"Explorer\")]", "Explorer|false")]
		[InlineData(typeof(OptionsPageItemWizard), ".vbproj", "Return \"Tools\\Plug-ins\"", "Tools\\Plug-ins|Explorer")]
		public void AnItemWizardAddsItsReferencesAndItsItemWithTheArgumentsReplaced(Type wizard, string language, string expected, string customParams)
		{
			VisualStudio.Project project = NewProject(language);
			string itemName = "PlugIn1" + (language == ".csproj" ? ".cs" : ".vb");
			BaseWizard.LaunchProjectItemWizard(ComProxy.Wrap<DTE>(_Dte), wizard, customParams.Length > 0 ? customParams.Split('|') : new object[0], project.Kind,
				project.Name, ComProxy.Wrap<EnvDTE.ProjectItems>(project.ProjectItems), Path.GetDirectoryName(project.FullName), itemName, AppDomain.CurrentDomain.BaseDirectory, true);

			// Line endings are normalised on both sides, so the Visual Basic expectation written
			// with \r\n matches either ending.
			string item = Item(project, itemName).Replace("\r\n", "\n");
			Assert.Contains(expected.Replace("\r\n", "\n"), item);
			// Matching "amespace" accepts both the C# namespace and the Visual Basic Namespace
			// keyword.
			Assert.Contains("amespace MyPlugIn", item);
			// No % placeholder may remain, and no row here asks for the WindowShow event code.
			Assert.DoesNotContain("%", item);
			Assert.DoesNotContain("WindowShow", item);
			Assert.Equal(itemName, project.ProjectItems.Item(1).Name);
			// The core reference is added with CopyLocal turned off.
			Assert.False(((VisualStudio.VSProject)project.Object).References.Find("DevExpress.CodeRush.Core.dll").CopyLocal);
		}

		[Fact]
		public void TheToolWindowWizardAsksForTheTitleAndKeepsTheEventsWhenAsked()
		{
			VisualStudio.Project project = NewProject(".csproj");
			Dialogs.Answer("New Tool Window", delegate(Form form)
			{
				// The first text box takes the window title, and ticking the first check box asks
				// for the event code to be kept.
				Dialogs.Find<TextEdit>(form, delegate(TextEdit edit) { return true; }).Text = "Plug-in Explorer";
				Dialogs.Find<CheckEdit>(form, delegate(CheckEdit check) { return true; }).Checked = true;
				Dialogs.Click(form, "&OK");
			});
			Assert.Equal(wizardResult.wizardResultSuccess, AddNewItem(project, "CR.ToolWindowItemWizard.vsz", "Explorer.cs"));

			string item = Item(project, "Explorer.cs");
			Assert.Contains("[Title(\"Plug-in Explorer\")]", item);
			Assert.Contains("WindowShow += new EventHandler(WindowShown);", item);
			Assert.DoesNotContain("EVENTS%", item);
		}

		[Fact]
		public void CancelInTheToolWindowFormAddsNoItem()
		{
			VisualStudio.Project project = NewProject(".csproj");
			Dialogs.Answer("New Tool Window", delegate(Form form)
			{
				Dialogs.Find<TextEdit>(form, delegate(TextEdit edit) { return true; }).Text = "Plug-in Explorer";
				Dialogs.Click(form, "&Cancel");
			});
			Assert.Equal(wizardResult.wizardResultCancel, AddNewItem(project, "CR.ToolWindowItemWizard.vsz", "TW.cs"));
			Assert.Null(Item(project, "TW.cs"));
			// Cancelling adds neither a file nor a project item.
			Assert.Equal(0, project.ProjectItems.Count);
		}

		[Fact]
		public void TheOptionsPageWizardListsTheRegisteredCategoriesAndCancelsCleanly()
		{
			// Registering this page puts Diagnostics among the categories the form lists.
			CodeRush.Options.Register("Diagnostics", "Message Log", UserLevel.Expert);
			VisualStudio.Project project = NewProject(".csproj");
			string[] categories = null;
			Dialogs.Answer("New Options Page", delegate(Form form)
			{
				ComboBoxEdit category = Dialogs.Find<ComboBoxEdit>(form, delegate(ComboBoxEdit edit) { return true; });
				categories = new string[category.Properties.Items.Count];
				category.Properties.Items.CopyTo(categories, 0);
				Dialogs.Click(form, "&Cancel");
			});
			Assert.Equal(wizardResult.wizardResultCancel, AddNewItem(project, "CR.OptionsPageItemWizard.vsz", "Page.cs"));

			Assert.Contains("Diagnostics", categories);
			Assert.Null(Item(project, "Page.cs"));
			Assert.Equal(0, project.ProjectItems.Count);
			// Cancelling also leaves the project without an EnvDTE reference.
			Assert.Null(((VisualStudio.VSProject)project.Object).References.Find("EnvDTE"));
		}
	}
}
