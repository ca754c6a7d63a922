using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics;
using DevExpress.CodeRush.PlugInCore;

#if IDLE
[assembly: ZenmeRixAssembly("Idle", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.Idle)]
namespace TestPlugIns.Idle
#elif DEMAND
[assembly: ZenmeRixAssembly("Demand", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.Demand)]
namespace TestPlugIns.Demand
#elif EXPIRED
[assembly: ZenmeRixAssembly("Expired", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp, "2000-01-01", "2001-01-01")]
namespace TestPlugIns.Expired
#elif FUTURE
[assembly: ZenmeRixAssembly("Future", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp, "2999-01-01", "2999-12-31")]
namespace TestPlugIns.Future
#elif LIBRARY
[assembly: ZenmeRixAssembly("Library", ZenmeRixAssemblyType.Library, PlugInLoadType.StartUp)]
namespace TestPlugIns.Library
#else
[assembly: ZenmeRixAssembly("StartUp", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)]
[assembly: ZenmeRixAuthorizedAssembly(LoadAuthorization.DXOnly)]
namespace TestPlugIns.StartUp
#endif
{
	// A plug-in with one item of each kind, all named after the assembly ("TestPlugIn.<Kind>").
	public class TestPlugIn : StandardPlugIn
	{
#if IDLE
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000001";
#elif DEMAND
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000002";
#elif EXPIRED
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000003";
#elif FUTURE
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000004";
#elif LIBRARY
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000005";
#else
		public const string WindowGuid = "8c2f6a10-0000-4000-8000-000000000000";
#endif
		public static readonly string Kind = typeof(TestPlugIn).Assembly.GetName().Name;
		private static LogObject Log = new LogObject(Kind, Color.White);
		private IContainer components = new Container();

		public TestPlugIn()
		{
			Action action = new Action(components);
			TextCommand textCommand = new TextCommand(components);
			PlugInExtension extension = new PlugInExtension(components);
			((ISupportInitialize)action).BeginInit();
			((ISupportInitialize)textCommand).BeginInit();
			((ISupportInitialize)extension).BeginInit();
			((ISupportInitialize)this).BeginInit();
			action.ActionName = Kind + ".Action";
			action.ButtonText = "Run " + Kind;
			action.CommonMenu = DevExpress.CodeRush.Menus.VsCommonBar.DevExpress;
			action.RegisterInVS = true;
			action.Execute += delegate(ExecuteEventArgs ea)
			{
				Log.SendMsg("{0} executed", ea.Action.ActionName);
				System.Console.WriteLine("{0} executed", ea.Action.ActionName);
			};
			textCommand.CommandName = Kind + ".TextCommand";
			extension.Category = Kind;
			extension.Name = "Extension";
			extension.Properties.Add("Answer", "42");
			((ISupportInitialize)action).EndInit();
			((ISupportInitialize)textCommand).EndInit();
			((ISupportInitialize)extension).EndInit();
			((ISupportInitialize)this).EndInit();
		}

		public override void InitializePlugIn()
		{
			CodeRush.Loader.RegisterDemandableItem(DemandType.Service, Kind + ".Service");
			CodeRush.Loader.RegisterEvent(Kind + ".Event");
		}
	}

	public class TestOptions : OptionsPage
	{
		public static string GetCategory() { return "Tests"; }
		public static string GetPageName() { return TestPlugIn.Kind; }
	}

	[Title("Test window")]
	[Guid(TestPlugIn.WindowGuid)]
	public class TestWindow : ToolWindowPlugIn
	{
	}

	public class TestPane : ViewPaneBase
	{
	}
}
