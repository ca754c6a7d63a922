/*
 * Provides an expert-level options page, under "Diagnostics" / "Message Log", that edits one
 * setting, the maximum message log entry count, through a spin editor. When the page is prepared,
 * it loads a MessageLogOptions object from the supplied storage and copies it into the control. On
 * commit, it copies the control back into that object and saves it. Restore defaults resets the
 * object and refreshes the control.
 */
using DevExpress.CodeRush.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.XtraEditors;

namespace DX_MessageLog
{
	[UserLevel(UserLevel.Expert)]
	public class OptMessageLog : OptionsPage
	{
		#region Members

		private Label lblMaxCount;
		/// <summary>
		/// Set up in InitializeComponent to accept whole numbers from 100 to 50000 in steps of 100.
		/// </summary>
		private SpinEdit speMaxItemCount;
		private MessageLogOptions _Options;
		#endregion

		#region Constructor
		public OptMessageLog()
		{
			InitializeComponent();
		}
		#endregion

		#region Extension Implementation
		// DevPath - http://community.devexpress.com/devpath/ExtensionHome/DocIndex/29.1/Index_DevExpress.CodeRush.Core_Namespace_Classes_OptionsPage_Events__Methods_and_Properties.htm
		protected override void Initialize()
		{
			base.Initialize();
		}
		#endregion

		#region CodeRush-Required static members
		public static string GetCategory()
		{
			return "Diagnostics";
		}
		public static string GetPageName()
		{
			return "Message Log";
		}
		public static DecoupledStorage Storage
		{
			// Built from the same two static methods as Category and PageName, so this storage and
			// the page's own settings use the same category and page name.
			get { return CodeRush.Options.GetStorage(GetCategory(), GetPageName()); }
		}
		/// <summary>
		/// Forwards Category request to the static method.
		/// <seealso cref="GetCategory" />
		/// </summary>
		public override string Category
		{
			get { return GetCategory(); }
        }
		/// <summary>
		/// Forwards PageName request to the static method.
		/// <seealso cref="GetPageName" />
		/// </summary>
		public override string PageName
		{
			get { return GetPageName(); }
		}
		#endregion
		
		#region Your Options Code

		private void InitializeComponent()
		{
			lblMaxCount = new Label();
			speMaxItemCount = new SpinEdit();
			((ISupportInitialize)(speMaxItemCount.Properties)).BeginInit();
			((ISupportInitialize)(this)).BeginInit();
			SuspendLayout();
			// 
			// lblMaxCount
			// 
			lblMaxCount.AutoSize = true;
			lblMaxCount.Location = new Point(16, 24);
			lblMaxCount.Name = "lblMaxCount";
			lblMaxCount.Size = new Size(66, 16);
			lblMaxCount.TabIndex = 0;
			lblMaxCount.Text = "Max entries:";
			// 
			// speMaxItemCount
			// 
			speMaxItemCount.EditValue = 100;
			speMaxItemCount.Location = new Point(96, 23);
			speMaxItemCount.Name = "speMaxItemCount";
			speMaxItemCount.Properties.Buttons.AddRange(new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton[] { new DevExpress.CodeRush.Controls.XtraEditors.Controls.EditorButton() });
			speMaxItemCount.Properties.Increment = new Decimal(new int[] { 100, 0, 0, 0 });
			speMaxItemCount.Properties.IsFloatValue = false;
			speMaxItemCount.Properties.MaxValue = new Decimal(new int[] { 50000, 0, 0, 0 });
			speMaxItemCount.Properties.MinValue = new Decimal(new int[] { 100, 0, 0, 0 });
			speMaxItemCount.Properties.UseCtrlIncrement = false;
			speMaxItemCount.Size = new Size(75, 19);
			speMaxItemCount.TabIndex = 1;
			// 
			// OptMessageLog
			// 
			Controls.Add(speMaxItemCount);
			Controls.Add(lblMaxCount);
			Name = "OptMessageLog";
			RestoreDefaults += new RestoreDefaultsEventHandler(OptMessageLog_RestoreDefaults);
			PreparePage += new PreparePageEventHandler(OptMessageLog_PreparePage);
			CommitChanges += new CommitChangesEventHandler(OptMessageLog_CommitChanges);
			((ISupportInitialize)(speMaxItemCount.Properties)).EndInit();
			((ISupportInitialize)(this)).EndInit();
			ResumeLayout(false);

		}
		#endregion
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.Container components = null;
		private void OptionsToControls()
		{
			speMaxItemCount.Value = Options.MaxItemCount;
		}
		private void ControlsToOptions()
		{
			// Value is a decimal; because IsFloatValue is false, the editor holds whole numbers,
			// so the cast keeps the count.
			Options.MaxItemCount = (int)speMaxItemCount.Value;
		}

		private void OptMessageLog_PreparePage(object sender, OptionsPageStorageEventArgs ea)
		{
			// Replaces any earlier options object, so each time the page is prepared the control
			// shows what storage currently holds.
			_Options = MessageLogOptions.Load(ea.Storage);
			OptionsToControls();
		}

		private void OptMessageLog_CommitChanges(object sender, OptionsPageStorageEventArgs ea)
		{
			// The control must be read before saving, or the user's edit would not be written to
			// storage.
			ControlsToOptions();
			Options.SaveTo(ea.Storage);
		}

		private void OptMessageLog_RestoreDefaults(object sender, OptionsPageEventArgs ea)
		{
			Options.ResetToDefaults();
			OptionsToControls();
		}
		/// <summary>
		/// Created on demand so commit or restore defaults still have an object to work on if
		/// PreparePage has not yet loaded one.
		/// </summary>
		private MessageLogOptions Options 
		{
			get
			{
				if (_Options == null)
					_Options = new MessageLogOptions();
				return _Options;
			}
		}
	}
}
