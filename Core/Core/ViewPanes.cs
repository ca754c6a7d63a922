/*
 * Registers view pane types by ID. A pane class uses its full type name as its ID and is also
 * passed to the loader when one exists. Registering a bare ID adds a proxy entry that has no
 * PaneType.
 */
using System;
using System.Windows.Forms;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	public class ViewPaneBase : UserControl
	{
	}

	public class ViewPaneType
	{
		private string _PaneID;
		private Type _PaneType;

		public ViewPaneType(string paneID)
		{
			_PaneID = paneID;
		}
		public ViewPaneType(Type paneType) : this(paneType.FullName)
		{
			_PaneType = paneType;
		}

		public string PaneID { get { return _PaneID; } }
		/// <summary>
		/// Null for panes registered by ID only.
		/// </summary>
		public Type PaneType { get { return _PaneType; } }
	}

	public class CodeRushViewPanes : DemandableRegistry
	{
		internal CodeRushViewPanes() : base(DemandType.ViewPane)
		{
		}

		public void Register(Type paneType)
		{
			ViewPaneType pane = new ViewPaneType(paneType);
			Add(pane.PaneID, pane, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterViewPane(pane);
		}
		public void Register(string paneID)
		{
			Add(paneID, new ViewPaneType(paneID), true);
		}

		public ViewPaneType this[string paneID] { get { return (ViewPaneType)Get(paneID); } }
	}
}
