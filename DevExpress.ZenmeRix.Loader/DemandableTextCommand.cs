/*
 * Stores a text command's description and visibility flag so that the command can be saved to XML,
 * read back and registered with CodeRush as a proxy. The command itself is not needed for this.
 * LoadData and StoreData handle the description element and then the visible element, in the same
 * order.
 */
using DevExpress.CodeRush.Core;
using System;
using System.Xml;

namespace DevExpress.ZenmeRix.Loader {
	using CodeRush = DevExpress.CodeRush.Core.CodeRush;
	public class DemandableTextCommand : DemandableItem {
		string _Description;
		bool _Visible;

		internal DemandableTextCommand(PlugInAssembly assembly, TextCommand textCommand) : base(assembly, DevExpress.CodeRush.Common.DemandType.TextCommand, textCommand.CommandName, true) {
			_Description = textCommand.Description;
			_Visible = textCommand.Visible;
		}

		protected internal DemandableTextCommand(PlugInAssembly assembly, XmlReader reader, string version) : base(assembly, reader, version) { }

		protected internal DemandableTextCommand(PlugInAssembly assembly, DevExpress.CodeRush.Common.DemandType type, string name, bool triggersLoad) : base(assembly, type, name, triggersLoad) { }

		protected override void LoadData(XmlReader reader, string version) {
			_Description = reader.ReadElementString("description");
			// Convert.ToBoolean accepts the "True" or "False" text written by StoreData, ignoring
			// case; any other text throws FormatException.
			_Visible = Convert.ToBoolean(reader.ReadElementString("visible"));
		}

		protected override void StoreData(XmlWriter writer, string version) {
			writer.WriteElementString("description", _Description);
			writer.WriteElementString("visible", Convert.ToString(_Visible));
		}

		/// <summary>
		/// Fills a new proxy from the item name, which the first constructor set to the command
		/// name, and from the stored fields.
		/// </summary>
		protected TextCommandProxy ConstructProxy() {
			TextCommandProxy commandProxy = new TextCommandProxy();
			commandProxy.CommandName = this.Name;
			commandProxy.Description = this._Description;
			commandProxy.Visible = this._Visible;
			return commandProxy;
		}

		public override void RegisterProxy() {
			CodeRush.TextCommands.RegisterTextCommandProxy(ConstructProxy());
		}
	}
}
