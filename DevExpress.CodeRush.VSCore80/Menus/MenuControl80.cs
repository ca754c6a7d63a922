/*
 * Wraps Visual Studio CommandBars COM objects behind the add-in's own menu types. EnumConverter
 * translates each MSO enum to a local enum and back: unlisted values become Unknown going in and
 * Int32.MinValue going out, and ToControlType reads that sentinel as Any. MenuControl80 holds one
 * CommandBarControl and forwards its properties and actions to it, converting enums and turning
 * the one-based COM index into a zero-based one. MenuPopup80 adds the popup's child CommandBar,
 * resolved through Manager.Menus.GetBar, and passes every container operation to it. After Dispose
 * clears the wrapped control, every member that reads Control throws ObjectDisposedException.
 */
#pragma warning disable 1591

namespace DevExpress.CodeRush.Menus {
	using System;
	using System.ComponentModel;
	using DevExpress.CodeRush.VSCore;
	using MSCommandBars = Microsoft.VisualStudio.CommandBars; // Short alias for MS type

	/// <summary>
	/// Static mapping helpers between MSO CommandBars enums and the add-in's enums; the private
	/// constructor means callers use the static methods only.
	/// </summary>
	internal sealed class EnumConverter {
		private EnumConverter() { }
		/// <summary>
		/// Each MSO position maps to the local value of the same name; any other value, including
		/// the Int32.MinValue that ToMsoBarPosition returns for unmatched input, becomes
		/// BarPosition.Unknown.
		/// </summary>
		public static BarPosition ToBarPosition(MSCommandBars.MsoBarPosition value) {
			switch(value) {
				case MSCommandBars.MsoBarPosition.msoBarBottom: return BarPosition.Bottom;
				case MSCommandBars.MsoBarPosition.msoBarFloating: return BarPosition.Floating;
				case MSCommandBars.MsoBarPosition.msoBarLeft: return BarPosition.Left;
				case MSCommandBars.MsoBarPosition.msoBarMenuBar: return BarPosition.MenuBar;
				case MSCommandBars.MsoBarPosition.msoBarPopup: return BarPosition.Popup;
				case MSCommandBars.MsoBarPosition.msoBarRight: return BarPosition.Right;
				case MSCommandBars.MsoBarPosition.msoBarTop: return BarPosition.Top;
				default: return BarPosition.Unknown;
			}
		}
		/// <summary>
		/// Local names drop the "No" of the MSO names, so msoBarNoMove becomes BarProtection.Move;
		/// any value that is not exactly one listed member returns Unknown.
		/// </summary>
		public static BarProtection ToBarProtection(MSCommandBars.MsoBarProtection value) {
			switch(value) {
				case MSCommandBars.MsoBarProtection.msoBarNoChangeDock: return BarProtection.ChangeDock;
				case MSCommandBars.MsoBarProtection.msoBarNoChangeVisible: return BarProtection.ChangeVisible;
				case MSCommandBars.MsoBarProtection.msoBarNoCustomize: return BarProtection.Customize;
				case MSCommandBars.MsoBarProtection.msoBarNoHorizontalDock: return BarProtection.HorizontalDock;
				case MSCommandBars.MsoBarProtection.msoBarNoMove: return BarProtection.Move;
				case MSCommandBars.MsoBarProtection.msoBarNoProtection: return BarProtection.NoProtection;
				case MSCommandBars.MsoBarProtection.msoBarNoResize: return BarProtection.Resize;
				case MSCommandBars.MsoBarProtection.msoBarNoVerticalDock: return BarProtection.VerticalDock;
				default: return BarProtection.Unknown;
			}
		}
		/// <summary>
		/// msoBarTypeNormal is renamed to Dockable here; the other two names match, and anything
		/// else is Unknown.
		/// </summary>
		public static BarType ToBarType(MSCommandBars.MsoBarType value) {
			switch(value) {
				case MSCommandBars.MsoBarType.msoBarTypeNormal: return BarType.Dockable;
				case MSCommandBars.MsoBarType.msoBarTypeMenuBar: return BarType.MenuBar;
				case MSCommandBars.MsoBarType.msoBarTypePopup: return BarType.Popup;
				default: return BarType.Unknown;
			}
		}
		/// <summary>
		/// Three hyperlink kinds map by name; any other value returns Unknown.
		/// </summary>
		public static ButtonHyperlinkType ToButtonHyperlinkType(MSCommandBars.MsoCommandBarButtonHyperlinkType value) {
			switch(value) {
				case MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkOpen: return ButtonHyperlinkType.Open;
				case MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkInsertPicture: return ButtonHyperlinkType.InsertPicture;
				case MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkNone: return ButtonHyperlinkType.None;
				default: return ButtonHyperlinkType.Unknown;
			}
		}
		/// <summary>
		/// msoButtonUp becomes Normal and msoButtonMixed becomes Indeterminate, so names differ
		/// between the two enums; other values give Unknown.
		/// </summary>
		public static ButtonState ToButtonState(MSCommandBars.MsoButtonState value) {
			switch(value) {
				case MSCommandBars.MsoButtonState.msoButtonDown: return ButtonState.Down;
				case MSCommandBars.MsoButtonState.msoButtonUp: return ButtonState.Normal;
				case MSCommandBars.MsoButtonState.msoButtonMixed: return ButtonState.Indeterminate;
				default: return ButtonState.Unknown;
			}
		}
		/// <summary>
		/// Each of the eight MSO button styles maps to the local style of the same name; any other
		/// value gives Unknown.
		/// </summary>
		public static ButtonStyle ToButtonStyle(MSCommandBars.MsoButtonStyle value) {
			switch(value) {
				case MSCommandBars.MsoButtonStyle.msoButtonAutomatic: return ButtonStyle.Automatic;
				case MSCommandBars.MsoButtonStyle.msoButtonCaption: return ButtonStyle.Caption;
				case MSCommandBars.MsoButtonStyle.msoButtonIcon: return ButtonStyle.Icon;
				case MSCommandBars.MsoButtonStyle.msoButtonIconAndCaption: return ButtonStyle.IconAndCaption;
				case MSCommandBars.MsoButtonStyle.msoButtonIconAndCaptionBelow: return ButtonStyle.IconAndCaptionBelow;
				case MSCommandBars.MsoButtonStyle.msoButtonIconAndWrapCaption: return ButtonStyle.IconAndWrapCaption;
				case MSCommandBars.MsoButtonStyle.msoButtonIconAndWrapCaptionBelow: return ButtonStyle.IconAndWrapCaptionBelow;
				case MSCommandBars.MsoButtonStyle.msoButtonWrapCaption: return ButtonStyle.WrapCaption;
				default: return ButtonStyle.Unknown;
			}
		}
		/// <summary>
		/// Only label and normal combo styles are recognized; anything else is Unknown.
		/// </summary>
		public static ComboStyle ToComboStyle(MSCommandBars.MsoComboStyle value) {
			switch(value) {
				case MSCommandBars.MsoComboStyle.msoComboLabel: return ComboStyle.Label;
				case MSCommandBars.MsoComboStyle.msoComboNormal: return ComboStyle.Normal;
				default: return ComboStyle.Unknown;
			}
		}
		/// <summary>
		/// Four OLE usage values map by name; any other value returns Unknown.
		/// </summary>
		public static ControlOLEUsage ToControlOLEUsage(MSCommandBars.MsoControlOLEUsage value) {
			switch(value) {
				case MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageBoth: return ControlOLEUsage.Both;
				case MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageClient: return ControlOLEUsage.Client;
				case MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageNeither: return ControlOLEUsage.Neither;
				case MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageServer: return ControlOLEUsage.Server;
				default: return ControlOLEUsage.Unknown;
			}
		}
		/// <summary>
		/// Checked before the switch because Int32.MinValue is what ToMsoControlType returns for
		/// any unlisted ControlType; for example ToMsoControlType(ControlType.Any) yields that
		/// sentinel, and this check turns it back into Any instead of letting the default case
		/// return Unknown.
		/// </summary>
		public static ControlType ToControlType(MSCommandBars.MsoControlType value) {
			if((int)value == System.Int32.MinValue)
				return ControlType.Any;
			switch(value) {
				case MSCommandBars.MsoControlType.msoControlActiveX: return ControlType.ActiveX;
				case MSCommandBars.MsoControlType.msoControlAutoCompleteCombo: return ControlType.AutoCompleteCombo;
				case MSCommandBars.MsoControlType.msoControlButton: return ControlType.Button;
				case MSCommandBars.MsoControlType.msoControlButtonDropdown: return ControlType.ButtonDropDown;
				case MSCommandBars.MsoControlType.msoControlButtonPopup: return ControlType.ButtonPopup;
				case MSCommandBars.MsoControlType.msoControlComboBox: return ControlType.ComboBox;
				case MSCommandBars.MsoControlType.msoControlCustom: return ControlType.Custom;
				case MSCommandBars.MsoControlType.msoControlDropdown: return ControlType.Dropdown;
				case MSCommandBars.MsoControlType.msoControlEdit: return ControlType.Edit;
				case MSCommandBars.MsoControlType.msoControlExpandingGrid: return ControlType.ExpandingGrid;
				case MSCommandBars.MsoControlType.msoControlGauge: return ControlType.Gauge;
				case MSCommandBars.MsoControlType.msoControlGenericDropdown: return ControlType.GenericDropDown;
				case MSCommandBars.MsoControlType.msoControlGraphicCombo: return ControlType.GraphicCombo;
				case MSCommandBars.MsoControlType.msoControlGraphicDropdown: return ControlType.GraphicDropdown;
				case MSCommandBars.MsoControlType.msoControlGraphicPopup: return ControlType.GraphicPopup;
				case MSCommandBars.MsoControlType.msoControlGrid: return ControlType.Grid;
				case MSCommandBars.MsoControlType.msoControlLabel: return ControlType.Label;
				case MSCommandBars.MsoControlType.msoControlLabelEx: return ControlType.LabelEx;
				case MSCommandBars.MsoControlType.msoControlOCXDropdown: return ControlType.OCXDropdown;
				case MSCommandBars.MsoControlType.msoControlPane: return ControlType.Pane;
				case MSCommandBars.MsoControlType.msoControlPopup: return ControlType.Popup;
				case MSCommandBars.MsoControlType.msoControlSpinner: return ControlType.Spinner;
				case MSCommandBars.MsoControlType.msoControlSplitButtonMRUPopup: return ControlType.SplitButtonMRUPopup;
				case MSCommandBars.MsoControlType.msoControlSplitButtonPopup: return ControlType.SplitButtonPopup;
				case MSCommandBars.MsoControlType.msoControlSplitDropdown: return ControlType.SplitDropdown;
				case MSCommandBars.MsoControlType.msoControlSplitExpandingGrid: return ControlType.SplitExpandingGrid;
				case MSCommandBars.MsoControlType.msoControlWorkPane: return ControlType.WorkPane;
				default: return ControlType.Unknown;
			}
		}
		/// <summary>
		/// Seven OLE menu groups map by name; other values return Unknown.
		/// </summary>
		public static OLEMenuGroup ToOLEMenuGroup(MSCommandBars.MsoOLEMenuGroup value) {
			switch(value) {
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupNone: return OLEMenuGroup.None;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupFile: return OLEMenuGroup.File;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupEdit: return OLEMenuGroup.Edit;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupContainer: return OLEMenuGroup.Container;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupObject: return OLEMenuGroup.Object;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupWindow: return OLEMenuGroup.Window;
				case MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupHelp: return OLEMenuGroup.Help;
				default: return OLEMenuGroup.Unknown;
			}
		}
		/// <summary>
		/// Reverse of ToBarPosition; any local value without a case, such as Unknown, is returned
		/// as Int32.MinValue cast to the MSO enum rather than throwing.
		/// </summary>
		public static MSCommandBars.MsoBarPosition ToMsoBarPosition(BarPosition value) {
			switch(value) {
				case BarPosition.Bottom: return MSCommandBars.MsoBarPosition.msoBarBottom;
				case BarPosition.Floating: return MSCommandBars.MsoBarPosition.msoBarFloating;
				case BarPosition.Left: return MSCommandBars.MsoBarPosition.msoBarLeft;
				case BarPosition.MenuBar: return MSCommandBars.MsoBarPosition.msoBarMenuBar;
				case BarPosition.Popup: return MSCommandBars.MsoBarPosition.msoBarPopup;
				case BarPosition.Right: return MSCommandBars.MsoBarPosition.msoBarRight;
				case BarPosition.Top: return MSCommandBars.MsoBarPosition.msoBarTop;
				default: return (MSCommandBars.MsoBarPosition)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToBarProtection, adding the "No" prefix back; unlisted values, including
		/// Unknown, become the Int32.MinValue sentinel.
		/// </summary>
		public static MSCommandBars.MsoBarProtection ToMsoBarProtection(BarProtection value) {
			switch(value) {
				case BarProtection.ChangeDock: return MSCommandBars.MsoBarProtection.msoBarNoChangeDock;
				case BarProtection.ChangeVisible: return MSCommandBars.MsoBarProtection.msoBarNoChangeVisible;
				case BarProtection.Customize: return MSCommandBars.MsoBarProtection.msoBarNoCustomize;
				case BarProtection.HorizontalDock: return MSCommandBars.MsoBarProtection.msoBarNoHorizontalDock;
				case BarProtection.Move: return MSCommandBars.MsoBarProtection.msoBarNoMove;
				case BarProtection.NoProtection: return MSCommandBars.MsoBarProtection.msoBarNoProtection;
				case BarProtection.Resize: return MSCommandBars.MsoBarProtection.msoBarNoResize;
				case BarProtection.VerticalDock: return MSCommandBars.MsoBarProtection.msoBarNoVerticalDock;
				default: return (MSCommandBars.MsoBarProtection)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Dockable maps back to msoBarTypeNormal; unlisted values become the Int32.MinValue
		/// sentinel.
		/// </summary>
		public static MSCommandBars.MsoBarType ToMsoBarType(BarType value) {
			switch(value) {
				case BarType.Dockable: return MSCommandBars.MsoBarType.msoBarTypeNormal;
				case BarType.MenuBar: return MSCommandBars.MsoBarType.msoBarTypeMenuBar;
				case BarType.Popup: return MSCommandBars.MsoBarType.msoBarTypePopup;
				default: return (MSCommandBars.MsoBarType)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToButtonHyperlinkType; Unknown and any other unlisted value become
		/// Int32.MinValue.
		/// </summary>
		public static MSCommandBars.MsoCommandBarButtonHyperlinkType ToMsoCommandBarButtonHyperlinkType(ButtonHyperlinkType value) {
			switch(value) {
				case ButtonHyperlinkType.Open: return MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkOpen;
				case ButtonHyperlinkType.InsertPicture: return MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkInsertPicture;
				case ButtonHyperlinkType.None: return MSCommandBars.MsoCommandBarButtonHyperlinkType.msoCommandBarButtonHyperlinkNone;
				default: return (MSCommandBars.MsoCommandBarButtonHyperlinkType)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Normal goes back to msoButtonUp and Indeterminate to msoButtonMixed; anything else
		/// becomes Int32.MinValue.
		/// </summary>
		public static MSCommandBars.MsoButtonState ToMsoButtonState(ButtonState value) {
			switch(value) {
				case ButtonState.Down: return MSCommandBars.MsoButtonState.msoButtonDown;
				case ButtonState.Indeterminate: return MSCommandBars.MsoButtonState.msoButtonMixed;
				case ButtonState.Normal: return MSCommandBars.MsoButtonState.msoButtonUp;
				default: return (MSCommandBars.MsoButtonState)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToButtonStyle; Unknown yields the Int32.MinValue sentinel.
		/// </summary>
		public static MSCommandBars.MsoButtonStyle ToMsoButtonStyle(ButtonStyle value) {
			switch(value) {
				case ButtonStyle.Automatic: return MSCommandBars.MsoButtonStyle.msoButtonAutomatic;
				case ButtonStyle.Caption: return MSCommandBars.MsoButtonStyle.msoButtonCaption;
				case ButtonStyle.Icon: return MSCommandBars.MsoButtonStyle.msoButtonIcon;
				case ButtonStyle.IconAndCaption: return MSCommandBars.MsoButtonStyle.msoButtonIconAndCaption;
				case ButtonStyle.IconAndCaptionBelow: return MSCommandBars.MsoButtonStyle.msoButtonIconAndCaptionBelow;
				case ButtonStyle.IconAndWrapCaption: return MSCommandBars.MsoButtonStyle.msoButtonIconAndWrapCaption;
				case ButtonStyle.IconAndWrapCaptionBelow: return MSCommandBars.MsoButtonStyle.msoButtonIconAndWrapCaptionBelow;
				case ButtonStyle.WrapCaption: return MSCommandBars.MsoButtonStyle.msoButtonWrapCaption;
				default: return (MSCommandBars.MsoButtonStyle)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToComboStyle; unlisted values become Int32.MinValue.
		/// </summary>
		public static MSCommandBars.MsoComboStyle ToMsoComboStyle(ComboStyle value) {
			switch(value) {
				case ComboStyle.Label: return MSCommandBars.MsoComboStyle.msoComboLabel;
				case ComboStyle.Normal: return MSCommandBars.MsoComboStyle.msoComboNormal;
				default: return (MSCommandBars.MsoComboStyle)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToControlOLEUsage; used by the OLEUsage setter, so setting Unknown passes
		/// Int32.MinValue to the COM property.
		/// </summary>
		public static MSCommandBars.MsoControlOLEUsage ToMsoControlOLEUsage(ControlOLEUsage value) {
			switch(value) {
				case ControlOLEUsage.Both: return MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageBoth;
				case ControlOLEUsage.Client: return MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageClient;
				case ControlOLEUsage.Neither: return MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageNeither;
				case ControlOLEUsage.Server: return MSCommandBars.MsoControlOLEUsage.msoControlOLEUsageServer;
				default: return (MSCommandBars.MsoControlOLEUsage)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// No case handles Any or Unknown, so both come back as Int32.MinValue, which ToControlType
		/// then reads as Any.
		/// </summary>
		public static MSCommandBars.MsoControlType ToMsoControlType(ControlType value) {
			switch(value) {
				case ControlType.ActiveX: return MSCommandBars.MsoControlType.msoControlActiveX;
				case ControlType.AutoCompleteCombo: return MSCommandBars.MsoControlType.msoControlAutoCompleteCombo;
				case ControlType.Button: return MSCommandBars.MsoControlType.msoControlButton;
				case ControlType.ButtonDropDown: return MSCommandBars.MsoControlType.msoControlButtonDropdown;
				case ControlType.ButtonPopup: return MSCommandBars.MsoControlType.msoControlButtonPopup;
				case ControlType.ComboBox: return MSCommandBars.MsoControlType.msoControlComboBox;
				case ControlType.Custom: return MSCommandBars.MsoControlType.msoControlCustom;
				case ControlType.Dropdown: return MSCommandBars.MsoControlType.msoControlDropdown;
				case ControlType.Edit: return MSCommandBars.MsoControlType.msoControlEdit;
				case ControlType.ExpandingGrid: return MSCommandBars.MsoControlType.msoControlExpandingGrid;
				case ControlType.Gauge: return MSCommandBars.MsoControlType.msoControlGauge;
				case ControlType.GenericDropDown: return MSCommandBars.MsoControlType.msoControlGenericDropdown;
				case ControlType.GraphicCombo: return MSCommandBars.MsoControlType.msoControlGraphicCombo;
				case ControlType.GraphicDropdown: return MSCommandBars.MsoControlType.msoControlGraphicDropdown;
				case ControlType.GraphicPopup: return MSCommandBars.MsoControlType.msoControlGraphicPopup;
				case ControlType.Grid: return MSCommandBars.MsoControlType.msoControlGrid;
				case ControlType.Label: return MSCommandBars.MsoControlType.msoControlLabel;
				case ControlType.LabelEx: return MSCommandBars.MsoControlType.msoControlLabelEx;
				case ControlType.OCXDropdown: return MSCommandBars.MsoControlType.msoControlOCXDropdown;
				case ControlType.Pane: return MSCommandBars.MsoControlType.msoControlPane;
				case ControlType.Popup: return MSCommandBars.MsoControlType.msoControlPopup;
				case ControlType.Spinner: return MSCommandBars.MsoControlType.msoControlSpinner;
				case ControlType.SplitButtonMRUPopup: return MSCommandBars.MsoControlType.msoControlSplitButtonMRUPopup;
				case ControlType.SplitButtonPopup: return MSCommandBars.MsoControlType.msoControlSplitButtonPopup;
				case ControlType.SplitDropdown: return MSCommandBars.MsoControlType.msoControlSplitDropdown;
				case ControlType.SplitExpandingGrid: return MSCommandBars.MsoControlType.msoControlSplitExpandingGrid;
				case ControlType.WorkPane: return MSCommandBars.MsoControlType.msoControlWorkPane;
				default: return (MSCommandBars.MsoControlType)System.Int32.MinValue;
			}
		}
		/// <summary>
		/// Reverse of ToOLEMenuGroup, used by the MenuPopup80.OLEMenuGroup setter; unlisted values
		/// become Int32.MinValue.
		/// </summary>
		public static MSCommandBars.MsoOLEMenuGroup ToMsoOLEMenuGroup(OLEMenuGroup value) {
			switch(value) {
				case OLEMenuGroup.Container: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupContainer;
				case OLEMenuGroup.Edit: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupEdit;
				case OLEMenuGroup.File: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupFile;
				case OLEMenuGroup.Help: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupHelp;
				case OLEMenuGroup.None: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupNone;
				case OLEMenuGroup.Object: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupObject;
				case OLEMenuGroup.Window: return MSCommandBars.MsoOLEMenuGroup.msoOLEMenuGroupWindow;
				default: return (MSCommandBars.MsoOLEMenuGroup)System.Int32.MinValue;
			}
		}
	}

	/// <summary>
	/// Adapts one CommandBarControl to the MenuControl base, forwarding nearly every member
	/// straight to the COM object.
	/// </summary>
	public class MenuControl80 : MenuControl {
		private MSCommandBars.CommandBarControl _Control;
		/// <summary>
		/// Null is rejected here so Control only throws once Dispose has cleared the field;
		/// Initialize runs after the field is set, so anything it reads through Control sees the
		/// wrapped object.
		/// </summary>
		internal MenuControl80(MSCommandBars.CommandBarControl control) {
			if(control == null)
				throw new ArgumentNullException("control");
			_Control = control;
			Initialize();
		}
		/// <summary>
		/// Clearing the reference after the base dispose makes later calls through Control throw
		/// ObjectDisposedException.
		/// </summary>
		protected override void Dispose(bool disposing) {
			base.Dispose(disposing);
			_Control = null;
		}
		/// <summary>
		/// Single access point used by almost every member, so this check gives them all the same
		/// disposed-object behavior.
		/// </summary>
		public MSCommandBars.CommandBarControl Control {
			get {
				if(_Control == null)
					throw new ObjectDisposedException("Control");
				return _Control;
			}
		}
		/// <summary>
		/// Equal only when the runtime types match and both wrap the same COM reference, so a
		/// MenuControl80 and a MenuPopup80 over one control are unequal. It reads the field rather
		/// than Control, so it does not throw after disposal, and two disposed wrappers compare
		/// equal.
		/// </summary>
		public override bool Equals(object obj) {
			if(obj == null)
				return false;
			if(obj.GetType() != GetType())
				return false;
			return _Control == ((MenuControl80)obj)._Control;
		}
		/// <summary>
		/// Goes through Control, so unlike Equals it throws ObjectDisposedException once the
		/// wrapper is disposed.
		/// </summary>
		public override int GetHashCode() { return Control.GetHashCode(); }
		public override string ToString() { return Control.Caption; }

		/// <summary>
		/// A null bar or a negative index becomes Type.Missing, leaving that optional COM argument
		/// out. Otherwise the zero-based index is shifted to the one-based COM position, so index 0
		/// becomes 1. A non-null bar must be a MenuBar80, or the cast throws.
		/// </summary>
		public override void CopyTo(MenuBar bar, int index) {
			object Bar = (bar != null ? ((MenuBar80)bar).Bar : System.Type.Missing);
			object Index = (index >= 0 ? index + 1 : System.Type.Missing);
			Control.Copy(Bar, Index);
		}
		/// <summary>
		/// Passes false as the COM Temporary argument of Delete.
		/// </summary>
		public override void Delete() { Control.Delete(false); }
		public override void Execute() { Control.Execute(); }
		/// <summary>
		/// Uses the same argument conversions as CopyTo: null bar or negative index become
		/// Type.Missing, and index 2 becomes COM position 3.
		/// </summary>
		public override void MoveTo(MenuBar bar, int index) {
			object Bar = (bar != null ? ((MenuBar80)bar).Bar : System.Type.Missing);
			object Index = (index >= 0 ? index + 1 : System.Type.Missing);
			Control.Move(Bar, Index);
		}
		public override void Reset() { Control.Reset(); }
		public override void SetFocus() { Control.SetFocus(); }

		public override bool BeginGroup {
			get { return Control.BeginGroup; }
			set { Control.BeginGroup = value; }
		}
		public override bool BuiltIn { get { return Control.BuiltIn; } }
		public override string Caption {
			get { return Control.Caption; }
			set { Control.Caption = value; }
		}
		/// <summary>
		/// Looks up the command in two steps: first the control's command group and ID from
		/// DTE.Commands.CommandInfo, then the Command from Commands.Item. A failure in either step
		/// is logged and gives null instead of an exception. Manager.Menus must be a MenuManager80
		/// for the DTE cast to succeed.
		/// </summary>
		public override EnvDTE.Command Command {
			get {
				EnvDTE.Commands Commands = ((MenuManager80)Manager.Menus).DTE.Commands;
				string commandGroup;
				int commandID;
				try {
					Commands.CommandInfo(Control, out commandGroup, out commandID);
				}
				catch(Exception e) {
					Diagnostics.Menus.Log.SendException("Could not retrieve command for MenuControl.", e);
					return null;
				}
				try {
					return Commands.Item(commandGroup, commandID);
				}
				catch(Exception e) {
					// The message reports ID, the control's own Id property, next to the group.
					Diagnostics.Menus.Log.SendException("Could not retrieve command for MenuControl (group = " + commandGroup + ", id = " + ID.ToString() + ")", e);
					return null;
				}
			}
		}
		public override string DescriptionText {
			get { return Control.DescriptionText; }
			set { Control.DescriptionText = value; }
		}
		public override bool Enabled {
			get { return Control.Enabled; }
			set { Control.Enabled = value; }
		}
		public override int Height {
			get { return Control.Height; }
			set { Control.Height = value; }
		}
		public override int HelpContextID {
			get { return Control.HelpContextId; }
			set { Control.HelpContextId = value; }
		}
		public override string HelpFile {
			get { return Control.HelpFile; }
			set { Control.HelpFile = value; }
		}
		/// <summary>
		/// Read-only; forwarded from the COM control's Id.
		/// </summary>
		public override int ID { get { return Control.Id; } }
		/// <summary>
		/// COM indexes start at 1; subtracting one gives the zero-based index used by CopyTo and
		/// MoveTo, so the first control reports 0.
		/// </summary>
		public override int Index { get { return Control.Index - 1; } }
		public override bool IsPriorityDropped { get { return Control.IsPriorityDropped; } }
		/// <summary>
		/// Both directions go through EnumConverter, so an unrecognized COM value reads as Unknown
		/// and writing Unknown sends Int32.MinValue.
		/// </summary>
		public override ControlOLEUsage OLEUsage {
			get { return EnumConverter.ToControlOLEUsage(Control.OLEUsage); }
			set { Control.OLEUsage = EnumConverter.ToMsoControlOLEUsage(value); }
		}
		/// <summary>
		/// Reading returns a fixed placeholder string when the COM property throws, and writing
		/// ignores any exception, so callers never see a failure from this property.
		/// </summary>
		public override string OnAction {
			get {
				try {
					return Control.OnAction;
				}
				catch {
					return "<<property not supported>>";
				}
			}
			set {
				try {
					Control.OnAction = value;
				}
				catch {
				}
			}
		}
		public override string Parameter {
			get { return Control.Parameter; }
			set { Control.Parameter = value; }
		}
		/// <summary>
		/// Resolves the COM parent through the menu manager so callers get the add-in's MenuBar
		/// wrapper rather than the raw CommandBar.
		/// </summary>
		public override MenuBar Parent { get { return Manager.Menus.GetBar(Control.Parent); } }
		public override int Priority {
			get { return Control.Priority; }
			set { Control.Priority = value; }
		}
		public override string Tag {
			get { return Control.Tag; }
			set { Control.Tag = value; }
		}
		public override string TooltipText {
			get { return Control.TooltipText; }
			set { Control.TooltipText = value; }
		}
		/// <summary>
		/// Read-only; an Int32.MinValue type from COM comes back as ControlType.Any, and other
		/// unlisted values as Unknown.
		/// </summary>
		public override ControlType Type { get { return EnumConverter.ToControlType(Control.Type); } }
		public override bool Visible {
			get { return Control.Visible; }
			set { Control.Visible = value; }
		}
		public override int Width {
			get { return Control.Width; }
			set { Control.Width = value; }
		}
	}

	/// <summary>
	/// Popup control whose child CommandBar serves as its container, so it acts both as a control
	/// and as a list of controls.
	/// </summary>
	public class MenuPopup80 : MenuControl80, IMenuPopup {

		/// <summary>
		/// Hands the popup to the base constructor, so Control and Popup refer to the same COM
		/// object.
		/// </summary>
		internal MenuPopup80(MSCommandBars.CommandBarPopup popup) : base(popup) { }

		/// <summary>
		/// Casts Control back to CommandBarPopup; this holds because the only constructor accepts a
		/// CommandBarPopup, and it inherits the disposed check from Control.
		/// </summary>
		internal MSCommandBars.CommandBarPopup Popup { get { return (MSCommandBars.CommandBarPopup)Control; } }

		/// <summary>
		/// Returns null when the popup has no CommandBar; otherwise GetBar turns the COM bar into a
		/// MenuBar wrapper.
		/// </summary>
		public MenuBar Bar {
			get {
				MSCommandBars.CommandBar bar = Popup.CommandBar;
				return (bar == null ? null : Manager.Menus.GetBar(bar));
			}
		}

		/// <summary>
		/// Hidden from editor member lists; both directions convert through EnumConverter, and
		/// writing Unknown sends Int32.MinValue.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public OLEMenuGroup OLEMenuGroup {
			get { return EnumConverter.ToOLEMenuGroup(Popup.OLEMenuGroup); }
			set { Popup.OLEMenuGroup = EnumConverter.ToMsoOLEMenuGroup(value); }
		}

		#region IMenuContainer Members

		/// <summary>
		/// Each member in this region delegates to Bar, re-reading it on every call; when Bar is
		/// null these calls throw NullReferenceException, and index and search behavior are those
		/// of the child bar.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator() { return Bar.GetEnumerator(); }
		public IMenuControl Add(ControlType type) { return Bar.Add(type); }
		public IMenuButton AddButton() { return Bar.AddButton(); }
		public IMenuComboBox AddComboBox() { return Bar.AddComboBox(); }
		public IMenuControl AddDropdown() { return Bar.AddDropdown(); }
		public IMenuControl AddEdit() { return Bar.AddEdit(); }
		public IMenuPopup AddPopup() { return Bar.AddPopup(); }
		public IMenuControl Find(ControlType type, string tag, bool recursive) { return Bar.Find(type, tag, recursive); }
		public IMenuControl Find(ControlType type, string tag) { return Bar.Find(type, tag); }
		public IMenuControl Find(ControlType type, bool recursive) { return Bar.Find(type, recursive); }
		public IMenuControl Find(ControlType type) { return Bar.Find(type); }
		public IMenuControl Find(string tag, bool recursive) { return Bar.Find(tag, recursive); }
		public IMenuControl Find(string tag) { return Bar.Find(tag); }
		public IMenuControl FindByCaption(ControlType type, string caption, bool recursive) { return Bar.FindByCaption(type, caption, recursive); }
		public IMenuControl FindByCaption(ControlType type, string caption) { return Bar.FindByCaption(type, caption); }
		public IMenuControl FindByCaption(string caption, bool recursive) { return Bar.FindByCaption(caption, recursive); }
		public IMenuControl FindByCaption(string caption) { return Bar.FindByCaption(caption); }
		public IMenuControl Insert(int index, ControlType type) { return Bar.Insert(index, type); }
		public void Remove(IMenuControl control) { Bar.Remove(control); }
		public void RemoveAt(int index) { Bar.RemoveAt(index); }
		public int Count { get { return Bar.Count; } }
		public bool IsEmpty { get { return Bar.IsEmpty; } }
		public IMenuControl this[int index] { get { return Bar[index]; } }

		#endregion
	}
}
