// A stand-in for the DevExpress control library (XtraTreeList: a data-bound tree of rows), written for this project on a TreeView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.CodeRush.Controls.Utils;
using DevExpress.CodeRush.Controls.XtraEditors.Repository;
using DevExpress.CodeRush.Controls.XtraTreeList.Columns;
using DevExpress.CodeRush.Controls.XtraTreeList.Nodes;

namespace DevExpress.CodeRush.Controls.XtraTreeList.Columns
{
	[Flags]
	public enum ColumnOptions { None = 0 }

	// A field of the rows. VisibleIndex < 0: hidden; the visible column with the lowest VisibleIndex gives the nodes' text.
	public class TreeListColumn
	{
		public string Name { get; set; }
		/// <summary>
		/// Never shown in this stub, which draws no column headers, whereas XtraTreeList shows the
		/// caption in the column's header.
		/// </summary>
		public string Caption { get; set; }
		public string FieldName { get; set; }
		public ColumnOptions Options { get; set; }
		public int VisibleIndex { get; set; } = -1;
		public int Width { get; set; } = 75;
		/// <summary>
		/// Kept but unused: cells here are drawn as plain text and never edited, while in
		/// XtraTreeList this is the editor that displays and edits the column's cells.
		/// </summary>
		public RepositoryItem ColumnEdit { get; set; }
	}

	public class TreeListColumns : Collection<TreeListColumn>
	{
		public void AddRange(TreeListColumn[] columns)
		{
			foreach (TreeListColumn column in columns)
				Add(column);
		}

		// The column bound to fieldName, or null.
		public TreeListColumn this[string fieldName]
		{
			get
			{
				foreach (TreeListColumn column in this)
					if (column.FieldName == fieldName)
						return column;
				return null;
			}
		}
	}
}

namespace DevExpress.CodeRush.Controls.XtraTreeList.Nodes
{
	// The node of one row of the tree's DataSource.
	public class TreeListNode : TreeNode
	{
		internal readonly object Row;
		internal readonly object Key;

		internal TreeListNode(object row, string keyFieldName)
		{
			Row = row;
			Key = GetValue(keyFieldName);
		}

		public bool Expanded
		{
			get { return IsExpanded; }
			set
			{
				if (value)
					Expand();
				else
					Collapse();
			}
		}

		public TreeListNode ParentNode
		{
			get { return Parent as TreeListNode; }
		}

		// The row's property fieldName, or null.
		public object GetValue(string fieldName)
		{
			if (Row == null || string.IsNullOrEmpty(fieldName))
				return null;
			PropertyDescriptor property = TypeDescriptor.GetProperties(Row)[fieldName];
			return property == null ? null : property.GetValue(Row);
		}

		public object GetValue(TreeListColumn column)
		{
			return GetValue(column.FieldName);
		}

		/// <summary>
		/// Plain Convert.ToString of the row's value, with no column format or editor applied,
		/// unlike XtraTreeList, which returns the text as the cell shows it.
		/// </summary>
		public string GetDisplayText(string fieldName)
		{
			return Convert.ToString(GetValue(fieldName)) ?? "";
		}
	}
}

namespace DevExpress.CodeRush.Controls.XtraTreeList
{
	[Flags]
	public enum BehaviorOptionsFlags { None = 0 }
	[Flags]
	public enum ViewOptionsFlags { None = 0 }
	// Row: on a row outside its text (indent, image, right of the text); Empty: below the rows.
	[Flags]
	public enum HitInfoType { None = 0, Cell = 1, Button = 2, Row = 12, Empty = 16 }

	public class TreeListHitInfo
	{
		internal TreeListHitInfo(HitInfoType hitInfoType, TreeListNode node)
		{
			HitInfoType = hitInfoType;
			Node = node;
		}

		public HitInfoType HitInfoType { get; private set; }
		public TreeListNode Node { get; private set; }
	}

