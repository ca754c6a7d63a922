/*
 * Enumerations of menu bar and control settings used by the menu interfaces and classes. Each one
 * starts with Unknown, so the default value of any of them is Unknown.
 */
namespace DevExpress.CodeRush.Menus
{
	public enum BarPosition { Unknown, Bottom, Floating, Left, MenuBar, Popup, Right, Top }
	public enum BarProtection { Unknown, NoProtection, ChangeDock, ChangeVisible, Customize, HorizontalDock, Move, Resize, VerticalDock }
	public enum BarType { Unknown, Dockable, MenuBar, Popup }
	public enum ButtonHyperlinkType { Unknown, None, Open, InsertPicture }
	public enum ButtonState { Unknown, Normal, Down, Indeterminate }
	public enum ButtonStyle { Unknown, Automatic, Caption, Icon, IconAndCaption, IconAndCaptionBelow, IconAndWrapCaption, IconAndWrapCaptionBelow, WrapCaption }
	public enum ComboStyle { Unknown, Label, Normal }
	public enum ControlOLEUsage { Unknown, Both, Client, Neither, Server }
	public enum ControlType
	{
		/// <summary>
		/// MenuBar's Find and FindByCaption overloads pass Any when the caller gives no type.
		/// </summary>
		Unknown, Any, ActiveX, AutoCompleteCombo, Button, ButtonDropDown, ButtonPopup, ComboBox, Custom, Dropdown, DropDownCombo, Edit,
		ExpandingGrid, Gauge, GenericDropDown, GraphicCombo, GraphicDropdown, GraphicPopup, Grid, Label, LabelEx, OCXDropdown, Pane,
		Popup, Spinner, SplitButtonMRUPopup, SplitButtonPopup, SplitDropdown, SplitExpandingGrid, WorkPane
	}
	public enum OLEMenuGroup { Unknown, None, File, Edit, Container, Object, Window, Help }
}
