/*
 * Wraps the host's COM CommandBars collection as the MenuBars abstraction. Every bar it returns
 * goes through VSCore.Manager.Menus.GetBar, so callers get the manager's wrapper instead of a raw
 * CommandBar. Creation and indexed lookups log failures and return null instead of throwing, and
 * zero-based indexes are mapped onto the collection's one-based positions.
 */
using System;
using DevExpress.CodeRush.VSCore;
using MSCommandBars = Microsoft.VisualStudio.CommandBars;
namespace DevExpress.CodeRush.Menus {
	public class MenuBars80 : MenuBars {
		private MSCommandBars.CommandBars _CommandBars;
		/// <summary>
		/// Rejects a null collection up front, so a missing collection fails at construction rather
		/// than on first use.
		/// </summary>
		internal MenuBars80(MSCommandBars.CommandBars bars) {
			if (bars == null)
				throw new ArgumentNullException("bars");
			_CommandBars = bars;
		}
		MSCommandBars.CommandBars CommandBars { 
			get {
				if (_CommandBars == null)
					throw new System.ObjectDisposedException("CommandBars");
				return _CommandBars; 
			}
		}
		/// <summary>
		/// Depth-first search that tests the bar itself, then walks its controls one-based and
		/// recurses into the sub-bar of every popup, returning the first match or null.
		/// </summary>
		MSCommandBars.CommandBar SearchBarForID(MSCommandBars.CommandBar bar, int id) {
			if (bar.Id == id)
				return bar;
			for (int i = 1; i <= bar.Controls.Count; i++) {
				MSCommandBars.CommandBarControl control = bar.Controls[i];
				if (control is MSCommandBars.CommandBarPopup) {
					MSCommandBars.CommandBar cmdBar = SearchBarForID(((MSCommandBars.CommandBarPopup)control).CommandBar, id);
					if (cmdBar != null)
						return cmdBar;
				}
			}
			return null;
		}
		/// <summary>
		/// Passes Type.Missing for the menu-bar argument and true for temporary; a failed Add is
		/// logged and yields null.
		/// </summary>
		public override MenuBar Add(string name,	BarPosition position) {
			if (name == null)
				throw new ArgumentNullException("name");
			object Name = name;
			object MenuBar	= Type.Missing;
			object Position	= EnumConverter.ToMsoBarPosition(position);
			object Temporary	= true;
			MSCommandBars.CommandBar bar	= null;
			try {
				bar = CommandBars.Add(Name, Position, MenuBar, Temporary);
			} catch(Exception e) {
				DevExpress.CodeRush.Diagnostics.Menus.Log.SendException("There was a problem creating a MenuBar with the name, " + name, e);
			}
			if (bar == null)
				return null;
			return VSCore.Manager.Menus.GetBar(bar);
		}
		public override MenuBar Add(string name) {
			if (name == null)
				throw new ArgumentNullException("name");
			object Name = name;
			object MenuBar = Type.Missing;
			// Position is left as Type.Missing, so the Add call's default position applies.
			object Position = Type.Missing;
			object Temporary = true;
			MSCommandBars.CommandBar bar = null;
			try {
				bar = CommandBars.Add(Name, Position, MenuBar, Temporary);
			} catch(Exception e) {
				DevExpress.CodeRush.Diagnostics.Menus.Log.SendException("There was a problem creating a MenuBar with the name, " + name, e);
			}
			if (bar == null)
				return null;
			return VSCore.Manager.Menus.GetBar(bar);
		}
		/// <summary>
		/// Any exception from the name lookup counts as not found, so an unknown name gives false
		/// rather than an exception.
		/// </summary>
		public override bool Exists(string name) {
			MSCommandBars.CommandBar bar;
			try {
				bar = CommandBars[name];
			} catch {
				bar = null;
			}
			return (bar != null);
		}
		/// <summary>
		/// Checks every top-level bar in collection order and, through SearchBarForID, all bars
		/// nested under popups.
		/// </summary>
		public override MenuBar FindByID(int id) {
			for (int i = 1; i <= CommandBars.Count; i++) {
				MSCommandBars.CommandBar bar = SearchBarForID(CommandBars[i], id);
				if (bar != null)
					return VSCore.Manager.Menus.GetBar(bar);
			}
			return null;
		}
		public override void ReleaseFocus() {
			CommandBars.ReleaseFocus();
		}
		public override int Count {
			get { return CommandBars.Count; }
		}
		public override MenuBar this[int index] {
			get {
				// Converts the zero-based index to the collection's one-based position, so this[0]
				// reads CommandBars[1]; an out-of-range index is logged and yields null.
				index++;
				MSCommandBars.CommandBar bar;
				try {
					bar = CommandBars[index];
				} catch(Exception e) {
					Diagnostics.Menus.Log.SendException(string.Format("There was a problem getting the CommandBar at index {0}", index), e);
					bar = null;
				}
				if (bar == null)
					return null;
				return VSCore.Manager.Menus.GetBar(bar);
			}
		}
		public override MenuBar this[string name] {
			get {
				// Null or empty names return null without querying the collection.
				if (name == null || name == string.Empty)
					return null;
				MSCommandBars.CommandBar bar;
				try {
					bar = CommandBars[name];
				} catch(Exception e) {
					Diagnostics.Menus.Log.SendException(string.Format("There was a problem getting the CommandBar with the name, \"{0}\"", name), e);
					bar = null;
				}
				if (bar == null)
					return null;
				return VSCore.Manager.Menus.GetBar(bar);
			}
		}
	}
}
