using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.CodeRush.PlugInCore;

namespace DevExpress.CodeRush.Core
{
	// DXCore's options dialog: the registered pages on the left, the chosen page on the right. A page is
	// prepared with its storage when chosen; OK commits every prepared page into its storage, saves it and
	// tells the plug-ins; Reset restores the shown page's defaults.
	public class OptionsDialog : Form
	{
		private ListBox _Pages = new ListBox();
		private Panel _PagePanel = new Panel();
		private System.Collections.Hashtable _Prepared = new System.Collections.Hashtable();
		private OptionsPage _Page;

		public OptionsDialog()
		{
			Text = "DXCore Options";
			Size = new Size(560, 360);
			StartPosition = FormStartPosition.CenterScreen;
			Button ok = AddButton("OK", 0, DialogResult.OK);
			Button cancel = AddButton("Cancel", 1, DialogResult.Cancel);
			Button reset = AddButton("&Reset", 2, DialogResult.None);
			AcceptButton = ok;
			CancelButton = cancel;
			ok.Click += delegate { Commit(); };
			reset.Click += delegate { if (_Page != null) _Page.RaiseRestoreDefaults(); };
			_Pages.Dock = DockStyle.Left;
			_Pages.Width = 170;
			_Pages.Items.AddRange(CodeRush.Options.Names);
			_Pages.SelectedIndexChanged += delegate { ShowPage((string)_Pages.SelectedItem); };
			_PagePanel.Dock = DockStyle.Fill;
			Controls.Add(_PagePanel);
			Controls.Add(_Pages);
			if (_Pages.Items.Count > 0)
				_Pages.SelectedIndex = 0;
		}

		private Button AddButton(string text, int index, DialogResult result)
		{
			Button button = new Button();
			button.Text = text;
			button.DialogResult = result;
			button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			button.Location = new Point(ClientSize.Width - 85 * (3 - index), ClientSize.Height - 30);
			Controls.Add(button);
			return button;
		}

		// The page, by "Category\Page name"; a page of a plug-in that is not loaded loads it.
		public OptionsPage Page { get { return _Page; } }
		public void ShowPage(string fullName)
		{
			_Pages.SelectedItem = fullName;
			object[] prepared = (object[])_Prepared[fullName];
			if (prepared == null)
			{
				OptionsPageType pageType = CodeRush.Options[fullName];
				if (pageType == null || pageType.PageType == null)
					return;
				OptionsPage page = (OptionsPage)Activator.CreateInstance(pageType.PageType);
				DecoupledStorage storage = CodeRush.Options.GetStorage(pageType.Category, pageType.PageName);
				page.RaisePreparePage(storage);
				prepared = new object[] { pageType, page, storage };
				_Prepared[fullName] = prepared;
			}
			_PagePanel.Controls.Clear();
			_Page = (OptionsPage)prepared[1];
			_Page.Dock = DockStyle.Fill;
			_PagePanel.Controls.Add(_Page);
		}

		private void Commit()
		{
			foreach (object[] prepared in _Prepared.Values)
			{
				DecoupledStorage storage = (DecoupledStorage)prepared[2];
				((OptionsPage)prepared[1]).RaiseCommitChanges(storage);
				storage.Dispose();
			}
			foreach (object[] prepared in _Prepared.Values)
				StandardPlugIn.RaiseOptionsChanged((OptionsPageType)prepared[0]);
		}

		// The dialog, owned by the IDE.
		public static void ShowOptions()
		{
			using (OptionsDialog dialog = new OptionsDialog())
				dialog.ShowDialog(CodeRush.IDE);
		}
	}
}
