using System;
using System.Collections;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	// The framework's entry point for plug-ins. The DXCore start hands it the loader; while the idle
	// timer is not disabled, each tick lets the loader load a plug-in that waits for idle.
	public sealed class CodeRush
	{
		private static ILoaderService _Loader;
		private static int _IdleTimerDisabled;
		private static System.Windows.Forms.Timer _IdleTimer;
		private static System.Windows.Forms.IWin32Window _IDE;

		private static CodeRushCommands _Command = new CodeRushCommands();
		private static CodeRushTextCommands _TextCommands = new CodeRushTextCommands();
		private static CodeRushOptions _Options = new CodeRushOptions();
		private static CodeRushToolWindows _ToolWindows = new CodeRushToolWindows();
		private static CodeRushViewPanes _ViewPane = new CodeRushViewPanes();
		private static CodeRushPlugInExtensions _PlugInExtensions = new CodeRushPlugInExtensions();

		private CodeRush()
		{
		}

		private static void IdleTimerTick(object sender, EventArgs e)
		{
			if (_IdleTimerDisabled == 0 && _Loader != null)
				_Loader.TriggerIdle();
		}

		public static ILoaderService Loader
		{
			get { return _Loader; }
			set
			{
				_Loader = value;
				if (_IdleTimer == null)
				{
					_IdleTimer = new System.Windows.Forms.Timer();
					_IdleTimer.Interval = 1000;
					_IdleTimer.Tick += new EventHandler(IdleTimerTick);
					_IdleTimer.Start();
				}
			}
		}

		public static void DisableIdleTimer()
		{
			_IdleTimerDisabled++;
		}
		public static void ResumeIdleTimer()
		{
			if (_IdleTimerDisabled > 0)
				_IdleTimerDisabled--;
		}

		// The IDE's main window, owner of DXCore's dialogs; set by the DXCore start.
		public static System.Windows.Forms.IWin32Window IDE { get { return _IDE; } set { _IDE = value; } }
		public static CodeRushCommands Command { get { return _Command; } }
		public static CodeRushTextCommands TextCommands { get { return _TextCommands; } }
		public static CodeRushOptions Options { get { return _Options; } }
		public static CodeRushToolWindows ToolWindows { get { return _ToolWindows; } }
		public static CodeRushViewPanes ViewPane { get { return _ViewPane; } }
		public static CodeRushPlugInExtensions PlugInExtensions { get { return _PlugInExtensions; } }
	}

	// Items of one kind by name. A proxy stands for the item of a plug-in that is not loaded: asking for it
	// demands the plug-in from the loader, and the plug-in's own item, registered as it loads, takes its place.
	public class DemandableRegistry
	{
		private DemandType _Type;
		private Hashtable _Items = new Hashtable();
		private Hashtable _Proxies = new Hashtable();

		internal DemandableRegistry(DemandType type)
		{
			_Type = type;
		}

		internal void Add(string name, object item, bool proxy)
		{
			_Items[name] = item;
			if (proxy)
				_Proxies[name] = item;
			else
				_Proxies.Remove(name);
		}

		internal Hashtable Items { get { return _Items; } }

		internal object Get(string name)
		{
			if (IsProxy(name) && CodeRush.Loader != null)
				CodeRush.Loader.Demand(_Type, name);
			return _Items[name];
		}

		public bool IsProxy(string name)
		{
			return _Proxies.ContainsKey(name);
		}
		public bool Contains(string name)
		{
			return _Items.ContainsKey(name);
		}
	}
}
