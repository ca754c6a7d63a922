/*
 * A wizard page that asks whether to add a CodeRush options page item and, if so, collects its
 * file name, category and page name. Categories are loaded at construction from the "Registered"
 * section of "Options Services.ini". The include checkbox enables or disables the other controls.
 * Text changes refresh the full-name label and the wizard buttons, which depend on
 * IsFinishEnabled. On Back or Finish, SetManifestValues adds a manifest entry keyed by the
 * formatted file name and stores that key in _FileName. On later visits, Entered removes that
 * entry so it can be added again without piling up copies.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics.Wizards;

using DevExpress.CodeRush.Controls.Utils;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Controls.XtraEditors.Controls;

namespace DevExpress.CodeRush.Wizards
{
    [ComVisible(false)]
    public class SetupOptionsPage :	DevExpress.CodeRush.Wizards.WizardPage
    {
        private DevExpress.CodeRush.Controls.XtraEditors.CheckEdit chkIncludeOptions;
        private DevExpress.CodeRush.Controls.XtraEditors.TextEdit edtPageName;
        private System.Windows.Forms.Label lblCategory;
        private System.Windows.Forms.Label lblPageName;
        private System.Windows.Forms.Label lblFullNameCaption;
        private System.Windows.Forms.Label lblFullName;
        private DevExpress.CodeRush.Controls.XtraEditors.CheckEdit chkStandardName;
        private DevExpress.CodeRush.Controls.XtraEditors.TextEdit edtFileName;
        private System.Windows.Forms.Label lblFileName;
        private DevExpress.CodeRush.Controls.XtraEditors.ComboBoxEdit cbxCategory;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Holds the manifest key last set by SetManifestValues, so Entered can remove it. It stays
        /// empty until a non-empty formatted name is computed.
        /// </summary>
        private string _FileName = string.Empty;

        public SetupOptionsPage()
            : base()
        {
            // InitPage fills cbxCategory and configures edtFileName's formatter, so the controls
            // must exist first.
            InitializeComponent();
            InitPage();
        }

        public SetupOptionsPage(CodeRushProjectForm aForm)
            : base(aForm)
        {
            InitializeComponent();
            InitPage();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.chkIncludeOptions = new DevExpress.CodeRush.Controls.XtraEditors.CheckEdit();
            this.edtPageName = new DevExpress.CodeRush.Controls.XtraEditors.TextEdit();
            this.lblCategory = new System.Windows.Forms.Label();
            this.lblPageName = new System.Windows.Forms.Label();
            this.lblFullNameCaption = new System.Windows.Forms.Label();
            this.lblFullName = new System.Windows.Forms.Label();
            this.chkStandardName = new DevExpress.CodeRush.Controls.XtraEditors.CheckEdit();
            this.lblFileName = new System.Windows.Forms.Label();
            this.edtFileName = new DevExpress.CodeRush.Controls.XtraEditors.TextEdit();
            this.cbxCategory = new DevExpress.CodeRush.Controls.XtraEditors.ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)(this.chkIncludeOptions.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtPageName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkStandardName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCategory.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // chkIncludeOptions
            // 
            this.chkIncludeOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.chkIncludeOptions.Location = new System.Drawing.Point(36, 36);
            this.chkIncludeOptions.Name = "chkIncludeOptions";
            this.chkIncludeOptions.Properties.Caption = "Include a CodeRush options page in this project.";
            this.chkIncludeOptions.Size = new System.Drawing.Size(440, 19);
            this.chkIncludeOptions.TabIndex = 1;
            this.chkIncludeOptions.CheckedChanged += new System.EventHandler(this.chkIncludeOptions_CheckedChanged);
            // 
            // edtPageName
            // 
            this.edtPageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.edtPageName.EditValue = "";
            this.edtPageName.Location = new System.Drawing.Point(136, 160);
            this.edtPageName.Name = "edtPageName";
            this.edtPageName.Properties.BorderStyle = DevExpress.CodeRush.Controls.XtraEditors.Controls.BorderStyles.HotFlat;
            this.edtPageName.Properties.Enabled = false;
            this.edtPageName.Size = new System.Drawing.Size(212, 21);
            this.edtPageName.TabIndex = 5;
            this.edtPageName.TextChanged += new System.EventHandler(this.Edit_TextChanged);
            // 
            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Enabled = false;
            this.lblCategory.Location = new System.Drawing.Point(72, 133);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new System.Drawing.Size(53, 16);
            this.lblCategory.TabIndex = 3;
            this.lblCategory.Text = "Category:";
            this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblPageName
            // 
            this.lblPageName.AutoSize = true;
            this.lblPageName.Enabled = false;
            this.lblPageName.Location = new System.Drawing.Point(62, 162);
            this.lblPageName.Name = "lblPageName";
            this.lblPageName.Size = new System.Drawing.Size(65, 16);
            this.lblPageName.TabIndex = 4;
            this.lblPageName.Text = "Page name:";
            this.lblPageName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFullNameCaption
            // 
            this.lblFullNameCaption.AutoSize = true;
            this.lblFullNameCaption.Enabled = false;
            this.lblFullNameCaption.Location = new System.Drawing.Point(69, 196);
            this.lblFullNameCaption.Name = "lblFullNameCaption";
            this.lblFullNameCaption.Size = new System.Drawing.Size(57, 16);
            this.lblFullNameCaption.TabIndex = 5;
            this.lblFullNameCaption.Text = "Full name:";
            this.lblFullNameCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // lblFullName
            // 
            this.lblFullName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFullName.AutoSize = true;
            this.lblFullName.Enabled = false;
            this.lblFullName.Location = new System.Drawing.Point(136, 197);
            this.lblFullName.Name = "lblFullName";
            this.lblFullName.Size = new System.Drawing.Size(0, 16);
            this.lblFullName.TabIndex = 6;
            this.lblFullName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // chkStandardName
            // 
            this.chkStandardName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.chkStandardName.EditValue = true;
            this.chkStandardName.Location = new System.Drawing.Point(136, 100);
            this.chkStandardName.Name = "chkStandardName";
            this.chkStandardName.Properties.Caption = "Follow CodeRush naming conventions";
            this.chkStandardName.Properties.Enabled = false;
            this.chkStandardName.Size = new System.Drawing.Size(340, 19);
            this.chkStandardName.TabIndex = 3;
            this.chkStandardName.CheckedChanged += new System.EventHandler(this.chkStandardName_CheckedChanged);
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Enabled = false;
            this.lblFileName.Location = new System.Drawing.Point(69, 75);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(57, 16);
            this.lblFileName.TabIndex = 9;
            this.lblFileName.Text = "File name:";
            this.lblFileName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // edtFileName
            // 
            this.edtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.edtFileName.EditValue = "";
            this.edtFileName.Location = new System.Drawing.Point(136, 72);
            this.edtFileName.Name = "edtFileName";
            this.edtFileName.Properties.BorderStyle = DevExpress.CodeRush.Controls.XtraEditors.Controls.BorderStyles.HotFlat;
            this.edtFileName.Properties.Enabled = false;
            this.edtFileName.Properties.MaskData.Blank = " ";
            this.edtFileName.Size = new System.Drawing.Size(212, 21);
            this.edtFileName.TabIndex = 2;
            this.edtFileName.TextChanged += new System.EventHandler(this.edtFileName_TextChanged);
            // 
            // cbxCategory
            // 
            this.cbxCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.cbxCategory.EditValue = "";
            this.cbxCategory.Location = new System.Drawing.Point(136, 132);
            this.cbxCategory.Name = "cbxCategory";
            this.cbxCategory.Properties.BorderStyle = DevExpress.CodeRush.Controls.XtraEditors.Controls.BorderStyles.HotFlat;
            this.cbxCategory.Properties.Buttons.AddRange(new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton[] {
            new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton(DevExpress.CodeRush.Controls.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbxCategory.Properties.Enabled = false;
            this.cbxCategory.Size = new System.Drawing.Size(212, 21);
            this.cbxCategory.TabIndex = 4;
            this.cbxCategory.TextChanged += new System.EventHandler(this.Edit_TextChanged);
            // 
            // SetupOptionsPage
            // 
            this.Controls.Add(this.cbxCategory);
            this.Controls.Add(this.chkStandardName);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.edtFileName);
            this.Controls.Add(this.lblFullName);
            this.Controls.Add(this.lblFullNameCaption);
            this.Controls.Add(this.edtPageName);
            this.Controls.Add(this.lblPageName);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.chkIncludeOptions);
            this.Name = "SetupOptionsPage";
            ((System.ComponentModel.ISupportInitialize)(this.chkIncludeOptions.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtPageName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkStandardName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edtFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbxCategory.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Enables or disables every input and label at once. The buttons are refreshed because
        /// IsFinishEnabled depends on this checkbox.
        /// </summary>
        private void chkIncludeOptions_CheckedChanged(object aSender, System.EventArgs ea)
        {
            bool lEnabled = chkIncludeOptions.Checked;

            lblFileName.Enabled = lEnabled;
            edtFileName.Enabled = lEnabled;
            chkStandardName.Enabled = lEnabled;
            lblCategory.Enabled = lEnabled;
            cbxCategory.Enabled = lEnabled;
            lblPageName.Enabled = lEnabled;
            edtPageName.Enabled = lEnabled;
            lblFullNameCaption.Enabled = lEnabled;
            lblFullName.Enabled = lEnabled;
            UpdateButtons();
        }

        /// <summary>
        /// PlugInNameFormatter renders the file name according to this format string.
        /// SetManifestValues uses the rendered text, not the raw value, so toggling this changes
        /// the manifest file name.
        /// </summary>
        private void chkStandardName_CheckedChanged(object aSender, System.EventArgs ea)
        {
            if (chkStandardName.Checked)
                edtFileName.Properties.DisplayFormat.FormatString = "OP";
            else
                edtFileName.Properties.DisplayFormat.FormatString = "";
        }

        /// <summary>
        /// For example, category "Editor" and page "Colors" give "Editor\Colors". An empty page
        /// name gives "Editor", and an empty category gives "Colors". The backslash is added only
        /// when both parts are non-empty.
        /// </summary>
        private void Edit_TextChanged(object aSender, System.EventArgs ea)
        {
            string lFullName = cbxCategory.Text;

            if (lFullName != null && lFullName.Length > 0 && edtPageName.Text.Length > 0)
                lFullName += @"\";

            lFullName += edtPageName.Text;

            lblFullName.Text = lFullName;
            UpdateButtons();
        }

        private void edtFileName_TextChanged(object sender, System.EventArgs e)
        {
            UpdateButtons();
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads a counted list stored as key_Count plus key_0 through key_(Count-1). For example,
        /// Categories_Count=2 reads Categories_0 and Categories_1. A missing count gives an empty
        /// array, and a missing item becomes an empty string. A non-numeric count makes
        /// Convert.ToInt32 throw.
        /// </summary>
        private string[] ReadStrings(IniFile iniFile, string section, string key)
        {
            string countKey = key + "_Count";
            if (!iniFile.ValueExists(section, countKey))
                return new string[0];
            int count = Convert.ToInt32(iniFile.GetValue(section, countKey));
            string[] strings = new string[count];
            for (int i = 0; i < count; i++)
            {
                string stringKey = string.Format("{0}_{1}", key, i);
                if (iniFile.ValueExists(section, stringKey))
                    strings[i] = iniFile.GetValue(section, stringKey);
                else
                    strings[i] = string.Empty;
            }
            return strings;
        }

        protected override void Dispose(bool aDisposing)
        {
            if (aDisposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(aDisposing);
        }

        protected void InitPage()
        {
            ZenmeRixPaths lPaths = new ZenmeRixPaths();
            IniFile optionsIni = new IniFile(lPaths.GetSettingsReadPath("Options Services.ini"));
            cbxCategory.Properties.Items.AddRange(ReadStrings(optionsIni, "Registered", "Categories"));

            // The "OP" format string is applied only when standard naming is checked, matching
            // chkStandardName's initial value of true.
            edtFileName.Properties.DisplayFormat.FormatType = FormatType.Custom;
            edtFileName.Properties.DisplayFormat.Format = new PlugInNameFormatter();

            if (chkStandardName.Checked)
                edtFileName.Properties.DisplayFormat.FormatString = "OP";
        }

        /// <summary>
        /// Does nothing when the options page is not included or the formatted name is empty. In
        /// that case _FileName keeps the value just computed, or its previous value if the page is
        /// not included.
        /// </summary>
        protected void SetManifestValues()
        {
            if (!chkIncludeOptions.Checked)
                return;

            _FileName = edtFileName.Properties.GetDisplayText(edtFileName.EditValue);

            if (_FileName == string.Empty)
                return;

            Manifest.Add(_FileName, typeof(OptionsPageItemWizard), cbxCategory.Text, edtPageName.Text);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// On the first view nothing was added yet. On later visits, the entry from the previous
        /// Back or Finish is removed before the user edits the values again.
        /// </summary>
        public override void Entered()
        {
            if (!FirstView && _FileName != string.Empty)
                Manifest.Remove(_FileName);
        }

        public override void BackClicked()
        {
            SetManifestValues();
        }

        public override void FinishClicked()
        {
            SetManifestValues();
        }

        /// <summary>
        /// When the options page is included, all three text fields must be non-empty. Otherwise
        /// Finish is always allowed.
        /// </summary>
        public override bool IsFinishEnabled
        {
            get
            {
                if (chkIncludeOptions.Checked)
                    return (edtFileName.Text != string.Empty) && (cbxCategory.Text != string.Empty) && (edtPageName.Text != string.Empty);
                else
                    return true;
            }
        }
        #endregion
    }
}
