/*
 * Holds the shared log as a bounded binding list. Each insert stamps the item's own index and its
 * parent's index. It then trims the oldest items beyond Capacity, detaching children whose parent
 * is removed and renumbering the rest. SaveToXmlFile writes the list as XML. MasterLog exposes one
 * item list and one image list for everyone, and LogObjectManager keeps the category logs, raising
 * LogObjectAdded as each is added.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Xml;

namespace DevExpress.CodeRush.Diagnostics
{
	// One line of the log. Index is its place in MasterLog.Items; ParentIndex is the line it is nested under (-1 for none).
	public class LogItem
	{
		private int _Index;
		private int _ParentIndex;
		private string _Category;
		private string _Message;
		private string[] _Data;
		private int _ImageIndex;
		/// <summary>
		/// Stamped when the item is constructed, not when it is inserted.
		/// </summary>
		private DateTime _TimeStamp = DateTime.Now;
		/// <summary>
		/// Must be set before the item is inserted, so that SetIndexes can record the parent's
		/// index.
		/// </summary>
		internal LogItem Parent;

		public LogItem(string category, string message, string[] data, int imageIndex)
		{
			_Category = category;
			_Message = message;
			_Data = data;
			_ImageIndex = imageIndex;
		}

		public int Index { get { return _Index; } }
		public int ParentIndex { get { return _ParentIndex; } }
		public string Category { get { return _Category; } }
		public string Message { get { return _Message; } }
		public string[] Data { get { return _Data; } }
		/// <summary>
		/// False for both null and empty data.
		/// </summary>
		public bool HasData { get { return _Data != null && _Data.Length > 0; } }
		public int ImageIndex { get { return _ImageIndex; } }
		public DateTime TimeStamp { get { return _TimeStamp; } }

		// A control that shows the item's data, where plain lines don't; none for plain items.
		public virtual System.Windows.Forms.Control GetViewer()
		{
			return null;
		}

		internal void SetIndexes(int index)
		{
			_Index = index;
			// Reads the parent's index at this moment, so the parent must already be in the list.
			// For example, a parent at 4 gives ParentIndex 4.
			_ParentIndex = Parent == null ? -1 : Parent._Index;
		}
	}

	// The log's items, oldest first; when more than Capacity are added, the oldest go.
	public class LogItemCollection : BindingList<LogItem>
	{
		private int _Capacity = 2000;

		public int Capacity
		{
			get { return _Capacity; }
			set
			{
				// Zero or a negative value becomes 1. Lowering the capacity trims the list at
				// once.
				_Capacity = Math.Max(1, value);
				Trim();
			}
		}

		private void Trim()
		{
			if (Count <= _Capacity)
				return;
			bool raise = RaiseListChangedEvents;
			// Change events are switched off, so the removals and renumbering do not raise one
			// event each; a single ResetBindings follows.
			RaiseListChangedEvents = false;
			while (Count > _Capacity)
			{
				// Children of the item about to be removed lose their parent, so their ParentIndex
				// becomes -1 instead of pointing at a missing line. Each removal scans the whole
				// list.
				foreach (LogItem item in this)
					if (item.Parent == this[0])
						item.Parent = null;
				RemoveAt(0);
			}
			// Removing from the front shifts every item down, so all indexes are restamped. With
			// capacity 2000 and 2001 items, the item at 1 becomes 0, and a child whose parent was
			// at 5 gets ParentIndex 4.
			for (int i = 0; i < Count; i++)
				this[i].SetIndexes(i);
			RaiseListChangedEvents = raise;
			if (raise)
				ResetBindings();
		}

		protected override void InsertItem(int index, LogItem item)
		{
			// The index is set before the base insert raises its change event, so listeners see
			// the stamped item.
			item.SetIndexes(index);
			base.InsertItem(index, item);
			Trim();
		}

		public void SaveToXmlFile(string fileName)
		{
			// XmlTextWriter creates the file or overwrites an existing one, writing UTF-8.
			using (XmlTextWriter writer = new XmlTextWriter(fileName, System.Text.Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartElement("log");
				foreach (LogItem item in this)
				{
					writer.WriteStartElement("item");
					writer.WriteAttributeString("index", item.Index.ToString());
					writer.WriteAttributeString("parent", item.ParentIndex.ToString());
					writer.WriteAttributeString("category", item.Category);
					// "o" is the round-trip format, which keeps the full time precision.
					writer.WriteAttributeString("time", item.TimeStamp.ToString("o"));
					writer.WriteElementString("message", item.Message);
					if (item.HasData)
						foreach (string line in item.Data)
							writer.WriteElementString("data", line);
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}
		}
	}

	public sealed class MasterLog
	{
		private static LogItemCollection _Items = new LogItemCollection();
		private static System.Windows.Forms.ImageList _Images = new System.Windows.Forms.ImageList();

		private MasterLog()
		{
		}

		public static LogItemCollection Items { get { return _Items; } }
		// The items' images, by ImageIndex.
		public static System.Windows.Forms.ImageList Images { get { return _Images; } }
	}

	public delegate void LogObjectHandler(LogObject obj);

	// Every category log that has been created.
	public sealed class LogObjectManager
	{
		private static ArrayList _Items = new ArrayList();
		public static event LogObjectHandler LogObjectAdded;
		public static event LogObjectHandler LogObjectRemoved;

		private LogObjectManager()
		{
		}

		public static int Count { get { return _Items.Count; } }
		public static LogObject GetItem(int index)
		{
			// An index outside 0 to Count-1 throws from the ArrayList.
			return (LogObject)_Items[index];
		}
		internal static void Add(LogObject item)
		{
			_Items.Add(item);
			// The handler is checked for null because the event has no subscribers until someone
			// attaches.
			if (LogObjectAdded != null)
				LogObjectAdded(item);
		}
	}
}
