/*
 * Visual Studio project template for a standard plug-in: $projectname$ and $safeprojectname$ are
 * filled in when the project is made and name the assembly and its namespace, and the class itself
 * only defers to the base.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;

[assembly: AssemblyTitle("$projectname$")]
[assembly: ZenmeRixAssembly("$projectname$", ZenmeRixAssemblyType.ZenmeRixPlugIn, PlugInLoadType.StartUp)]

namespace $safeprojectname$
{
	public class PlugIn1 : StandardPlugIn
	{
		public PlugIn1()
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
