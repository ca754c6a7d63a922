// A stand-in for the DevExpress control library (XtraBars: bar manager, bars, bar items, pop-up menus), written for this project on ToolStrips.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.CodeRush.Controls.XtraBars
{
	// Same numbers as System.Windows.Forms.DockStyle.
	public enum BarDockStyle { None, Top, Bottom, Left, Right }
	public enum BarButtonStyle { Default, Check, DropDown }

	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item)
		{
			Item = item;
		}

		public BarItem Item { get; private set; }
	}

	// One item's place on a bar or a menu; beginGroup puts a separator before it.
	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item)
			: this(item, false)
		{
		}

		public LinkPersistInfo(BarItem item, bool beginGroup)
		{
			Item = item;
			BeginGroup = beginGroup;
		}

		public BarItem Item { get; private set; }
		public bool BeginGroup { get; private set; }
	}

	// A command. It is shown by one ToolStripItem (Tag = the item) on each bar or menu that links it.
	public class BarItem
	{
		private List<ToolStripItem> _Views = new List<ToolStripItem>();
		private string _Caption;
		private Image _Glyph;
		private string _Hint;

		public BarManager Manager { get; internal set; }
		public int Id { get; set; }
		public string Name { get; set; }
		/// <summary>
		/// Kept but never applied by this stub, whereas in XtraBars it is the image a disabled item
		/// shows.
		/// </summary>
		public Image GlyphDisabled { get; set; }

		public string Caption
		{
			get { return _Caption; }
			set { _Caption = value; UpdateViews(); }
		}

		public Image Glyph
		{
			get { return _Glyph; }
			set { _Glyph = value; UpdateViews(); }
		}

		public string Hint
		{
			get { return _Hint; }
			set { _Hint = value; UpdateViews(); }
		}

		public event ItemClickEventHandler ItemClick;

		// What a user's click on the item does.
		public virtual void PerformClick()
		{
			if (ItemClick != null)
				ItemClick(this, new ItemClickEventArgs(this));
		}

		internal virtual ToolStripItem CreateView(bool inMenu)
		{
			ToolStripItem view = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
			view.Click += delegate { PerformClick(); };
			return AddView(view);
		}

		protected ToolStripItem AddView(ToolStripItem view)
		{
			view.Tag = this;
			_Views.Add(view);
			UpdateView(view);
			return view;
		}

		internal void RemoveView(ToolStripItem view)
		{
			_Views.Remove(view);
		}

		protected void UpdateViews()
		{
			foreach (ToolStripItem view in _Views)
				UpdateView(view);
		}

		protected virtual void UpdateView(ToolStripItem view)
		{
			view.Name = Name;
			view.Text = Caption;
			view.Image = Glyph;
			view.ToolTipText = Hint;
			view.DisplayStyle = ToolStripItemDisplayStyle.ImageAndText;
		}
	}

	// A button: a plain command, a check button (Down; in a group, GroupIndex != 0, one at a time), or a drop-down of a PopupMenu.
	public class BarButtonItem : BarItem
	{
		private bool _Down;

		public BarButtonStyle ButtonStyle { get; set; }
		public int GroupIndex { get; set; }
		public bool ActAsDropDown { get; set; }
		public PopupMenu DropDownControl { get; set; }

		public event ItemClickEventHandler DownChanged;

		public bool Down
		{
			get { return _Down; }
			set
			{
				if (_Down == value)
					return;
				if (value && GroupIndex != 0 && Manager != null)
					foreach (BarItem item in Manager.Items)
					{
						BarButtonItem other = item as BarButtonItem;
						if (other != null && other != this && other.GroupIndex == GroupIndex)
							other.Down = false;
					}
				_Down = value;
				UpdateViews();
				if (DownChanged != null)
					DownChanged(this, new ItemClickEventArgs(this));
			}
		}

		// A check button toggles (one of a group that is down stays down), then ItemClick is raised.
		public override void PerformClick()
		{
			if (ButtonStyle == BarButtonStyle.Check && (GroupIndex == 0 || !_Down))
				Down = !_Down;
			base.PerformClick();
		}

		internal override ToolStripItem CreateView(bool inMenu)
		{
			if (ButtonStyle != BarButtonStyle.DropDown || DropDownControl == null)
				return base.CreateView(inMenu);
			ToolStripDropDownItem view;
			if (inMenu)
				view = new ToolStripMenuItem();
			else if (ActAsDropDown)
				view = new ToolStripDropDownButton();
			else
			{
				ToolStripSplitButton split = new ToolStripSplitButton();
				split.ButtonClick += delegate { PerformClick(); };
				view = split;
			}
			view.DropDown = DropDownControl.Menu;
			return AddView(view);
		}

		protected override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			if (view is ToolStripButton)
				((ToolStripButton)view).Checked = _Down;
			else if (view is ToolStripMenuItem && !((ToolStripMenuItem)view).HasDropDownItems)
				((ToolStripMenuItem)view).Checked = _Down;
		}
	}

	public class BarItems : Collection<BarItem>
	{
		private BarManager _Manager;

		internal BarItems(BarManager manager)
		{
			_Manager = manager;
		}

		public void AddRange(BarItem[] items)
		{
			foreach (BarItem item in items)
				Add(item);
		}

		protected override void InsertItem(int index, BarItem item)
		{
			item.Manager = _Manager;
			base.InsertItem(index, item);
		}
	}

	public class BarOptions
	{
		/// <summary>
		/// This stub acts only on DrawDragBorder and UseWholeRow; AllowQuickCustomization is
		/// stored, but no customization button appears at the end of the bar as it does in
		/// XtraBars.
		/// </summary>
		public bool AllowQuickCustomization { get; set; }
		public bool DrawDragBorder { get; set; }
		public bool UseWholeRow { get; set; }
	}

	// A toolbar: shown as a ToolStrip (Name = BarName) in the manager's Form.
	public class Bar
	{
		public string BarName { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// DockCol and DockRow are stored but ignored here, so bars are placed only by DockStyle
		/// and the order ShowBars adds them, whereas XtraBars arranges docked bars by these values.
		/// </summary>
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		public BarDockStyle DockStyle { get; set; }
		public BarOptions OptionsBar { get; } = new BarOptions();
		public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
	}

	/// <summary>
	/// An empty control in this stub: bars dock straight onto the manager's Form, not into these,
	/// unlike XtraBars, whose dock controls are the areas that hold docked bars.
	/// </summary>
	public class BarDockControl : Control
	{
	}

	// Puts its Bars as ToolStrips on Form once initialised (EndInit), or when Form is set afterwards.
	public class BarManager : Component, ISupportInitialize
	{
		private List<ToolStrip> _Strips = new List<ToolStrip>();
		private Control _Form;
		private bool _Initializing;

		public BarManager()
		{
			Items = new BarItems(this);
		}

		public List<Bar> Bars { get; } = new List<Bar>();
		public BarItems Items { get; private set; }
		public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
		public BarAndDockingController Controller { get; set; }
		public int MaxItemId { get; set; }

		public Control Form
		{
			get { return _Form; }
			set
			{
				_Form = value;
				if (!_Initializing)
					ShowBars();
			}
		}

		public void BeginInit()
		{
			_Initializing = true;
		}

		public void EndInit()
		{
			_Initializing = false;
			ShowBars();
		}

		private void ShowBars()
		{
			foreach (ToolStrip old in _Strips)
			{
				RemoveViews(old.Items);
				old.Dispose();
			}
			_Strips.Clear();
			if (_Form == null)
				return;
			foreach (Bar bar in Bars)
			{
				ToolStrip strip = new ToolStrip();
				strip.Name = bar.BarName;
				strip.Text = bar.Text;
				strip.Dock = (DockStyle)(int)bar.DockStyle;
				strip.GripStyle = bar.OptionsBar.DrawDragBorder ? ToolStripGripStyle.Visible : ToolStripGripStyle.Hidden;
				strip.Stretch = bar.OptionsBar.UseWholeRow;
				AddLinks(strip.Items, bar.LinksPersistInfo, false);
				_Form.Controls.Add(strip);
				_Strips.Add(strip);
			}
		}

		internal static void AddLinks(ToolStripItemCollection items, List<LinkPersistInfo> links, bool inMenu)
		{
			foreach (LinkPersistInfo link in links)
			{
				if (link.BeginGroup && items.Count > 0)
					items.Add(new ToolStripSeparator());
				items.Add(link.Item.CreateView(inMenu));
			}
		}

		internal static void RemoveViews(ToolStripItemCollection items)
		{
			foreach (ToolStripItem item in items)
				if (item.Tag is BarItem)
					((BarItem)item.Tag).RemoveView(item);
		}
	}

	// A context menu of links; Menu is the ContextMenuStrip that shows them.
	public class PopupMenu : Component, ISupportInitialize
	{
		private ContextMenuStrip _Menu;

		public string Name { get; set; }
		public BarManager Manager { get; set; }
		public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();

		public ContextMenuStrip Menu
		{
			get
			{
				if (_Menu == null)
				{
					_Menu = new ContextMenuStrip();
					Fill();
				}
				return _Menu;
			}
		}

		public void ShowPopup(Point screenPoint)
		{
			Menu.Show(screenPoint);
		}

		private void Fill()
		{
			BarManager.RemoveViews(_Menu.Items);
			_Menu.Items.Clear();
			BarManager.AddLinks(_Menu.Items, LinksPersistInfo, true);
		}

		public void BeginInit()
		{
		}

		// Links added while initialising are shown from now on.
		public void EndInit()
		{
			if (_Menu != null)
				Fill();
		}
	}

	public class AppearanceOptions
	{
		public bool UseForeColor { get; set; }
	}

	public class AppearanceObject
	{
		public Color ForeColor { get; set; }
		public AppearanceOptions Options { get; } = new AppearanceOptions();
	}

	public class DockingAppearances
	{
		public AppearanceObject FloatSite { get; } = new AppearanceObject();
	}

	// Looks shared by bars; the values are kept for them.
	public class BarAndDockingController : Component, ISupportInitialize
	{
		public BarAndDockingController(IContainer container)
		{
			if (container != null)
				container.Add(this);
		}

		/// <summary>
		/// AppearancesDocking and PaintStyleName are only stored here and change nothing on screen,
		/// whereas in XtraBars they set how bars and floating windows are painted.
		/// </summary>
		public DockingAppearances AppearancesDocking { get; } = new DockingAppearances();
		public string PaintStyleName { get; set; }

		// Nothing is deferred while initialising.
		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}