	public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
	public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
	public delegate void CustomDrawNodeButtonEventHandler(object sender, CustomDrawNodeButtonEventArgs e);
	public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);

	public class FocusedNodeChangedEventArgs : EventArgs
	{
		public FocusedNodeChangedEventArgs(TreeListNode node)
		{
			Node = node;
		}

		public TreeListNode Node { get; private set; }
	}

	public class GetCustomNodeCellStyleEventArgs : EventArgs
	{
		public GetCustomNodeCellStyleEventArgs(TreeListNode node, ViewStyle style)
		{
			Node = node;
			Style = style;
		}

		public TreeListNode Node { get; private set; }
		public ViewStyle Style { get; set; }
	}

	public class CustomDrawNodeButtonEventArgs : EventArgs
	{
		public CustomDrawNodeButtonEventArgs(Graphics graphics, Rectangle bounds, bool expanded)
		{
			Graphics = graphics;
			Bounds = bounds;
			Expanded = expanded;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
		public bool Expanded { get; private set; }
		public bool Handled { get; set; }
	}

	public class CustomDrawNodeCellEventArgs : EventArgs
	{
		public CustomDrawNodeCellEventArgs(Graphics graphics, Rectangle bounds, TreeListNode node, TreeListColumn column, ViewStyle style, bool focused)
		{
			Graphics = graphics;
			Bounds = bounds;
			Node = node;
			Column = column;
			Style = style;
			Focused = focused;
		}

		public Graphics Graphics { get; private set; }
		public Rectangle Bounds { get; private set; }
		public TreeListNode Node { get; private set; }
		public TreeListColumn Column { get; private set; }
		public ViewStyle Style { get; private set; }
		public bool Focused { get; private set; }
		public bool Handled { get; set; }
	}

	// A tree of the rows of DataSource (an IList; an IBindingList is followed through ListChanged): a row is
	// under the row whose KeyFieldName value is its ParentFieldName value, or a root when there is none.
	public class TreeList : TreeView, ISupportInitialize
	{
		private Dictionary<object, TreeListNode> _ByKey = new Dictionary<object, TreeListNode>();
		private object _DataSource;
		private IBindingList _Bound;
		private TreeListNode _Focused;
		private int _LoadLock;
		private bool _Pending;
		private bool _Reloading;

		public TreeList()
		{
			HideSelection = false;
			DrawMode = TreeViewDrawMode.OwnerDrawAll;
		}

		public TreeListColumns Columns { get; } = new TreeListColumns();
		public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
		/// <summary>
		/// Styles, LookAndFeel, BehaviorOptions and ViewOptions are only stored: this stub draws
		/// and behaves the same whatever they hold, and its option flags have no value but None,
		/// whereas XtraTreeList changes its look and behaviour with them.
		/// </summary>
		public ViewStyles Styles { get; } = new ViewStyles();
		public LookAndFeelOptions LookAndFeel { get; } = new LookAndFeelOptions();
		public BehaviorOptionsFlags BehaviorOptions { get; set; }
		public ViewOptionsFlags ViewOptions { get; set; }
		/// <summary>
		/// Both start empty here, so until they are set GetValue gives null for every row, no row
		/// has a key and every row is a root; XtraTreeList starts them at ID and ParentID.
		/// </summary>
		public string KeyFieldName { get; set; } = "";
		public string ParentFieldName { get; set; } = "";

		public int RowHeight
		{
			get { return ItemHeight; }
			set { ItemHeight = value; }
		}

		// The nodes' images; a row's int property ImageIndex picks its image.
		public ImageList SelectImageList
		{
			get { return ImageList; }
			set { ImageList = value; }
		}

		public event FocusedNodeChangedEventHandler FocusedNodeChanged;
		public event EventHandler NodesReloaded;
		public event GetCustomNodeCellStyleEventHandler GetCustomNodeCellStyle;
		public event CustomDrawNodeButtonEventHandler CustomDrawNodeButton;
		public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;

		/// <summary>
		/// Only an IList yields rows here, so a DataTable, which is an IListSource rather than an
		/// IList, shows no rows unless its DefaultView is bound instead, whereas XtraTreeList
		/// accepts a DataTable directly.
		/// </summary>
		public object DataSource
		{
			get { return _DataSource; }
			set
			{
				if (_Bound != null)
					_Bound.ListChanged -= OnListChanged;
				_DataSource = value;
				_Bound = value as IBindingList;
				if (_Bound != null)
					_Bound.ListChanged += OnListChanged;
				RefreshNodes();
			}
		}

		public TreeListNode FocusedNode
		{
			get { return _Focused; }
			set
			{
				SelectedNode = value;
				ChangeFocus(value);
			}
		}

		#region Loading
		public void BeginInit()
		{
			BeginUnboundLoad();
		}

		public void EndInit()
		{
			EndUnboundLoad();
		}

		// Until the matching EndUnboundLoad, the nodes are not rebuilt.
		public void BeginUnboundLoad()
		{
			_LoadLock++;
		}

		public void EndUnboundLoad()
		{
			if (_LoadLock > 0)
				_LoadLock--;
			if (_LoadLock == 0 && _Pending)
				RefreshNodes();
		}

		private void OnListChanged(object sender, ListChangedEventArgs e)
		{
			if (sender != _Bound)
				return;
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(RefreshNodes));
				return;
			}
			if (e.ListChangedType == ListChangedType.ItemAdded && e.NewIndex == _Bound.Count - 1 && _LoadLock == 0 && !_Pending)
			{
				TreeListNode node = new TreeListNode(_Bound[e.NewIndex], KeyFieldName);
				if (node.Key != null && !_ByKey.ContainsKey(node.Key))
					_ByKey.Add(node.Key, node);
				Attach(node);
				if (NodesReloaded != null)
					NodesReloaded(this, EventArgs.Empty);
			}
			else
				RefreshNodes();
		}

		// Builds the nodes anew from DataSource, keeping the expanded and the focused rows, then raises NodesReloaded.
		private void RefreshNodes()
		{
			if (_LoadLock > 0)
			{
				_Pending = true;
				return;
			}
			_Pending = false;
			object focusedKey = _Focused == null ? null : _Focused.Key;
			HashSet<object> expanded = new HashSet<object>();
			foreach (TreeListNode node in AllNodes(Nodes))
				if (node.IsExpanded && node.Key != null)
					expanded.Add(node.Key);
			TreeListNode focused = null;
			_Reloading = true;
			BeginUpdate();
			try
			{
				Nodes.Clear();
				_ByKey.Clear();
				List<TreeListNode> created = new List<TreeListNode>();
				IList list = _DataSource as IList;
				if (list != null)
					foreach (object row in list)
					{
						TreeListNode node = new TreeListNode(row, KeyFieldName);
						created.Add(node);
						if (node.Key != null && !_ByKey.ContainsKey(node.Key))
							_ByKey.Add(node.Key, node);
					}
				foreach (TreeListNode node in created)
					Attach(node);
				foreach (TreeListNode node in created)
					if (node.Key != null && expanded.Contains(node.Key))
						node.Expand();
				if (focusedKey != null)
					_ByKey.TryGetValue(focusedKey, out focused);
				SelectedNode = focused;
			}
			finally
			{
				EndUpdate();
				_Reloading = false;
			}
			ChangeFocus(focused);
			if (NodesReloaded != null)
				NodesReloaded(this, EventArgs.Empty);
		}

		private void Attach(TreeListNode node)
		{
			object parentKey = node.GetValue(ParentFieldName);
			TreeListNode parent;
			if (parentKey != null && _ByKey.TryGetValue(parentKey, out parent) && !IsAncestor(node, parent))
				parent.Nodes.Add(node);
			else
				Nodes.Add(node);
			Decorate(node);
		}

		private static bool IsAncestor(TreeNode node, TreeNode of)
		{
			for (TreeNode current = of; current != null; current = current.Parent)
				if (current == node)
					return true;
			return false;
		}

		private static IEnumerable<TreeListNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeListNode node in nodes)
			{
				yield return node;
				foreach (TreeListNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}

		// Text from the first visible column, image from ImageIndex.
		private void Decorate(TreeListNode node)
		{
			List<TreeListColumn> visible = VisibleColumns();
			node.Text = visible.Count == 0 ? Convert.ToString(node.Row) : node.GetDisplayText(visible[0].FieldName);
			object image = node.GetValue("ImageIndex");
			if (image is int)
				node.ImageIndex = node.SelectedImageIndex = (int)image;
		}

		// The visible columns in VisibleIndex order.
		private List<TreeListColumn> VisibleColumns()
		{
			List<TreeListColumn> result = new List<TreeListColumn>();
			foreach (TreeListColumn column in Columns)
				if (column.VisibleIndex >= 0)
					result.Add(column);
			result.Sort(delegate(TreeListColumn a, TreeListColumn b) { return a.VisibleIndex.CompareTo(b.VisibleIndex); });
			return result;
		}

		public void ClearNodes()
		{
			_Reloading = true;
			try
			{
				Nodes.Clear();
				_ByKey.Clear();
			}
			finally
			{
				_Reloading = false;
			}
			ChangeFocus(null);
		}
		#endregion

		#region Drawing
		// A row: its expand button, its image, then its visible columns side by side, their widths stretched to the
		// tree's width (the first cell starts after the indent), each in the style from GetCustomNodeCellStyle.
		protected override void OnDrawNode(DrawTreeNodeEventArgs e)
		{
			TreeListNode node = (TreeListNode)e.Node;
			GetCustomNodeCellStyleEventArgs styleArgs = new GetCustomNodeCellStyleEventArgs(node, new ViewStyle("", null) { Font = Font });
			if (GetCustomNodeCellStyle != null)
				GetCustomNodeCellStyle(this, styleArgs);
			e.Graphics.FillRectangle(SystemBrushes.Window, 0, e.Bounds.Y, ClientSize.Width, e.Bounds.Height);
			if (node.Nodes.Count > 0)
			{
				CustomDrawNodeButtonEventArgs button = new CustomDrawNodeButtonEventArgs(e.Graphics,
					new Rectangle(node.Level * Indent + Indent / 2 - 5, e.Bounds.Y + e.Bounds.Height / 2 - 5, 10, 10), node.IsExpanded);
				if (CustomDrawNodeButton != null)
					CustomDrawNodeButton(this, button);
				if (!button.Handled)
					e.Graphics.DrawString(node.IsExpanded ? "-" : "+", Font, SystemBrushes.WindowText, button.Bounds);
			}
			if (ImageList != null && node.ImageIndex >= 0 && node.ImageIndex < ImageList.Images.Count)
				ImageList.Draw(e.Graphics, node.Bounds.X - ImageList.ImageSize.Width - 3, e.Bounds.Y, node.ImageIndex);
			List<TreeListColumn> visible = VisibleColumns();
			int totalWidth = 0, widths = 0;
			foreach (TreeListColumn column in visible)
				totalWidth += column.Width;
			foreach (TreeListColumn column in visible)
			{
				int left = Math.Max(node.Bounds.X, widths * ClientSize.Width / totalWidth);
				widths += column.Width;
				CustomDrawNodeCellEventArgs cell = new CustomDrawNodeCellEventArgs(e.Graphics, Rectangle.FromLTRB(left, e.Bounds.Y,
					widths * ClientSize.Width / totalWidth, e.Bounds.Bottom), node, column, styleArgs.Style, node == _Focused);
				if (CustomDrawNodeCell != null)
					CustomDrawNodeCell(this, cell);
				if (!cell.Handled)
				{
					e.Graphics.FillRectangle(cell.Style.BackBrush, cell.Bounds);
					e.Graphics.DrawString(node.GetDisplayText(column.FieldName), cell.Style.Font, cell.Style.ForeBrush, cell.Bounds, cell.Style.StrFormat);
				}
			}
		}
		#endregion

		#region Focus and navigation
		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (!_Reloading)
				ChangeFocus(e.Node as TreeListNode);
		}

		private void ChangeFocus(TreeListNode node)
		{
			if (node == _Focused)
				return;
			_Focused = node;
			if (FocusedNodeChanged != null)
				FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(node));
		}

		public void FullExpand()
		{
			ExpandAll();
		}

		public void FullCollapse()
		{
			CollapseAll();
		}

		// Focuses the last visible node.
		public void MoveLast()
		{
			if (Nodes.Count == 0)
				return;
			TreeNode last = Nodes[Nodes.Count - 1];
			while (last.IsExpanded && last.Nodes.Count > 0)
				last = last.Nodes[last.Nodes.Count - 1];
			FocusedNode = (TreeListNode)last;
			last.EnsureVisible();
		}

		public TreeListHitInfo GetHitInfo(Point point)
		{
			TreeViewHitTestInfo info = HitTest(point);
			HitInfoType type;
			if (info.Node == null)
				type = ClientRectangle.Contains(point) ? HitInfoType.Empty : HitInfoType.None;
			else if (info.Location == TreeViewHitTestLocations.Label)
				type = HitInfoType.Cell;
			else if (info.Location == TreeViewHitTestLocations.PlusMinus)
				type = HitInfoType.Button;
			else
				type = HitInfoType.Row;
			return new TreeListHitInfo(type, info.Node as TreeListNode);
		}
		#endregion

		#region Layout
		// Writes each column's FieldName, VisibleIndex and Width.
		public void SaveLayoutToXml(string fileName)
		{
			// The XML is this stub's own TreeListLayout form, not the layout format XtraTreeList
			// writes, so a file saved by one cannot be restored by the other.
			XElement layout = new XElement("TreeListLayout");
			foreach (TreeListColumn column in Columns)
				layout.Add(new XElement("Column", new XAttribute("FieldName", column.FieldName ?? ""),
					new XAttribute("VisibleIndex", column.VisibleIndex), new XAttribute("Width", column.Width)));
			layout.Save(fileName);
		}

		// Puts the saved VisibleIndex and Width back on the columns of the same FieldName.
		public void RestoreLayoutFromXml(string fileName)
		{
			foreach (XElement element in XElement.Load(fileName).Elements("Column"))
			{
				TreeListColumn column = Columns[(string)element.Attribute("FieldName")];
				if (column == null)
					continue;
				column.VisibleIndex = (int)element.Attribute("VisibleIndex");
				column.Width = (int)element.Attribute("Width");
			}
			foreach (TreeListNode node in AllNodes(Nodes))
				Decorate(node);
		}
		#endregion
	}
}
