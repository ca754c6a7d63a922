/*
 * Shows the shared diagnostic message log (MasterLog.Items) as a tree in a tool window, with one
 * cell style per log category and an optional side panel that shows the focused entry's data.
 * InitializePlugIn builds the category styles from LogObjectManager, then restores the saved
 * settings, then applies word wrap. WindowShow binds the tree to the log and keeps the status bar
 * count current through ListChanged; WindowHide undoes both. A focus change in the tree goes
 * through UpdateData, which moves either an entry's own viewer control or the shared memo into
 * pnlDataView. FinalizePlugIn writes the settings and the tree layout back.
 */
using System.ComponentModel;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections;

using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;
using DevExpress.CodeRush.Controls.XtraTreeList;
using DevExpress.CodeRush.Controls.XtraTreeList.Columns;
using DevExpress.CodeRush.Controls.XtraTreeList.Nodes;
using DevExpress.CodeRush.Controls.XtraEditors.Repository;
using DevExpress.CodeRush.Controls.XtraBars;
using DevExpress.CodeRush.Controls.XtraEditors;
using DevExpress.CodeRush.Controls.Utils;
using DevExpress.CodeRush.Diagnostics;
using DevExpress.CodeRush.Diagnostics.UserInterface;
using DevExpress.CodeRush.VSCore;
using DevExpress.CodeRush.Common;

namespace DX_MessageLog {
	[Title("Messages")]
	[SubMenu("&Diagnostics")]
	[Guid("aa5dcf3c-a348-44c0-a0f8-38db6679144c")]
	public class MessageWindow : ToolWindowPlugIn {
		/// <summary>
		/// Relative name of the tree layout file; it becomes a full path through
		/// GetSettingsReadPath when loading and GetSettingsWritePath when saving.
		/// </summary>
		const string STR_FileName	= "Tool Windows\\Messages Log.xml";
		/// <summary>
		/// Side the data panel was last docked to. It is stored by name and parsed back with
		/// Enum.Parse, so renaming a member breaks previously saved settings.
		/// </summary>
		enum DockSide { OnRight, OnBottom }

		#region Private Vars
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdSaveToFile;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdExpandAll;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdCollapseAll;
		private System.Windows.Forms.SaveFileDialog dlgSaveFile;
		private DevExpress.CodeRush.Controls.XtraBars.BarManager bars;
		private DevExpress.CodeRush.Controls.XtraBars.Bar barStandard;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdAutoScroll;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdClearLog;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdWordWrap;
		private DevExpress.CodeRush.Controls.XtraBars.PopupMenu popupLogItems;
		private DevExpress.CodeRush.PlugInCore.CodeRushEvents events;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdDataView;
		private DevExpress.CodeRush.Controls.XtraBars.PopupMenu popupDataView;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdDataViewOnRight;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdDataViewOnBottom;
		private DevExpress.CodeRush.Controls.XtraBars.BarDockControl barDockControl1;
		private DevExpress.CodeRush.Controls.XtraBars.BarDockControl barDockControl2;
		private DevExpress.CodeRush.Controls.XtraBars.BarDockControl barDockControl3;
		private DevExpress.CodeRush.Controls.XtraBars.BarDockControl barDockControl4;
		private DevExpress.CodeRush.Controls.XtraBars.BarAndDockingController Controller;
		private System.Windows.Forms.Panel pnlDataView;
		private DevExpress.CodeRush.Controls.XtraEditors.MemoEdit memDataView;
		private System.Windows.Forms.Splitter split;
		private System.Windows.Forms.Panel pnlLogItems;
		private DevExpress.CodeRush.Controls.XtraTreeList.TreeList tlLogItems;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colMessage;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colCategory;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colHasData;
		private DevExpress.CodeRush.Controls.XtraEditors.Repository.RepositoryItemMemoEdit memLogItem;
		private Panel pnlFull;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colData;
		private StatusBar status;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colTimeStamp;
		private DevExpress.CodeRush.Controls.XtraBars.BarButtonItem cmdDataViewDontDisplay;
		private DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn colIndex;

		/// <summary>
		/// Container that owns the non-visual components created in InitializeComponent.
		/// </summary>
		private IContainer components = null;
		//---------------------
		Hashtable _Styles;
		/// <summary>
		/// True while one of the "On Right"/"On Bottom" choices is active; CanShowData returns it
		/// to decide whether focus changes fill the data panel.
		/// </summary>
		bool _DisplayDataView;
		/// <summary>
		/// Control currently parented to pnlDataView: memDataView, a viewer supplied by a log item,
		/// or null while the panel is hidden.
		/// </summary>
		Control _Viewer;
		/// <summary>
		/// Lets the dock handlers know whether the panel is changing axis, so its width can become
		/// its height or the reverse.
		/// </summary>
		DockSide _LastDataViewDock = DockSide.OnRight;
		#endregion

