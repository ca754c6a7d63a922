/*
 * Starts and stops DXCore inside Visual Studio. OnConnection creates the menu manager, publishes
 * it through Manager.Menus and starts it, then wraps the main window handle as the IDE owner. It
 * adds the DevExpress popup to the main menu and registers DXCore's Options and New Plug-in
 * actions for that menu. Finally it creates the loader with status bar feedback, publishes it to
 * CodeRush and starts it. OnDisconnection undoes this: plug-ins are unloaded while the loader is
 * still published, then the shared references are cleared and the menus are stopped.
 */
using System;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Menus;
using DevExpress.ZenmeRix.Loader;

namespace DevExpress.CodeRush.VSCore
{
    // The DXCore start: Visual Studio calls OnConnection with its DTE when it loads DXCore, and
    // OnDisconnection when it unloads it.
    public class Connect
    {
        private MenuManager80 _Menus;
        private LoaderEngine _Loader;

        public void OnConnection(EnvDTE.DTE application)
        {
            _Menus = new MenuManager80();
            Manager.Menus = _Menus;
            _Menus.Start(application);
            IntPtr mainWindow = application.MainWindow.HWnd;
            // A zero handle leaves CodeRush.IDE null instead of wrapping an empty handle.
            Core.CodeRush.IDE = mainWindow == IntPtr.Zero ? null : new IdeWindow(mainWindow);
            _Menus.GetMenuBarFinder()[VsCommonBar.MainMenu].AddPopup().Caption = Manager.DevExpressMenuName;
            RegisterAction("Options", "DXCore &Options...", delegate { Core.OptionsDialog.ShowOptions(); });
            RegisterAction("NewPlugIn", "&New Plug-in...", delegate { Core.NewPlugIn.Launch(application); });
            _Loader = new LoaderEngine(new StatusBarFeedback(application.StatusBar));
            // The first time CodeRush.Loader is set, it also starts CodeRush's one-second idle
            // timer. It is set before StartUp, so the loader is reachable through CodeRush while
            // plug-ins load.
            Core.CodeRush.Loader = _Loader;
            _Loader.StartUp();
        }

        // An action of DXCore's own, in its DevExpress menu.
        private static void RegisterAction(string name, string buttonText, Core.CommandExecuteEventHandler execute)
        {
            Core.Action action = new Core.Action();
            action.ActionName = name;
            action.ButtonText = buttonText;
            action.CommonMenu = VsCommonBar.DevExpress;
            action.RegisterInVS = true;
            action.Execute += execute;
            Core.CodeRush.Command.Register(action);
        }

        public void OnDisconnection()
        {
            _Loader.UnloadAll();
            // The idle timer keeps running, but its tick does nothing while the loader is null.
            Core.CodeRush.Loader = null;
            Core.CodeRush.IDE = null;
            _Menus.Stop();
            Manager.Menus = null;
        }

        private class IdeWindow : System.Windows.Forms.IWin32Window
        {
            private IntPtr _Handle;

            public IdeWindow(IntPtr handle)
            {
                _Handle = handle;
            }

            public IntPtr Handle { get { return _Handle; } }
        }

        // The loader's progress, on Visual Studio's status bar.
        private class StatusBarFeedback : IFeedback
        {
            private EnvDTE.StatusBar _StatusBar;
            private string _SubTitle = String.Empty;

            public StatusBarFeedback(EnvDTE.StatusBar statusBar)
            {
                _StatusBar = statusBar;
            }

            public string SubTitle { set { _SubTitle = value; _StatusBar.Text = value; } }
            /// <summary>
            /// Messages are prefixed with the subtitle: subtitle "Loading" and message "Menus" show
            /// "Loading: Menus".
            /// </summary>
            public string Message { set { _StatusBar.Text = _SubTitle + ": " + value; } }
            public void UpdateProgress(int current, int total)
            {
                _StatusBar.Progress(true, _SubTitle, current, total);
            }
            public void ClearSubTitle()
            {
                // Only the stored subtitle is cleared; the status bar text stays until the next
                // write.
                _SubTitle = String.Empty;
            }
            public void ClearMessage()
            {
                _StatusBar.Clear();
            }
            public void ClearProgress()
            {
                _StatusBar.Progress(false, String.Empty, 0, 0);
            }
        }
    }
}
