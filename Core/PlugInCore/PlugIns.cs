using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;

namespace DevExpress.CodeRush.PlugInCore
{
	// A plug-in: the loader creates it, and it initializes when its own initialisation ends. While it is
	// initialized it hears OptionsChanged when DXCore's options dialog commits a page.
	public class StandardPlugIn : Component, IPlugIn, ISupportInitialize
	{
		private static ArrayList _Initialized = new ArrayList();

		public event OptionsChangedEventHandler OptionsChanged;

		internal static void RaiseOptionsChanged(OptionsPageType pageType)
		{
			foreach (StandardPlugIn plugIn in _Initialized.ToArray())
				if (plugIn.OptionsChanged != null)
					plugIn.OptionsChanged(new OptionsChangedEventArgs(pageType));
		}

		public virtual void InitializePlugIn()
		{
		}
		public virtual void FinalizePlugIn()
		{
			_Initialized.Remove(this);
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			if (DesignMode)
				return;
			_Initialized.Add(this);
			InitializePlugIn();
		}
	}

	// A tool window: DXCore's frame creates it when it is shown, raises WindowShow, and WindowHide when the
	// frame closes; the window is then disposed, which finalizes it.
	public class ToolWindowPlugIn : UserControl, IToolWindowPlugIn, ISupportInitialize
	{
		private bool _Initialized;

		public event EventHandler WindowShow;
		public event EventHandler WindowHide;

		public Bitmap Image { get; set; }
		public Color ImageBackColor { get; set; }

		internal void RaiseWindowShow()
		{
			if (WindowShow != null)
				WindowShow(this, EventArgs.Empty);
		}
		internal void RaiseWindowHide()
		{
			if (WindowHide != null)
				WindowHide(this, EventArgs.Empty);
		}

		public virtual void InitializePlugIn()
		{
		}
		public virtual void FinalizePlugIn()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && _Initialized)
			{
				_Initialized = false;
				FinalizePlugIn();
			}
			base.Dispose(disposing);
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			if (DesignMode)
				return;
			_Initialized = true;
			InitializePlugIn();
		}
	}

	// The IDE's events for a plug-in's designer.
	public class CodeRushEvents : Component, ISupportInitialize
	{
		public CodeRushEvents()
		{
		}
		public CodeRushEvents(IContainer container)
		{
			container.Add(this);
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
		}
	}
}
