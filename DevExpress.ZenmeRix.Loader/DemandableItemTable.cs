/*
 * Indexes demandable items first by DemandType and then by name, with one SortedList per enum
 * member. Each instance belongs to one assembly. The static GlobalItems instance has no assembly;
 * it mirrors the items from all tables that ask to be global and rejects a second global item with
 * the same type and name. Adding, removing and clearing on an assembly table keep GlobalItems in
 * step, and LoadFromXml and StoreToXml move a whole demandable_items element through
 * DemandableItem.
 */
namespace DevExpress.ZenmeRix.Loader
{
	using System;
	using System.Collections;
	using System.Xml;
  using DevExpress.CodeRush.Common;

	public class DemandableItemTable : IXmlStorable, IDemandableItemTable
	{
		public static DemandableItemTable GlobalItems = new DemandableItemTable();

		private PlugInAssembly _Assembly = null;
		private ArrayList _TypeList = null;

		private DemandableItemTable()
		{
		}
		
		public DemandableItemTable(PlugInAssembly assembly)
		{
			if (assembly == null)
				throw new ArgumentNullException("assembly");
			
			_Assembly = assembly;
		}
    
    /// <summary>
    /// The global duplicate check and insert run before the local insert, so a rejected item leaves
    /// this table untouched. The inner call passes false so that the insert into GlobalItems stops
    /// there. A name already present locally is ignored, and the first item is kept.
    /// </summary>
    protected virtual void AddItem(DemandableItem item, bool addToGlobalItems)
		{
		  if (addToGlobalItems)
		  {
		    if (GlobalItems.Contains(item.Type, item.Name))
		      throw new System.InvalidOperationException(string.Format("There is already a demandable item with the name, \"{0}\", registered", item.Name));
		    GlobalItems.AddItem(item, false);
		  }

		  SortedList nameList = GetNameList(item.Type);
      if (nameList.Contains(item.Name))
        return;
      nameList.Add(item.Name, item);
		}
		
    private SortedList GetNameList(DemandType type)
		{
      if (!Enum.IsDefined(typeof(DemandType), type))
        throw new ArgumentException(string.Format("\"{0}\" is not a valid DemandType value.", type));
			// Indexes the list by the enum's integer value. This matches a list position only
			// while DemandType values run 0, 1, 2 and so on with no gaps.
			return (SortedList)(TypeList[(int)type]);
		}

		private bool IsGlobalItemTable { get { return _Assembly == null; } }

		/// <summary>
		/// Created on first use, with one empty SortedList per DemandType name, so items come back
		/// sorted by name within each type.
		/// </summary>
		private ArrayList TypeList
		{
			get
			{
        if (_TypeList == null)
				{
					_TypeList = new ArrayList();
          string[] demandTypeNames = Enum.GetNames(typeof(DemandType));
          for (int i = 0; i < demandTypeNames.Length; i++)
					  _TypeList.Add(new SortedList());
				}
				return _TypeList;
			}
		}

    public void Add(DemandType type, string name, bool triggersLoad, PlugInAssembly assembly, bool addToGlobalItems)
		{
		  AddItem(DemandableItem.Create(assembly, type, name, triggersLoad), addToGlobalItems);
		}

    /// <summary>
    /// Owned tables pass true and GlobalItems passes false. This path ignores the item's own
    /// AddToGlobalItems, so an event added this way is still made global.
    /// </summary>
    public void Add(DemandType type, string name, bool triggersLoad, PlugInAssembly assembly)
		{
			// If this is the global item table, it is treated differently
			Add(type, name, triggersLoad, assembly, (_Assembly != null));
		}
		
    public void Add(DemandType type, string name, bool triggersLoad)
		{
			Add(type, name, triggersLoad, _Assembly);
		}

    public void Add(DemandType type, string name, PlugInAssembly assembly)
		{
			Add(type, name, true, assembly);
		}

