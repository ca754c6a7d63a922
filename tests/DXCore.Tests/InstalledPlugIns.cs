/*
 * Builds a throwaway DXCore install for the loader tests. The constructor points the install and
 * settings environment variables at a fresh temporary folder and copies the named test plug-in
 * builds into the system and user plug-in folders. Start creates a LoaderEngine over that install
 * and makes it CodeRush.Loader, the indexer finds an assembly of the running engine by kind, and
 * Dispose unloads it and deletes the folder. Parallel tests are turned off because every fixture
 * rewrites process-wide environment variables and CodeRush.Loader.
 */
using System;
using System.IO;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.ZenmeRix.Loader;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DXCore.Tests
{
	// A DXCore install in a temporary folder with test plug-ins (TestPlugIn.<Kind>.dll) in its
	// SystemPlugIns and PlugIns folders, and its own settings folder; the loader is started on it as DXCore does.
	public class InstalledPlugIns : IDisposable
	{
		/// <summary>
		/// Progress sink handed to the loader. Every member does nothing, so progress reported
		/// during StartUp is discarded.
		/// </summary>
		private class Feedback : IFeedback
		{
			public string SubTitle { set { } }
			public string Message { set { } }
			public void UpdateProgress(int current, int total) { }
			public void ClearSubTitle() { }
			public void ClearMessage() { }
			public void ClearProgress() { }
		}

		/// <summary>
		/// A new Guid for each instance keeps each fixture's root apart. Dispose deletes it
		/// recursively.
		/// </summary>
		public readonly string Root = Path.Combine(Path.GetTempPath(), "dxcore-tests-" + Guid.NewGuid().ToString("N"));
		private LoaderEngine _Engine;

		public InstalledPlugIns(string[] systemKinds, params string[] kinds)
		{
			// The variables are set before the copies below take their folders from ZenmeRixPaths.
			// LoaderTests looks for the loader's settings under Root\settings.
			Environment.SetEnvironmentVariable(CodeRushPaths.InstallPathVariable, Path.Combine(Root, "install"));
			Environment.SetEnvironmentVariable(CodeRushPaths.SettingsPathVariable, Path.Combine(Root, "settings"));
			Copy(systemKinds, ZenmeRixPaths.GetInstance().SystemPlugInsPath);
			Copy(kinds, ZenmeRixPaths.GetInstance().PlugInsPath);
		}

		private static void Copy(string[] kinds, string folder)
		{
			// CreateDirectory does nothing when the folder already exists, and with an empty kinds
			// list the folder is still made.
			Directory.CreateDirectory(folder);
			// File.Copy does not overwrite, so a kind named twice throws an IOException.
			foreach (string kind in kinds)
				File.Copy(PlugInFile(kind), Path.Combine(folder, Path.GetFileName(PlugInFile(kind))));
		}

		public static string PlugInFile(string kind)
		{
			// Test plug-ins are read from a TestPlugIns folder beside the test assembly, for
			// example TestPlugIns\TestPlugIn.Demand.dll for kind Demand.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TestPlugIns", "TestPlugIn." + kind + ".dll");
		}

		public LoaderEngine Start()
		{
			_Engine = new LoaderEngine(new Feedback());
			// Set before StartUp, so code reached during start-up through CodeRush sees this
			// engine.
			CodeRush.Loader = _Engine;
			_Engine.StartUp();
			return _Engine;
		}

		// Shuts the running loader down, as VS does when it closes, and starts a new one.
		public LoaderEngine Restart()
		{
			// Unloading first lets the new engine start from what this one leaves in the settings
			// folder.
			_Engine.UnloadAll();
			return Start();
		}

		public PlugInAssembly this[string kind]
		{
			get
			{
				// Searches system plug-ins before user plug-ins and compares file names only. It
				// gives null for a kind that neither list holds. Start must have run, or _Engine
				// is null.
				ILoaderEngine engine = _Engine;
				foreach (IPlugInAssemblyCollection collection in new IPlugInAssemblyCollection[] { engine.SystemPlugIns, engine.PlugIns })
					for (int i = 0; i < collection.Count; i++)
						if (Path.GetFileName(collection[i].FileName) == "TestPlugIn." + kind + ".dll")
							return (PlugInAssembly)collection[i];
				return null;
			}
		}

		public void Dispose()
		{
			// Works whether or not Start ran. It clears CodeRush.Loader so the next test begins
			// with no loader, then deletes the whole temporary tree.
			if (_Engine != null)
				_Engine.UnloadAll();
			CodeRush.Loader = null;
			Directory.Delete(Root, true);
		}
	}
}
