/*
 * Wraps an Office command bar combo box as a MenuComboBox, exposing its list items, selection and
 * text with 0-based indexes over the 1-based COM list. The Change event is kept in _Change, and
 * adding or removing a handler calls HookChangeIfNeeded or UnhookChangeIfNeeded. ehChange raises
 * the event using one reused args object.
 */
using System;

namespace DevExpress.CodeRush.Menus
{
    using Diagnostics;

    public partial class MenuComboBox80 : MenuControl80, IMenuComboBox
    {
        private bool _ChangeHooked;
        private MenuComboBoxEventHandler _Change;
        private MenuComboBoxEventArgs _ChangeArgs;

        internal MenuComboBox80(Microsoft.VisualStudio.CommandBars.CommandBarComboBox comboBox) : base(comboBox) {}

        /// <summary>
        /// Fills the shared args from this combo box, calls the subscribers and then clears the
        /// args; it does nothing when no handler is attached.
        /// </summary>
        private void ehChange(Microsoft.VisualStudio.CommandBars.CommandBarComboBox Ctrl)
        {
            if (this._Change == null)
                return;
            MenuComboBoxEventArgs args = ChangeArgs;
            args.SetValues(this);
            _Change(this, args);
            args.ClearValues();
        }

        private MenuComboBoxEventArgs ChangeArgs
        {
            get
            {
                if (_ChangeArgs == null)
                    _ChangeArgs = new MenuComboBoxEventArgs();
                return _ChangeArgs;
            }
        }
        /// <summary>
        /// Unhooks the change handler before the base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            UnhookChangeIfNeeded();
            base.Dispose(disposing);
        }

        internal Microsoft.VisualStudio.CommandBars.CommandBarComboBox ComboBox
        {
            get
            {
                return (Microsoft.VisualStudio.CommandBars.CommandBarComboBox)base.Control;
            }
        }
        /// <summary>
        /// The 0-based index is shifted to the 1-based COM position, so index 0 becomes 1.
        /// </summary>
        public void AddItem(string text, int index)
        {
            if (text == null)
                throw new ArgumentNullException("text");

            index++;
            ComboBox.AddItem(text, index);
        }
        /// <summary>
        /// Passes -1, which the shift in AddItem(text, index) turns into 0 before it reaches the
        /// COM call.
        /// </summary>
        public void AddItem(string text)
        {
            AddItem(text, -1);
        }
        public void Clear()
        {
            ComboBox.Clear();
        }
        /// <summary>
        /// Shifts the index by one with no range check here; for example, 0 removes COM item 1.
        /// </summary>
        public void RemoveItem(int index)
        {
            index++;
            ComboBox.RemoveItem(index);
        }
        public int Count { get { return ComboBox.ListCount; } }
        /// <summary>
        /// Writes take effect only on non-built-in controls of type ComboBox or DropDownCombo and
        /// are silently dropped otherwise; DropDownWidth follows the same rule.
        /// </summary>
        public int DropDownLines
        {
            get { return ComboBox.DropDownLines; }
            set
            {
                if (!BuiltIn)
                    if ((Type == ControlType.ComboBox) || (Type == ControlType.DropDownCombo))
                        ComboBox.DropDownLines = value;
            }
        }
        public int DropDownWidth
        {
            get
            {
                return ComboBox.DropDownWidth;
            }
            set
            {
                if (!BuiltIn)
                    if ((Type == ControlType.ComboBox) || (Type == ControlType.DropDownCombo))
                        ComboBox.DropDownWidth = value;
            }
        }
        public int HeaderCount
        {
            get { return ComboBox.ListHeaderCount; }
            set { ComboBox.ListHeaderCount = value; }
        }
        /// <summary>
        /// Converts between the 1-based ListIndex and a 0-based index: a ListIndex of 3 reads as 2,
        /// setting 0 writes 1, and a ListIndex of 0 reads as -1.
        /// </summary>
        public int SelectedIndex
        {
            get { return ComboBox.ListIndex - 1; }
            set { ComboBox.ListIndex = value + 1; }
        }
        public ComboStyle Style
        {
            get { return EnumConverter.ToComboStyle(ComboBox.Style); }
            set { ComboBox.Style = EnumConverter.ToMsoComboStyle(value); }
        }
        public string Text
        {
            get { return ComboBox.Text; }
            set { ComboBox.Text = value; }
        }
        /// <summary>
        /// Both accessors accept 0 to Count-1, where Count is the COM ListCount, then shift the
        /// index by one for get_List and set_List; index 0 addresses List(1).
        /// </summary>
        public string this[int index]
        {
            get
            {
                if ((index < 0) || (index >= Count))
                    throw new ArgumentOutOfRangeException("index", index, string.Format("index is out of range. Valid values are 0 to {0}", Count - 1));
                index++;

                return ComboBox.get_List(index);
            }
            set
            {
                if ((index < 0) || (index >= Count))
                    throw new ArgumentOutOfRangeException("index", index, string.Format("index is out of range. Valid values are 0 to {0}", Count - 1));
                index++;

                ComboBox.set_List(index, value);
            }
        }

        /// <summary>
        /// Each add or remove updates _Change first, then calls the matching hook helper.
        /// </summary>
        public event MenuComboBoxEventHandler Change
        {
            add
            {
                _Change += value;
                HookChangeIfNeeded();
            }
            remove
            {
                _Change -= value;
                UnhookChangeIfNeeded();
            }
        }
    }
}
