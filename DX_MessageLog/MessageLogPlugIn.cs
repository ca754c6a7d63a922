/*
 * Registers two IDE commands for the diagnostic message log and keeps the log's item capacity in
 * line with the stored options. Showing the log opens the MessageWindow tool window. Saving asks
 * for a .dxlog path and writes MasterLog.Items to it as XML. Options are loaded lazily and cached
 * through the Options property. An options-change notification drops that cache, and the capacity
 * is reapplied at start-up and after each such change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics;
using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.PlugInCore;

namespace DX_MessageLog
{
    public class MessageLogPlugIn : StandardPlugIn
    {
        #region Member Variables
        private DevExpress.CodeRush.Core.Action actShowMessageLog;
        private IContainer components = null;
        private DevExpress.CodeRush.Core.Action actSaveMessageLog;
        #endregion
        private MessageLogOptions _Options;

        public MessageLogPlugIn()
        {
            InitializeComponent();
        }

        public override void InitializePlugIn()
        {
            // The first access to Options here loads the stored settings, so the capacity is in
            // place when the plug-in starts.
            SetMaxItemCount();
            base.InitializePlugIn();
        }

        public override void FinalizePlugIn()
        {
            base.FinalizePlugIn();
        }
        #region Methods
        private void InitializeComponent()
        {
            this.components = new Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageLogPlugIn));
            this.actShowMessageLog = new DevExpress.CodeRush.Core.Action(this.components);
            this.actSaveMessageLog = new DevExpress.CodeRush.Core.Action(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.actShowMessageLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.actSaveMessageLog)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // actShowMessageLog
            // 
            this.actShowMessageLog.ActionName = "ShowMessageLog";
            this.actShowMessageLog.ButtonText = "Show Message Log";
            this.actShowMessageLog.CommonMenu = DevExpress.CodeRush.Menus.VsCommonBar.ToolsMenu;
            this.actShowMessageLog.Description = "Shows the ZenmeRix Message Log, which is useful for diagnostic purposes.";
            this.actShowMessageLog.Image = ((System.Drawing.Bitmap)(resources.GetObject("actShowMessageLog.Image")));
            this.actShowMessageLog.ImageBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(254)))), ((int)(((byte)(0)))));
            this.actShowMessageLog.RegisterInVS = true;
            this.actShowMessageLog.Execute += new DevExpress.CodeRush.Core.CommandExecuteEventHandler(this.actShowMessageLog_Execute);
            // 
            // actSaveMessageLog
            // 
            this.actSaveMessageLog.ActionName = "SaveMessageLog";
            this.actSaveMessageLog.CommonMenu = DevExpress.CodeRush.Menus.VsCommonBar.ToolsMenu;
            this.actSaveMessageLog.Image = ((System.Drawing.Bitmap)(resources.GetObject("actSaveMessageLog.Image")));
            this.actSaveMessageLog.ImageBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(254)))), ((int)(((byte)(0)))));
            this.actSaveMessageLog.RegisterInVS = true;
            this.actSaveMessageLog.Execute += new DevExpress.CodeRush.Core.CommandExecuteEventHandler(this.actSaveMessageLog_Execute);
            // 
            // MessageLogPlugIn
            // 
            this.OptionsChanged += new DevExpress.CodeRush.Core.OptionsChangedEventHandler(this.MessageLogPlugIn_OptionsChanged);
            ((System.ComponentModel.ISupportInitialize)(this.actShowMessageLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.actSaveMessageLog)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        private void SetMaxItemCount()
        {
            MasterLog.Items.Capacity = Options.MaxItemCount;
        }
        private void InvalidateOptions()
        {
            this._Options = null;
        }

        #endregion
        #region Event Handlers
        private void MessageLogPlugIn_OptionsChanged(OptionsChangedEventArgs ea)
        {
            // The cache must be cleared first, or SetMaxItemCount would reapply the old count from
            // the cached options.
            InvalidateOptions();
            SetMaxItemCount();
        }
        private void actShowMessageLog_Execute(ExecuteEventArgs ea)
        {
            CodeRush.ToolWindows.Show(typeof(DX_MessageLog.MessageWindow));
        }
        private void actSaveMessageLog_Execute(ExecuteEventArgs ea)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "ZenmeRix Log Files (*.dxlog)|*.dxlog";
                dlg.Title = "Save ZenmeRix Log";
                // A cancelled dialog writes nothing.
                if (dlg.ShowDialog(CodeRush.IDE) == DialogResult.OK)
                {
                    MasterLog.Items.SaveToXmlFile(dlg.FileName);
                }
            }
        }
        #endregion
        #region Properties
        private MessageLogOptions Options
        {
            get
            {
                // Stays null until the first read after start-up or after an options change.
                if (_Options == null)
                    _Options = MessageLogOptions.Load();

                return _Options;
            }
        }
        #endregion      
    }
    
}
