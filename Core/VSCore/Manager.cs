using DevExpress.CodeRush.Menus;

namespace DevExpress.CodeRush.VSCore
{
	// What DXCore holds of the IDE: its menus, set by the DXCore start.
	public sealed class Manager
	{
		public const string DevExpressMenuName = "DevExpress";
		private static MenuManager _Menus;

		private Manager()
		{
		}

		public static MenuManager Menus { get { return _Menus; } set { _Menus = value; } }
	}
}
