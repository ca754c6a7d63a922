namespace DevExpress.CodeRush.Common
{
	// An item a plug-in offers, which loads the plug-in when it is asked for.
	// Each pair of names below is one value: events are added as Event and read back as DemandableEvent,
	// extensions are added as PlugInExtension and created as CodeRushPlugInExtension.
	public enum DemandType
	{
		Action,
		TextCommand,
		OptionsPage,
		ToolWindow,
		PlugInExtension,
		Event,
		Service,
		ViewPane,
		CodeRushPlugInExtension = PlugInExtension,
		DemandableEvent = Event
	}

	public enum DemandResult
	{
		Successful,
		ItemNotFound,
		PlugInLoadSuppressed
	}

	// LoadStart is the start-up load type under the name that assemblies default to.
	public enum PlugInLoadType
	{
		StartUp,
		Idle,
		Demand,
		LoadStart = StartUp
	}

	public enum PlugInLoadResult
	{
		Success,
		AlreadyLoaded,
		AlreadyLoading,
		DoesNotExist,
		InvalidPlugIn,
		Failure,
		Unauthorized
	}

	public enum PlugInState
	{
		Unloaded,
		Loading,
		Loaded,
		Unloading
	}

	public enum EvaluationStatus
	{
		NotCopy,
		Valid,
		Expired,
		Future,
		Unknown
	}

	public enum ZenmeRixAssemblyType
	{
		Library,
		ZenmeRixPlugIn,
		CodeRushPlugIn
	}

	public enum LoadAuthorization
	{
		All,
		DXOnly
	}
}
