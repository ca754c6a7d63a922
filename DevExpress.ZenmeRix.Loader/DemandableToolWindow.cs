/*
 * Stores a tool window's GUID, title, submenu and glyph so that it can be saved to XML, read back
 * and registered with CodeRush. The window itself is not needed for this. The glyph's bitmap is
 * written as Base64-encoded BMP bytes, and its transparent colour is written as a separate
 * element. LoadData reads guid, title, submenu, glyphbackcolor and glyph in the order StoreData
 * writes them.
 */
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Drawing;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using DevExpress.CodeRush.Common;

namespace DevExpress.ZenmeRix.Loader {
	using CodeRush = DevExpress.CodeRush.Core.CodeRush;
	public class DemandableToolWindow : DemandableItem {
		Guid _Guid;
		TransparentBitmap _Glyph;
		string _Title;
		string _SubMenu;

		/// <summary>
		/// The item name is the GUID in "B" format, which is 32 hex digits in braces, for example
		/// {00000000-0000-0000-0000-000000000000}.
		/// </summary>
		internal DemandableToolWindow(PlugInAssembly assembly, ToolWindow window) : base(assembly, DemandType.ToolWindow, window.Guid.ToString("B"), true) {
			_Guid = window.Guid;
			_Glyph = window.Image;
			_Title = window.Title;
			_SubMenu = window.SubMenu;
		}

		protected internal DemandableToolWindow(PlugInAssembly assembly, XmlReader reader, string version) : base(assembly, reader, version) { }

		protected internal DemandableToolWindow(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) : base(assembly, type, name, triggersLoad) { }

		protected override void LoadData(XmlReader reader, string version) {
			// The Guid constructor parses the braced "B" string written by StoreData.
			_Guid = new Guid(reader.ReadElementString("guid"));
			_Title = reader.ReadElementString("title");
			_SubMenu = reader.ReadElementString("submenu");
			// A new glyph is built on each load; its colour and bitmap come from separate
			// elements.
			_Glyph = new TransparentBitmap();
			_Glyph.TransparentColor = GraphicUtilities.StringToColor(reader.ReadElementString("glyphbackcolor"));
			// Decodes the Base64 text to BMP bytes and builds the bitmap from a stream over them.
			_Glyph.Bitmap = new Bitmap(new MemoryStream(Convert.FromBase64String(reader.ReadElementString("glyph"))));
		}

		protected override void StoreData(XmlWriter writer, string version) {
			writer.WriteElementString("guid", _Guid.ToString("B"));
			writer.WriteElementString("title", _Title);
			writer.WriteElementString("submenu", _SubMenu);
			writer.WriteElementString("glyphbackcolor", GraphicUtilities.ColorToString(_Glyph.TransparentColor));
			using(MemoryStream mem = new MemoryStream()) {
				// The bitmap is saved as BMP, and ToArray copies the stream's bytes out before the
				// stream is disposed.
				_Glyph.Bitmap.Save(mem, ImageFormat.Bmp);
				writer.WriteElementString("glyph", Convert.ToBase64String(mem.ToArray()));
			}
		}

		public override void RegisterProxy() {
			CodeRush.ToolWindows.Register(_Guid, _Glyph, _SubMenu, _Title);
		}
	}
}
