/*
 * Abstract layer over the IDE's command bars. MenuManager keeps a table of every live bar and
 * control wrapper: a MenuObject adds itself in Initialize and removes itself on Dispose. ShutDown
 * disposes whatever is still in the table. Start and Stop bracket the manager's life by calling
 * Initialize and ShutDown. MenuBarFinder maps VsCommonBar values to its abstract getters, and
 * MenuBar supplies the IMenuContainer convenience members by delegating to its abstract Add, Find
 * and FindByCaption.
 */
using System;
using System.Collections;
using DevExpress.CodeRush.VSCore;

namespace DevExpress.CodeRush.Menus
{
	// The menus of the IDE; a host's implementation wraps its command bars. Each bar and control it
	// creates is kept by its hash code, so that the same command bar object gives back the same wrapper.
	public abstract class MenuManager
	{
		/// <summary>
		/// Int hash code to wrapper object. The keys are ints, so two live objects with equal hash
		/// codes cannot both be held.
		/// </summary>
		private Hashtable _Objects = new Hashtable();

		internal void AddObject(object item)
		{
			// A later object with the same hash code replaces the earlier entry.
			_Objects[item.GetHashCode()] = item;
		}
		internal void RemoveObject(object item)
		{
			// Removes the entry only when it is this very object, by reference comparison, so
			// disposing a replaced wrapper leaves its successor in place. A second Dispose
			// therefore changes nothing.
			if (_Objects[item.GetHashCode()] == item)
				_Objects.Remove(item.GetHashCode());
		}
		protected object FindObject(int hashCode)
		{
			// Returns null when nothing is stored under the hash code, as the Hashtable indexer
			// does for a missing key.
			return _Objects[hashCode];
		}

		protected abstract void Initialize(EnvDTE.DTE applicationObject);
		protected virtual void ShutDown()
		{
			// The values are copied first because each Dispose calls RemoveObject, which changes
			// _Objects; enumerating the table directly while that happens would throw. Every entry
			// must be IDisposable, or the cast in the loop throws.
			foreach (IDisposable item in new ArrayList(_Objects.Values))
				item.Dispose();
			// Clears anything left over, such as entries whose RemoveObject was skipped because
			// Manager.Menus was null.
			_Objects.Clear();
		}

		// Called by the DXCore start when the IDE loads it, and when the IDE unloads it.
		public void Start(EnvDTE.DTE applicationObject)
		{
			// Start is the only shown route into the host's Initialize, and Stop is the only shown
			// route into ShutDown.
			Initialize(applicationObject);
		}
		public void Stop()
		{
			ShutDown();
		}

		public abstract IMenuControl CreateControl(object ctrl);
		public abstract IMenuControl CreateControlForCommand(EnvDTE.Command command, MenuBar bar, int index);
		public abstract MenuBar GetBar(object bar);
		public abstract IMenuControl GetControl(object ctrl);
		public abstract MenuBarFinder GetMenuBarFinder();
		public abstract MenuBars Bars { get; }
	}

	public abstract class MenuBars
	{
		public abstract MenuBar Add(string name, BarPosition position);
		public abstract MenuBar Add(string name);
		public abstract bool Exists(string name);
		public abstract MenuBar FindByID(int id);
		public abstract void ReleaseFocus();
		public abstract int Count { get; }
		public abstract MenuBar this[int index] { get; }
		public abstract MenuBar this[string name] { get; }
	}

	// The standard menus of Visual Studio.
	public abstract class MenuBarFinder
	{
		protected abstract MenuBar GetMainMenu();
		protected abstract MenuBar GetFileMenu();
		protected abstract MenuBar GetEditMenu();
		protected abstract MenuBar GetToolsMenu();
		protected abstract MenuBar GetWindowMenu();
		protected abstract MenuBar GetHelpMenu();
		protected abstract MenuBar GetEditorContext();
		protected abstract MenuBar GetProjectContext();
		protected abstract MenuBar GetSolutionContext();
		protected abstract MenuBar GetDevExpress();

		public MenuBar this[VsCommonBar bar]
		{
			get
			{
				// Each named menu goes to its own getter; None and any other value give null.
				switch (bar)
				{
					case VsCommonBar.MainMenu: return GetMainMenu();
					case VsCommonBar.FileMenu: return GetFileMenu();
					case VsCommonBar.EditMenu: return GetEditMenu();
					case VsCommonBar.ToolsMenu: return GetToolsMenu();
					case VsCommonBar.WindowMenu: return GetWindowMenu();
					case VsCommonBar.HelpMenu: return GetHelpMenu();
					case VsCommonBar.EditorContext: return GetEditorContext();
					case VsCommonBar.ProjectContext: return GetProjectContext();
					case VsCommonBar.SolutionContext: return GetSolutionContext();
					case VsCommonBar.DevExpress: return GetDevExpress();
					default: return null;
				}
			}
		}
	}

