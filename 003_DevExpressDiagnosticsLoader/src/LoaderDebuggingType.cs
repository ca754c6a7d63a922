namespace DevExpress.ZenmeRix.Diagnostics.Loader {
	public enum ImageType {
		Info,
		Note,
		Warning,
		Error,
		Image,
		PlugIn,
		Options,
		Window,
		Assembly,
		Class,
		Enumeration,
		Blue,
		Cyan,
		Green,
		Lime,
		Magenta,
		Red,
		Violet,
		Yellow,
		Clock,
		CallStack,
		Method
	}
}