    /// <summary>
    /// Defaults triggersLoad to true and the assembly to this table's own. On GlobalItems that
    /// assembly is null, so the DemandableItem constructor throws ArgumentNullException.
    /// </summary>
    public void Add(DemandType type, string name)
		{
			Add(type, name, true, _Assembly);
		}

		public void Add(DemandableItem item)
		{
			AddItem(item, item.AddToGlobalItems);
		}

		/// <summary>
		/// For an owned table, each item is first removed from GlobalItems by type and name; names
		/// that are absent there are skipped by Remove.
		/// </summary>
		public void Clear()
		{
			foreach(SortedList table in TypeList)
			{
				if (!IsGlobalItemTable)
				{
					foreach(DemandableItem item in table.Values)
						GlobalItems.Remove(item.Type, item.Name);
				}
				
				table.Clear();
			}
		}
		
    public bool Contains(DevExpress.CodeRush.Common.DemandType type, string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			if (name == string.Empty)
				throw new ArgumentException("Name cannot be empty.", "name");
			
			SortedList nameList = GetNameList(type);
			return nameList.ContainsKey(name);
		}

    public void Remove(DemandType type, string name)
		{
			if (!IsGlobalItemTable)
			{
				if (GlobalItems.Contains(type, name))
					GlobalItems.Remove(type, name);
			}
			
			SortedList nameList = GetNameList(type);
		  if (!nameList.Contains(name))
        return;
      nameList.Remove(name);
		}

    public DemandableItem this[DemandType type, string name]
    {
      get
      {
        SortedList nameList = GetNameList(type);
        return nameList[name] as DemandableItem;
      }
    }

    /// <summary>
    /// Returns a new array in name order; changing that array does not change the table.
    /// </summary>
    public DemandableItem[] this[DemandType type]
    {
      get
      {
        SortedList nameList = GetNameList(type);
        DemandableItem[] result = new DemandableItem[nameList.Count];
        nameList.Values.CopyTo(result, 0);
        return result;
      }
    }

    public void StoreToXml(XmlWriter writer, string version)
		{
			if(writer == null)
				throw new ArgumentNullException("writer");
			
			writer.WriteStartElement("demandable_items");
			foreach(SortedList table in TypeList)
			{
				foreach(DemandableItem item in table.Values)
					item.StoreToXml(writer, version);
			}
			writer.WriteEndElement();
		}

    public void StoreToXml(XmlWriter writer)
    {
      StoreToXml(writer, Constants.DEFAULT_Version);
    }

    /// <summary>
    /// A self-closing demandable_items element is consumed and nothing is added. Otherwise, each
    /// demandable_item child is built and consumed by DemandableItem.Create, and the loop stops at
    /// the first node that is not such an element.
    /// </summary>
    public void LoadFromXml(XmlReader reader, string version)
    {
      if (reader == null)
        throw new ArgumentNullException("reader");
      
      if (reader.IsEmptyElement)
      {
        reader.ReadStartElement("demandable_items");
        return;
      }

      reader.ReadStartElement("demandable_items");
      while((reader.NodeType == XmlNodeType.Element) && (reader.Name == "demandable_item"))
      {
        DemandableItem item = DemandableItem.Create(_Assembly, reader, version);
        this.AddItem(item, item.AddToGlobalItems);
      }
      reader.ReadEndElement();
    }

    public void LoadFromXml(XmlReader reader)
    {
      LoadFromXml(reader, Constants.DEFAULT_Version);
    }

    #region IDemandableItemTable Members

    IDemandableItem IDemandableItemTable.this[DemandType type, string name]
    {
      get { return this[type, name]; }
    }

    /// <summary>
    /// Copies the items into a new IDemandableItem array, so callers may store any IDemandableItem
    /// implementation in it.
    /// </summary>
    IDemandableItem[] IDemandableItemTable.this[DemandType type]
    {
      get
      {
        DemandableItem[] items = this[type];
        IDemandableItem[] result = new IDemandableItem[items.Length];
        for (int i = 0; i < items.Length; i++)
          result[i] = items[i];
        return result;
      }
    }

    #endregion
	}
}
