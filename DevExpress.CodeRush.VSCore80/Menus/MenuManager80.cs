/*
 * Adapts the DTE command bars to the MenuManager API by turning raw CommandBar and
 * CommandBarControl objects into wrapper types. GetBar and GetControl first look for an existing
 * wrapper through FindObject, keyed by the COM object's hash code, and create a new one only when
 * none is found. GetControl delegates creation to CreateControl, which picks the wrapper class
 * from the control's type. Initialize must run before Bars or CreateControlForCommand are used,
 * and ShutDown clears the cached collections.
 */
using System;
using MSCommandBars = Microsoft.VisualStudio.CommandBars;
using EnvDTE;

using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics.Menus;
using DevExpress.CodeRush.VSCore;
namespace DevExpress.CodeRush.Menus {
	public class MenuManager80 : MenuManager {
		EnvDTE.DTE _DTE;
		MSCommandBars.CommandBars _CommandBars;
		MenuBars _Bars;

		/// <summary>
		/// Keeps the DTE and its command-bar collection; the Bars view is built from this
		/// collection later, on first access.
		/// </summary>
		protected override void Initialize(EnvDTE.DTE applicationObject) {
			if(applicationObject == null)
				throw new ArgumentNullException("applicationObject");
			_DTE = applicationObject;
			_CommandBars = (MSCommandBars.CommandBars)(applicationObject.CommandBars);
		}
		protected override void ShutDown() {
			base.ShutDown();
			_CommandBars = null;
			_Bars = null;
		}
		internal MSCommandBars.CommandBars CommandBars { get { return _CommandBars; } }
		internal EnvDTE.DTE DTE {
			get { return _DTE; }
		}
		public override IMenuControl CreateControl(object ctrl) {
			if (ctrl == null)
				throw new System.ArgumentNullException("ctrl");
			MSCommandBars.CommandBarControl control = ctrl as MSCommandBars.CommandBarControl;
			if (control == null)
				throw new System.ArgumentException("ctrl must implement Microsoft.VisualStudio.CommandBars.CommandBarControl", "ctrl");
			// Chooses the wrapper by MsoControlType: dropdowns and combo boxes share the combo-box
			// wrapper, all five popup variants share the popup wrapper, and any other type gets
			// the generic control wrapper.
			switch (control.Type) {
				case MSCommandBars.MsoControlType.msoControlButton:
					return new MenuButton80((MSCommandBars.CommandBarButton)control);
				case MSCommandBars.MsoControlType.msoControlDropdown:
				case MSCommandBars.MsoControlType.msoControlComboBox:
					return new MenuComboBox80((MSCommandBars.CommandBarComboBox)control);
				case MSCommandBars.MsoControlType.msoControlPopup:
				case MSCommandBars.MsoControlType.msoControlGraphicPopup:
				case MSCommandBars.MsoControlType.msoControlButtonPopup:
				case MSCommandBars.MsoControlType.msoControlSplitButtonPopup:
				case MSCommandBars.MsoControlType.msoControlSplitButtonMRUPopup:
					return new MenuPopup80((MSCommandBars.CommandBarPopup)control);
				default:
					return new MenuControl80(control);
			}
		}
		/// <summary>
		/// Expects bar to be a MenuBar80, because its Bar is handed to Command.AddControl; a
		/// zero-based index of 2 becomes position 3.
		/// </summary>
		public override IMenuControl CreateControlForCommand(EnvDTE.Command command, MenuBar bar, int index) {
			index++;//command bar positions are one-based
			return GetControl(command.AddControl(((MenuBar80)bar).Bar, index));
		}
		public override MenuBar GetBar(object bar) {
			if(bar == null)
				throw new ArgumentNullException("bar");
			MSCommandBars.CommandBar VSCommandBar = bar as MSCommandBars.CommandBar;
			if(VSCommandBar == null)
				throw new ArgumentException("bar must implement Microsoft.VisualStudio.CommandBars.CommandBar", "bar");

			MenuBar result = FindObject(VSCommandBar.GetHashCode()) as MenuBar;
			if(result == null)
				result = new MenuBar80(VSCommandBar);
			return result;
		}

		public override IMenuControl GetControl(object ctrl) {
			if (ctrl == null)
				throw new System.ArgumentNullException("ctrl");
			MSCommandBars.CommandBarControl vsControl = ctrl as MSCommandBars.CommandBarControl;
			if (vsControl == null)
				throw new System.ArgumentException("ctrl must implement Microsoft.VisualStudio.CommandBars.CommandBarControl", "ctrl");
			IMenuControl result = FindObject(vsControl.GetHashCode()) as MenuControl;
			if (result == null)
				result = CreateControl(vsControl);
			return result;
		}
		public override MenuBarFinder GetMenuBarFinder() {
			return new MenuBarFinder80(CommandBars);
		}
		public override MenuBars Bars {
			get {
				// Created on first access; after ShutDown the collection is null, and a new
				// MenuBars80 would reject it with ArgumentNullException.
				if (_Bars == null)
					_Bars = new MenuBars80(_CommandBars);
				return _Bars;
			}
		}
	}
}
