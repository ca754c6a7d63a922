/*
 * Standard plug-in template: an empty BeginInit/EndInit pair, and overrides that only call the
 * base InitializePlugIn and FinalizePlugIn.
 */
using System;
using System.ComponentModel;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.PlugInCore;

namespace %NAMESPACE%
{
	public class %CLASSNAME% : StandardPlugIn
	{
		public %CLASSNAME%()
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
