/*
 * C# Windows application template: Main runs one empty Form until it closes.
 */
using System;
using System.Windows.Forms;

namespace $safeprojectname$
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new Form());
		}
	}
}
