/*
 * Stores the metadata of a plug-in extension (name, category, display name, description and an
 * optional set of named string properties) so that it can be written to XML and read back later.
 * RegisterProxy can then register the extension with CodeRush from these fields alone. The first
 * constructor copies the fields from a live PlugInExtension. The reader constructor hands the
 * reader to the base class instead. LoadData reads elements in exactly the order StoreData writes
 * them, so the two must change together.
 */
using System.Xml;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Core;

namespace DevExpress.ZenmeRix.Loader {
	using CodeRush = DevExpress.CodeRush.Core.CodeRush;
	public class DemandablePlugInExtension : DemandableItem {
		string _ExtensionName;
		string _Category;
		string _DisplayName;
		string _Description;
		PropertyStore _Properties = null;

		/// <summary>
		/// The item name is the extension's full name, while the short Name is kept separately for
		/// proxy registration.
		/// </summary>
		internal DemandablePlugInExtension(PlugInAssembly assembly, PlugInExtension extension) : base(assembly, DemandType.PlugInExtension, extension.FullName, true) {
			_ExtensionName = extension.Name;
			_Category = extension.Category;
			_DisplayName = extension.DisplayName;
			_Description = extension.Description;
			_Properties = extension.GetProperties();
		}

		protected internal DemandablePlugInExtension(PlugInAssembly assembly, XmlReader reader, string version) : base(assembly, reader, version) { }

		protected internal DemandablePlugInExtension(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) : base(assembly, type, name, triggersLoad) { }

		protected override void LoadData(XmlReader reader, string version) {
			_ExtensionName = reader.ReadElementString("extensionname");
			_Category = reader.ReadElementString("category");
			_DisplayName = reader.ReadElementString("displayname");
			_Description = reader.ReadElementString("description");
			// The properties element is optional because StoreData writes it only when a property
			// store exists; without it, _Properties stays null.
			if(reader.Name == "properties") {
				// An empty element such as <properties/> has no end tag, so it is consumed with
				// ReadStartElement alone and no store is created.
				if(!reader.IsEmptyElement) {
					_Properties = new PropertyStore();
					reader.ReadStartElement("properties");
					// Each child element becomes one property, with its tag as the name and its
					// text as the value, until the closing properties tag.
					while(reader.Name != "properties" && reader.NodeType != XmlNodeType.EndElement) {
						string name = reader.Name;
						string value = reader.ReadElementString(name);
						_Properties.Add(name, value);
					}
					// Consumes the closing tag so that the reader is left after the whole element.
					reader.ReadEndElement();
				} else reader.ReadStartElement("properties");
			}
		}

		protected override void StoreData(XmlWriter writer, string version) {
			writer.WriteElementString("extensionname", _ExtensionName);
			writer.WriteElementString("category", _Category);
			writer.WriteElementString("displayname", _DisplayName);
			writer.WriteElementString("description", _Description);
			if (_Properties != null) {
				writer.WriteStartElement("properties");
				foreach (string name in _Properties.Names) {
					writer.WriteElementString(name, _Properties[name]);
				}
				writer.WriteEndElement();
			}
		}

		public override void RegisterProxy() {
			CodeRush.PlugInExtensions.RegisterProxy(_ExtensionName, _Category, _DisplayName, _Description, _Properties);
		}
	}
}
