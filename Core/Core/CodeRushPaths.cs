using System;
using System.IO;

namespace DevExpress.CodeRush.Core
{
	// Where DXCore is installed and keeps its settings. The environment variables DXCORE_INSTALL_PATH and
	// DXCORE_SETTINGS_PATH place them; by default the install path is the folder of this assembly and the
	// settings live in the user's application data. Relative names may use '\' as a separator.
	public class CodeRushPaths
	{
		public const string InstallPathVariable = "DXCORE_INSTALL_PATH";
		public const string SettingsPathVariable = "DXCORE_SETTINGS_PATH";

		private static string Setting(string name, string defaultValue)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return value == null || value.Length == 0 ? defaultValue : value;
		}
		private static string Local(string path)
		{
			return path.Replace('\\', Path.DirectorySeparatorChar);
		}

		public string InstallPath
		{
			get { return Setting(InstallPathVariable, Path.GetDirectoryName(typeof(CodeRushPaths).Assembly.Location)); }
		}
		public string SystemPlugInsPath { get { return Path.Combine(InstallPath, "SystemPlugIns"); } }
		public string PlugInsPath { get { return Path.Combine(InstallPath, "PlugIns"); } }
		public string SettingsInstallPath { get { return Path.Combine(InstallPath, "Settings"); } }
		public string SettingsPreferredPath
		{
			get
			{
				string appData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CodeRush");
				return Setting(SettingsPathVariable, Path.Combine(appData, "Settings"));
			}
		}
		public string RegistryRoot { get { return @"Software\Developer Express\CodeRush for VS\8.0"; } }

		// The user's copy when there is one, else the one installed with DXCore.
		public string GetSettingsReadPath(string relativePath)
		{
			string preferred = GetSettingsWritePath(relativePath);
			if (File.Exists(preferred))
				return preferred;
			return Path.Combine(SettingsInstallPath, Local(relativePath));
		}
		public string GetSettingsWritePath(string relativePath)
		{
			return Path.Combine(SettingsPreferredPath, Local(relativePath));
		}
	}

}

namespace DevExpress.CodeRush.Common
{
	public class ZenmeRixPaths : DevExpress.CodeRush.Core.CodeRushPaths
	{
		public static ZenmeRixPaths GetInstance()
		{
			return new ZenmeRixPaths();
		}
	}
}
