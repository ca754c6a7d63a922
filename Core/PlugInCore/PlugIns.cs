using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;

namespace DevExpress.CodeRush.PlugInCore
{
	// A plug-in: the loader creates it, and it initializes when its own initialisation ends.
	public class StandardPlugIn : Component, IPlugIn, ISupportInitialize
	{
		public virtual void InitializePlugIn()
		{
		}
		public virtual void FinalizePlugIn()
		{
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			if (!DesignMode)
				InitializePlugIn();
		}
	}

	public class ToolWindowPlugIn : UserControl, IToolWindowPlugIn, ISupportInitialize
	{
		public virtual void InitializePlugIn()
		{
		}
		public virtual void FinalizePlugIn()
		{
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			if (!DesignMode)
				InitializePlugIn();
		}
	}
}