		//---------------------------
		public MessageWindow() {
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		//---------------------------
		#region Component Designer generated code
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MessageWindow));
			this.events = new DevExpress.CodeRush.PlugInCore.CodeRushEvents(this.components);
			this.bars = new DevExpress.CodeRush.Controls.XtraBars.BarManager();
			this.barStandard = new DevExpress.CodeRush.Controls.XtraBars.Bar();
			this.cmdSaveToFile = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdClearLog = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdAutoScroll = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdWordWrap = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdDataView = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.popupDataView = new DevExpress.CodeRush.Controls.XtraBars.PopupMenu();
			this.cmdDataViewDontDisplay = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdDataViewOnRight = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdDataViewOnBottom = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.Controller = new DevExpress.CodeRush.Controls.XtraBars.BarAndDockingController(this.components);
			this.barDockControl1 = new DevExpress.CodeRush.Controls.XtraBars.BarDockControl();
			this.barDockControl2 = new DevExpress.CodeRush.Controls.XtraBars.BarDockControl();
			this.barDockControl3 = new DevExpress.CodeRush.Controls.XtraBars.BarDockControl();
			this.barDockControl4 = new DevExpress.CodeRush.Controls.XtraBars.BarDockControl();
			this.cmdExpandAll = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.cmdCollapseAll = new DevExpress.CodeRush.Controls.XtraBars.BarButtonItem();
			this.tlLogItems = new DevExpress.CodeRush.Controls.XtraTreeList.TreeList();
			this.colMessage = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			this.colCategory = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			this.colHasData = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			this.colData = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			this.colTimeStamp = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			this.memLogItem = new DevExpress.CodeRush.Controls.XtraEditors.Repository.RepositoryItemMemoEdit();
			this.popupLogItems = new DevExpress.CodeRush.Controls.XtraBars.PopupMenu();
			this.dlgSaveFile = new System.Windows.Forms.SaveFileDialog();
			this.pnlFull = new System.Windows.Forms.Panel();
			this.pnlLogItems = new System.Windows.Forms.Panel();
			this.split = new System.Windows.Forms.Splitter();
			this.pnlDataView = new System.Windows.Forms.Panel();
			this.memDataView = new DevExpress.CodeRush.Controls.XtraEditors.MemoEdit();
			this.status = new System.Windows.Forms.StatusBar();
			this.colIndex = new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn();
			((System.ComponentModel.ISupportInitialize)(this.events)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bars)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupDataView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.Controller)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tlLogItems)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.memLogItem)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupLogItems)).BeginInit();
			this.pnlFull.SuspendLayout();
			this.pnlLogItems.SuspendLayout();
			this.pnlDataView.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.memDataView.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SuspendLayout();
			// 
			// bars
			// 
			this.bars.Bars.AddRange(new DevExpress.CodeRush.Controls.XtraBars.Bar[] {
            this.barStandard});
			this.bars.Controller = this.Controller;
			this.bars.DockControls.Add(this.barDockControl1);
			this.bars.DockControls.Add(this.barDockControl2);
			this.bars.DockControls.Add(this.barDockControl3);
			this.bars.DockControls.Add(this.barDockControl4);
			this.bars.Form = this;
			this.bars.Items.AddRange(new DevExpress.CodeRush.Controls.XtraBars.BarItem[] {
            this.cmdExpandAll,
            this.cmdCollapseAll,
            this.cmdSaveToFile,
            this.cmdAutoScroll,
            this.cmdClearLog,
            this.cmdWordWrap,
            this.cmdDataView,
            this.cmdDataViewOnRight,
            this.cmdDataViewOnBottom,
            this.cmdDataViewDontDisplay});
			this.bars.MaxItemId = 11;
			// 
			// barStandard
			// 
			this.barStandard.BarName = "Standard";
			this.barStandard.DockCol = 0;
			this.barStandard.DockRow = 0;
			this.barStandard.DockStyle = DevExpress.CodeRush.Controls.XtraBars.BarDockStyle.Top;
			this.barStandard.LinksPersistInfo.AddRange(new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo[] {
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdSaveToFile),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdClearLog),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdAutoScroll, true),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdWordWrap),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdDataView)});
			this.barStandard.OptionsBar.AllowQuickCustomization = false;
			this.barStandard.OptionsBar.DrawDragBorder = false;
			this.barStandard.OptionsBar.UseWholeRow = true;
			this.barStandard.Text = "Standard";
			// 
			// cmdSaveToFile
			// 
			this.cmdSaveToFile.Caption = "&Save";
			this.cmdSaveToFile.Glyph = ((System.Drawing.Image)(resources.GetObject("cmdSaveToFile.Glyph")));
			this.cmdSaveToFile.GlyphDisabled = ((System.Drawing.Image)(resources.GetObject("cmdSaveToFile.GlyphDisabled")));
			this.cmdSaveToFile.Hint = "Save log";
			this.cmdSaveToFile.Id = 2;
			this.cmdSaveToFile.Name = "cmdSaveToFile";
			this.cmdSaveToFile.ItemClick += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdSaveToFile_ItemClick);
			// 
			// cmdClearLog
			// 
			this.cmdClearLog.Caption = "&Clear log";
			this.cmdClearLog.Glyph = ((System.Drawing.Image)(resources.GetObject("cmdClearLog.Glyph")));
			this.cmdClearLog.GlyphDisabled = ((System.Drawing.Image)(resources.GetObject("cmdClearLog.GlyphDisabled")));
			this.cmdClearLog.Hint = "Clear log";
			this.cmdClearLog.Id = 4;
			this.cmdClearLog.Name = "cmdClearLog";
			this.cmdClearLog.ItemClick += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdClearLog_ItemClick);
			// 
			// cmdAutoScroll
			// 
			this.cmdAutoScroll.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.Check;
			this.cmdAutoScroll.Caption = "&Auto scroll";
			this.cmdAutoScroll.Glyph = ((System.Drawing.Image)(resources.GetObject("cmdAutoScroll.Glyph")));
			this.cmdAutoScroll.GlyphDisabled = ((System.Drawing.Image)(resources.GetObject("cmdAutoScroll.GlyphDisabled")));
			this.cmdAutoScroll.Hint = "Auto scroll";
			this.cmdAutoScroll.Id = 3;
			this.cmdAutoScroll.Name = "cmdAutoScroll";
			// 
			// cmdWordWrap
			// 
			this.cmdWordWrap.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.Check;
			this.cmdWordWrap.Caption = "&Word wrap";
			this.cmdWordWrap.Glyph = ((System.Drawing.Image)(resources.GetObject("cmdWordWrap.Glyph")));
			this.cmdWordWrap.GlyphDisabled = ((System.Drawing.Image)(resources.GetObject("cmdWordWrap.GlyphDisabled")));
			this.cmdWordWrap.Hint = "Word wrap";
			this.cmdWordWrap.Id = 6;
			this.cmdWordWrap.Name = "cmdWordWrap";
			this.cmdWordWrap.DownChanged += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdWordWrap_DownChanged);
			// 
			// cmdDataView
			// 
			this.cmdDataView.ActAsDropDown = true;
			this.cmdDataView.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.DropDown;
			this.cmdDataView.Caption = "&Data View";
			this.cmdDataView.DropDownControl = this.popupDataView;
			this.cmdDataView.Glyph = ((System.Drawing.Image)(resources.GetObject("cmdDataView.Glyph")));
			this.cmdDataView.GlyphDisabled = ((System.Drawing.Image)(resources.GetObject("cmdDataView.GlyphDisabled")));
			this.cmdDataView.Hint = "Data view";
			this.cmdDataView.Id = 7;
			this.cmdDataView.Name = "cmdDataView";
			// 
			// popupDataView
			// 
			this.popupDataView.LinksPersistInfo.AddRange(new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo[] {
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdDataViewDontDisplay),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdDataViewOnRight),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdDataViewOnBottom)});
			this.popupDataView.Manager = this.bars;
			this.popupDataView.Name = "popupDataView";
			// 
			// cmdDataViewDontDisplay
			// 
			this.cmdDataViewDontDisplay.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.Check;
			this.cmdDataViewDontDisplay.Caption = "&Don\'t Display";
			this.cmdDataViewDontDisplay.Down = true;
			this.cmdDataViewDontDisplay.GroupIndex = 1;
			this.cmdDataViewDontDisplay.Id = 10;
			this.cmdDataViewDontDisplay.Name = "cmdDataViewDontDisplay";
			this.cmdDataViewDontDisplay.DownChanged += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdDataViewDontDisplay_DownChanged);
			// 
			// cmdDataViewOnRight
			// 
			this.cmdDataViewOnRight.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.Check;
			this.cmdDataViewOnRight.Caption = "On &Right";
			this.cmdDataViewOnRight.GroupIndex = 1;
			this.cmdDataViewOnRight.Id = 8;
			this.cmdDataViewOnRight.Name = "cmdDataViewOnRight";
			this.cmdDataViewOnRight.DownChanged += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdDataViewOnRight_DownChanged);
			// 
			// cmdDataViewOnBottom
			// 
			this.cmdDataViewOnBottom.ButtonStyle = DevExpress.CodeRush.Controls.XtraBars.BarButtonStyle.Check;
			this.cmdDataViewOnBottom.Caption = "On &Bottom";
			this.cmdDataViewOnBottom.GroupIndex = 1;
			this.cmdDataViewOnBottom.Id = 9;
			this.cmdDataViewOnBottom.Name = "cmdDataViewOnBottom";
			this.cmdDataViewOnBottom.DownChanged += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdDataViewOnBottom_DownChanged);
			// 
			// Controller
			// 
			this.Controller.AppearancesDocking.FloatSite.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.Controller.AppearancesDocking.FloatSite.Options.UseForeColor = true;
			this.Controller.PaintStyleName = "OfficeXP";
			// 
			// cmdExpandAll
			// 
			this.cmdExpandAll.Caption = "&Expand all";
			this.cmdExpandAll.Id = 0;
			this.cmdExpandAll.Name = "cmdExpandAll";
			this.cmdExpandAll.ItemClick += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdExpandAll_ItemClick);
			// 
			// cmdCollapseAll
			// 
			this.cmdCollapseAll.Caption = "&Collapse all";
			this.cmdCollapseAll.Id = 1;
			this.cmdCollapseAll.Name = "cmdCollapseAll";
			this.cmdCollapseAll.ItemClick += new DevExpress.CodeRush.Controls.XtraBars.ItemClickEventHandler(this.cmdCollapseAll_ItemClick);
			// 
			// tlLogItems
			// 
			this.tlLogItems.BehaviorOptions = ((DevExpress.CodeRush.Controls.XtraTreeList.BehaviorOptionsFlags)(464292));
			this.tlLogItems.Columns.AddRange(new DevExpress.CodeRush.Controls.XtraTreeList.Columns.TreeListColumn[] {
            this.colMessage,
            this.colCategory,
            this.colHasData,
            this.colData,
            this.colTimeStamp,
            this.colIndex});
			this.tlLogItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlLogItems.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tlLogItems.KeyFieldName = "Index";
			this.tlLogItems.Location = new System.Drawing.Point(0, 0);
			this.tlLogItems.Name = "tlLogItems";
			this.tlLogItems.ParentFieldName = "ParentIndex";
			this.tlLogItems.RepositoryItems.AddRange(new DevExpress.CodeRush.Controls.XtraEditors.Repository.RepositoryItem[] {
            this.memLogItem});
			this.tlLogItems.RowHeight = 16;
			this.tlLogItems.Size = new System.Drawing.Size(336, 280);
			this.tlLogItems.TabIndex = 6;
			this.tlLogItems.ViewOptions = ((DevExpress.CodeRush.Controls.XtraTreeList.ViewOptionsFlags)(5646));
			this.tlLogItems.FocusedNodeChanged += new DevExpress.CodeRush.Controls.XtraTreeList.FocusedNodeChangedEventHandler(this.tlLogItems_FocusedNodeChanged);
			this.tlLogItems.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tlLogItems_MouseDown);
			this.tlLogItems.NodesReloaded += new System.EventHandler(this.tlLogItems_NodesReloaded);
			this.tlLogItems.GetCustomNodeCellStyle += new DevExpress.CodeRush.Controls.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.tlLogItems_GetCustomNodeCellStyle);
			this.tlLogItems.CustomDrawNodeButton += new DevExpress.CodeRush.Controls.XtraTreeList.CustomDrawNodeButtonEventHandler(this.tlLogItems_CustomDrawNodeButton);
			this.tlLogItems.CustomDrawNodeCell += new DevExpress.CodeRush.Controls.XtraTreeList.CustomDrawNodeCellEventHandler(this.tlLogItems_CustomDrawNodeCell);
			// 
			// colMessage
			// 
			this.colMessage.Caption = "Message";
			this.colMessage.FieldName = "Message";
			this.colMessage.Name = "colMessage";
			this.colMessage.Options = ((DevExpress.CodeRush.Controls.XtraTreeList.Columns.ColumnOptions)(227));
			this.colMessage.VisibleIndex = 0;
			// 
			// colCategory
			// 
			this.colCategory.Caption = "Category";
			this.colCategory.FieldName = "Category";
			this.colCategory.Name = "colCategory";
			this.colCategory.Options = ((DevExpress.CodeRush.Controls.XtraTreeList.Columns.ColumnOptions)(131));
			// 
			// colHasData
			// 
			this.colHasData.Caption = "Has data";
			this.colHasData.FieldName = "HasData";
			this.colHasData.Name = "colHasData";
			this.colHasData.Options = ((DevExpress.CodeRush.Controls.XtraTreeList.Columns.ColumnOptions)(131));
			// 
			// colData
			// 
			this.colData.Caption = "Data";
			this.colData.FieldName = "Data";
			this.colData.Name = "colData";
			this.colData.Options = ((DevExpress.CodeRush.Controls.XtraTreeList.Columns.ColumnOptions)(131));
			// 
			// colTimeStamp
			// 
			this.colTimeStamp.Caption = "Time stamp";
			this.colTimeStamp.FieldName = "TimeStamp";
			this.colTimeStamp.Name = "colTimeStamp";
			this.colTimeStamp.Options = ((DevExpress.CodeRush.Controls.XtraTreeList.Columns.ColumnOptions)(195));
			this.colTimeStamp.VisibleIndex = 1;
			// 
			// memLogItem
			// 
			this.memLogItem.Name = "memLogItem";
			this.memLogItem.Style = new DevExpress.CodeRush.Controls.Utils.ViewStyle("ControlStyle", null, new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0))), "", ((DevExpress.CodeRush.Controls.Utils.StyleOptions)(17)), true, false, false, DevExpress.CodeRush.Controls.Utils.HorzAlignment.Default, DevExpress.CodeRush.Controls.Utils.VertAlignment.Center, null, System.Drawing.SystemColors.Window, System.Drawing.SystemColors.WindowText);
			// 
			// popupLogItems
			// 
			this.popupLogItems.LinksPersistInfo.AddRange(new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo[] {
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdAutoScroll),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdWordWrap),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdExpandAll, true),
            new DevExpress.CodeRush.Controls.XtraBars.LinkPersistInfo(this.cmdCollapseAll)});
			this.popupLogItems.Manager = this.bars;
			this.popupLogItems.Name = "popupLogItems";
			// 
			// dlgSaveFile
			// 
			this.dlgSaveFile.Filter = "ZenmeRix Log Files (*.dxlog)|*.dxlog";
			this.dlgSaveFile.Title = "Save ZenmeRix Log";
			// 
			// pnlFull
			// 
			this.pnlFull.Controls.Add(this.pnlLogItems);
			this.pnlFull.Controls.Add(this.split);
			this.pnlFull.Controls.Add(this.pnlDataView);
			this.pnlFull.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlFull.Location = new System.Drawing.Point(0, 26);
			this.pnlFull.Name = "pnlFull";
			this.pnlFull.Size = new System.Drawing.Size(496, 280);
			this.pnlFull.TabIndex = 9;
			// 
			// pnlLogItems
			// 
			this.pnlLogItems.Controls.Add(this.tlLogItems);
			this.pnlLogItems.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnlLogItems.Location = new System.Drawing.Point(0, 0);
			this.pnlLogItems.Name = "pnlLogItems";
			this.pnlLogItems.Size = new System.Drawing.Size(336, 280);
			this.pnlLogItems.TabIndex = 11;
			// 
			// split
			// 
			this.split.Dock = System.Windows.Forms.DockStyle.Right;
			this.split.Location = new System.Drawing.Point(336, 0);
			this.split.Name = "split";
			this.split.Size = new System.Drawing.Size(4, 280);
			this.split.TabIndex = 8;
			this.split.TabStop = false;
			this.split.Visible = false;
			// 
			// pnlDataView
			// 
			this.pnlDataView.Controls.Add(this.memDataView);
			this.pnlDataView.Dock = System.Windows.Forms.DockStyle.Right;
			this.pnlDataView.Location = new System.Drawing.Point(340, 0);
			this.pnlDataView.Name = "pnlDataView";
			this.pnlDataView.Size = new System.Drawing.Size(156, 280);
			this.pnlDataView.TabIndex = 7;
			this.pnlDataView.Visible = false;
			// 
			// memDataView
			// 
			this.memDataView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.memDataView.EditValue = "";
			this.memDataView.Location = new System.Drawing.Point(0, 0);
			this.memDataView.Name = "memDataView";
			this.memDataView.Size = new System.Drawing.Size(156, 280);
			this.memDataView.TabIndex = 0;
			// 
			// status
			// 
			this.status.Location = new System.Drawing.Point(0, 306);
			this.status.Name = "status";
			this.status.Size = new System.Drawing.Size(496, 22);
			this.status.SizingGrip = false;
			this.status.TabIndex = 7;
			this.status.Text = "0 Items";
			// 
			// colIndex
			// 
			this.colIndex.Caption = "Index";
			this.colIndex.FieldName = "Index";
			this.colIndex.Name = "colIndex";
			// 
			// MessageWindow
			// 
			this.Controls.Add(this.pnlFull);
			this.Controls.Add(this.status);
			this.Controls.Add(this.barDockControl3);
			this.Controls.Add(this.barDockControl4);
			this.Controls.Add(this.barDockControl2);
			this.Controls.Add(this.barDockControl1);
			this.Image = ((System.Drawing.Bitmap)(resources.GetObject("$this.Image")));
			this.ImageBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(254)))), ((int)(((byte)(0)))));
			this.Name = "MessageWindow";
			this.Size = new System.Drawing.Size(496, 328);
			this.WindowShow += new System.EventHandler(this.MessageWindow_WindowShow);
			this.WindowHide += new System.EventHandler(this.MessageWindow_WindowHide);
			((System.ComponentModel.ISupportInitialize)(this.events)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bars)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupDataView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.Controller)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tlLogItems)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.memLogItem)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupLogItems)).EndInit();
			this.pnlFull.ResumeLayout(false);
			this.pnlLogItems.ResumeLayout(false);
			this.pnlDataView.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.memDataView.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region Overridden PlugIn methods and PlugIn events
		//---------------------------
		public override void InitializePlugIn() {
			// Skipped in the designer, where the log services used below are not wanted.
			if (DesignMode) return;
			// memDataView is already placed inside pnlDataView by InitializeComponent, so it is
			// the starting viewer.
			_Viewer = memDataView;

			// Must run first: LoadSettings can change cmdWordWrap.Down, and the resulting
			// DownChanged handler enumerates _Styles.
			CreateStyles();
			LoadSettings();
			// Applies the word-wrap state that LoadSettings just restored to the Message column
			// and to every category style.
			EnableWordWrap();
			tlLogItems.SelectImageList = DevExpress.CodeRush.Diagnostics.MasterLog.Images;
		}

		//---------------------------
		public override void FinalizePlugIn() {
			if (DesignMode) return;
			// Saved while the buttons still hold the user's choices, before the tree is cleared.
			SaveSettings();
			tlLogItems.SelectImageList = null;
			tlLogItems.ClearNodes();
			_Styles.Clear();
		}
		#endregion

		#region Event handlers
		//---------------------------
		void MessageWindow_WindowShow(object sender, System.EventArgs e) {
			// BeginUnboundLoad and EndUnboundLoad bracket the rebinding; the finally block makes
			// sure EndUnboundLoad runs even if binding throws.
			tlLogItems.BeginUnboundLoad();
			try {
				// Keeps the status bar count in step with the log only while the window is
				// visible.
				MasterLog.Items.ListChanged += new ListChangedEventHandler(ehListChanged);
				tlLogItems.DataSource = MasterLog.Items;
			}
			finally {
				tlLogItems.EndUnboundLoad();
			}

			// Singular and plural text: 0 shows "0 Items", 1 shows "1 Item", 7 shows "7 Items".
			// ehListChanged repeats the same rule.
			int itemCount = MasterLog.Items.Count;
			if (itemCount != 1)
				status.Text = string.Format("{0} Items", itemCount);
			else
				status.Text = "1 Item";

		}

		//---------------------------
		void MessageWindow_WindowHide(object sender, System.EventArgs e) {
			// A new delegate for the same method and target compares equal to the one added in
			// WindowShow, so this unsubscribe works.
			MasterLog.Items.ListChanged -= new ListChangedEventHandler(ehListChanged);
			tlLogItems.DataSource = null;
		}

		//---------------------------
		private void cmdSaveToFile_ItemClick(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			// Nothing is written unless the user confirms the dialog with OK.
			if (dlgSaveFile.ShowDialog() == DialogResult.OK)
				MasterLog.Items.SaveToXmlFile(dlgSaveFile.FileName);
		}

		//---------------------------
		private void cmdClearLog_ItemClick(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			MasterLog.Items.Clear();
		}

		//---------------------------
		private void cmdExpandAll_ItemClick(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			tlLogItems.FullExpand();
		}

		//---------------------------
		private void cmdCollapseAll_ItemClick(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			tlLogItems.FullCollapse();
		}

		//---------------------------
		private void cmdWordWrap_DownChanged(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			// DownChanged fires on both check and uncheck, so the new Down value is passed
			// straight through.
			EnableWordWrap(cmdWordWrap.Down);
		}

		//---------------------------
		private void ehListChanged(object sender, System.ComponentModel.ListChangedEventArgs e) {
			int itemCount = MasterLog.Items.Count;
			if (itemCount != 1)
				status.Text = string.Format("{0} Items", itemCount);
			else
				status.Text = "1 Item";
		}

		//---------------------------
		void ehLogObjectAdded(LogObject obj) {
			// Builds the same style CreateStyles makes for a category registered later. The
			// category is both the style name and the _Styles key, so a category that is already
			// present makes Hashtable.Add throw.
			ViewStyle style = tlLogItems.Styles.Add(obj.Category, "");
			style.BackColor = obj.Color;
			style.DrawEndEllipsis = true;
			style.Font = new Font("Arial", 8.25f);
			style.VAlignment = VertAlignment.Top;
			style.WordWrap = WordWrap;
			style.Options = (StyleOptions)791;

			_Styles.Add(obj.Category, style);
		}

		//---------------------------
		void ehLogObjectRemoved(LogObject obj) {
			// Hashtable.Remove does nothing when the key is absent.
			_Styles.Remove(obj.Category);
		}

		//---------------------------
		private void cmdDataViewDontDisplay_DownChanged(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			// The three data-view buttons share GroupIndex 1, so checking this one unchecks the
			// dock choices; clearing the flag stops later focus changes from showing data.
			_DisplayDataView = false;
			HideDataView();
		}

		//---------------------------
		private void ShowDataView() {
			// Layout is suspended so the splitter and panel appear together, then laid out once by
			// ResumeLayout(true).
			this.SuspendLayout();
			try {
				split.Visible = true;
				pnlDataView.Visible = true;
				// WARNING: These properties are set here because a previous call to "HideDataView()" caused the splitter 
				// to spontaneously jump somewhere towards the beginning of the control after display occured. We'll retain
				// it's association with the right side of the bottom panel as long as the panel isn't made visible;
				split.Left = pnlDataView.Left;
			}
			finally {
				this.ResumeLayout(true);
			}
		}

		//---------------------------
		private void HideDataView() {
			this.SuspendLayout();
			try {
				pnlDataView.Visible = false;
				split.Visible = false;
			}
			finally {
				this.ResumeLayout(true);
			}
		}

		//---------------------------
		private void cmdDataViewOnBottom_DownChanged(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			this.SuspendLayout();
			try {
				// When the panel moves from right to bottom, its old width becomes its new height,
				// so a 156-pixel-wide panel becomes 156 pixels tall.
				int lastWidth = pnlDataView.Width;
				pnlDataView.Dock = DockStyle.Bottom;
				split.Dock = DockStyle.Bottom;
				// Splitter thickness along the new axis, matching the 4-pixel width set in
				// InitializeComponent.
				split.Height = 4;
				// RESEARCH: Related to the problem noted in "ShowDataView()" -- for some reason,
				// after the DataView is hidden, the splitter insists on returning to the position it
				// previous had when it still belonged to the left side ("OnRight" option).
				if (_LastDataViewDock == DockSide.OnRight)
					pnlDataView.Height = lastWidth;
			}
			finally {
				this.ResumeLayout(true);
			}
			// Recorded after the layout change, so the next dock switch knows which dimension to
			// carry over.
			_LastDataViewDock = DockSide.OnBottom;
			_DisplayDataView = true;
			// Shows data for the node already focused; a null node or a node without data hides
			// the panel again.
			UpdateData(tlLogItems.FocusedNode);
		}

		//---------------------------
		private void cmdDataViewOnRight_DownChanged(object sender, DevExpress.CodeRush.Controls.XtraBars.ItemClickEventArgs e) {
			this.SuspendLayout();
			try {
				// Mirror of the bottom case: the old height becomes the new width when coming from
				// the bottom.
				int lastHeight = pnlDataView.Height;
				pnlDataView.Dock = DockStyle.Right;
				split.Dock = DockStyle.Right;
				split.Width = 4;
				if (_LastDataViewDock == DockSide.OnBottom)
					pnlDataView.Width = lastHeight;
			}
			finally {
				this.ResumeLayout(true);
			}
			_LastDataViewDock = DockSide.OnRight;
			_DisplayDataView = true;
			UpdateData(tlLogItems.FocusedNode);
		}

		//---------------------------
		private void tlLogItems_GetCustomNodeCellStyle(object sender, DevExpress.CodeRush.Controls.XtraTreeList.GetCustomNodeCellStyleEventArgs e) {
			// Rows whose category has no entry in _Styles keep the tree's default style.
			string category = e.Node.GetValue("Category") as string;
			ViewStyle style = _Styles[category] as ViewStyle;
			if (style != null)
				e.Style = style;
		}
		#endregion

		//---------------------------
		private void CreateStyles() {
			// Creates one style per registered log object and keeps it both in the tree's Styles
			// collection and in _Styles for per-row lookup.
			_Styles = new Hashtable();
			for (int i = 0; i < LogObjectManager.Count; i++) {
				LogObject item = LogObjectManager.GetItem(i);
				ViewStyle style = tlLogItems.Styles.Add(item.Category, "");
				style.BackColor = item.Color;
				style.DrawEndEllipsis = true;
				style.Font = new Font("Arial", 8.25f);
				style.VAlignment = VertAlignment.Top;
				// WordWrap still reflects the designer default here, because LoadSettings runs
				// after this; EnableWordWrap corrects every style afterward.
				style.WordWrap = WordWrap;
				style.Options = (StyleOptions)791;

				_Styles.Add(item.Category, style);
			}

			// Subscribed after the loop, so categories registered later get styles from
			// ehLogObjectAdded and lose them in ehLogObjectRemoved.
			LogObjectManager.LogObjectAdded += new LogObjectHandler(ehLogObjectAdded);
			LogObjectManager.LogObjectRemoved += new LogObjectHandler(ehLogObjectRemoved);
		}

		//---------------------------
		private void EnableWordWrap() {
			EnableWordWrap(cmdWordWrap.Down);
		}

		//---------------------------
		private void EnableWordWrap(bool enable) {
			// Wrapping uses the memo repository item as the Message column's editor; with an
			// editor set, CustomDrawNodeCell leaves that column to the editor.
			if (enable)
				tlLogItems.Columns["Message"].ColumnEdit = memLogItem;
			else
				tlLogItems.Columns["Message"].ColumnEdit = null;

			// Copies the same setting to every category style so unwrapped rows are not drawn with
			// wrapping.
			IDictionaryEnumerator e = _Styles.GetEnumerator();
			while (e.MoveNext()) {
				ViewStyle style = (ViewStyle)e.Value;
				style.WordWrap = enable;
			}
		}

		//---------------------------
		private void UpdateData(TreeListNode node) {
			if (HasData(node)) {
				// The row's Index field is used directly as a position in MasterLog.Items.
				int logItemIndex = (int)node.GetValue(colIndex);
				// A log item can supply its own viewer control; null means its data is shown as
				// lines of text in the memo.
				System.Windows.Forms.Control viewer = MasterLog.Items[logItemIndex].GetViewer();
				if (viewer != null) {
					// The old viewer is detached first, because only one control fills pnlDataView
					// at a time.
					if (_Viewer != null)
						_Viewer.Parent = null;
					_Viewer = viewer;
					_Viewer.Parent = pnlDataView;
					_Viewer.Dock = DockStyle.Fill;
				}
				else {
					// The memo is re-parented only when another viewer replaced it, which avoids
					// needless reparenting on every focus change.
					if (_Viewer != memDataView) {
						if (_Viewer != null)
							_Viewer.Parent = null;
						_Viewer = memDataView;
						_Viewer.Parent = pnlDataView;
						_Viewer.Dock = DockStyle.Fill;
					}
					// Data reads the focused node rather than the node argument, and the memo
					// receives a copy of the array.
					memDataView.Lines = CloneStringArray(Data);
				}
				ShowDataView();
			}
			else {
				// A node without data removes the current viewer and hides the panel; the next
				// node with data re-attaches one.
				if (_Viewer != null)
					_Viewer.Parent = null;
				_Viewer = null;
				HideDataView();
			}
		}

		//---------------------------
		private bool HasData(TreeListNode node) {
			// A null node or a missing HasData value both count as no data.
			if (node == null) return false;
			object value = node.GetValue("HasData");
			if (value == null) return false;
			return (bool)value;
		}

		//---------------------------
		private string[] Data {
			get {
				TreeListNode node = tlLogItems.FocusedNode;
				if (node == null) return null;
				return node.GetValue("Data") as string[];
			}
		}

		//---------------------------
		private string[] CloneStringArray(string[] array) {
			// Null passes through as null. Only the array is copied; the strings inside it are
			// shared.
			if (array == null) return null;
			string[] result = new string[array.Length];
			array.CopyTo(result, 0);
			return result;
		}

		//---------------------------
		#region Settings
		private void LoadSettings() {
			// Defaults when nothing is stored: auto scroll on, word wrap off, data view hidden,
			// docked right.
			using (DecoupledStorage storage = CodeRush.Options.GetStorage("Tool Windows\\Messages Log")) {
				cmdAutoScroll.Down = storage.ReadBoolean("General", "AutoScroll", true);
				cmdWordWrap.Down = storage.ReadBoolean("General", "WordWrap", false);
				_DisplayDataView = storage.ReadBoolean("General", "DataView", false);
				// Parsing ignores case; a stored name that matches no member makes Enum.Parse
				// throw.
				_LastDataViewDock = (DockSide)Enum.Parse(typeof(DockSide), storage.ReadString("General", "DockSide", "OnRight"), true);
			}

			string fileName = CodeRush.Options.Paths.GetSettingsReadPath(STR_FileName);
			if (System.IO.File.Exists(fileName)) {
				// A failure to read the layout file is logged and the tree keeps its designer
				// layout.
				try { tlLogItems.RestoreLayoutFromXml(fileName); }
				catch (Exception ex) {
					Log.SendException(string.Format("Exception raised while reading from: \"{0}\"", fileName), ex);
				}
			}

			// Checking the matching button raises its DownChanged handler, which docks the panel
			// and sets _DisplayDataView again.
			if (_DisplayDataView) {
				switch (_LastDataViewDock) {
					case DockSide.OnBottom:
						cmdDataViewOnBottom.Down = true;
						break;
					case DockSide.OnRight:
						cmdDataViewOnRight.Down = true;
						break;
				}
			}
			else
				cmdDataViewDontDisplay.Down = true;
		}

		//---------------------------
		private void SaveSettings() {
			using (DecoupledStorage storage = CodeRush.Options.GetStorage("Tool Windows\\Messages Log")) {
				storage.WriteBoolean("General", "AutoScroll", cmdAutoScroll.Down);
				storage.WriteBoolean("General", "WordWrap", cmdWordWrap.Down);
				storage.WriteBoolean("General", "DataView", _DisplayDataView);
				storage.WriteString("General", "DockSide", _LastDataViewDock.ToString());
			}//using

			// The settings folder may not exist yet, so it is created before the layout is
			// written; a failure to write the layout is ignored.
			string fileName = CodeRush.Options.Paths.GetSettingsWritePath(STR_FileName);
			string path = System.IO.Path.GetDirectoryName(fileName);
			if (!System.IO.Directory.Exists(path))
				System.IO.Directory.CreateDirectory(path);
			try { tlLogItems.SaveLayoutToXml(fileName); }
			catch { }
		}
		#endregion

		//---------------------------
		private void tlLogItems_FocusedNodeChanged(object sender, DevExpress.CodeRush.Controls.XtraTreeList.FocusedNodeChangedEventArgs e) {
			// While "Don't Display" is chosen, focus changes leave the panel alone.
			if (CanShowData)
				UpdateData(e.Node);
		}

		//---------------------------
		private void tlLogItems_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e) {
			// The popup opens only on a right click that lands on a row or cell, not on headers or
			// empty space.
			DevExpress.CodeRush.Controls.XtraTreeList.TreeListHitInfo info = tlLogItems.GetHitInfo(new Point(e.X, e.Y));
			if (info.HitInfoType == HitInfoType.Row || info.HitInfoType == HitInfoType.Cell) {
				if (e.Button == System.Windows.Forms.MouseButtons.Right)
					popupLogItems.ShowPopup(tlLogItems.PointToScreen(new Point(e.X, e.Y)));
			}
		}

		//---------------------------
		private void tlLogItems_CustomDrawNodeButton(object sender, DevExpress.CodeRush.Controls.XtraTreeList.CustomDrawNodeButtonEventArgs e) {
			// The plus/minus box is drawn by hand only when XP theming is off for the tree or
			// unavailable; otherwise default drawing is used.
			if (!tlLogItems.LookAndFeel.UseWindowsXPTheme || !DevExpress.CodeRush.Controls.Utils.WXPaint.Painter.ThemesEnabled) {
				Rectangle buttonRect = e.Bounds;
				// The 8x8 box is offset one pixel into the bounds. For bounds at (10,20), the box
				// sits at (11,21) and the minus line runs from (13,25) to (17,25).
				buttonRect.X++;
				buttonRect.Y++;
				buttonRect.Height = 8;
				buttonRect.Width = 8;
				e.Graphics.FillRectangle(SystemBrushes.Window, buttonRect);
				e.Graphics.DrawRectangle(SystemPens.ControlDark, buttonRect);
				e.Graphics.DrawLine(SystemPens.WindowFrame, buttonRect.X + 2, buttonRect.Y + 4, buttonRect.X + 6, buttonRect.Y + 4);
				// The vertical stroke turns the minus into a plus for collapsed nodes.
				if (!e.Expanded)
					e.Graphics.DrawLine(SystemPens.WindowFrame, buttonRect.X + 4, buttonRect.Y + 2, buttonRect.X + 4, buttonRect.Y + 6);
				e.Handled = true;
			}
		}

		//---------------------------
		private void tlLogItems_CustomDrawNodeCell(object sender, DevExpress.CodeRush.Controls.XtraTreeList.CustomDrawNodeCellEventArgs e) {
			// Each cell is painted here, so the focus rectangle and the timestamp format stay
			// under this handler's control.
			string displayText = "";
			switch (e.Column.FieldName) {
				case "Message":
					// With the memo editor attached, the Message cell is left to the editor, which
					// draws the wrapped text.
					if (e.Column.ColumnEdit != null)
						return;
					displayText = e.Node.GetDisplayText(e.Column.FieldName);
					break;
				case "TimeStamp":
					object val = e.Node.GetValue("TimeStamp");
					// A null timestamp falls back to the tree's default drawing.
					if (val == null) return;
					// 24-hour time with seven fractional digits, for example 14:03:07.1234567.
					displayText = ((DateTime)val).ToString("HH:mm:ss.fffffff");
					break;
				default:
					displayText = e.Node.GetDisplayText(e.Column.FieldName);
					break;
			}//switch
			e.Graphics.FillRectangle(e.Style.BackBrush, e.Bounds);
			Rectangle r = e.Bounds;
			// The text rectangle is nudged one pixel left and shrunk by one pixel at the top and
			// bottom, inside the filled background.
			r.X -= 1;
			r.Y += 1;
			r.Height -= 2;
			e.Graphics.DrawString(displayText, e.Style.Font, e.Style.ForeBrush, r, e.Style.StrFormat);
			if (e.Focused)
				ControlPaint.DrawFocusRectangle(e.Graphics, e.Bounds);
			e.Handled = true;
		}

		//---------------------------
		private void tlLogItems_NodesReloaded(object sender, System.EventArgs e) {
			// Runs after every reload of the nodes; a failure to move to the last node is logged
			// rather than thrown.
			try { if (cmdAutoScroll.Down) tlLogItems.MoveLast(); }
			catch (Exception ex) {
				Log.SendException("Problem moving to the last node in the Event Log.", ex);
			}
		}

		//---------------------------
		private int CharCount(string text, char character) {
			// Counts exact matches of the character; a null text throws when its Length is read.
			int result = 0;
			for (int i = 0; i < text.Length; i++)
				if (text[i] == character)
					result++;
			return result;
		}

		//---------------------------
		bool CanShowData {
			// Reads the flag set by the data-view buttons and by LoadSettings.
			get { return _DisplayDataView; }
		}

		//---------------------------
		bool WordWrap {
			// Reads the Word wrap button's state, so newly created styles follow the toolbar.
			get { return cmdWordWrap.Down; }
		}



	}
}
