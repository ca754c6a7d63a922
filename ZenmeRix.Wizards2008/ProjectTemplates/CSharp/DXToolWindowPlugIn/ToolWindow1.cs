/*
 * Visual Studio project template for a tool window plug-in: the project name fills the assembly
 * title and the window's Title, and $guid1$ gives each generated project's window a new GUID.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.InteropServices;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;

[assembly: AssemblyTitle("$projectname$")]
[assembly: ZenmeRixAssembly("$projectname$", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)]

namespace $safeprojectname$
{
	[Title("$projectname$")]
	[Guid("$guid1$")]
	public class ToolWindow1 : ToolWindowPlugIn
	{
		public ToolWindow1()
		{
			((ISupportInitialize)this).BeginInit();
			((ISupportInitialize)this).EndInit();
		}

		public override void InitializePlugIn()
		{
			base.InitializePlugIn();
		}

		public override void FinalizePlugIn()
		{
			base.FinalizePlugIn();
		}
	}
}
