namespace DevExpress.CodeRush.Menus
{
	// The standard Visual Studio menus that MenuBarFinder finds.
	public enum VsCommonBar
	{
		None,
		MainMenu,
		FileMenu,
		EditMenu,
		ToolsMenu,
		WindowMenu,
		HelpMenu,
		EditorContext,
		ProjectContext,
		SolutionContext,
		DevExpress
	}
}
