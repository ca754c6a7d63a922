/*
 * Declares the menu control and container contracts, plus the event arguments and delegates for
 * button clicks and combo box changes. A popup is both a control and a container, and has its own
 * bar. The event arguments are filled by SetValues and emptied by ClearValues, so one instance can
 * serve event after event.
 */
using System;
using System.Collections;

namespace DevExpress.CodeRush.Menus
{
	public interface IMenuControl
	{
		void Delete();
		void Execute();
		string Caption { get; set; }
		EnvDTE.Command Command { get; }
		bool Enabled { get; set; }
		int ID { get; }
		int Index { get; }
		MenuBar Parent { get; }
		string Tag { get; set; }
		string TooltipText { get; set; }
		ControlType Type { get; }
		bool Visible { get; set; }
	}

	public interface IMenuContainer : IEnumerable
	{
		IMenuControl Add(ControlType type);
		IMenuButton AddButton();
		IMenuComboBox AddComboBox();
		IMenuPopup AddPopup();
		IMenuControl Find(ControlType type, string tag, bool recursive);
		IMenuControl Find(string tag);
		IMenuControl FindByCaption(ControlType type, string caption, bool recursive);
		IMenuControl FindByCaption(string caption);
		IMenuControl Insert(int index, ControlType type);
		void Remove(IMenuControl control);
		void RemoveAt(int index);
		int Count { get; }
		bool IsEmpty { get; }
		IMenuControl this[int index] { get; }
	}

	/// <summary>
	/// Inherits two Count and indexer-like shapes only from IMenuContainer, plus Bar for the
	/// popup's own menu bar.
	/// </summary>
	public interface IMenuPopup : IMenuControl, IMenuContainer
	{
		MenuBar Bar { get; }
	}

	public class MenuButtonClickEventArgs : EventArgs
	{
		private IMenuButton _Button;
		private bool _CancelDefault;

		public void SetValues(IMenuButton button)
		{
			_Button = button;
			// CancelDefault is reset, so a value set during an earlier click does not carry over.
			_CancelDefault = false;
		}
		public void ClearValues()
		{
			// CancelDefault is left as it is, so it can still be read after the handlers have run.
			_Button = null;
		}

		public IMenuButton Button { get { return _Button; } }
		// Set by a handler to keep Visual Studio from running the control's own command.
		public bool CancelDefault { get { return _CancelDefault; } set { _CancelDefault = value; } }
	}

	public delegate void MenuButtonClickEventHandler(object sender, MenuButtonClickEventArgs e);

	public interface IMenuButton : IMenuControl
	{
		event MenuButtonClickEventHandler Click;
		ButtonState State { get; set; }
		ButtonStyle Style { get; set; }
		string ShortcutText { get; set; }
	}

	public class MenuComboBoxEventArgs : EventArgs
	{
		private IMenuComboBox _ComboBox;

		public void SetValues(IMenuComboBox comboBox)
		{
			_ComboBox = comboBox;
		}
		public void ClearValues()
		{
			_ComboBox = null;
		}

		public IMenuComboBox ComboBox { get { return _ComboBox; } }
	}

	public delegate void MenuComboBoxEventHandler(object sender, MenuComboBoxEventArgs e);

	public interface IMenuComboBox : IMenuControl
	{
		event MenuComboBoxEventHandler Change;
		void AddItem(string text);
		void AddItem(string text, int index);
		void Clear();
		void RemoveItem(int index);
		int Count { get; }
		int SelectedIndex { get; set; }
		string Text { get; set; }
		string this[int index] { get; set; }
	}
}
