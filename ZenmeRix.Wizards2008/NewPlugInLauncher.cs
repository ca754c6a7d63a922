/*
 * Lets the user create a new plugin project from inside the IDE and adds it from a project
 * template, either to the open solution or to a newly created one. The launcher shows a dialog
 * parented to the IDE main window, creates the project folder and optionally replaces the current
 * solution. It then picks a template by plugin type and language and adds the project from it. If
 * the template wizard is cancelled, a newly created solution is closed and the previous solution
 * is reopened.
 */
using EnvDTE;
using EnvDTE80;
using System;
using System.IO;
using System.Security.Permissions;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using DevExpress.CodeRush.Core;
using DevExpress.CodeRush.Diagnostics.Wizards;

namespace DevExpress.ZenmeRix.Wizards80 {
    /// <summary>
    /// Wraps a raw window handle so WinForms dialogs can use the IDE main window as their owner.
    /// </summary>
    class Win32Window : IWin32Window {
        private IntPtr m_Handle;

        public Win32Window(IntPtr handle) {
            m_Handle = handle;
        }
        /// <summary>
        /// Accepts an int because the automation model's HWnd is an int.
        /// </summary>
        public Win32Window(int handle)
            : this(new IntPtr(handle)) { }
        #region IWin32Window Members
        public IntPtr Handle {
            get { return m_Handle; }
        }
        #endregion
    }

    enum PlugInType { Standard, ToolWindow }

    public class NewPlugInLauncher : INewPlugInLauncher {
        // Writes a freshly minted plugin, either in its own new solution,
        // or in the current, if open, solution.
        #region INewPlugInLauncher Members
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, Name = "DevExpress.CodeRush.Core", PublicKey = "0024000004800000940000000602000000240000525341310004000001000100adf89c7a14dbcd4d2fb146b1e7c4d6994242c362d5e93815eaf8c043cc5b75ed70d69b79f7693568334829d3feec1e5811436dae0858cb18e978f05a42bd5b4f754a0db45df72d57c78c5009502e6d970919b1ca0537c0556350a3f3fdfa5559d2f21c4cba293ec4445d8f7dec2180565aecd3ce784a919c95efbd0447cd63a8")]
        void INewPlugInLauncher.Launch(object automationObject) {
            // The cast throws if the automation object is not a DTE2.
            DTE2 dte80 = (DTE2)automationObject;
            IWin32Window dteWindow = new Win32Window(dte80.MainWindow.HWnd);
            using(NewPlugInLaunchDialog dialog = new NewPlugInLaunchDialog(dte80, dteWindow)) {
                // Cancelling here returns before anything is written to disk.
                if(dialog.ShowDialog(dteWindow) == DialogResult.Cancel)
                    return;

                Directory.CreateDirectory(dialog.ProjectPath);
                Solution2 sln = (Solution2)dte80.Solution;
                // Remembered so it can be reopened if the template wizard is cancelled later.
                string origSlnFileName = sln.FileName;
                if(dialog.CreateNewSolution) {
                    // Passing true saves the currently open solution before closing it.
                    if(sln.IsOpen)
                        sln.Close(true);
                    sln.Create(dialog.SolutionPath, dialog.SolutionName);
                    string newSlnFileName = Path.Combine(dialog.SolutionPath, dialog.SolutionName) + @".sln";
                    sln.SaveAs(newSlnFileName);
                }

                string templatePath = null;
                try {
                    // Any value other than Standard falls through to the tool-window template.
                    switch((PlugInType)dialog.PlugInType) {
                        case PlugInType.Standard:
                            templatePath = sln.GetProjectTemplate(@"DXStandardPlugIn.zip", dialog.Language);
                            break;
                        case PlugInType.ToolWindow:
                        default:
                            templatePath = sln.GetProjectTemplate(@"DXToolWindowPlugIn.zip", dialog.Language);
                            break;
                    }
                } catch(Exception ex) {
                    // Lookup failures are logged only, so templatePath stays null and the method
                    // returns below.
                    Log.SendException("Could not find ZenmeRix project template", ex);
                }

                if(templatePath == null)                
                    return;

                try {
                    sln.AddFromTemplate(templatePath, dialog.ProjectPath, dialog.ProjectName, false);
                } catch(WizardCancelledException) {
                    // Rollback happens only for a new solution. It is closed without saving, and
                    // the original is reopened only if it had a file name.
                    if(dialog.CreateNewSolution) {
                        sln.Close(false);
                        if(origSlnFileName != null && origSlnFileName.Length > 0)
                            sln.Open(origSlnFileName);
                    }
                }
            }
        }
        #endregion
    }
}