	// A bar or control of the menus: kept by the menu manager from its initialisation until it is disposed.
	public abstract class MenuObject : IDisposable
	{
		protected void Initialize()
		{
			// The object is stored under its own GetHashCode, so a derived class's GetHashCode
			// decides which key FindObject must be given. Manager.Menus must be set before this
			// runs.
			Manager.Menus.AddObject(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			// Skips deregistration when Manager.Menus is null, so disposal after the manager is
			// gone does not throw here.
			if (Manager.Menus != null)
				Manager.Menus.RemoveObject(this);
		}
		public void Dispose()
		{
			// Always passes true; no finalizer is shown that would pass false.
			Dispose(true);
		}
	}

	public abstract class MenuBar : MenuObject, IMenuContainer
	{
		public abstract void Delete();
		public abstract void Reset();
		public abstract void ShowPopup(int x, int y);
		public abstract void ShowPopup();
		public abstract bool AdaptiveMenu { get; set; }
		public abstract bool BuiltIn { get; }
		public abstract string Context { get; set; }
		public abstract bool Enabled { get; set; }
		public abstract int Height { get; set; }
		public abstract int ID { get; }
		public abstract int Index { get; }
		public abstract int Left { get; set; }
		public abstract string LocalizedName { get; set; }
		public abstract string Name { get; set; }
		public abstract object Parent { get; }
		public abstract BarPosition Position { get; set; }
		public abstract BarProtection Protection { get; set; }
		public abstract int RowIndex { get; set; }
		public abstract int Top { get; set; }
		public abstract BarType Type { get; }
		public abstract bool Visible { get; set; }
		public abstract int Width { get; set; }

		public abstract IEnumerator GetEnumerator();
		public abstract IMenuControl Add(ControlType type);
		public abstract IMenuControl Find(ControlType type, string tag, bool recursive);
		public abstract IMenuControl FindByCaption(ControlType type, string caption, bool recursive);
		public abstract IMenuControl Insert(int index, ControlType type);
		public abstract void RemoveAt(int index);
		public abstract int Count { get; }
		public abstract IMenuControl this[int index] { get; }

		/// <summary>
		/// The cast needs the host's Add to return an IMenuButton for ControlType.Button; otherwise
		/// it throws InvalidCastException. The same holds for AddComboBox and AddPopup.
		/// </summary>
		public IMenuButton AddButton() { return (IMenuButton)Add(ControlType.Button); }
		public IMenuComboBox AddComboBox() { return (IMenuComboBox)Add(ControlType.ComboBox); }
		public IMenuControl AddDropdown() { return Add(ControlType.Dropdown); }
		public IMenuControl AddEdit() { return Add(ControlType.Edit); }
		public IMenuPopup AddPopup() { return (IMenuPopup)Add(ControlType.Popup); }
		/// <summary>
		/// These overloads fill in defaults: recursive false, tag or caption null, type
		/// ControlType.Any. For example, Find("x") becomes Find(ControlType.Any, "x", false).
		/// </summary>
		public IMenuControl Find(ControlType type, string tag) { return Find(type, tag, false); }
		public IMenuControl Find(ControlType type, bool recursive) { return Find(type, null, recursive); }
		public IMenuControl Find(ControlType type) { return Find(type, null, false); }
		public IMenuControl Find(string tag, bool recursive) { return Find(ControlType.Any, tag, recursive); }
		public IMenuControl Find(string tag) { return Find(ControlType.Any, tag, false); }
		public IMenuControl FindByCaption(ControlType type, string caption) { return FindByCaption(type, caption, false); }
		public IMenuControl FindByCaption(string caption, bool recursive) { return FindByCaption(ControlType.Any, caption, recursive); }
		public IMenuControl FindByCaption(string caption) { return FindByCaption(ControlType.Any, caption, false); }
		/// <summary>
		/// Asks the control to delete itself instead of looking it up in this bar, so the result
		/// does not depend on the control being one of this bar's.
		/// </summary>
		public void Remove(IMenuControl control) { control.Delete(); }
		/// <summary>
		/// Derived from the abstract Count, so it is true exactly when Count is 0.
		/// </summary>
		public bool IsEmpty { get { return Count == 0; } }
	}

	public abstract class MenuControl : MenuObject, IMenuControl
	{
		public abstract void CopyTo(MenuBar bar, int index);
		public abstract void Delete();
		public abstract void Execute();
		public abstract void MoveTo(MenuBar bar, int index);
		public abstract void Reset();
		public abstract void SetFocus();
		public abstract bool BeginGroup { get; set; }
		public abstract bool BuiltIn { get; }
		public abstract string Caption { get; set; }
		public abstract EnvDTE.Command Command { get; }
		public abstract string DescriptionText { get; set; }
		public abstract bool Enabled { get; set; }
		public abstract int Height { get; set; }
		public abstract int HelpContextID { get; set; }
		public abstract string HelpFile { get; set; }
		public abstract int ID { get; }
		public abstract int Index { get; }
		public abstract bool IsPriorityDropped { get; }
		public abstract ControlOLEUsage OLEUsage { get; set; }
		public abstract string OnAction { get; set; }
		public abstract string Parameter { get; set; }
		public abstract MenuBar Parent { get; }
		public abstract int Priority { get; set; }
		public abstract string Tag { get; set; }
		public abstract string TooltipText { get; set; }
		public abstract ControlType Type { get; }
		public abstract bool Visible { get; set; }
		public abstract int Width { get; set; }
	}
}
