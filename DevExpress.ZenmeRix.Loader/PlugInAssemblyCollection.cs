/*
 * Keeps an ordered list of plug-in assemblies for a loader engine, finds them by file name, and
 * reads and writes them as a plugins XML element. Insert and remove hooks attach or detach each
 * assembly's back-reference and keep a running count of unloaded assemblies, which PlugInLoaded
 * and PlugInUnloaded adjust, so HasUnloadedPlugIns needs no scan. ReadVersion can inspect a
 * plugins element's version attribute before LoadFromXml consumes the element.
 */
using DevExpress.CodeRush.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace DevExpress.ZenmeRix.Loader {
	#region PlugInAssemblyCollection
	public class PlugInAssemblyCollection : CollectionBase, IPlugInAssemblyCollection, ICollection, IEnumerable, IXmlStorable {
		private LoaderEngine _Loader;
		/// <summary>
		/// Number of contained assemblies whose Loaded flag is false; changed by the insert/remove
		/// hooks and the two internal notification methods.
		/// </summary>
		private int _UnloadedPlugInCount;
		/// <summary>
		/// Written as the plugins version attribute and passed to each assembly when storing it or
		/// constructing it from XML.
		/// </summary>
		private string _Version = Constants.DEFAULT_Version;

		public PlugInAssemblyCollection(LoaderEngine loader) : base() {
			if(loader == null)
				throw new ArgumentNullException("loader");
			_Loader = loader;
		}
		/// <summary>
		/// Runs after any add or insert; for example, adding two unloaded assemblies and one loaded
		/// assembly leaves the count at 2.
		/// </summary>
		protected override void OnInsertComplete(int index, object value) {
			PlugInAssembly plugInAssemblyValue = (PlugInAssembly)value;
			plugInAssemblyValue.SetCollection(this);
			if(!plugInAssemblyValue.Loaded)
				_UnloadedPlugInCount++;
		}
		protected override void OnRemoveComplete(int index, object value) {
			PlugInAssembly plugInAssemblyValue = (PlugInAssembly)value;
			plugInAssemblyValue.SetCollection(null);
			if(!plugInAssemblyValue.Loaded)
				_UnloadedPlugInCount--;
		}
		protected override void OnValidate(object value) {
			if(value == null)
				throw new ArgumentNullException("value");
			// The check looks up the interface by its full name, so any object implementing
			// IPlugInAssembly passes validation.
			if(value.GetType().GetInterface(typeof(IPlugInAssembly).FullName) == null)
				throw new ArgumentException(
					string.Format("value must implement interface, \"{0}\"", typeof(IPlugInAssembly).FullName), "value");
		}
		#region Internal Methods
		internal void PlugInLoaded() {
			_UnloadedPlugInCount--;
		}
		internal void PlugInUnloaded() {
			_UnloadedPlugInCount++;
		}
		#endregion
		#region Public Methods
		public int Add(IPlugInAssembly value) {
			return List.Add(value);
		}
		public void AddRange(PlugInAssembly[] array) {
			if(array == null)
				throw new ArgumentNullException("array");
			foreach(PlugInAssembly item in array)
				List.Add(item);
		}
		public bool Contains(IPlugInAssembly value) {
			return List.Contains(value);
		}
		public bool Contains(string fileName) {
			return IndexOf(fileName) >= 0;
		}
		public void CopyTo(IPlugInAssembly[] array, int index) {
			List.CopyTo(array, index);
		}
		public int IndexOf(IPlugInAssembly value) {
			return List.IndexOf(value);
		}
		public int IndexOf(string fileName) {
			// Linear, case-insensitive search that returns the first match, so with duplicate file
			// names the later entries are never found by name.
			for(int i = 0; i < Count; i++)
				if(string.Compare(this[i].FileName, fileName, true) == 0)
					return i;
			return -1;
		}
		public void Insert(int index, IPlugInAssembly value) {
			List.Insert(index, value);
		}
		public void Remove(IPlugInAssembly value) {
			List.Remove(value);
		}
		#endregion
		#region Public Properties
		public bool HasUnloadedPlugIns { get { return _UnloadedPlugInCount > 0; } }
		#endregion
		#region IPlugInAssemblyCollection Members
		IPlugInAssembly IPlugInAssemblyCollection.this[int index] { get { return this[index]; } }
        public PlugInAssembly this[int index] {
			get { return (PlugInAssembly)List[index]; }
			set { List[index] = value; }
		}
		public PlugInAssembly this[string fileName] {
			get {
				int i = IndexOf(fileName);
				// A missing file name yields null rather than an exception.
				if(i < 0)
					return null;
				else
					return (PlugInAssembly)List[i];
			}
		}
		#endregion
		#region IXmlStorable Members
		public void StoreToXml(XmlWriter writer) {
			if(writer == null)
				throw new ArgumentNullException("writer");
			writer.WriteStartElement("plugins");
			writer.WriteAttributeString("version", _Version);
			foreach(PlugInAssembly plugInAssembly in this)
				plugInAssembly.StoreToXml(writer, _Version);
			writer.WriteEndElement();
		}
		public void LoadFromXml(XmlReader reader) {
			if(reader == null)
				throw new ArgumentNullException("reader");
			// An empty plugins element has no children or end tag to read, so the method returns
			// without moving the reader.
			if(reader.IsEmptyElement)
				return;
			reader.ReadStartElement("plugins");
			// Reads consecutive plugin child elements, stops at the first node that is not a
			// plugin element, and then expects the closing plugins tag.
			while(reader.NodeType == XmlNodeType.Element && reader.Name == "plugin") {
				PlugInAssembly plugInAssembly = new PlugInAssembly(_Loader, reader, _Version);
				Add(plugInAssembly);
			}
			reader.ReadEndElement();
		}
		internal static string ReadVersion(XmlReader reader) {
			if(reader == null)
				throw new ArgumentNullException("reader");
			if(reader.Name != "plugins")
				return string.Empty;
			if(!reader.MoveToAttribute("version"))
				return string.Empty;
			string result = reader.Value;
			// Moves the reader back to the element node so that a following LoadFromXml can still
			// read the start tag.
			reader.MoveToElement();
			return result;
		}
		#endregion
	}
	#endregion
}
