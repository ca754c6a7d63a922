/*
 * Describes an options page by its category, page name and user level, taken either from an
 * OptionsPageType or from XML, and registers those three values with CodeRush.Options.
 */
namespace DevExpress.ZenmeRix.Loader
{
  using System;
  using System.Xml;
  using DevExpress.CodeRush.Common;
  using DevExpress.CodeRush.Core;

  public class DemandableOptionsPage : DemandableItem
  {
    private string _Category;
    private string _PageName;
    private UserLevel _Level;

    /// <summary>
    /// The item name is the page type's FullName, and triggersLoad is always true.
    /// </summary>
    internal DemandableOptionsPage(PlugInAssembly assembly, OptionsPageType pageType) :
      base(assembly, DemandType.OptionsPage, pageType.FullName, true)
    {
      _Category = pageType.Category;
      _PageName = pageType.PageName;
      _Level = pageType.Level;
    }

    /// <summary>
    /// The fields are filled by LoadData while the base constructor runs.
    /// </summary>
    protected internal DemandableOptionsPage(PlugInAssembly assembly, XmlReader reader, string version) :
      base(assembly, reader, version)
    {
    }

    protected internal DemandableOptionsPage(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) :
      base(assembly, type, name, triggersLoad)
    {
    }

    /// <summary>
    /// Reads category, pagename and level in the order StoreData writes them. The level is matched
    /// case-insensitively against UserLevel names.
    /// </summary>
    protected override void LoadData(XmlReader reader, string version)
    {
      _Category = reader.ReadElementString("category");
      _PageName = reader.ReadElementString("pagename");
      _Level = (UserLevel)Enum.Parse(typeof(UserLevel), reader.ReadElementString("level"), true);
    }

    protected override void StoreData(XmlWriter writer, string version)
    {
      writer.WriteElementString("category", _Category);
      writer.WriteElementString("pagename", _PageName);
      writer.WriteElementString("level", _Level.ToString());
    }

    public override void RegisterProxy()
    {
      CodeRush.Options.Register(_Category, _PageName, _Level);
    }
  }
}
