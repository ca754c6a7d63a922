/*
 * Exercises the DXCore loader over test plug-ins installed by InstalledPlugIns. It covers start-up
 * loading and item profiling, expired, future and other assemblies that are not loaded, profiles
 * saved on unload and read as proxies at the next start, reprofiling of a changed file, loading on
 * demand or on idle, suppressed demand and the DX-only override. Restart unloads one engine and
 * starts another, so the second start in a test reads what the first one stored.
 */
using System;
using System.IO;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics;
using DevExpress.ZenmeRix.Loader;
using Xunit;

namespace DXCore.Tests
{
	public class LoaderTests
	{
		/// <summary>
		/// Used where a test installs no system plug-ins.
		/// </summary>
		private static readonly string[] NoKinds = new string[0];

		/// <summary>
		/// The newest entry of the process-wide MasterLog. The tests expect an action that just ran
		/// to have logged "&lt;name&gt; executed" there.
		/// </summary>
		private static string LastLogMessage
		{
			get { return MasterLog.Items[MasterLog.Items.Count - 1].Message; }
		}

		[Fact]
		public void StartUpLoadsAndProfilesPlugInsAndRefusesTheOthers()
		{
			// StartUp is installed as a system plug-in, and Expired, Future and Library as user
			// plug-ins.
			using (InstalledPlugIns install = new InstalledPlugIns(new string[] { "StartUp" }, "Expired", "Future", "Library"))
			{
				LoaderEngine engine = install.Start();
				ILoaderEngine loader = engine;

				PlugInAssembly startUp = install["StartUp"];
				Assert.True(startUp.Loaded);
				// The assembly's profiled items, indexed by demand type and name. An item of each
				// type that StartUp declares is checked below.
				DemandableItemTable items = startUp.DemandableItems;
				Assert.NotNull(items[DemandType.Action, "TestPlugIn.StartUp.Action"]);
				Assert.NotNull(items[DemandType.TextCommand, "TestPlugIn.StartUp.TextCommand"]);
				Assert.NotNull(items[DemandType.OptionsPage, "Tests\\TestPlugIn.StartUp"]);
				Assert.NotNull(items[DemandType.PlugInExtension, "TestPlugIn.StartUp.Extension"]);
				Assert.NotNull(items[DemandType.ViewPane, "TestPlugIns.StartUp.TestPane"]);
				Assert.NotNull(items[DemandType.Service, "TestPlugIn.StartUp.Service"]);
				Assert.NotNull(items[DemandType.Event, "TestPlugIn.StartUp.Event"]);
				// Removing an item makes a later lookup by type and name give null.
				items.Remove(DemandType.Event, "TestPlugIn.StartUp.Event");
				Assert.Null(items[DemandType.Event, "TestPlugIn.StartUp.Event"]);
				// Indexing by type alone gives the list of items of that type, and exactly one
				// tool window is expected.
				Assert.Single(items[DemandType.ToolWindow]);
				Assert.True(CodeRush.Command.Execute("TestPlugIn.StartUp.Action"));
				Assert.Equal("TestPlugIn.StartUp.Action executed", LastLogMessage);

				// Expired and Future are kept in the engine's own lists but get no plug-ins, so
				// their actions are never registered.
				Assert.Same(install["Expired"], loader.ExpiredAssemblies[0]);
				Assert.Same(install["Future"], loader.FutureAssemblies[0]);
				Assert.Empty(install["Expired"].PlugIns);
				Assert.Empty(install["Future"].PlugIns);
				Assert.False(CodeRush.Command.Contains("TestPlugIn.Expired.Action"));
				// Library is in neither plug-in list, so the indexer gives null.
				Assert.Null(install["Library"]);
			}
		}

		[Fact]
		public void UnloadAllStoresProfilesThatTheNextStartTurnsIntoProxies()
		{
			using (InstalledPlugIns install = new InstalledPlugIns(new string[] { "StartUp" }, "Idle", "Demand"))
			{
				install.Start();
				PlugInAssembly unloaded = install["StartUp"];
				// Unloading writes the three profile files checked below, and the new engine
				// starts from them.
				install.Restart();
				// The assembly object from the first engine reports unloaded after Restart.
				Assert.False(unloaded.Loaded);
				string loaderSettings = Path.Combine(install.Root, "settings", "Loader");
				Assert.True(File.Exists(Path.Combine(loaderSettings, "system-plugin-profiles.xml")));
				Assert.True(File.Exists(Path.Combine(loaderSettings, "plugin-profiles.xml")));
				Assert.True(File.Exists(Path.Combine(loaderSettings, "User DemandableItem Data.settings.xml")));

				// At the second start only the system plug-in loads. Idle and Demand stay
				// unloaded, and their items are registered as proxies.
				Assert.True(install["StartUp"].Loaded);
				Assert.False(install["Idle"].Loaded);
				Assert.False(install["Demand"].Loaded);
				Assert.False(CodeRush.Command.IsProxy("TestPlugIn.StartUp.Action"));
				Assert.True(CodeRush.Command.IsProxy("TestPlugIn.Demand.Action"));
				Assert.True(CodeRush.TextCommands.IsProxy("TestPlugIn.Demand.TextCommand"));
				Assert.True(CodeRush.Options.IsProxy("Tests\\TestPlugIn.Demand"));
				Assert.True(CodeRush.PlugInExtensions.IsProxy("TestPlugIn.Demand.Extension"));
				Assert.True(CodeRush.ViewPane.IsProxy("TestPlugIns.Demand.TestPane"));
				// The tool window's name comes from the stored profile, since the plug-in is not
				// loaded.
				Assert.True(CodeRush.ToolWindows.IsProxy(install["Demand"].DemandableItems[DemandType.ToolWindow][0].Name));
				// The Idle load type is restored from the profile without loading the assembly.
				Assert.Equal(PlugInLoadType.Idle, install["Idle"].LoadType);
			}
		}

