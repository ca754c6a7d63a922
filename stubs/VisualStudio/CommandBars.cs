// Stand-in for Visual Studio: its command bars (menus, toolbars, context menus) and their controls, in memory.
using System;
using System.Collections;
using System.Reflection;
using MSCB = Microsoft.VisualStudio.CommandBars;

namespace VisualStudio
{
	[As(typeof(MSCB.CommandBars))]
	public class CommandBars : IEnumerable
	{
		private ArrayList _Bars = new ArrayList();
		private int _NextId = 1;

		internal static bool Given(object value)
		{
			return value != null;
		}
		internal int NewId()
		{
			return _NextId++;
		}

		internal CommandBar Add(string name, MSCB.MsoBarPosition position, MSCB.MsoBarType type, bool builtIn)
		{
			CommandBar bar = new CommandBar(this, name, position, type, builtIn);
			_Bars.Add(bar);
			return bar;
		}
		internal void Remove(CommandBar bar)
		{
			_Bars.Remove(bar);
		}
		internal int IndexOf(CommandBar bar)
		{
			return _Bars.IndexOf(bar) + 1;
		}

		// A built-in menu of the main menu bar, with its own command bar.
		internal void AddMenu(CommandBar menuBar, string name)
		{
			CommandBarPopup popup = (CommandBarPopup)menuBar.Controls.Add(MSCB.MsoControlType.msoControlPopup, null, null, null, false);
			popup.Caption = name;
			popup.BuiltIn = true;
			popup.CommandBar.BuiltIn = true;
		}

