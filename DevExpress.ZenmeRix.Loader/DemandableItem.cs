/*
 * Base type for named, typed items that are read from and written to a demandable_item XML
 * element, plus two factories that pick the subclass for a DemandType. On load, the type attribute
 * is read first, then the name child, then subclass data through the virtual LoadData; StoreToXml
 * writes the same shape in the same order through StoreData. The triggers-load flag is not read
 * from the element but obtained from UserDemandableItemData. Subclasses override RegisterProxy to
 * announce the item to CodeRush, and the XML factory calls it only when the assembly exists on
 * disk and is unchanged.
 */
namespace DevExpress.ZenmeRix.Loader
{
  using System;
  using System.Xml;
  using DevExpress.CodeRush.Common;

  public class DemandableItem : IXmlStorable, IDemandableItem
  {
    private const string XML_DemandableItem = "demandable_item";
    private const string XML_Type = "type";
    private const string XML_Name = "name";
    private const string XML_TriggersLoad = "triggers_load";

    private PlugInAssembly _Assembly;
    private DemandType _Type;
    private string _Name;
    private bool _TriggersLoad;

    /// <summary>
    /// Delegates all field setup to LoadFromXml. Unlike the name constructor, it does not check the
    /// name read from the XML.
    /// </summary>
    protected internal DemandableItem(PlugInAssembly assembly, XmlReader reader, string version)
    {
      if (assembly == null)
        throw new ArgumentNullException("assembly");
      _Assembly = assembly;
      LoadFromXml(reader, version);
    }

    /// <summary>
    /// Rejects a null assembly, a null name and an empty name, in that order, each with its own
    /// exception.
    /// </summary>
    protected internal DemandableItem(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad)
    {
      if (assembly == null)
        throw new ArgumentNullException("assembly");
      _Assembly = assembly;
      if (name == null)
        throw new ArgumentNullException("name");
      if (name == string.Empty)
        throw new ArgumentException("Name cannot be empty.", "name");
      _Type = type;
      _Name = name;
      _TriggersLoad = triggersLoad;
    }

    protected virtual void LoadData(XmlReader reader, string version)
    {
    }

    protected virtual void StoreData(XmlWriter writer, string version)
    {
    }

    /// <summary>
    /// Defaults for base items. true puts items added with Add(DemandableItem) or loaded from XML
    /// into DemandableItemTable.GlobalItems as well. SectionName is the type's enum name, for
    /// example "OptionsPage".
    /// </summary>
    protected internal virtual bool AddToGlobalItems { get { return true; } }
    protected internal virtual string SectionName { get { return _Type.ToString(); } }

    public PlugInAssembly Assembly { get { return _Assembly; } }
    public DemandType Type { get { return _Type; } }
    public string Name { get { return _Name; } }
    public bool TriggersLoad
    {
      get { return _TriggersLoad; }
      set
      {
        if (_TriggersLoad == value)
          return;
        _TriggersLoad = value;
      }
    }

    public void StoreToXml(XmlWriter writer, string version)
    {
      if (writer == null)
        throw new ArgumentNullException("writer");
      writer.WriteStartElement(XML_DemandableItem);
      writer.WriteAttributeString(XML_Type, _Type.ToString());
      writer.WriteElementString(XML_Name, _Name);
      // The item is handed to UserDemandableItemData before the subclass data is written.
      // triggers_load itself is not written into this element.
      UserDemandableItemData.SetTriggersLoadValue(this);
      StoreData(writer, version);
      writer.WriteEndElement();
    }

    public void StoreToXml(XmlWriter writer)
    {
      StoreToXml(writer, Constants.DEFAULT_Version);
    }

    public void LoadFromXml(XmlReader reader, string version)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      // The type attribute is optional here; without it, _Type keeps its current value.
      // MoveToElement returns from the attribute to the element so that ReadStartElement can
      // consume it.
      if (reader.MoveToAttribute(XML_Type))
        _Type = (DemandType)Enum.Parse(typeof(DemandType), reader.Value, true);
      reader.MoveToElement();

      reader.ReadStartElement(XML_DemandableItem);
      _Name = reader.ReadElementString(XML_Name);
      _TriggersLoad = UserDemandableItemData.GetTriggersLoadValue(this);
      LoadData(reader, version);
      reader.ReadEndElement();
    }

    public void LoadFromXml(XmlReader reader)
    {
      LoadFromXml(reader, Constants.DEFAULT_Version);
    }

    public virtual void RegisterProxy()
    {
    }

    public static DemandableItem Create(PlugInAssembly assembly, XmlReader reader, string version)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      // Returns null, with the reader still positioned on the element, when there is no type
      // attribute.
      if (!reader.MoveToAttribute(XML_Type))
        return null;

      // Parsed case-insensitively, so "action" and "Action" both select DemandableAction. An
      // unknown name makes Enum.Parse throw ArgumentException. Types without their own case fall
      // back to a plain DemandableItem.
      DemandType type = (DemandType)Enum.Parse(typeof(DemandType), reader.Value, true);
      reader.MoveToElement();

      DemandableItem item;
      switch (type)
      {
        case DemandType.Action:
          item = new DemandableAction(assembly, reader, version);
          break;
        case DemandType.TextCommand:
          item = new DemandableTextCommand(assembly, reader, version);
          break;
        case DemandType.OptionsPage:
          item = new DemandableOptionsPage(assembly, reader, version);
          break;
        case DemandType.ToolWindow:
          item = new DemandableToolWindow(assembly,  reader, version);
          break;
        case DemandType.CodeRushPlugInExtension:
          item = new DemandablePlugInExtension(assembly, reader, version);
          break;
        case DemandType.Event:
          item = new DemandableEvent(assembly, reader, version);
          break;
        case DemandType.ViewPane:
          item = new DemandableViewPane(assembly, reader, version);
          break;
        default:
          item = new DemandableItem(assembly, reader, version);
          break;
      }

      // Proxies are registered only when the assembly exists on disk and AssemblyChanged is false;
      // otherwise the item is returned unregistered.
      if (assembly.ExistsOnDisk && !assembly.AssemblyChanged)
        item.RegisterProxy();
      return item;
    }

    /// <summary>
    /// Builds an item from values rather than from XML, and never calls RegisterProxy.
    /// </summary>
    public static DemandableItem Create(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad)
    {
      switch (type)
      {
        case DemandType.Action:
          return new DemandableAction(assembly, type, name, triggersLoad);
        case DemandType.TextCommand:
          return new DemandableTextCommand(assembly, type, name, triggersLoad);
        case DemandType.OptionsPage:
          return new DemandableOptionsPage(assembly, type, name, triggersLoad);
        case DemandType.ToolWindow:
          return new DemandableToolWindow(assembly, type, name, triggersLoad);
        case DemandType.CodeRushPlugInExtension:
          return new DemandablePlugInExtension(assembly, type, name, triggersLoad);
        case DemandType.Event:
          return new DemandableEvent(assembly, type, name, triggersLoad);
        default:
          return new DemandableItem(assembly, type, name, triggersLoad);
      }
    }
  }
}
