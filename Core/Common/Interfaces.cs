/*
 * Contracts between the plug-in loader and the framework. The loader exposes its assemblies in
 * several collections, and each assembly lists the items that can be demanded from it.
 * ILoaderService is the channel in both directions: registrations flow in while a plug-in is
 * profiled, and demands flow out when an item is asked for.
 */
using System.Xml;
using DevExpress.CodeRush.Core;

namespace DevExpress.CodeRush.Common
{
	public interface IXmlStorable
	{
		void StoreToXml(XmlWriter writer);
		void LoadFromXml(XmlReader reader);
	}

	public interface IDemandableItem
	{
		DemandType Type { get; }
		string Name { get; }
		bool TriggersLoad { get; set; }
	}

	public interface IDemandableItemTable
	{
		/// <summary>
		/// Returns one item by its kind and name; the indexer below returns every item of a kind.
		/// </summary>
		IDemandableItem this[DemandType type, string name] { get; }
		IDemandableItem[] this[DemandType type] { get; }
	}

	public interface IPlugInAssembly
	{
		string FileName { get; }
		bool Loaded { get; }
		PlugInLoadType LoadType { get; set; }
		IDemandableItemTable DemandableItems { get; }
	}

	public interface IPlugInAssemblyCollection
	{
		int Count { get; }
		IPlugInAssembly this[int index] { get; }
	}

	public interface IPlugIn
	{
		void InitializePlugIn();
		void FinalizePlugIn();
	}

	// Progress of the loader, shown by the host (VS's status bar).
	public interface IFeedback
	{
		string SubTitle { set; }
		string Message { set; }
		void UpdateProgress(int current, int total);
		void ClearSubTitle();
		void ClearMessage();
		void ClearProgress();
	}

	public interface ILoaderEngine
	{
		IPlugInAssemblyCollection SystemPlugIns { get; }
		IPlugInAssemblyCollection PlugIns { get; }
		IPlugInAssemblyCollection EvaluationAssemblies { get; }
		IPlugInAssemblyCollection ExpiredAssemblies { get; }
		IPlugInAssemblyCollection FutureAssemblies { get; }
		bool LoadDXPlugInsOnly { get; }
		void StartUp();
		void UnloadAll();
	}

	// What the framework tells the loader while a plug-in is profiled, and asks of it when an item is used.
	public interface ILoaderService
	{
		bool Profiling { get; }
		void RegisterDemandableItem(DemandType type, string name);
		void RegisterAction(Action action);
		void RegisterEvent(string name);
		void RegisterOptionsPage(OptionsPageType pageType);
		void RegisterViewPane(ViewPaneType paneType);
		void RegisterPlugInExtension(PlugInExtension extension);
		void RegisterTextCommand(TextCommand textCommand);
		void RegisterToolWindow(ToolWindow window);
		/// <summary>
		/// The result tells whether the item was found, or whether its plug-in was not allowed to
		/// load.
		/// </summary>
		DemandResult Demand(DemandType type, string name);
		DemandResult DemandEvent(string name);
		DemandResult DemandService(string name);
		DemandResult DemandTextCommand(string name);
		/// <summary>
		/// The framework's idle timer calls this about once a second, unless the timer has been
		/// disabled.
		/// </summary>
		void TriggerIdle();
	}
}
