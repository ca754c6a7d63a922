/*
 * Registers text commands by CommandName in a demand-driven registry. A TextCommand component
 * registers itself when its initialisation ends outside design mode, and is also passed to the
 * loader if one exists. Proxies enter through RegisterTextCommandProxy with the flag set true and
 * are not passed to the loader.
 */
using System;
using System.ComponentModel;
using DevExpress.CodeRush.Common;

namespace DevExpress.CodeRush.Core
{
	public class TextCommand : Component, ISupportInitialize
	{
		private string _CommandName = String.Empty;
		private string _Description = String.Empty;
		/// <summary>
		/// Commands are visible unless this is set to false.
		/// </summary>
		private bool _Visible = true;

		public TextCommand()
		{
		}
		public TextCommand(IContainer container)
		{
			container.Add(this);
		}

		public string CommandName { get { return _CommandName; } set { _CommandName = value; } }
		public string Description { get { return _Description; } set { _Description = value; } }
		public bool Visible { get { return _Visible; } set { _Visible = value; } }

		void ISupportInitialize.BeginInit()
		{
		}
		void ISupportInitialize.EndInit()
		{
			if (!DesignMode)
				CodeRush.TextCommands.Register(this);
		}
	}

	public class TextCommandProxy : TextCommand
	{
	}

	public class CodeRushTextCommands : DemandableRegistry
	{
		internal CodeRushTextCommands() : base(DemandType.TextCommand)
		{
		}

		public void Register(TextCommand textCommand)
		{
			// The key is CommandName, so it must be set before EndInit runs.
			Add(textCommand.CommandName, textCommand, false);
			if (CodeRush.Loader != null)
				CodeRush.Loader.RegisterTextCommand(textCommand);
		}
		public void RegisterTextCommandProxy(TextCommandProxy proxy)
		{
			Add(proxy.CommandName, proxy, true);
		}

		public TextCommand this[string commandName] { get { return (TextCommand)Get(commandName); } }
	}
}
