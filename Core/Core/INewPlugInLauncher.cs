using System;
using System.IO;
using System.Reflection;

namespace DevExpress.CodeRush.Core
{
	// Creates a new plug-in project in the IDE whose automation object (the DTE) DXCore hands it.
	public interface INewPlugInLauncher
	{
		void Launch(object automationObject);
	}

	// DXCore's "New Plug-in" action: the launcher is the class implementing INewPlugInLauncher in the
	// launcher assembly beside this one.
	public sealed class NewPlugIn
	{
		private const string LauncherAssembly = "ZenmeRix.Wizards2008.dll";

		private NewPlugIn()
		{
		}

		public static void Launch(object automationObject)
		{
			string fileName = Path.Combine(Path.GetDirectoryName(typeof(NewPlugIn).Assembly.Location), LauncherAssembly);
			foreach (Type type in Assembly.LoadFrom(fileName).GetTypes())
				if (typeof(INewPlugInLauncher).IsAssignableFrom(type))
				{
					((INewPlugInLauncher)Activator.CreateInstance(type)).Launch(automationObject);
					return;
				}
		}
	}
}
