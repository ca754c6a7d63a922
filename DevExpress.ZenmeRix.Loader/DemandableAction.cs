/*
 * Describes a CodeRush action through its menu and button properties. The data comes either from a
 * live Action object or from a demandable_item XML element; LoadData reads the subclass fields
 * after the base class has read the name, and StoreData writes them back in the same order.
 * RegisterProxy turns the stored fields into an ActionProxy and hands it to CodeRush.Command.
 */
namespace DevExpress.ZenmeRix.Loader
{
  using System;
  using System.Drawing;
  using System.Drawing.Imaging;
  using System.Xml;
  using System.IO;
  using DevExpress.CodeRush.Common;
  using DevExpress.CodeRush.Core;
  using DevExpress.CodeRush.Drawing;
  using DevExpress.CodeRush.Menus;

  public class DemandableAction : DemandableItem
  {
    private string _ButtonText;
    private VsCommonBar _CommonMenu;
    private string _Description;
    private Bitmap _Glyph;
    private Color _GlyphBackColor;
    private string _ParentMenu;
    private int _Position;
    private bool _RegisterInCR;
    private bool _RegisterInVS;

    /// <summary>
    /// Copies the menu and button properties from a live action. The item is named after
    /// ActionName, and triggersLoad is always true.
    /// </summary>
    internal DemandableAction(PlugInAssembly assembly, DevExpress.CodeRush.Core.Action action) :
      base(assembly, DemandType.Action, action.ActionName, true)
    {
      _ButtonText = action.ButtonText;
      _CommonMenu = action.CommonMenu;
      _Description = action.Description;
      _Glyph = action.Image;
      _GlyphBackColor = action.ImageBackColor;
      _ParentMenu = action.ParentMenu;
      _Position = action.Position;
      _RegisterInCR = action.RegisterInCR;
      _RegisterInVS = action.RegisterInVS;
    }

    /// <summary>
    /// The base constructor calls LoadFromXml, which calls this class's LoadData override, so the
    /// fields are already filled before this body runs. Assigning them here would overwrite the
    /// loaded values.
    /// </summary>
    protected internal DemandableAction(PlugInAssembly assembly, XmlReader reader, string version) : 
      base(assembly, reader, version)
    {
    }

    protected internal DemandableAction(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) :
      base(assembly, type, name, triggersLoad)
    {
    }

    /// <summary>
    /// ReadElementString requires the next element to have the given name, so the read order here
    /// must match the write order in StoreData exactly. A missing or reordered element throws
    /// XmlException.
    /// </summary>
    protected override void LoadData(XmlReader reader, string version)
    {
      _ButtonText = reader.ReadElementString("buttontext");
      // Parsing is case-sensitive, so the text must match the exact enum name that StoreData
      // writes with ToString.
      _CommonMenu = (VsCommonBar)Enum.Parse(typeof(VsCommonBar), reader.ReadElementString("commonmenu"), false);
      _Description = reader.ReadElementString("description");
      // An empty glyph element means there is no image and leaves _Glyph null. Otherwise the text
      // is Base64 bitmap data, which is decoded into a new Bitmap.
      string glyph = reader.ReadElementString("glyph");
      if ((glyph != null) && (glyph != string.Empty))
        _Glyph = new Bitmap(new MemoryStream((Convert.FromBase64String(glyph))));
      _GlyphBackColor = GraphicUtilities.StringToColor(reader.ReadElementString("glyphbackcolor"));
      _ParentMenu = reader.ReadElementString("parentmenu");
      _Position = Convert.ToInt32(reader.ReadElementString("position"));
      _RegisterInCR = Convert.ToBoolean(reader.ReadElementString(Constants.XML_Register_in_CR));
      _RegisterInVS = Convert.ToBoolean(reader.ReadElementString(Constants.XML_Register_in_VS));
    }

    protected override void StoreData(XmlWriter writer, string version)
    {
      writer.WriteElementString("buttontext", _ButtonText);
      writer.WriteElementString("commonmenu", _CommonMenu.ToString());
      writer.WriteElementString("description", _Description);
      // The glyph element is always written, and is left empty when there is no image, so LoadData
      // can read it unconditionally.
      if (_Glyph != null)
      {
        using (MemoryStream memStream = new MemoryStream())
        {
          _Glyph.Save(memStream, ImageFormat.Bmp);
          writer.WriteElementString("glyph", Convert.ToBase64String(memStream.ToArray()));
        }
      }
      else
        writer.WriteElementString("glyph", string.Empty);
      writer.WriteElementString("glyphbackcolor", GraphicUtilities.ColorToString(_GlyphBackColor));
      writer.WriteElementString("parentmenu", _ParentMenu);
      writer.WriteElementString("position", Convert.ToString(_Position));
      writer.WriteElementString(Constants.XML_Register_in_CR, Convert.ToString(_RegisterInCR));
      writer.WriteElementString(Constants.XML_Register_in_VS, Convert.ToString(_RegisterInVS));
    }

    /// <summary>
    /// Builds a new proxy on each call. The image and its transparent color go into the proxy's
    /// TransparentBitmap.
    /// </summary>
    protected ActionProxy ConstructProxy()
    {
      ActionProxy proxy = new ActionProxy();
      proxy.ActionName = this.Name;
      proxy.ButtonText = _ButtonText;
      proxy.CommonMenu = _CommonMenu;
      proxy.TransparentBitmap.Bitmap = _Glyph;
      proxy.TransparentBitmap.TransparentColor = _GlyphBackColor;
      proxy.ParentMenu = _ParentMenu;
      proxy.Position = _Position;
      proxy.RegisterInCR = _RegisterInCR;
      proxy.RegisterInVS = _RegisterInVS;
      proxy.Description = _Description;
      return proxy;
    }

    public override void RegisterProxy()
    {
      CodeRush.Command.RegisterActionProxy(ConstructProxy());
    }
  }
}
