/*
 * Subscribes ehChange to the command bar combo box's Change event only while a Change handler is
 * set, and removes it once none remains. _ChangeHooked stops it from being added or removed twice.
 */
namespace DevExpress.CodeRush.Menus
{
    public partial class MenuComboBox80
    {
        private void HookChangeIfNeeded()
        {
            if (_ChangeHooked || _Change == null)
                return;
            ComboBox.Change += new Microsoft.VisualStudio.CommandBars._CommandBarComboBoxEvents_ChangeEventHandler(ehChange);
            _ChangeHooked = true;
        }
        private void UnhookChangeIfNeeded()
        {
            if (!_ChangeHooked || _Change != null)
                return;
            ComboBox.Change -= new Microsoft.VisualStudio.CommandBars._CommandBarComboBoxEvents_ChangeEventHandler(ehChange);
            _ChangeHooked = false;
        }
    }
}