		public int Count { get { return _Bars.Count; } }
		public CommandBar this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBar bar in _Bars)
						if (bar.Name == (string)Index)
							return bar;
					throw new ArgumentException(string.Format("There is no command bar named \"{0}\".", Index));
				}
				return (CommandBar)_Bars[Convert.ToInt32(Index) - 1];
			}
		}
		/// <summary>
		/// Unlike Office, MenuBar and Temporary are ignored: the new bar never becomes a menu bar
		/// and lasts until it is deleted.
		/// </summary>
		public CommandBar Add(object Name, object Position, object MenuBar, object Temporary)
		{
			string name = Given(Name) ? (string)Name : "Custom " + (_Bars.Count + 1);
			foreach (CommandBar bar in _Bars)
				if (bar.Name == name)
					throw new ArgumentException(string.Format("A command bar named \"{0}\" already exists.", name));
			MSCB.MsoBarPosition position = Given(Position) ? (MSCB.MsoBarPosition)Position : MSCB.MsoBarPosition.msoBarTop;
			MSCB.MsoBarType type = position == MSCB.MsoBarPosition.msoBarPopup ? MSCB.MsoBarType.msoBarTypePopup : MSCB.MsoBarType.msoBarTypeNormal;
			return Add(name, position, type, false);
		}
		/// <summary>
		/// A no-op here, since there is no focus to release.
		/// </summary>
		public void ReleaseFocus()
		{
		}
		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible)
		{
			foreach (CommandBar bar in _Bars)
			{
				CommandBarControl control = bar.FindControl(Type, Id, Tag, Visible, false);
				if (control != null)
					return control;
			}
			return null;
		}
		public IEnumerator GetEnumerator()
		{
			return _Bars.GetEnumerator();
		}
	}

	[As(typeof(MSCB.CommandBar))]
	public class CommandBar
	{
		private CommandBars _Owner;
		private CommandBarControls _Controls;

		internal CommandBar(CommandBars owner, string name, MSCB.MsoBarPosition position, MSCB.MsoBarType type, bool builtIn)
		{
			_Owner = owner;
			_Controls = new CommandBarControls(this);
			Id = owner.NewId();
			Name = name;
			NameLocal = name;
			Position = position;
			Type = type;
			BuiltIn = builtIn;
			Parent = owner;
		}

		internal CommandBars Owner { get { return _Owner; } }

		public string Name { get; set; }
		public string NameLocal { get; set; }
		public int Id { get; private set; }
		public int Index { get { return _Owner.IndexOf(this); } }
		public CommandBarControls Controls { get { return _Controls; } }
		public MSCB.MsoBarPosition Position { get; set; }
		public MSCB.MsoBarType Type { get; private set; }
		public MSCB.MsoBarProtection Protection { get; set; }
		public bool BuiltIn { get; internal set; }
		public bool Visible { get; set; }
		public bool Enabled { get; set; } = true;
		public bool AdaptiveMenu { get; set; }
		public string Context { get; set; } = string.Empty;
		public int Height { get; set; }
		public int Width { get; set; }
		public int Left { get; set; }
		public int Top { get; set; }
		public int RowIndex { get; set; }
		public object Parent { get; internal set; }

		public void Delete()
		{
			if (BuiltIn)
				throw new InvalidOperationException("A built-in command bar cannot be deleted.");
			_Owner.Remove(this);
		}
		// Takes out the controls that were added to it.
		public void Reset()
		{
			// Unlike Office's Reset, built-in controls that were deleted earlier are not restored.
			foreach (CommandBarControl control in _Controls.ToArray())
				if (!control.BuiltIn)
					control.Delete(false);
		}
		/// <summary>
		/// Nothing is shown and the call returns at once, whereas Office shows the popup at the
		/// given point.
		/// </summary>
		public void ShowPopup(object x, object y)
		{
		}
		public CommandBarControl FindControl(object Type, object Id, object Tag, object Visible, object Recursive)
		{
			foreach (CommandBarControl control in _Controls.ToArray())
			{
				if ((!CommandBars.Given(Type) || (int)control.Type == Convert.ToInt32(Type))
					&& (!CommandBars.Given(Id) || control.Id == Convert.ToInt32(Id))
					&& (!CommandBars.Given(Tag) || control.Tag == (string)Tag)
					&& (!CommandBars.Given(Visible) || !(bool)Visible || control.Visible))
					return control;
				if (CommandBars.Given(Recursive) && (bool)Recursive && control is CommandBarPopup)
				{
					CommandBarControl found = ((CommandBarPopup)control).CommandBar.FindControl(Type, Id, Tag, Visible, Recursive);
					if (found != null)
						return found;
				}
			}
			return null;
		}
	}

	[As(typeof(MSCB.CommandBarControls))]
	public class CommandBarControls : IEnumerable
	{
		private CommandBar _Bar;
		private ArrayList _Controls = new ArrayList();

		internal CommandBarControls(CommandBar bar)
		{
			_Bar = bar;
		}

		internal CommandBarControl[] ToArray()
		{
			return (CommandBarControl[])_Controls.ToArray(typeof(CommandBarControl));
		}
		internal int IndexOf(CommandBarControl control)
		{
			return _Controls.IndexOf(control) + 1;
		}
		internal void Remove(CommandBarControl control)
		{
			_Controls.Remove(control);
		}
		internal void Insert(CommandBarControl control, object before)
		{
			if (CommandBars.Given(before))
				_Controls.Insert(Convert.ToInt32(before) - 1, control);
			else
				_Controls.Add(control);
			control.Parent = _Bar;
		}

		public int Count { get { return _Controls.Count; } }
		public CommandBarControl this[object Index]
		{
			get
			{
				if (Index is string)
				{
					foreach (CommandBarControl control in _Controls)
						if (control.Caption == (string)Index)
							return control;
					throw new ArgumentException(string.Format("There is no control \"{0}\".", Index));
				}
				return (CommandBarControl)_Controls[Convert.ToInt32(Index) - 1];
			}
		}
		/// <summary>
		/// Id and Temporary are ignored: every control added is a blank custom one with Id 1, where
		/// Office adds the built-in control whose Id is given.
		/// </summary>
		public CommandBarControl Add(object Type, object Id, object Parameter, object Before, object Temporary)
		{
			MSCB.MsoControlType type = CommandBars.Given(Type) ? (MSCB.MsoControlType)Type : MSCB.MsoControlType.msoControlButton;
			CommandBarControl control;
			switch (type)
			{
				case MSCB.MsoControlType.msoControlButton:
					control = new CommandBarButton(_Bar.Owner);
					break;
				case MSCB.MsoControlType.msoControlComboBox:
				case MSCB.MsoControlType.msoControlDropdown:
				case MSCB.MsoControlType.msoControlEdit:
					control = new CommandBarComboBox(_Bar.Owner, type);
					break;
				case MSCB.MsoControlType.msoControlPopup:
					control = new CommandBarPopup(_Bar.Owner);
					break;
				default:
					throw new ArgumentException(string.Format("The stand-in does not add controls of type {0}.", type));
			}
			if (CommandBars.Given(Parameter))
				control.Parameter = (string)Parameter;
			Insert(control, Before);
			return control;
		}
		public IEnumerator GetEnumerator()
		{
			return _Controls.GetEnumerator();
		}
	}

	[As(typeof(MSCB.CommandBarControl))]
	public class CommandBarControl
	{
		private static int _NextInstanceId = 1;

		internal CommandBarControl(CommandBars owner, MSCB.MsoControlType type)
		{
			Owner = owner;
			Type = type;
			Id = 1;
			InstanceId = _NextInstanceId++;
		}

		internal CommandBars Owner { get; private set; }
		internal Command Command { get; set; }

		public MSCB.MsoControlType Type { get; private set; }
		public virtual string Caption { get; set; } = string.Empty;
		public string Tag { get; set; } = string.Empty;
		public string TooltipText { get; set; } = string.Empty;
		public string DescriptionText { get; set; } = string.Empty;
		public string OnAction { get; set; } = string.Empty;
		public string Parameter { get; set; } = string.Empty;
		public string HelpFile { get; set; } = string.Empty;
		public int HelpContextId { get; set; }
		public bool Enabled { get; set; } = true;
		public bool Visible { get; set; } = true;
		public bool BeginGroup { get; set; }
		public bool BuiltIn { get; internal set; }
		/// <summary>
		/// Always false here: no control is ever dropped for lack of room.
		/// </summary>
		public bool IsPriorityDropped { get { return false; } }
		public int Height { get; set; }
		public int Width { get; set; }
		public int Priority { get; set; }
		public int Id { get; internal set; }
		public int InstanceId { get; private set; }
		public MSCB.MsoControlOLEUsage OLEUsage { get; set; }
		public CommandBar Parent { get; internal set; }
		public int Index { get { return Parent.Controls.IndexOf(this); } }

		public virtual void Execute()
		{
		}
		public void Delete(object Temporary)
		{
			Parent.Controls.Remove(this);
		}
		/// <summary>
		/// Reset and SetFocus do nothing here, where Office restores a built-in control's defaults
		/// and moves the keyboard focus to the control.
		/// </summary>
		public void Reset()
		{
		}
		public void SetFocus()
		{
		}
		public CommandBarControl Copy(object Bar, object Before)
		{
			CommandBarControl copy = (CommandBarControl)MemberwiseClone();
			copy.InstanceId = _NextInstanceId++;
			(CommandBars.Given(Bar) ? (CommandBar)Bar : Parent).Controls.Insert(copy, Before);
			return copy;
		}
		public CommandBarControl Move(object Bar, object Before)
		{
			Parent.Controls.Remove(this);
			(CommandBars.Given(Bar) ? (CommandBar)Bar : Parent).Controls.Insert(this, Before);
			return this;
		}
	}

	[As(typeof(MSCB.CommandBarButton), typeof(MSCB.CommandBarControl))]
	public class CommandBarButton : CommandBarControl
	{
		public event MSCB._CommandBarButtonEvents_ClickEventHandler Click;

		internal CommandBarButton(CommandBars owner) : base(owner, MSCB.MsoControlType.msoControlButton)
		{
		}

		public bool BuiltInFace { get; set; } = true;
		public int FaceId { get; set; }
		public object Picture { get; set; }
		public object Mask { get; set; }
		public string ShortcutText { get; set; } = string.Empty;
		public MSCB.MsoButtonState State { get; set; } = MSCB.MsoButtonState.msoButtonUp;
		public MSCB.MsoButtonStyle Style { get; set; } = MSCB.MsoButtonStyle.msoButtonAutomatic;
		public MSCB.MsoCommandBarButtonHyperlinkType HyperlinkType { get; set; }

		// A click: the handlers run, then the button's command unless a handler cancelled it.
		public override void Execute()
		{
			bool cancelDefault = false;
			if (Click != null)
				Click(ComProxy.Wrap<MSCB.CommandBarButton>(this), ref cancelDefault);
			if (!cancelDefault && Command != null)
				Command.Execute();
		}
		/// <summary>
		/// CopyFace and PasteFace do nothing here, where Office copies a button face to and from
		/// the Clipboard.
		/// </summary>
		public void CopyFace()
		{
		}
		public void PasteFace()
		{
		}
	}

	[As(typeof(MSCB.CommandBarComboBox), typeof(MSCB.CommandBarControl))]
	public class CommandBarComboBox : CommandBarControl
	{
		private ArrayList _Items = new ArrayList();

		public event MSCB._CommandBarComboBoxEvents_ChangeEventHandler Change;

		internal CommandBarComboBox(CommandBars owner, MSCB.MsoControlType type) : base(owner, type)
		{
		}

		public string Text { get; set; } = string.Empty;
		public int DropDownLines { get; set; }
		public int DropDownWidth { get; set; }
		public int ListHeaderCount { get; set; } = -1;
		public MSCB.MsoComboStyle Style { get; set; }
		public int ListCount { get { return _Items.Count; } }
		// 1-based; 0 when the text is not one of the items.
		public int ListIndex
		{
			get { return _Items.IndexOf(Text) + 1; }
			set { Text = value > 0 ? (string)_Items[value - 1] : string.Empty; }
		}

		// Index 0 adds at the end.
		public void AddItem(string Text, object Index)
		{
			int index = CommandBars.Given(Index) ? Convert.ToInt32(Index) : 0;
			if (index <= 0)
				_Items.Add(Text);
			else
				_Items.Insert(index - 1, Text);
		}
		public void RemoveItem(int Index)
		{
			_Items.RemoveAt(Index - 1);
		}
		public void Clear()
		{
			_Items.Clear();
			Text = string.Empty;
		}
		public string get_List(int Index)
		{
			return (string)_Items[Index - 1];
		}
		public void set_List(int Index, string pbstrItem)
		{
			_Items[Index - 1] = pbstrItem;
		}
		// The user's choice: the handlers of Change run.
		public override void Execute()
		{
			if (Change != null)
				Change(ComProxy.Wrap<MSCB.CommandBarComboBox>(this));
		}
	}

	[As(typeof(MSCB.CommandBarPopup), typeof(MSCB.CommandBarControl))]
	public class CommandBarPopup : CommandBarControl
	{
		private CommandBar _CommandBar;

		internal CommandBarPopup(CommandBars owner) : base(owner, MSCB.MsoControlType.msoControlPopup)
		{
			_CommandBar = owner.Add(string.Empty, MSCB.MsoBarPosition.msoBarPopup, MSCB.MsoBarType.msoBarTypePopup, false);
			_CommandBar.Parent = this;
		}

		// The popup's own bar bears its caption.
		public override string Caption
		{
			get { return base.Caption; }
			set
			{
				base.Caption = value;
				_CommandBar.Name = value;
				_CommandBar.NameLocal = value;
			}
		}
		public CommandBar CommandBar { get { return _CommandBar; } }
		public MSCB.MsoOLEMenuGroup OLEMenuGroup { get; set; }
	}
}
