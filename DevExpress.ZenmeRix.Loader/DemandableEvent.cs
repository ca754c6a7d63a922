/*
 * Demandable event item that stays out of the global table and reports a per-assembly section
 * name.
 */
namespace DevExpress.ZenmeRix.Loader
{
  using System.IO;
  using System.Xml;
  using DevExpress.CodeRush.Common;

  public class DemandableEvent : DemandableItem
  {
    protected internal DemandableEvent(PlugInAssembly assembly, XmlReader reader, string version) :
      base(assembly, reader, version)
    {
    }

    protected internal DemandableEvent(PlugInAssembly assembly, DemandType type, string name, bool triggersLoad) :
      base(assembly, type, name, triggersLoad)
    {
    }

    /// <summary>
    /// Returning false keeps events out of DemandableItemTable.GlobalItems when they are added
    /// through Add(DemandableItem) or LoadFromXml.
    /// </summary>
    protected internal override bool AddToGlobalItems { get { return false; } }
    protected internal override string SectionName 
    { 
      get 
      {
        // For an assembly file named MyPlugIn.dll, this yields "MyPlugIn.Events".
        return string.Format("{0}.Events", Path.GetFileNameWithoutExtension(this.Assembly.FileName));
      } 
    }
  }
}
