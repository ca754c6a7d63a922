// Stand-in for Visual Studio: what regasm does for a COM assembly (ProgIDs of its classes, recorded under
// HKEY_CURRENT_USER\Software\Classes, and its ComRegisterFunction / ComUnregisterFunction run), and the
// lookup of a ProgID; and the class that a ProgID of Visual Studio itself creates.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace VisualStudio
{
	public static class ComRegistry
	{
		private const string KEY_Classes = @"Software\Classes\";

		private static void Call(Type type, Type attribute)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				if (method.IsDefined(attribute, false))
					method.Invoke(null, new object[] { type });
		}

		// Every COM-visible public class with a ProgID, as regasm registers them.
		public static void Register(string assemblyFile, bool register)
		{
			Assembly assembly = Assembly.LoadFrom(assemblyFile);
			foreach (Type type in assembly.GetExportedTypes())
			{
				ProgIdAttribute progId = (ProgIdAttribute)Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute));
				ComVisibleAttribute visible = (ComVisibleAttribute)(Attribute.GetCustomAttribute(type, typeof(ComVisibleAttribute), false) ?? Attribute.GetCustomAttribute(assembly, typeof(ComVisibleAttribute)));
				if (progId == null || (visible != null && !visible.Value))
					continue;
				if (register)
				{
					// Unlike regasm, no CLSID key is written: the ProgID key itself holds the
					// class's full name and the assembly's path, and GetType reads these back.
					using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_Classes + progId.Value))
					{
						key.SetValue("Class", type.FullName);
						key.SetValue("CodeBase", assembly.Location);
					}
					Call(type, typeof(ComRegisterFunctionAttribute));
				}
				else
				{
					Call(type, typeof(ComUnregisterFunctionAttribute));
					Registry.CurrentUser.DeleteSubKeyTree(KEY_Classes + progId.Value, false);
				}
				Console.WriteLine("{0} {1}", register ? "Registered" : "Unregistered", progId.Value);
			}
		}

		/// <summary>
		/// Unlike Type.GetTypeFromProgID, which returns null for a ProgID it cannot find, this
		/// throws a COMException.
		/// </summary>
		public static Type GetType(string progId)
		{
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KEY_Classes + progId))
			{
				if (key == null)
					throw new COMException(string.Format("Class not registered: {0}", progId));
				return Assembly.LoadFrom((string)key.GetValue("CodeBase")).GetType((string)key.GetValue("Class"), true);
			}
		}
	}

	// What Visual Studio's ProgID creates: a new instance of the stand-in's DTE (its template paths are those of every instance).
	public class DteByProgId : EnvDTE80.DTE2
	{
		private EnvDTE80.DTE2 P = ComProxy.Wrap<EnvDTE80.DTE2>(new Dte());

		public string Name { get { return P.Name; } }
		public string FileName { get { return P.FileName; } }
		public string Version { get { return P.Version; } }
		public object CommandBars { get { return P.CommandBars; } }
		public EnvDTE.Windows Windows { get { return P.Windows; } }
		public EnvDTE.Events Events { get { return P.Events; } }
		public EnvDTE.AddIns AddIns { get { return P.AddIns; } }
		public EnvDTE.Window MainWindow { get { return P.MainWindow; } }
		public EnvDTE.Window ActiveWindow { get { return P.ActiveWindow; } }
		public EnvDTE.vsDisplay DisplayMode { get { return P.DisplayMode; } set { P.DisplayMode = value; } }
		public EnvDTE.Solution Solution { get { return P.Solution; } }
		public EnvDTE.Commands Commands { get { return P.Commands; } }
		public EnvDTE.Properties get_Properties(string Category,string Page) { return P.get_Properties(Category, Page); }
		public EnvDTE.SelectedItems SelectedItems { get { return P.SelectedItems; } }
		public string CommandLineArguments { get { return P.CommandLineArguments; } }
		public bool get_IsOpenFile(string ViewKind,string FileName) { return P.get_IsOpenFile(ViewKind, FileName); }
		public EnvDTE.DTE DTE { get { return P.DTE; } }
		public int LocaleID { get { return P.LocaleID; } }
		public EnvDTE.WindowConfigurations WindowConfigurations { get { return P.WindowConfigurations; } }
		public EnvDTE.Documents Documents { get { return P.Documents; } }
		public EnvDTE.Document ActiveDocument { get { return P.ActiveDocument; } }
		public EnvDTE.Globals Globals { get { return P.Globals; } }
		public EnvDTE.StatusBar StatusBar { get { return P.StatusBar; } }
		public string FullName { get { return P.FullName; } }
		public bool UserControl { get { return P.UserControl; } set { P.UserControl = value; } }
		public EnvDTE.ObjectExtenders ObjectExtenders { get { return P.ObjectExtenders; } }
		public EnvDTE.Find Find { get { return P.Find; } }
		public EnvDTE.vsIDEMode Mode { get { return P.Mode; } }
		public EnvDTE.ItemOperations ItemOperations { get { return P.ItemOperations; } }
		public EnvDTE.UndoContext UndoContext { get { return P.UndoContext; } }
		public EnvDTE.Macros Macros { get { return P.Macros; } }
		public object ActiveSolutionProjects { get { return P.ActiveSolutionProjects; } }
		public EnvDTE.DTE MacrosIDE { get { return P.MacrosIDE; } }
		public string RegistryRoot { get { return P.RegistryRoot; } }
		public EnvDTE.DTE Application { get { return P.Application; } }
		public EnvDTE.ContextAttributes ContextAttributes { get { return P.ContextAttributes; } }
		public EnvDTE.SourceControl SourceControl { get { return P.SourceControl; } }
		public bool SuppressUI { get { return P.SuppressUI; } set { P.SuppressUI = value; } }
		public EnvDTE.Debugger Debugger { get { return P.Debugger; } }
		public string Edition { get { return P.Edition; } }
		public EnvDTE80.ToolWindows ToolWindows { get { return P.ToolWindows; } }
		public void Quit() { P.Quit(); }
		public object GetObject(string Name) { return P.GetObject(Name); }
		public EnvDTE.Window OpenFile(string ViewKind,string FileName) { return P.OpenFile(ViewKind, FileName); }
		public void ExecuteCommand(string CommandName,string CommandArgs) { P.ExecuteCommand(CommandName, CommandArgs); }
		public EnvDTE.wizardResult LaunchWizard(string VSZFile,ref object[] ContextParams) { return P.LaunchWizard(VSZFile, ref ContextParams); }
		public string SatelliteDllPath(string Path,string Name) { return P.SatelliteDllPath(Path, Name); }
		public uint GetThemeColor(EnvDTE80.vsThemeColors Element) { return P.GetThemeColor(Element); }
	}
}
