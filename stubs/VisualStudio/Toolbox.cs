// Stand-in for Visual Studio: its tool windows (the Toolbox and the Properties window) and the Toolbox's tabs
// and items, kept in Toolbox.xml beside the stand-in's templates as Visual Studio keeps them in its settings.
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Xml;
using EnvDTE;

namespace VisualStudio
{
	[As(typeof(EnvDTE.Windows))]
	public class Windows : IEnumerable
	{
		internal const string ToolboxKind = "{B1E99781-AB81-11D0-B683-00AA00A3EE26}";
		internal const string PropertiesKind = "{EEFA5220-E298-11D0-8F78-00A0C9110057}";
		private ArrayList _Windows = new ArrayList();

		internal Windows()
		{
			// Only these two tool windows exist, and the Properties window has no object behind
			// it, unlike Visual Studio's many windows.
			_Windows.Add(new Window("Toolbox", ToolboxKind, new ToolBox()));
			_Windows.Add(new Window("Properties", PropertiesKind, null));
		}

		public int Count { get { return _Windows.Count; } }
		// By its kind (a tool window's Guid) or caption.
		public Window Item(object index)
		{
			foreach (Window window in _Windows)
				if (String.Compare(window.ObjectKind, Convert.ToString(index), true) == 0 || window.Caption == Convert.ToString(index))
					return window;
			throw new ArgumentException(string.Format("There is no window {0}.", index));
		}
		public IEnumerator GetEnumerator()
		{
			return _Windows.GetEnumerator();
		}
	}

	[As(typeof(EnvDTE.ToolBox))]
	public class ToolBox
	{
		private XmlDocument _Xml = new XmlDocument();

		internal ToolBox()
		{
			if (File.Exists(FileName))
				_Xml.Load(FileName);
			else
				_Xml.LoadXml("<Toolbox><Tab Name=\"General\"><Item Name=\"Pointer\" /></Tab></Toolbox>");
		}

		private static string FileName { get { return Path.Combine(Solution.TemplateRoot, "Toolbox.xml"); } }
		internal void Save()
		{
			Directory.CreateDirectory(Solution.TemplateRoot);
			_Xml.Save(FileName);
		}
		internal XmlDocument Xml { get { return _Xml; } }

		public ToolBoxTabs ToolBoxTabs { get { return new ToolBoxTabs(this); } }
		public ToolBoxTab ActiveTab { get; internal set; }
	}

	[As(typeof(EnvDTE.ToolBoxTabs))]
	public class ToolBoxTabs : IEnumerable
	{
		private ToolBox _ToolBox;

		internal ToolBoxTabs(ToolBox toolBox)
		{
			_ToolBox = toolBox;
		}

		private ArrayList List
		{
			get
			{
				ArrayList result = new ArrayList();
				foreach (XmlElement tab in _ToolBox.Xml.DocumentElement.ChildNodes)
					result.Add(new ToolBoxTab(_ToolBox, tab));
				return result;
			}
		}

		public int Count { get { return List.Count; } }
		public ToolBoxTab Item(object index)
		{
			foreach (ToolBoxTab tab in List)
				if (tab.Name == Convert.ToString(index))
					return tab;
			return (ToolBoxTab)List[Convert.ToInt32(index) - 1];
		}
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
		// A new tab holds the Pointer, as every tab does.
		public ToolBoxTab Add(string Name)
		{
			XmlElement tab = _ToolBox.Xml.CreateElement("Tab");
			tab.SetAttribute("Name", Name);
			XmlElement pointer = _ToolBox.Xml.CreateElement("Item");
			pointer.SetAttribute("Name", "Pointer");
			tab.AppendChild(pointer);
			_ToolBox.Xml.DocumentElement.AppendChild(tab);
			_ToolBox.Save();
			return new ToolBoxTab(_ToolBox, tab);
		}
	}

	[As(typeof(EnvDTE.ToolBoxTab))]
	public class ToolBoxTab
	{
		private ToolBox _ToolBox;
		private XmlElement _Tab;

		internal ToolBoxTab(ToolBox toolBox, XmlElement tab)
		{
			_ToolBox = toolBox;
			_Tab = tab;
		}

		public string Name { get { return _Tab.GetAttribute("Name"); } }
		public ToolBoxItems ToolBoxItems { get { return new ToolBoxItems(_ToolBox, _Tab); } }
		public void Activate()
		{
			_ToolBox.ActiveTab = this;
		}
		public void Delete()
		{
			_Tab.ParentNode.RemoveChild(_Tab);
			_ToolBox.Save();
		}
	}

	[As(typeof(EnvDTE.ToolBoxItems))]
	public class ToolBoxItems : IEnumerable
	{
		private ToolBox _ToolBox;
		private XmlElement _Tab;

		internal ToolBoxItems(ToolBox toolBox, XmlElement tab)
		{
			_ToolBox = toolBox;
			_Tab = tab;
		}

		private ArrayList List
		{
			get
			{
				ArrayList result = new ArrayList();
				foreach (XmlElement item in _Tab.ChildNodes)
					result.Add(new ToolBoxItem(_ToolBox, item));
				return result;
			}
		}

		public int Count { get { return List.Count; } }
		public ToolBoxItem Item(object index)
		{
			return (ToolBoxItem)List[Convert.ToInt32(index) - 1];
		}
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
		// A .NET component, given as "Type name, assembly file": added only when the assembly holds that component.
		public ToolBoxItem Add(string Name, object Data, vsToolBoxItemFormat Format)
		{
			// Format is ignored and Data is always taken as a .NET component, where Visual Studio
			// also takes text, HTML, bitmaps and Guids.
			string data = Convert.ToString(Data);
			int comma = data.IndexOf(", ");
			string assemblyFile = Solution.Local(data.Substring(comma + 2));
			if (comma < 0 || !File.Exists(assemblyFile))
				return null;
			Type type = System.Reflection.Assembly.LoadFrom(assemblyFile).GetType(data.Substring(0, comma));
			if (type == null || !typeof(IComponent).IsAssignableFrom(type))
				return null;
			XmlElement item = _ToolBox.Xml.CreateElement("Item");
			item.SetAttribute("Name", Name);
			item.SetAttribute("Data", data);
			_Tab.AppendChild(item);
			_ToolBox.Save();
			return new ToolBoxItem(_ToolBox, item);
		}
	}

	[As(typeof(EnvDTE.ToolBoxItem))]
	public class ToolBoxItem
	{
		private ToolBox _ToolBox;
		private XmlElement _Item;

		internal ToolBoxItem(ToolBox toolBox, XmlElement item)
		{
			_ToolBox = toolBox;
			_Item = item;
		}

		public string Name { get { return _Item.GetAttribute("Name"); } }
		public void Delete()
		{
			_Item.ParentNode.RemoveChild(_Item);
			_ToolBox.Save();
		}
	}
}
