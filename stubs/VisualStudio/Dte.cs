// Stand-in for Visual Studio: the automation object (DTE) with its command bars, commands and status bar.
using System;
using System.Collections;
using EnvDTE;
using MSCB = Microsoft.VisualStudio.CommandBars;

namespace VisualStudio
{
	[As(typeof(EnvDTE80.DTE2), typeof(EnvDTE.DTE), typeof(EnvDTE._DTE))]
	public class Dte
	{
		private Solution _Solution;
		private ItemOperations _ItemOperations = new ItemOperations();
		private Windows _Windows = new Windows();
		private CommandBars _CommandBars = new CommandBars();
		private Commands _Commands;
		private StatusBar _StatusBar = new StatusBar();
		private Window _MainWindow = new Window("Visual Studio stand-in");

		public Dte()
		{
			_Solution = new Solution(this);
			_Commands = new Commands(this);
			object[] contexts = new object[0];
			_Commands.AddNamedCommand(null, "View.PropertiesWindow", "Properties Window", "Properties Window", true, 0, ref contexts, 0).Run = delegate { _Windows.Item(Windows.PropertiesKind).Activate(); };
			CommandBar menuBar = _CommandBars.Add("MenuBar", MSCB.MsoBarPosition.msoBarMenuBar, MSCB.MsoBarType.msoBarTypeMenuBar, true);
			foreach (string menu in new string[] { "File", "Edit", "Tools", "Window", "Help" })
				_CommandBars.AddMenu(menuBar, menu);
			foreach (string context in new string[] { "Code Window", "Project", "Solution" })
				_CommandBars.Add(context, MSCB.MsoBarPosition.msoBarPopup, MSCB.MsoBarType.msoBarTypePopup, true);
		}

		public object CommandBars { get { return _CommandBars; } }
		public Commands Commands { get { return _Commands; } }
		public StatusBar StatusBar { get { return _StatusBar; } }
		/// <summary>
		/// Fixed at 8.0 whatever is installed, where Visual Studio reports its own version.
		/// </summary>
		public string Version { get { return "8.0"; } }
		public Window MainWindow { get { return _MainWindow; } }
		public Solution Solution { get { return _Solution; } }
		public ItemOperations ItemOperations { get { return _ItemOperations; } }
		public Windows Windows { get { return _Windows; } }
		// Ends this instance: its solution is closed without saving.
		public void Quit()
		{
			_Solution.Close(false);
		}
		public string FullName { get { return typeof(Dte).Assembly.Location; } }
		public Dte DTE { get { return this; } }

		// Runs the wizard that the .vsz names by its ProgID (as registered by /regwizards); its Param= lines are the custom params.
		public wizardResult LaunchWizard(string VSZFile, ref object[] ContextParams)
		{
			string progId = null;
			ArrayList customParams = new ArrayList();
			foreach (string line in System.IO.File.ReadAllLines(Solution.Local(VSZFile)))
			{
				if (line.StartsWith("Wizard="))
					progId = line.Substring("Wizard=".Length).Trim();
				else if (line.StartsWith("Param="))
					customParams.Add(line.Substring("Param=".Length));
			}
			EnvDTE.IDTWizard wizard = (EnvDTE.IDTWizard)Activator.CreateInstance(ComRegistry.GetType(progId));
			object[] custom = customParams.ToArray();
			wizardResult result = wizardResult.wizardResultFailure;
			wizard.Execute(ComProxy.Wrap(this), MainWindow.HWnd, ref ContextParams, ref custom, ref result);
			return result;
		}

		// A named command, or else the command bar control tagged with that name, is executed.
		public void ExecuteCommand(string CommandName, string CommandArgs)
		{
			// CommandArgs is ignored, whereas Visual Studio passes it on to the command.
			Command command = _Commands.Find(CommandName);
			if (command != null)
			{
				command.Execute();
				return;
			}
			CommandBarControl control = _CommandBars.FindControl(null, null, CommandName, null);
			if (control == null)
				throw new ArgumentException(string.Format("Command \"{0}\" is not valid.", CommandName));
			control.Execute();
		}
	}

	[As(typeof(EnvDTE.Commands))]
	public class Commands : IEnumerable
	{
		private Dte _Dte;
		private ArrayList _Items = new ArrayList();

		internal Commands(Dte dte)
		{
			_Dte = dte;
		}

		internal Command Find(string name)
		{
			foreach (Command command in _Items)
				if (command.Name == name)
					return command;
			return null;
		}