		[Fact]
		public void AnAssemblyChangedOnDiskIsLoadedAndProfiledAgain()
		{
			using (InstalledPlugIns install = new InstalledPlugIns(NoKinds, "Demand"))
			{
				install.Start();
				// A write time one minute ahead marks the file as changed, so the next start loads
				// it to profile it again instead of making proxies.
				File.SetLastWriteTime(Path.Combine(ZenmeRixPaths.GetInstance().PlugInsPath, "TestPlugIn.Demand.dll"), DateTime.Now.AddMinutes(1));
				install.Restart();

				Assert.True(install["Demand"].Loaded);
				Assert.False(CodeRush.Command.IsProxy("TestPlugIn.Demand.Action"));
				Assert.NotNull(install["Demand"].DemandableItems[DemandType.Action, "TestPlugIn.Demand.Action"]);
			}
		}

		/// <summary>
		/// Each route uses one item of the unloaded Demand plug-in after a restart, which must load
		/// it. The Idle route instead triggers idle processing, which loads only Idle.
		/// </summary>
		[Theory]
		[InlineData("Action")]
		[InlineData("Service")]
		[InlineData("TextCommand")]
		[InlineData("Event")]
		[InlineData("Idle")]
		public void UsingAnItemLoadsItsPlugIn(string route)
		{
			using (InstalledPlugIns install = new InstalledPlugIns(NoKinds, "Idle", "Demand"))
			{
				install.Start();
				// Restart is needed because only a start that reads stored profiles leaves
				// plug-ins unloaded behind proxies.
				LoaderEngine engine = install.Restart();
				Assert.False(install["Demand"].Loaded);
				Assert.False(install["Idle"].Loaded);

				switch (route)
				{
					case "Action":
						Assert.True(CodeRush.Command.Execute("TestPlugIn.Demand.Action"));
						Assert.Equal("TestPlugIn.Demand.Action executed", LastLogMessage);
						break;
					case "Service":
						Assert.Equal(DemandResult.Successful, engine.DemandService("TestPlugIn.Demand.Service"));
						break;
					case "TextCommand":
						Assert.Equal(DemandResult.Successful, engine.DemandTextCommand("TestPlugIn.Demand.TextCommand"));
						break;
					case "Event":
						Assert.Equal(DemandResult.Successful, engine.DemandEvent("TestPlugIn.Demand.Event"));
						break;
					case "Idle":
						engine.TriggerIdle();
						Assert.True(install["Idle"].Loaded);
						Assert.False(install["Demand"].Loaded);
						// Returns early, because Demand must stay unloaded here.
						return;
				}
				Assert.True(install["Demand"].Loaded);
			}
		}

		[Fact]
		public void AnItemThatDoesNotTriggerLoadLeavesItsPlugInUnloaded()
		{
			using (InstalledPlugIns install = new InstalledPlugIns(NoKinds, "Demand"))
			{
				install.Start();
				LoaderEngine engine = install.Restart();
				DemandableItem page = install["Demand"].DemandableItems[DemandType.OptionsPage, "Tests\\TestPlugIn.Demand"];
				// With TriggersLoad off, demanding the page may not load the plug-in. The flag is
				// reset in finally because the item object belongs to the running engine.
				page.TriggersLoad = false;
				try
				{
					// The proxy page has no PageType, and the demand reports PlugInLoadSuppressed.
					// An unknown name reports ItemNotFound instead.
					Assert.Null(CodeRush.Options["Tests\\TestPlugIn.Demand"].PageType);
					Assert.Equal(DemandResult.PlugInLoadSuppressed, engine.Demand(DemandType.OptionsPage, "Tests\\TestPlugIn.Demand"));
					Assert.False(install["Demand"].Loaded);
					Assert.Equal(DemandResult.ItemNotFound, engine.Demand(DemandType.Action, "NoSuchAction"));
				}
				finally
				{
					page.TriggersLoad = true;
				}
				// Once loading is allowed, reading PageType demands the page and loads Demand.
				Assert.NotNull(CodeRush.Options["Tests\\TestPlugIn.Demand"].PageType);
				Assert.True(install["Demand"].Loaded);
			}
		}

		[Fact]
		public void LoadDXPlugInsOnlyLoadsOnlyAuthorizedAssemblies()
		{
			using (InstalledPlugIns install = new InstalledPlugIns(new string[] { "StartUp" }, "Idle"))
			{
				// The override is stored before Start so the new engine reads it at start-up.
				using (DecoupledStorage storage = new DecoupledStorage("Loader", "Options"))
					storage.WriteBoolean("Overrides", "LoadDXPlugInsOnly", true);
				LoaderEngine engine = install.Start();

				Assert.True(engine.LoadDXPlugInsOnly);
				Assert.True(install["StartUp"].Loaded);
				// Under the override Idle is not loaded and gets no plug-ins, and an explicit Load
				// reports Unauthorized, while the system plug-in StartUp still loads.
				Assert.False(install["Idle"].Loaded);
				Assert.Empty(install["Idle"].PlugIns);
				Assert.Equal(PlugInLoadResult.Unauthorized, install["Idle"].Load());
			}
		}
	}
}
