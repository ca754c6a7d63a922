/*
 * A dialog that asks for an options page category and page name, showing the combined full name as
 * the user types. Its categories come from the "Categories" list in the "Registered" section of
 * "Options Services.ini". Its size is read from the OptionsPageForm section of Wizards.ini at
 * construction and written back on Dispose. GetInfo shows the dialog modally and returns the
 * entered values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;

namespace DevExpress.CodeRush.Wizards
{
	public class OptionsPageItemForm : System.Windows.Forms.Form
	{
		private const string STR_OptionsPageForm = "OptionsPageForm";
		private const string STR_Height = "Height";
		private const string STR_Width = "Width";

		private DevExpress.CodeRush.Controls.XtraEditors.SimpleButton btnOK;
		private System.Windows.Forms.Label lblCategory;
		private DevExpress.CodeRush.Controls.XtraEditors.TextEdit edtPageName;
		private System.Windows.Forms.Label lblPageName;
		private System.Windows.Forms.Label lblFullNameCaption;
		private System.Windows.Forms.Label lblFullName;
		private DevExpress.CodeRush.Controls.XtraEditors.ComboBoxEdit cbxCategory;
		private DevExpress.CodeRush.Controls.XtraEditors.SimpleButton btnCancel;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent must run first, because LoadSize takes the designed Width and Height
		/// as the minimum size.
		/// </summary>
		public OptionsPageItemForm()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			if ( !DesignMode )
				LoadSize();

			ZenmeRixPaths lPaths = new ZenmeRixPaths();
			IniFile lOptionsServices = new IniFile( lPaths.GetSettingsReadPath( "Options Services.ini" ) );
			cbxCategory.Properties.Items.AddRange( ReadStrings( lOptionsServices, "Registered", "Categories" ) );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this.btnOK = new DevExpress.CodeRush.Controls.XtraEditors.SimpleButton();
			this.lblCategory = new System.Windows.Forms.Label();
			this.edtPageName = new DevExpress.CodeRush.Controls.XtraEditors.TextEdit();
			this.lblPageName = new System.Windows.Forms.Label();
			this.lblFullNameCaption = new System.Windows.Forms.Label();
			this.lblFullName = new System.Windows.Forms.Label();
			this.cbxCategory = new DevExpress.CodeRush.Controls.XtraEditors.ComboBoxEdit();
			this.btnCancel = new DevExpress.CodeRush.Controls.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.edtPageName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbxCategory.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(200, 112);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 27);
			this.btnOK.TabIndex = 3;
			this.btnOK.Text = "&OK";
			// 
			// lblCategory
			// 
			this.lblCategory.AutoSize = true;
			this.lblCategory.Location = new System.Drawing.Point(20, 12);
			this.lblCategory.Name = "lblCategory";
			this.lblCategory.Size = new System.Drawing.Size(63, 18);
			this.lblCategory.TabIndex = 2;
			this.lblCategory.Text = "Category:";
			this.lblCategory.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// edtPageName
			// 
			this.edtPageName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edtPageName.EditValue = "";
			this.edtPageName.Location = new System.Drawing.Point(86, 42);
			this.edtPageName.Name = "edtPageName";
			this.edtPageName.Properties.BorderStyle = DevExpress.CodeRush.Controls.XtraEditors.Controls.BorderStyles.UltraFlat;
			this.edtPageName.Size = new System.Drawing.Size(299, 24);
			this.edtPageName.TabIndex = 1;
			this.edtPageName.TextChanged += new System.EventHandler(this.Edit_TextChanged);
			// 
			// lblPageName
			// 
			this.lblPageName.AutoSize = true;
			this.lblPageName.Location = new System.Drawing.Point(7, 43);
			this.lblPageName.Name = "lblPageName";
			this.lblPageName.Size = new System.Drawing.Size(77, 18);
			this.lblPageName.TabIndex = 4;
			this.lblPageName.Text = "Page name:";
			this.lblPageName.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFullNameCaption
			// 
			this.lblFullNameCaption.AutoSize = true;
			this.lblFullNameCaption.Location = new System.Drawing.Point(17, 80);
			this.lblFullNameCaption.Name = "lblFullNameCaption";
			this.lblFullNameCaption.Size = new System.Drawing.Size(67, 18);
			this.lblFullNameCaption.TabIndex = 5;
			this.lblFullNameCaption.Text = "Full name:";
			this.lblFullNameCaption.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// lblFullName
			// 
			this.lblFullName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblFullName.Location = new System.Drawing.Point(86, 80);
			this.lblFullName.Name = "lblFullName";
			this.lblFullName.Size = new System.Drawing.Size(299, 21);
			this.lblFullName.TabIndex = 2;
			this.lblFullName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cbxCategory
			// 
			this.cbxCategory.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.cbxCategory.EditValue = "";
			this.cbxCategory.Location = new System.Drawing.Point(86, 9);
			this.cbxCategory.Name = "cbxCategory";
			this.cbxCategory.Properties.BorderStyle = DevExpress.CodeRush.Controls.XtraEditors.Controls.BorderStyles.UltraFlat;
			this.cbxCategory.Properties.Buttons.AddRange(new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton[] {
																																	new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton(DevExpress.CodeRush.Controls.XtraEditors.Controls.ButtonPredefines.Down)});
			this.cbxCategory.Size = new System.Drawing.Size(299, 24);
			this.cbxCategory.TabIndex = 0;
			this.cbxCategory.TextChanged += new System.EventHandler(this.Edit_TextChanged);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 112);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 27);
			this.btnCancel.TabIndex = 4;
			this.btnCancel.Text = "&Cancel";
			// 
			// OptionsPageItemForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 148);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.cbxCategory,
																		  this.lblFullName,
																		  this.lblFullNameCaption,
																		  this.edtPageName,
																		  this.lblPageName,
																		  this.lblCategory,
																		  this.btnOK});
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OptionsPageItemForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Options Page";
			((System.ComponentModel.ISupportInitialize)(this.edtPageName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbxCategory.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Handles text changes in both editors. OK is enabled only when a page name is entered.
		/// Category "Editor" with page "Colors" shows "Editor\Colors". An empty category shows just
		/// "Colors", and an empty page shows "Editor" without the backslash.
		/// </summary>
		private void Edit_TextChanged( object aSender, EventArgs ea )
		{
			btnOK.Enabled = ( edtPageName.Text != null ) && ( edtPageName.Text.Length != 0 );

			string lFullName = cbxCategory.Text;
			if ( ( lFullName != null ) && ( lFullName.Length != 0 ) && ( edtPageName.Text.Length != 0 ) )
				lFullName += @"\";

			lFullName += edtPageName.Text;
			lblFullName.Text = lFullName;
		}

		/// <summary>
		/// Width can grow up to the screen width, while min and max heights are equal, so height is
		/// fixed. Missing stored values fall back to the current client size.
		/// </summary>
		private void LoadSize()
		{
			MinimumSize = new System.Drawing.Size( Width, Height );
			MaximumSize = new System.Drawing.Size( Screen.FromControl( this ).Bounds.Width, Height );

			ZenmeRixPaths lPaths = new ZenmeRixPaths();
			IniFile wizardsUI = new IniFile( lPaths.GetSettingsReadPath( "Wizards.ini" ) );
			string lHeight = wizardsUI.GetValue( STR_OptionsPageForm, STR_Height );
			if ( lHeight == null )
				lHeight = Convert.ToString( ClientSize.Height );
			string lWidth = wizardsUI.GetValue( STR_OptionsPageForm, STR_Width );
			if ( lWidth == null )
				lWidth = Convert.ToString( ClientSize.Width );
			ClientSize = new System.Drawing.Size( Convert.ToInt32( lWidth ), Convert.ToInt32( lHeight ) );
		}

		/// <summary>
		/// Writes to the settings write path, which may differ from the read path LoadSize uses.
		/// </summary>
		private void SaveSize()
		{
			ZenmeRixPaths lPaths = new ZenmeRixPaths();
			IniFile wizardsUI = new IniFile( lPaths.GetSettingsWritePath( "Wizards.ini" ) );
			wizardsUI.SetValue( STR_OptionsPageForm, STR_Height, Convert.ToString( ClientSize.Height ) );
			wizardsUI.SetValue( STR_OptionsPageForm, STR_Width, Convert.ToString( ClientSize.Width ) );
			wizardsUI.UpdateFile();
		}

		/// <summary>
		/// Reads a list stored as key_Count plus key_0 … key_{n-1}. For example, Categories_Count=2
		/// yields Categories_0 and Categories_1. A missing count gives an empty array, and a
		/// missing item gives an empty string.
		/// </summary>
		private string[] ReadStrings( IniFile iniFile, string section, string key )
		{
			if ( iniFile == null )
				throw new ArgumentNullException( "iniFile" );

			if ( section == null )
				throw new ArgumentNullException( "section" );

			if ( key == null )
				throw new ArgumentNullException( "key" );

			string itemCountName = key + "_Count";
			if ( !iniFile.ValueExists( section, itemCountName ) )
				return new string[] {};

			int itemCount = Convert.ToInt32( iniFile.GetValue( section, itemCountName ) );

			string[] items = new string[ itemCount ];

			for ( int i = 0; i < itemCount; i++ )
			{
				itemCountName = string.Format( "{0}_{1}", key, i );

				if ( iniFile.ValueExists( section, itemCountName ) )
					items[ i ] = iniFile.GetValue( section, itemCountName );
				else
					items[ i ] = string.Empty;
			}
			return items;
		}

		/// <summary>
		/// SaveSize runs before the disposing check, so the size is written whether or not
		/// disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			SaveSize();

			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns true with the entered texts only on OK; otherwise both outputs are empty
		/// strings. Dispose in finally also saves the dialog size on every path.
		/// </summary>
		public static bool GetInfo(IWin32Window aOwner, out string aCategory, out string aPageName) 
		{
			OptionsPageItemForm lForm = new OptionsPageItemForm();
			try
			{
				if ( lForm.ShowDialog( aOwner ) == DialogResult.OK )
				{
					aCategory = lForm.cbxCategory.Text;
					aPageName = lForm.edtPageName.Text;
					return true;
				}
				else
				{
					aCategory = "";
					aPageName = "";
					return false;
				}
			}
			finally 
			{
				lForm.Dispose();
			}
		}
	}
}
