/*
 * Runs the ToolBoxCreator program through its non-public static Main by reflection. For the test's
 * lifetime, XDG_CONFIG_HOME points at a fresh temporary folder, so the data-binding list is
 * written there. Results are read back from the Toolbox window of a new Dte and from the
 * WinFormControls.xml file under that folder. HelpShownBy polls the open forms from a second
 * thread to capture the help label while Main runs. Call reaches non-public instance methods so
 * the version switches can be tested directly.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using ToolBoxCreator;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// ToolBoxCreator run from its command line against the Visual Studio stand-in's Toolbox.
	public class ToolBoxCreatorTests : IDisposable
	{
		private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;
		/// <summary>
		/// Unique for each test instance; Dispose deletes it with its contents.
		/// </summary>
		private string _Root = Path.Combine(Path.GetTempPath(), "dxcore-toolbox-" + Guid.NewGuid().ToString("N"));

		public ToolBoxCreatorTests()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _Root);
		}

		public void Dispose()
		{
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", null);
			if (Directory.Exists(_Root))
				Directory.Delete(_Root, true);
		}

		private static void Run(params string[] args)
		{
			// Main takes the argument array as its single parameter, so args is wrapped in an
			// object[].
			typeof(toolBoxForm).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
		}
		private static object Call(toolBoxForm form, string method, params object[] args)
		{
			return typeof(toolBoxForm).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
		}
		// The Toolbox as Visual Studio shows it: each tab with its items.
		private static string Toolbox()
		{
			// A new Dte on each call gives the Toolbox as it stands now; the result reads "Tab:
			// Item Item;" for each tab.
			EnvDTE.ToolBox toolBox = (EnvDTE.ToolBox)ComProxy.Wrap<EnvDTE.DTE>(new Dte()).Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}").Object;
			string result = "";
			foreach (EnvDTE.ToolBoxTab tab in toolBox.ToolBoxTabs)
			{
				result += tab.Name + ":";
				foreach (EnvDTE.ToolBoxItem item in tab.ToolBoxItems)
					result += " " + item.Name;
				result += ";";
			}
			return result;
		}
		private static string Help(toolBoxForm form)
		{
			// The label2 field holds the help or error text the form shows.
			return ((Label)typeof(toolBoxForm).GetField("label2", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Text;
		}
		// Runs Main and returns the help text last seen on its form while the form was up.
		private static string HelpShownBy(params string[] args)
		{
			string help = null;
			bool done = false;
			// Polls every 20 ms until done is set; any exception during a scan is ignored, and the
			// next poll tries again.
			System.Threading.Thread watcher = new System.Threading.Thread(delegate()
			{
				for (; !done; System.Threading.Thread.Sleep(20))
					try
					{
						foreach (object form in new ArrayList(Application.OpenForms))
							if (form is toolBoxForm)
								help = Help((toolBoxForm)form);
					}
					catch (Exception) { }
			});
			watcher.Start();
			Run(args);
			// Setting done after Main returns ends the loop, and Join waits so that help holds the
			// last value read.
			done = true;
			watcher.Join();
			return help;
		}
		private string DataBindingList()
		{
			// Throws if the list was never written under this test's root.
			return File.ReadAllText(Path.Combine(_Root, "Microsoft", "VisualStudio", "8.0", "DataBindingSetting", "WinFormControls.xml"));
		}

		[Fact]
		public void AppRegistersTheComponentsInTheirTabAndRemoveTakesThemOut()
		{
			// Installs the CodeRush components found in the test folder and then removes them; the
			// TextBox entry survives, so removal touches only DevExpress types.
			Run("/APP:CodeRush", "/PATH:" + Folder, "/Q");
			Assert.Contains("Developer Express: CodeRush: Pointer Action TextCommand;", Toolbox());
			Assert.Contains("<Type>DevExpress.CodeRush.Controls.XtraEditors.TextEdit</Type>", DataBindingList());
			Assert.Contains("<Type>System.Windows.Forms.TextBox</Type>", DataBindingList());

			Run("/APP:CodeRush", "/PATH:" + Folder, "/REMOVE", "/Q");
			Assert.DoesNotContain("Developer Express: CodeRush", Toolbox());
			Assert.DoesNotContain("DevExpress", DataBindingList());
			Assert.Contains("<Type>System.Windows.Forms.TextBox</Type>", DataBindingList());
		}

		[Fact]
		public void PlatformWithATabNameRegistersTheComponentsFoundOnThePath()
		{
			// A trailing backslash on the path is accepted; the finally block removes the tab even
			// if the assertion fails.
			Run("/PLATFORM:CodeRush", "/TAB:My Tools", "/PATH:" + Folder + "\\", "/Q");
			try
			{
				Assert.Contains("My Tools: Pointer Action TextCommand;", Toolbox());
			}
			finally
			{
				Run("/PLATFORM:CodeRush", "/TAB:My Tools", "/PATH:" + Folder, "/REMOVE", "/Q");
			}
			Assert.DoesNotContain("My Tools", Toolbox());
		}

		[Fact]
		public void EmptyOrWrongArgumentsShowTheHelpAndShowAppsListsTheProducts()
		{
			Assert.Equal("Command line arguments is empty...", HelpShownBy());
			Assert.Equal("Wrong ProductName!", HelpShownBy("/APP:XtraGrid"));
			// /SHOWAPPS lists CodeRush as the only product, indented by three spaces.
			Assert.Equal("   CodeRush\r\n", HelpShownBy("/SHOWAPPS"));
		}

		[Fact]
		public void VersionSwitchesPickTheVisualStudioVersions()
		{
			toolBoxForm form = new toolBoxForm(new string[0]);
			// Each /71 or /80 switch adds its number in order and other switches are skipped; with
			// no version switch the result is 80 alone.
			Assert.Equal(new int[] { 71, 80 }, (int[])Call(form, "GetVSVersion", new object[] { new string[] { "/71", "/APP:CodeRush", "/80" } }));
			Assert.Equal(new int[] { 80 }, (int[])Call(form, "GetVSVersion", new object[] { new string[] { "/APP:CodeRush" } }));
		}
	}
}
