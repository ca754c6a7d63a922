/*
 * Asks for a new tool window's title and whether to handle its events, and returns both through
 * GetInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.CodeRush.Wizards.Forms
{
	public class ToolWindowItemForm : System.Windows.Forms.Form
	{
		private DevExpress.CodeRush.Controls.XtraEditors.SimpleButton btnOK;
		private DevExpress.CodeRush.Controls.XtraEditors.SimpleButton btnCancel;
		private System.Windows.Forms.Label lblTitle;
		private DevExpress.CodeRush.Controls.XtraEditors.TextEdit edtTitle;
		private DevExpress.CodeRush.Controls.XtraEditors.CheckEdit chkHandleEvents;

		public ToolWindowItemForm()
		{
			InitializeComponent();
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.btnOK = new DevExpress.CodeRush.Controls.XtraEditors.SimpleButton();
			this.btnCancel = new DevExpress.CodeRush.Controls.XtraEditors.SimpleButton();
			this.lblTitle = new System.Windows.Forms.Label();
			this.edtTitle = new DevExpress.CodeRush.Controls.XtraEditors.TextEdit();
			this.chkHandleEvents = new DevExpress.CodeRush.Controls.XtraEditors.CheckEdit();
			this.SuspendLayout();
			// 
			// lblTitle
			// 
			this.lblTitle.AutoSize = true;
			this.lblTitle.Location = new System.Drawing.Point(12, 12);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Text = "Title:";
			// 
			// edtTitle
			// 
			this.edtTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.edtTitle.Location = new System.Drawing.Point(86, 9);
			this.edtTitle.Name = "edtTitle";
			this.edtTitle.Size = new System.Drawing.Size(299, 24);
			this.edtTitle.TabIndex = 0;
			this.edtTitle.TextChanged += new System.EventHandler(this.edtTitle_TextChanged);
			// 
			// chkHandleEvents
			// 
			this.chkHandleEvents.Location = new System.Drawing.Point(86, 42);
			this.chkHandleEvents.Name = "chkHandleEvents";
			this.chkHandleEvents.Size = new System.Drawing.Size(299, 24);
			this.chkHandleEvents.TabIndex = 1;
			this.chkHandleEvents.Text = "&Handle the tool window's events";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Enabled = false;
			this.btnOK.Location = new System.Drawing.Point(200, 80);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(90, 27);
			this.btnOK.TabIndex = 2;
			this.btnOK.Text = "&OK";
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 80);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(90, 27);
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "&Cancel";
			// 
			// ToolWindowItemForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(392, 116);
			this.ControlBox = false;
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.btnCancel,
																		  this.btnOK,
																		  this.chkHandleEvents,
																		  this.edtTitle,
																		  this.lblTitle});
			this.Name = "ToolWindowItemForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "New Tool Window";
			this.ResumeLayout(false);
		}
		#endregion

		private void edtTitle_TextChanged(object aSender, EventArgs ea)
		{
			// Any non-empty title enables OK, even one of only spaces.
			btnOK.Enabled = edtTitle.Text.Length != 0;
		}

		/// <summary>
		/// On any result but OK, the title comes back empty and the flag false; the form is
		/// disposed either way.
		/// </summary>
		public static bool GetInfo(IWin32Window aOwner, out string aTitle, out bool aHandleEvents)
		{
			using (ToolWindowItemForm lForm = new ToolWindowItemForm())
			{
				bool lResult = lForm.ShowDialog(aOwner) == DialogResult.OK;
				aTitle = lResult ? lForm.edtTitle.Text : "";
				aHandleEvents = lResult && lForm.chkHandleEvents.Checked;
				return lResult;
			}
		}
	}
}
