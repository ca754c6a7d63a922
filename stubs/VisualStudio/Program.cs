// Stand-in for Visual Studio's devenv.exe: creates the DTE, loads DXCore into it, acts on its switches,
// stays up while a window it opened is visible, then unloads DXCore.
//   /command <name>   executes a command (as devenv's own switch does)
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
					if (args[i].ToLowerInvariant() == "/command" && i + 1 < args.Length)
					{
						Console.WriteLine("Executing command: " + args[++i]);
						dte.ExecuteCommand(args[i], string.Empty);
					}
				}
				Application.Run(new WindowsOpen());
			}
			catch (ArgumentException e)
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