		public int Count { get { return _Items.Count; } }
		public Command Item(object index, int ID)
		{
			if (index is string)
			{
				foreach (Command command in _Items)
					if (command.Name == (string)index || (command.Guid == (string)index && command.ID == ID))
						return command;
				throw new ArgumentException(string.Format("There is no command \"{0}\" ({1}).", index, ID));
			}
			return (Command)_Items[Convert.ToInt32(index) - 1];
		}
		public void CommandInfo(object CommandBarControl, out string Guid, out int ID)
		{
			Command command = ((CommandBarControl)CommandBarControl).Command;
			if (command == null)
				throw new ArgumentException("The control has no command.");
			Guid = command.Guid;
			ID = command.ID;
		}
		// AddInInstance is not used: a command executes through the controls made for it.
		public Command AddNamedCommand(object AddInInstance, string Name, string ButtonText, string Tooltip, bool MSOButton, int Bitmap, ref object[] ContextUIGUIDs, int vsCommandDisabledFlagsValue)
		{
			// The name is kept as given, where Visual Studio prefixes it with the add-in's ProgID
			// and a dot; MSOButton, Bitmap, ContextUIGUIDs and the disabled flags are ignored too.
			if (Find(Name) != null)
				throw new ArgumentException(string.Format("A command named \"{0}\" already exists.", Name));
			Command command = new Command(this, Name, ButtonText, Tooltip, _Items.Count + 1);
			_Items.Add(command);
			return command;
		}
		internal void Remove(Command command)
		{
			_Items.Remove(command);
		}
		public IEnumerator GetEnumerator()
		{
			return _Items.GetEnumerator();
		}
	}

	[As(typeof(EnvDTE.Command))]
	public class Command
	{
		private Commands _Commands;
		private ArrayList _Controls = new ArrayList();

		internal Command(Commands commands, string name, string buttonText, string tooltip, int id)
		{
			_Commands = commands;
			Name = name;
			ButtonText = buttonText;
			Tooltip = tooltip;
			ID = id;
			Guid = "{1E58696E-C90F-11D2-AAB2-00C04F688DDE}";
		}

		internal string ButtonText { get; private set; }
		internal string Tooltip { get; private set; }
		public int Runs { get; private set; }

		public string Name { get; private set; }
		public string LocalizedName { get { return Name; } }
		public string Guid { get; private set; }
		public int ID { get; private set; }
		/// <summary>
		/// Always true here, where Visual Studio reports the command's current status.
		/// </summary>
		public bool IsAvailable { get { return true; } }

		// A button for the command on the bar, at the 1-based position.
		public object AddControl(object Owner, int Position)
		{
			CommandBar bar = (CommandBar)Owner;
			CommandBarButton button = (CommandBarButton)bar.Controls.Add(MSCB.MsoControlType.msoControlButton, null, null, Position <= bar.Controls.Count ? (object)Position : null, true);
			button.Caption = ButtonText;
			button.TooltipText = Tooltip;
			button.Command = this;
			_Controls.Add(button);
			return button;
		}
		public void Delete()
		{
			_Commands.Remove(this);
		}
		// A built-in command's work; an add-in's command runs through its controls.
		internal System.Action Run;

		internal void Execute()
		{
			Runs++;
			if (Run != null)
				Run();
		}
	}

	// The stand-in shows no main window of its own: its handle is none, and DXCore's windows stand alone.
	// An editor window shows its document; activating it is reported on the console.
	[As(typeof(EnvDTE.Window))]
	public class Window
	{
		internal Window(string caption)
		{
			Caption = caption;
		}
		internal Window(string caption, Document document) : this(caption)
		{
			Document = document;
		}
		internal Window(string caption, string kind, object content) : this(caption)
		{
			ObjectKind = kind;
			Object = content;
		}

		public string Caption { get; set; }
		public IntPtr HWnd { get { return IntPtr.Zero; } }
		public Document Document { get; private set; }
		public string ObjectKind { get; private set; }
		public object Object { get; private set; }
		public bool Visible { get; set; }
		public void Activate()
		{
			Visible = true;
			if (Document != null)
				Console.WriteLine("[editor] " + Document.FullName);
		}
	}

	[As(typeof(EnvDTE.StatusBar))]
	public class StatusBar
	{
		private string _Text = string.Empty;

		// What the status bar shows is also written to the console.
		public string Text
		{
			get { return _Text; }
			set
			{
				_Text = value;
				if (value.Length > 0)
					Console.WriteLine("[status] " + value);
			}
		}
		/// <summary>
		/// A no-op: no progress is shown, and nothing is written to the console.
		/// </summary>
		public void Progress(bool InProgress, string Label, int AmountCompleted, int Total)
		{
		}
		public void Clear()
		{
			_Text = string.Empty;
		}
	}
}
