using System;
using System.Collections;
using System.IO;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.VSCore;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// DXCore's menus over the command bars of the Visual Studio stand-in, as a plug-in uses them through Manager.Menus.
	public class MenuTests : IDisposable
	{
		private Dte _Dte = new Dte();
		private MenuManager80 _Menus = new MenuManager80();

		public MenuTests()
		{
			// Set before Start, and the tests reach the manager only through Manager.Menus.
			Manager.Menus = _Menus;
			_Menus.Start(ComProxy.Wrap<EnvDTE.DTE>(_Dte));
		}

		public void Dispose()
		{
			_Menus.Stop();
			Manager.Menus = null;
		}

		[Fact]
		public void BarsAreFoundByNameIndexAndIDAndAdded()
		{
			MenuBars bars = Manager.Menus.Bars;
			MenuBar tools = bars["Tools"];
			Assert.Equal("Tools", tools.Name);
			// Lookup by name, by index, by ID and through the common-bar finder gives the same
			// MenuBar object.
			Assert.Same(tools, bars[tools.Index]);
			Assert.Same(tools, bars.FindByID(tools.ID));
			Assert.Same(tools, Manager.Menus.GetMenuBarFinder()[VsCommonBar.ToolsMenu]);
			// The finder's editor context bar is the one named Code Window.
			Assert.Equal("Code Window", Manager.Menus.GetMenuBarFinder()[VsCommonBar.EditorContext].Name);
			Assert.Null(bars["No Such Bar"]);
			Assert.False(bars.Exists("Refactor"));

			int count = bars.Count;
			MenuBar added = bars.Add("Refactor", BarPosition.Left);
			Assert.True(bars.Exists("Refactor"));
			Assert.Equal(BarPosition.Left, added.Position);
			Assert.Equal(count + 1, bars.Count);
			// Adding a name that already exists gives null instead of a second bar.
			Assert.Null(bars.Add("Refactor"));
		}

		[Fact]
		public void ControlsAreAddedInsertedFoundRemovedAndEnumerated()
		{
			MenuBar bar = Manager.Menus.Bars.Add("Plug-in");
			IMenuButton first = bar.AddButton();
			first.Caption = "First";
			first.Tag = "first";
			IMenuComboBox combo = bar.AddComboBox();
			// Inserting at 0 shifts the others, so First moves to index 1.
			IMenuControl inserted = bar.Insert(0, ControlType.Button);
			inserted.Caption = "Inserted";
			IMenuPopup popup = bar.AddPopup();
			popup.Caption = "More";
			IMenuButton nested = popup.AddButton();
			nested.Caption = "Nested";
			nested.Tag = "nested";

			// Count is 4: the nested button belongs to the popup, not to the bar.
			Assert.Equal(4, bar.Count);
			Assert.Same(inserted, bar[0]);
			Assert.Equal(1, first.Index);
			Assert.Same(first, bar.Find("first"));
			Assert.Same(combo, bar.Find(ControlType.ComboBox));
			Assert.Same(popup, bar.FindByCaption(ControlType.Popup, "More"));
			// Searches by caption or by tag reach into popups only when the last argument is true.
			Assert.Null(bar.FindByCaption("Nested"));
			Assert.Same(nested, bar.FindByCaption("Nested", true));
			Assert.Same(nested, bar.FindByCaption(ControlType.Button, "Nested", true));
			Assert.Null(bar.Find("nested"));
			Assert.Same(nested, bar.Find("nested", true));
			Assert.Same(bar, first.Parent);
			Assert.Equal("More", popup.Bar.Name);
			Assert.Same(nested, popup[0]);

			ArrayList captions = new ArrayList();
			foreach (IMenuControl control in bar)
				captions.Add(control.Caption);
			// The combo box shows an empty caption because none was set.
			Assert.Equal(new object[] { "Inserted", "First", "", "More" }, captions.ToArray());

			// RemoveAt(0) drops Inserted and Remove drops the combo, leaving First and More. Index
			// 2 is then past the end, and so is index 5 for Insert.
			bar.RemoveAt(0);
			bar.Remove(combo);
			Assert.Equal(2, bar.Count);
			Assert.Same(first, bar[0]);
			Assert.Throws<ArgumentOutOfRangeException>(() => bar.RemoveAt(2));
			Assert.Throws<ArgumentOutOfRangeException>(() => bar.Insert(5, ControlType.Button));
		}

		[Fact]
		public void AButtonClickReachesItsHandlerAndCanCancelTheCommand()
		{
			object[] contexts = new object[0];
			EnvDTE.Command command = ComProxy.Wrap<EnvDTE.DTE>(_Dte).Commands.AddNamedCommand(null, "Plug-in.Run", "Run", "Runs", true, 0, ref contexts, 0);
			MenuBar tools = Manager.Menus.Bars["Tools"];
			IMenuButton button = (IMenuButton)Manager.Menus.CreateControlForCommand(command, tools, 0);
			Assert.Equal("Run", button.Caption);
			Assert.Same(tools[0], button);
			Assert.Equal("Plug-in.Run", button.Command.Name);

			int clicks = 0;
			bool cancel = true;
			button.Click += delegate(object sender, MenuButtonClickEventArgs e)
			{
				clicks++;
				Assert.Same(button, e.Button);
				e.CancelDefault = cancel;
			};
			button.Execute();
			Command standIn = (Command)ComProxy.Unwrap(command);
			Assert.Equal(1, clicks);
			Assert.Equal(0, standIn.Runs);
			cancel = false;
			button.Execute();
			Assert.Equal(2, clicks);
			Assert.Equal(1, standIn.Runs);
		}

		[Fact]
		public void AComboBoxKeepsItsItemsAndSelectionAndRaisesChange()
		{
			IMenuComboBox combo = Manager.Menus.Bars["Tools"].AddComboBox();
			combo.AddItem("Debug");
			combo.AddItem("Release");
			// An index inserts there, so the list becomes Any, Debug, Release, and nothing is
			// selected yet.
			combo.AddItem("Any", 0);
			Assert.Equal(3, combo.Count);
			Assert.Equal("Any", combo[0]);
			Assert.Equal(-1, combo.SelectedIndex);
			combo.SelectedIndex = 2;
			Assert.Equal("Release", combo.Text);
			// Renaming Release to Ship and removing Any leaves Debug, Ship.
			combo[2] = "Ship";
			combo.RemoveItem(0);
			Assert.Equal("Ship", combo[1]);
			// The drop-down settings exist only on the concrete MenuComboBox80, so the combo box
			// is cast to it.
			MenuComboBox80 custom = (MenuComboBox80)combo;
			custom.DropDownLines = 8;
			custom.DropDownWidth = 120;
			Assert.Equal(8, custom.DropDownLines);
			Assert.Equal(120, custom.DropDownWidth);

			string changedTo = null;
			combo.Change += delegate(object sender, MenuComboBoxEventArgs e) { changedTo = e.ComboBox.Text; };
			// Setting the text to Debug and executing raises Change and selects the matching item,
			// index 0.
			combo.Text = "Debug";
			combo.Execute();
			Assert.Equal("Debug", changedTo);
			Assert.Equal(0, combo.SelectedIndex);
		}
	}

	public class StartTests
	{
		// As devenv.exe runs DXCore: a plug-in that loads on demand is profiled at the first start; at the
		// next start its action is a proxy in DXCore's DevExpress menu (beside DXCore's own actions) until the command runs it, which loads the plug-in.
		[Fact]
		public void DXCoreStartsInTheIDEAndLoadsAPlugInWhenItsMenuCommandRuns()
		{
			// No system plug-ins are installed, and Demand is the only user plug-in.
			using (InstalledPlugIns install = new InstalledPlugIns(new string[0], "Demand"))
			{
				Connect dxcore = new Connect();
				// The first connect and disconnect run DXCore on a throwaway DTE only to profile
				// Demand and write plugin-profiles.xml.
				dxcore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(new Dte()));
				dxcore.OnDisconnection();
				Assert.True(File.Exists(Path.Combine(install.Root, "settings", "Loader", "plugin-profiles.xml")));

				Dte dte = new Dte();
				// The second start reads that profile, so Demand's action is registered only as a
				// proxy.
				dxcore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(dte));
				try
				{
					Assert.True(CodeRush.Command.IsProxy("TestPlugIn.Demand.Action"));
					MenuBar devExpress = Manager.Menus.GetMenuBarFinder()[VsCommonBar.DevExpress];
					Assert.Same(devExpress, Manager.Menus.Bars["DevExpress"]);
					Assert.Equal("DXCore &Options...", devExpress.Find("Options").Caption);
					Assert.Equal("&New Plug-in...", devExpress.Find("NewPlugIn").Caption);
					Assert.Equal("Run TestPlugIn.Demand", devExpress.Find("TestPlugIn.Demand.Action").Caption);
					// Running the command through the DTE executes the proxy, which loads Demand
					// and replaces the proxy with the real action.
					dte.ExecuteCommand("TestPlugIn.Demand.Action", "");
					Assert.False(CodeRush.Command.IsProxy("TestPlugIn.Demand.Action"));
					Assert.Equal("TestPlugIn.Demand.Action executed", DevExpress.CodeRush.Diagnostics.MasterLog.Items[DevExpress.CodeRush.Diagnostics.MasterLog.Items.Count - 1].Message);
				}
				finally
				{
					dxcore.OnDisconnection();
				}
				// Disconnecting leaves CodeRush.Loader null. This is checked after the finally, so
				// it holds only when the disconnect ran.
				Assert.Null(CodeRush.Loader);
			}
		}
	}
}
