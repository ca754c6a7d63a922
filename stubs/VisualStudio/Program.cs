// Stand-in for Visual Studio's devenv.exe: creates the DTE, loads DXCore into it, acts on its switches,
// stays up while a window it opened is visible, then unloads DXCore.
//   /command <name>   executes a command (as devenv's own switch does)
//   /regwizards <assembly>, /unregwizards <assembly>   what regasm does for the wizard assembly
//   /additem <project file> <item template .vsz> <item name>   Add New Item: the item's wizard on the project
//   /newproject <CSharp|Basic> <project name> <location> <solution name>   New Project with the CodeRush project wizard
//   /open <solution file>   opens a solution
//   /runwizardtype <assembly> <type> <project file>   runs a custom project wizard type on the project
using System;
using System.Windows.Forms;
using DevExpress.CodeRush.VSCore;

namespace VisualStudio
{
	public static class Program
	{
		private class WindowsOpen : ApplicationContext
		{
			public WindowsOpen()
			{
				Application.Idle += delegate
				{
					foreach (Form form in Application.OpenForms)
						if (form.Visible)
							return;
					ExitThread();
				};
			}
		}

		[STAThread]
		public static int Main(string[] args)
		{
			Dte dte = new Dte();
			Connect dxcore = new Connect();
			dxcore.OnConnection(ComProxy.Wrap<EnvDTE.DTE>(dte));
			int result = 0;
			try
			{
				for (int i = 0; i < args.Length; i++)
				{
					string option = args[i].ToLowerInvariant();
					if (option == "/command" && i + 1 < args.Length)
					{
						Console.WriteLine("Executing command: " + args[++i]);
						dte.ExecuteCommand(args[i], string.Empty);
					}
					else if ((option == "/regwizards" || option == "/unregwizards") && i + 1 < args.Length)
						ComRegistry.Register(args[++i], option == "/regwizards");
					else if (option == "/newproject" && i + 4 < args.Length)
					{
						string kind = args[i + 1] == "Basic" ? Project.BasicKind : Project.CSharpKind;
						object[] context = new object[] { "{0F90E1D0-4999-11D1-B6D1-00A0C90F2744}", args[i + 2], System.IO.Path.Combine(args[i + 3], args[i + 2]),
							Solution.TemplateRoot, true, args[i + 4], false };
						Console.WriteLine("Wizard result: " + dte.LaunchWizard(System.IO.Path.Combine(dte.Solution.get_TemplatePath(kind), "CR.CodeRushProjectWizard.vsz"), ref context));
						i += 4;
					}
					else if (option == "/open" && i + 1 < args.Length)
						dte.Solution.Open(args[++i]);
					else if (option == "/runwizardtype" && i + 3 < args.Length)
					{
						object type = System.Reflection.Assembly.LoadFrom(args[i + 1]).CreateInstance(args[i + 2], false);
						Project project = dte.Solution.AddFromFile(args[i + 3], false);
						Console.WriteLine("Wizard result: " + DevExpress.CodeRush.Wizards.CodeRushProjectForm.Run((DevExpress.CodeRush.Wizards.BaseProjectWizardType)type, ComProxy.Wrap<EnvDTE.DTE>(dte),
							new DevExpress.CodeRush.Wizards.Helpers.Win32Window(IntPtr.Zero), project.Kind == Project.BasicKind ? DevExpress.CodeRush.Wizards.SupportedLanguage.Basic : DevExpress.CodeRush.Wizards.SupportedLanguage.CSharp, ComProxy.Wrap<EnvDTE.Project>(project)));
						i += 3;
					}
					else if (option == "/additem" && i + 3 < args.Length)
					{
						Project project = dte.Solution.AddFromFile(args[i + 1], false);
						object[] context = new object[] { "{0F90E1D1-4999-11D1-B6D1-00A0C90F2744}", project.Name, ComProxy.Wrap(project.ProjectItems),
							System.IO.Path.GetDirectoryName(project.FullName), args[i + 3], Solution.TemplateRoot, false };
						Console.WriteLine("Wizard result: " + dte.LaunchWizard(System.IO.Path.Combine(dte.Solution.ProjectItemsTemplatePath(project.Kind), args[i + 2]), ref context));
						i += 3;
					}
				}
				Application.Run(new WindowsOpen());
			}
			catch (Exception e) when (e is ArgumentException || e is System.Runtime.InteropServices.COMException)
			{
				Console.Error.WriteLine(e.Message);
				result = 1;
			}
			finally
			{
				dxcore.OnDisconnection();
			}
			return result;
		}
	}
}
