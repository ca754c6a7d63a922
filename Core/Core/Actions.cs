/*
 * Plug-in commands and the registry that holds them. An Action registers itself in
 * CodeRush.Command when its component initialisation ends outside the designer. The registry
 * stores it by ActionName, replacing any proxy of that name, adds a menu button when RegisterInVS
 * is set, and reports the action to the loader. Execute looks the name up, which demands the
 * plug-in behind a proxy, and then raises the action's Execute event.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Drawing;
using DevExpress.CodeRush.Menus;
using DevExpress.CodeRush.VSCore;

namespace DevExpress.CodeRush.Core
{
	public class ExecuteEventArgs : EventArgs
	{
		private Action _Action;

		public ExecuteEventArgs(Action action)
		{
			_Action = action;
		}

		public Action Action { get { return _Action; } }
	}

	public delegate void CommandExecuteEventHandler(ExecuteEventArgs ea);

	// A command of a plug-in; it registers itself when its initialisation ends.
	public class Action : Component, ISupportInitialize
	{
		private string _ActionName = String.Empty;
		private string _ButtonText = String.Empty;
		private VsCommonBar _CommonMenu;
		private string _Description = String.Empty;
		private string _ParentMenu = String.Empty;
		private int _Position;
		private bool _RegisterInCR = true;
		private bool _RegisterInVS;
		private TransparentBitmap _TransparentBitmap = new TransparentBitmap();

		public event CommandExecuteEventHandler Execute;

		public Action()
		{
		}
		public Action(IContainer container)
		{
			container.Add(this);
		}

		public string ActionName { get { return _ActionName; } set { _ActionName = value; } }
		public string ButtonText { get { return _ButtonText; } set { _ButtonText = value; } }
		public VsCommonBar CommonMenu { get { return _CommonMenu; } set { _CommonMenu = value; } }
		public string Description { get { return _Description; } set { _Description = value; } }
		public string ParentMenu { get { return _ParentMenu; } set { _ParentMenu = value; } }
		public int Position { get { return _Position; } set { _Position = value; } }
		public bool RegisterInCR { get { return _RegisterInCR; } set { _RegisterInCR = value; } }
		public bool RegisterInVS { get { return _RegisterInVS; } set { _RegisterInVS = value; } }
		public TransparentBitmap TransparentBitmap { get { return _TransparentBitmap; } }
		public Bitmap Image { get { return _TransparentBitmap.Bitmap; } set { _TransparentBitmap.Bitmap = value; } }
		public Color ImageBackColor { get { return _TransparentBitmap.TransparentColor; } set { _TransparentBitmap.TransparentColor = value; } }

		public void DoExecute()
		{
			// With no handlers attached, the call does nothing and raises no error.
			if (Execute != null)
				Execute(new ExecuteEventArgs(this));
		}

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			// This is skipped in design mode, so a form designer hosting the component does not
			// register it with the running framework.
			if (!DesignMode)
				CodeRush.Command.Register(this);
		}
	}

	// An action of a plug-in that is not loaded, read from its profile.
	public class ActionProxy : Action
	{
	}

	public class CodeRushCommands : DemandableRegistry
	{
		internal CodeRushCommands() : base(DemandType.Action)
		{
		}

		// An action registered in VS gets a button, tagged with its name, in the menu its CommonMenu names;
		// a click executes it.
		private void AddToMenu(Action action)
		{
			if (!action.RegisterInVS || Manager.Menus == null)
				return;
			MenuBar bar = Manager.Menus.GetMenuBarFinder()[action.CommonMenu];
			// A button that already has this name is left alone. Registering the real action after
			// its proxy of the same name therefore adds no second button.
			if (bar == null || bar.Find(ControlType.Button, action.ActionName) != null)
				return;
			IMenuButton button = bar.AddButton();
			button.Caption = action.ButtonText.Length > 0 ? action.ButtonText : action.ActionName;
			button.Tag = action.ActionName;
			button.TooltipText = action.Description;
			// The handler captures the name, not the action object. A click reaches whatever is
			// registered under that name at click time, such as the real action that replaced a
			// proxy.
			string actionName = action.ActionName;
			button.Click += delegate(object sender, MenuButtonClickEventArgs e)
			{
				Execute(actionName);
			};
		}

		public void Register(Action action)
		{
			// Adding the action as a non-proxy drops any proxy entry with this name, so later
			// lookups no longer demand the plug-in.
			Add(action.ActionName, action, false);
			AddToMenu(action);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterAction(action);
		}
		public void RegisterActionProxy(ActionProxy proxy)
		{
			// Proxies are not reported to the loader. Lookups of this name keep demanding its
			// plug-in until Register replaces the proxy.
			Add(proxy.ActionName, proxy, true);
			AddToMenu(proxy);
		}

		public Action this[string actionName] { get { return (Action)Get(actionName); } }

		// Runs the action (loading its plug-in first if only its proxy is there); false when there is none.
		public bool Execute(string actionName)
		{
			Action action = this[actionName];
			// If the name is still held by a proxy after the demand, the plug-in did not register
			// the action, so nothing runs.
			if (action == null || action is ActionProxy)
				return false;
			action.DoExecute();
			return true;
		}
	}
}
