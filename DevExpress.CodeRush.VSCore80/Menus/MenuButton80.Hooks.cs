/*
 * Subscribes ehClick to the command bar button's Click event only while a Click handler is set,
 * and removes it once none remains. _ClickHooked stops it from being added or removed twice.
 */
namespace DevExpress.CodeRush.Menus
{
    public partial class MenuButton80
    {
        private void HookClickIfNeeded()
        {
            if (_ClickHooked || _Click == null)
                return;
            Button.Click += new Microsoft.VisualStudio.CommandBars._CommandBarButtonEvents_ClickEventHandler(ehClick);
            _ClickHooked = true;
        }
        private void UnhookClickIfNeeded()
        {
            if (!_ClickHooked || _Click != null)
                return;
            Button.Click -= new Microsoft.VisualStudio.CommandBars._CommandBarButtonEvents_ClickEventHandler(ehClick);
            _ClickHooked = false;
        }
    }
}
