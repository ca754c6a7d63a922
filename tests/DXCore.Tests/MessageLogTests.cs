/*
 * Drives the Message Log plug-in end to end. The constructor copies the plug-in assembly into the
 * PlugIns folder and connects DXCore to a new Dte. Dispose closes every open form, disconnects,
 * and disposes the plug-in install. Tests find the shown MessageWindow through Frame and Window,
 * read its private fields by reflection with Field, and press its toolbar buttons with Click,
 * which pumps messages so handlers run before the next assertion. The tests cover the Tools menu
 * commands, the tree commands and persisted window settings, custom cell drawing, opening under
 * the DX-only loader override, and the max-entries options page.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.XtraBars;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Controls.XtraTreeList;
using DevExpress.CodeRush.Controls.XtraTreeList.Nodes;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics;
using DevExpress.CodeRush.VSCore;
using DX_MessageLog;
using VisualStudio;
using Xunit;

namespace DXCore.Tests
{
	// The Message Log plug-in, loaded from the PlugIns folder by DXCore started in the Visual Studio stand-in.
	public class MessageLogTests : IDisposable
	{
		/// <summary>
		/// Shared by every test in the class; the drawing test expects this LightYellow colour in
		/// the background of the time stamp cell.
		/// </summary>
		private static LogObject TestLog = new LogObject("Tests", Color.LightYellow);
		/// <summary>
		/// Its Root is where the save test writes its file; it is disposed last in Dispose, after
		/// DXCore has disconnected.
		/// </summary>
		private InstalledPlugIns _Install = new InstalledPlugIns(new string[0]);
		private Dte _Dte = new Dte();
		private Connect _DXCore = new Connect();

		public MessageLogTests()
		{
			// The copy happens before OnConnection so the loader sees the plug-in in PlugIns;
			// File.Copy without overwrite throws if the target file already exists.
			File.Copy(typeof(MessageLogPlugIn).Assembly.Location, Path.Combine(ZenmeRixPaths.GetInstance().PlugInsPath, "DX_MessageLog.dll"));
			_DXCore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(_Dte));
		}

		public void Dispose()
		{
			// Iterates over a copy, because closing a form removes it from Application.OpenForms
			// and would change the collection while it is enumerated.
			foreach (Form form in new System.Collections.ArrayList(Application.OpenForms))
				form.Close();
			_DXCore.OnDisconnection();
			_Install.Dispose();
		}

		/// <summary>
		/// Returns the first visible form whose first child control is a MessageWindow, or null
		/// when the log is not shown; Window and Field then throw NullReferenceException.
		/// </summary>
		private Form Frame
		{
			get
			{
				foreach (Form form in Application.OpenForms)
					if (form.Visible && form.Controls.Count > 0 && form.Controls[0] is MessageWindow)
						return form;
				return null;
			}
		}
		private MessageWindow Window { get { return (MessageWindow)Frame.Controls[0]; } }
		/// <summary>
		/// Reads a non-public instance field of the shown MessageWindow by name; an unknown name
		/// makes GetField return null, which then throws on GetValue.
		/// </summary>
		private T Field<T>(string name)
		{
			return (T)typeof(MessageWindow).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window);
		}
		/// <summary>
		/// DoEvents lets the messages queued by the click be handled before the test inspects the
		/// window.
		/// </summary>
		private void Click(string item)
		{
			Field<BarButtonItem>(item).PerformClick();
			Application.DoEvents();
		}
		/// <summary>
		/// The status text reads "N Items", for example "3 Items" once a parent, its child and one
		/// more message are logged.
		/// </summary>
		private string Status { get { return Field<System.Windows.Forms.StatusBar>("status").Text; } }

		[Fact]
		public void TheToolsMenuShowsAndSavesTheLog()
		{
			MenuBarTools tools = new MenuBarTools();
			// The show command has a spaced caption, while the save command's caption is its own
			// tag.
			Assert.Equal("Show Message Log", tools.Caption("ShowMessageLog"));
			Assert.Equal("SaveMessageLog", tools.Caption("SaveMessageLog"));

			_Dte.ExecuteCommand("ShowMessageLog", "");
			Assert.Equal("Messages", Frame.Text);
			// The count is taken from MasterLog, so the status must match whatever was logged
			// during startup.
			Assert.Equal(string.Format("{0} Items", MasterLog.Items.Count), Status);

			string fileName = Path.Combine(_Install.Root, "saved.dxlog");
			// The answer is registered before the command that opens the dialog; it puts the file
			// name into the empty combo box and presses Save.
			Dialogs.Answer("Save ZenmeRix Log", delegate(Form dialog)
			{
				Dialogs.Find<ComboBox>(dialog, delegate(ComboBox box) { return box.Text == ""; }).Text = fileName;
				Dialogs.Click(dialog, "Save");
			});
			_Dte.ExecuteCommand("SaveMessageLog", "");
			// Startup logging includes the loader's initializing line, so the saved file must
			// contain it.
			Assert.Contains("Initializing loader engine...", File.ReadAllText(fileName));
		}

		/// <summary>
		/// Reads a menu item's caption from the Tools bar by the item's tag.
		/// </summary>
		private class MenuBarTools
		{
			public string Caption(string tag)
			{
				return Manager.Menus.Bars["Tools"].Find(tag).Caption;
			}
		}

		[Fact]
		public void TheWindowsCommandsActOnTheTreeAndItsSettingsAreKept()
		{
			_Dte.ExecuteCommand("ShowMessageLog", "");
			TreeList tree = Field<TreeList>("tlLogItems");

			// Clearing first makes the item counts below exact.
			Click("cmdClearLog");
			Assert.Empty(MasterLog.Items);
			Assert.Equal("0 Items", Status);

			// Enter and Exit nest the strings item under Parent, so the tree holds one root with
			// one child plus Last: 3 items, with the newest one focused.
			TestLog.Enter("Parent");
			TestLog.SendStrings("Child with data", new string[] { "first line", "second line" });
			TestLog.Exit();
			TestLog.SendMsg("Last");
			Assert.Equal("3 Items", Status);
			Assert.Equal("Last", tree.FocusedNode.GetDisplayText("Message"));

			// Nodes[0] is Parent, the only node that has a child.
			TreeListNode parent = (TreeListNode)tree.Nodes[0];
			Click("cmdExpandAll");
			Assert.True(parent.Expanded, "expanded");
			Click("cmdCollapseAll");
			Assert.False(parent.Expanded);

			Click("cmdWordWrap");
			// Word wrap shows as an editor attached to the Message column.
			Assert.NotNull(tree.Columns["Message"].ColumnEdit);

			Panel dataView = Field<Panel>("pnlDataView");
			// Bottom placement is chosen before the child is focused; the child's data lines then
			// fill the memo in the visible data view.
			Click("cmdDataViewOnBottom");
			tree.FocusedNode = (TreeListNode)parent.Nodes[0];
			Assert.True(dataView.Visible, "data view");
			Assert.Equal(DockStyle.Bottom, dataView.Dock);
			Assert.Equal(new string[] { "first line", "second line" }, Field<MemoEdit>("memDataView").Lines);
			Click("cmdDataViewOnRight");
			Assert.Equal(DockStyle.Right, dataView.Dock);
			Click("cmdDataViewDontDisplay");
			Assert.False(dataView.Visible);
			// Bottom is left selected so that the reopen below can check it was persisted.
			Click("cmdDataViewOnBottom");

			// Closing the window writes the settings file; reopening must restore word wrap and
			// the bottom placement.
			Frame.Close();
			Assert.True(File.Exists(CodeRush.Options.Paths.GetSettingsReadPath("Tool Windows\\Messages Log.xml")));
			_Dte.ExecuteCommand("ShowMessageLog", "");
			Assert.True(Field<BarButtonItem>("cmdWordWrap").Down, "word wrap kept");
			Assert.True(Field<BarButtonItem>("cmdDataViewOnBottom").Down, "bottom kept");
			Assert.False(Field<BarButtonItem>("cmdDataViewDontDisplay").Down);
		}

		[Fact]
		public void TheMessagesWindowDrawsMessageAndTimeStampInTheCategorysColour()
		{
			_Dte.ExecuteCommand("ShowMessageLog", "");
			TreeList tree = Field<TreeList>("tlLogItems");
			Click("cmdClearLog");
			TestLog.SendMsg("Drawn");
			Dictionary<string, Rectangle> cells = new Dictionary<string, Rectangle>();
			// Records the bounds of each cell the plug-in draws itself (Handled), keyed by column
			// field name; DrawToBitmap raises the event.
			tree.CustomDrawNodeCell += delegate(object sender, CustomDrawNodeCellEventArgs e) { if (e.Handled) cells[e.Column.FieldName] = e.Bounds; };
			Bitmap bitmap = new Bitmap(tree.Width, tree.Height);
			tree.DrawToBitmap(bitmap, tree.ClientRectangle);

			// Exactly these two columns are custom drawn, with Message before TimeStamp.
			Assert.Equal(new string[] { "Message", "TimeStamp" }, cells.Keys);
			Rectangle time = cells["TimeStamp"];
			Assert.True(time.Left >= cells["Message"].Right, "side by side");
			// The point 3 pixels in from the top right corner of the time stamp cell is
			// background, which must be the category colour.
			Assert.Equal(Color.LightYellow.ToArgb(), bitmap.GetPixel(time.Right - 3, time.Top + 3).ToArgb());
			// Counts dark pixels along the middle row of the cell, 2 pixels in from each side; any
			// dark pixel means text was drawn.
			int ink = 0;
			for (int x = time.Left + 2; x < time.Right - 2; x++)
				if (bitmap.GetPixel(x, time.Top + time.Height / 2).GetBrightness() < 0.5)
					ink++;
			Assert.True(ink > 0, "time stamp drawn");
		}

		[Fact]
		public void WhenOnlyDXPlugInsMayLoadTheMessageLogStillOpens()
		{
			// Disconnects, stores the loader override, then reconnects with a new Dte so the
			// setting is read at connection.
			_DXCore.OnDisconnection();
			using (DecoupledStorage storage = new DecoupledStorage("Loader", "Options"))
				storage.WriteBoolean("Overrides", "LoadDXPlugInsOnly", true);
			_Dte = new Dte();
			_DXCore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(_Dte));
			Assert.True(((ILoaderEngine)CodeRush.Loader).LoadDXPlugInsOnly);
			_Dte.ExecuteCommand("ShowMessageLog", "");
			Assert.Equal("Messages", Frame.Text);
		}

		[Fact]
		public void TheOptionsPageKeepsMaxEntriesAndTheLogFollowsIt()
		{
			// The first dialog changes the default of 2000 to 500; OK applies the value to
			// MasterLog's capacity and to storage.
			using (OptionsDialog dialog = new OptionsDialog())
			{
				dialog.Show();
				dialog.ShowPage("Diagnostics\\Message Log");
				SpinEdit maxEntries = (SpinEdit)dialog.Page.Controls["speMaxItemCount"];
				Assert.Equal(2000, maxEntries.Value);
				maxEntries.Value = 500;
				OK(dialog);
			}
			Assert.Equal(500, MasterLog.Items.Capacity);
			Assert.Equal(500, OptMessageLog.Storage.ReadInt32("Settings", "MaxItemCount", 0));

			using (OptionsDialog dialog = new OptionsDialog())
			{
				dialog.Show();
				dialog.ShowPage("Diagnostics\\Message Log");
				SpinEdit maxEntries = (SpinEdit)dialog.Page.Controls["speMaxItemCount"];
				Assert.Equal(500, maxEntries.Value);
				// Reset restores the 2000 default, and OK applies it back to the log.
				Button("&Reset", dialog).PerformClick();
				Assert.Equal(2000, maxEntries.Value);
				OK(dialog);
			}
			Assert.Equal(2000, MasterLog.Items.Capacity);
		}

		/// <summary>
		/// Searches only the form's direct children and returns null if no button has exactly this
		/// text, including any &amp; mnemonic.
		/// </summary>
		private static Button Button(string text, Form form)
		{
			foreach (Control control in form.Controls)
				if (control is Button && control.Text == text)
					return (Button)control;
			return null;
		}
		private static void OK(Form form)
		{
			Button("OK", form).PerformClick();
		}
	}
}
