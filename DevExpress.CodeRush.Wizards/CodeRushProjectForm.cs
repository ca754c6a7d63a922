/*
 * Runs a modal wizard that shows one page at a time in a panel under a bold caption, with four
 * buttons below. The public constructor builds the project form, whose manifest already holds one
 * item. The private constructor wraps each page of a wizard type and leaves the manifest null.
 * ShowPage switches pages, then UpdateButtons enables the buttons from the page's flags and
 * position. GetManifest and Run read results only after the form closes with OK.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Wizards.Controls;

namespace DevExpress.CodeRush.Wizards
{
	// The CodeRush project wizard: the project's name (asked for when it is not known), then its pages, with
	// Back, Next, Finish and Cancel. Finish gives the manifest of the items the new project gets.
	// It also runs an author's project wizard type: the type's pages, then its Execute on the project.
	[ComVisible(false)]
	public class CodeRushProjectForm : System.Windows.Forms.Form
	{
		private const string STR_StandardPlugIn = "PlugIn1";

		private BorderedPanel pnlHeader;
		private System.Windows.Forms.Label lblCaption;
		private System.Windows.Forms.Label lblProjectName;
		private TextEdit edtProjectName;
		private System.Windows.Forms.Panel pnlPage;
		private Line lineButtons;
		private SimpleButton btnBack;
		private SimpleButton btnNext;
		private SimpleButton btnFinish;
		private SimpleButton btnCancel;

		/// <summary>
		/// Null for a form built from a wizard type, which makes UpdateButtons skip the
		/// project-name check.
		/// </summary>
		private ProjectManifest _Manifest;
		private WizardPage[] _Pages;
		/// <summary>
		/// Stays -1 until the first ShowPage; Page must not be read before then, and both ShowPage
		/// and UpdateButtons test for it.
		/// </summary>
		private int _PageIndex = -1;

		public CodeRushProjectForm(string aProjectName, bool aAskProjectName, string aLanguage)
		{
			InitializeComponent();
			_Manifest = new ProjectManifest(aLanguage);
			_Manifest.Add(STR_StandardPlugIn, typeof(StandardPlugInItemWizard), new object[0]);
			edtProjectName.Text = aProjectName;
			lblProjectName.Visible = aAskProjectName;
			edtProjectName.Visible = aAskProjectName;
			_Pages = new WizardPage[] { new SetupOptionsPage(this) };
			ShowPage(0);
		}

		// An author's page; moving on from it asks its Validate.
		private class TypePage : WizardPage
		{
			private BaseProjectWizardPage _Page;

			public TypePage(CodeRushProjectForm aForm, BaseProjectWizardPage aPage) : base(aForm)
			{
				_Page = aPage;
				Text = aPage.Caption;
				aPage.Dock = DockStyle.Fill;
				Controls.Add(aPage);
			}

			public bool CanLeave()
			{
				return _Page.Validate();
			}
		}

		/// <summary>
		/// Used only by Run, which needs at least one page here: with none, ShowPage(0) still picks
		/// index 0, and the array has no such entry.
		/// </summary>
		private CodeRushProjectForm(BaseProjectWizardType aType)
		{
			InitializeComponent();
			Text = aType.Description;
			lblProjectName.Visible = false;
			edtProjectName.Visible = false;
			_Pages = new WizardPage[aType.WizardPageCount];
			for (int i = 0; i < _Pages.Length; i++)
				_Pages[i] = new TypePage(this, aType.GetWizardPage(i));
			ShowPage(0);
		}

		private bool CanLeave()
		{
			// Only an author's page can refuse; any other page may always be left.
			return !(Page is TypePage) || ((TypePage)Page).CanLeave();
		}

		/// <summary>
		/// aRight is the right edge plus a 5-pixel gap: 490 gives a button from 405 to 485, so the
		/// four buttons sit 85 pixels apart.
		/// </summary>
		private SimpleButton AddButton(string aText, int aRight)
		{
			SimpleButton lButton = new SimpleButton();
			lButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			lButton.Location = new Point(aRight - 85, 380);
			lButton.Size = new Size(80, 27);
			lButton.Text = aText;
			Controls.Add(lButton);
			return lButton;
		}

		private void InitializeComponent()
		{
			this.pnlHeader = new BorderedPanel();
			this.lblCaption = new System.Windows.Forms.Label();
			this.lblProjectName = new System.Windows.Forms.Label();
			this.edtProjectName = new TextEdit();
			this.pnlPage = new System.Windows.Forms.Panel();
			this.lineButtons = new Line();
			this.SuspendLayout();
			this.ClientSize = new System.Drawing.Size(490, 415);
			this.btnBack = AddButton("< &Back", 235);
			this.btnNext = AddButton("&Next >", 320);
			this.btnFinish = AddButton("&Finish", 405);
			this.btnCancel = AddButton("&Cancel", 490);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			// 
			// pnlHeader
			// 
			this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlHeader.Height = 40;
			this.pnlHeader.Controls.Add(this.lblCaption);
			this.lblCaption.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblCaption.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.lblCaption.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblProjectName, edtProjectName
			// 
			this.lblProjectName.Location = new System.Drawing.Point(8, 50);
			this.lblProjectName.Size = new System.Drawing.Size(90, 20);
			this.lblProjectName.Text = "Project name:";
			this.edtProjectName.Location = new System.Drawing.Point(100, 48);
			this.edtProjectName.Size = new System.Drawing.Size(250, 21);
			this.edtProjectName.TextChanged += new System.EventHandler(this.edtProjectName_TextChanged);
			// 
			// pnlPage, lineButtons
			// 
			this.pnlPage.Location = new System.Drawing.Point(6, 76);
			this.pnlPage.Size = new System.Drawing.Size(478, 290);
			this.lineButtons.Direction = LineDirection.Horizontal;
			this.lineButtons.Location = new System.Drawing.Point(6, 370);
			this.lineButtons.Size = new System.Drawing.Size(478, 2);
			this.btnBack.Click += new System.EventHandler(this.btnBack_Click);
			this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
			this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// CodeRushProjectForm
			// 
			this.CancelButton = this.btnCancel;
			this.Controls.AddRange(new System.Windows.Forms.Control[] { this.lineButtons, this.pnlPage, this.edtProjectName, this.lblProjectName, this.pnlHeader });
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New CodeRush Plug-in Project";
			this.ResumeLayout(false);
		}

		private WizardPage Page
		{
			get { return _Pages[_PageIndex]; }
		}

		private void ShowPage(int aIndex)
		{
			if (_PageIndex >= 0)
			{
				Page.Exited();
				Page.FirstView = false;
				pnlPage.Controls.Remove(Page);
			}
			// Clamps into the page range: with 3 pages, 5 becomes 2 and -1 becomes 0.
			_PageIndex = Math.Max(0, Math.Min(aIndex, _Pages.Length - 1));
			Page.Dock = DockStyle.Fill;
			pnlPage.Controls.Add(Page);
			lblCaption.Text = "  " + (Page.Text.Length > 0 ? Page.Text : Text);
			// UpdateButtons comes after Entered so it reads the flags as the new page leaves them.
			Page.Entered();
			UpdateButtons();
		}

		private void edtProjectName_TextChanged(object aSender, EventArgs ea)
		{
			UpdateButtons();
		}
		private void btnBack_Click(object aSender, EventArgs ea)
		{
			if (!CanLeave())
				return;
			Page.BackClicked();
			// The offset comes from the page, and ShowPage turns a jump past either end into the
			// first or last page.
			ShowPage(_PageIndex - Page.BackPageOffset);
		}
		private void btnNext_Click(object aSender, EventArgs ea)
		{
			if (!CanLeave())
				return;
			Page.NextClicked();
			ShowPage(_PageIndex + Page.NextPageOffset);
		}
		private void btnFinish_Click(object aSender, EventArgs ea)
		{
			if (!CanLeave())
				return;
			Page.FinishClicked();
			// Setting DialogResult closes the modal form; GetManifest and Run act only on OK.
			DialogResult = DialogResult.OK;
		}
		private void btnCancel_Click(object aSender, EventArgs ea)
		{
			Page.CancelClicked();
		}

		public void UpdateButtons()
		{
			if (_PageIndex < 0)
				return;
			btnBack.Enabled = _PageIndex > 0 && Page.IsBackEnabled;
			btnNext.Enabled = _PageIndex < _Pages.Length - 1 && Page.IsNextEnabled;
			// Finish needs the last page and the page's consent, and on the project form a
			// non-blank name too; when the name is asked for it starts empty, so Finish stays off
			// until one is typed.
			btnFinish.Enabled = (_Manifest == null || ProjectNameDefined) && Page.IsFinishEnabled && _PageIndex == _Pages.Length - 1;
			btnCancel.Enabled = Page.IsCancelEnabled;
			switch (Page.AcceptButton)
			{
				case ButtonKind.Back: AcceptButton = btnBack; break;
				case ButtonKind.Next: AcceptButton = btnNext; break;
				case ButtonKind.Cancel: AcceptButton = btnCancel; break;
				default: AcceptButton = btnFinish; break;
			}
		}

		public ProjectManifest Manifest
		{
			get { return _Manifest; }
		}
		public string ProjectName
		{
			// Trimmed, so a name of only spaces counts as none.
			get { return edtProjectName.Text.Trim(); }
			set { edtProjectName.Text = value; }
		}
		public bool ProjectNameDefined
		{
			get { return ProjectName.Length > 0; }
		}

		/// <summary>
		/// Returns null on any close but OK and leaves aProjectName as given; on OK, aProjectName
		/// gets the trimmed name.
		/// </summary>
		private static ProjectManifest GetManifest(IWin32Window aOwner, ref string aProjectName, bool aAskProjectName, string aLanguage)
		{
			using (CodeRushProjectForm lForm = new CodeRushProjectForm(aProjectName, aAskProjectName, aLanguage))
			{
				if (lForm.ShowDialog(aOwner) != DialogResult.OK)
					return null;
				aProjectName = lForm.ProjectName;
				return lForm.Manifest;
			}
		}
		// Runs the wizard type on the project: its pages, if it has any, then its Execute.
		public static WizardResult Run(BaseProjectWizardType aType, EnvDTE.DTE aApplicationObject, IWin32Window aOwner, SupportedLanguage aLanguage, EnvDTE.Project aProject)
		{
			// A cancelled dialog returns Cancelled without calling Execute.
			if (aType.WizardPageCount > 0)
				using (CodeRushProjectForm lForm = new CodeRushProjectForm(aType))
					if (lForm.ShowDialog(aOwner) != DialogResult.OK)
						return WizardResult.Cancelled;
			return aType.Execute(new WizardContext(aApplicationObject, aOwner, aLanguage, aProject));
		}
		public static ProjectManifest GetManifest(IWin32Window aOwner, string aProjectName, string aLanguage)
		{
			return GetManifest(aOwner, ref aProjectName, false, aLanguage);
		}
		public static ProjectManifest GetManifest(IWin32Window aOwner, out string aProjectName, string aLanguage)
		{
			aProjectName = string.Empty;
			return GetManifest(aOwner, ref aProjectName, true, aLanguage);
		}
	}
}
