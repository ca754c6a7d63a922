/*
 * Stores only a view pane's ID so that the pane can be saved to XML, read back and registered with
 * CodeRush by that ID. The first constructor uses the pane ID both as the item name and as the
 * stored field.
 */
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;
using System.Xml;

namespace DevExpress.ZenmeRix.Loader {
	using CodeRush = DevExpress.CodeRush.Core.CodeRush;
	public class DemandableViewPane : DemandableItem {
		string _PaneID;

		internal DemandableViewPane(PlugInAssembly assembly, ViewPaneType paneType) : base(assembly, DemandType.ViewPane, paneType.PaneID, true) {
			_PaneID = paneType.PaneID;
		}

		protected internal DemandableViewPane(PlugInAssembly assembly, XmlReader reader, string version) : base(assembly, reader, version) { }

		protected internal DemandableViewPane(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) : base(assembly, type, name, triggersLoad) { }

		protected override void LoadData(XmlReader reader, string version) {
			// The element name "paneID" is matched case-sensitively and must equal the name that
			// StoreData writes.
			_PaneID = reader.ReadElementString("paneID");
		}

		protected override void StoreData(XmlWriter writer, string version) {
			writer.WriteElementString("paneID", _PaneID);
		}

		public override void RegisterProxy() {
			CodeRush.ViewPane.Register(_PaneID);
		}
	}
}
