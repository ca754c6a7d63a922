/*
 * A COM-registered project-item wizard that adds a pull-down designer code file to the current
 * project. Execute adds a fixed list of assembly references with CopyLocal turned off. It then
 * creates the file from a template chosen by the language's code file extension and fills in the
 * namespace and class name from the project and item names. Finally it opens the new file in the
 * code view. The COM register and unregister functions add and remove VSZ entries for the CSharp
 * and Basic languages.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

using DevExpress.CodeRush.Diagnostics.Wizards;

using EnvDTE;
using VSLangProj;

using DevExpress.CodeRush.Wizards.Helpers;

namespace DevExpress.CodeRush.Wizards
{
    [ComVisible(true), Guid("834E8724-7BA0-4f99-A87F-6E8D6CA2BEB3"), ProgId("DevExpress.CodeRush.Wizards.PullDownDesignerItemWizard")]
    public sealed class PullDownDesignerItemWizard :  DevExpress.CodeRush.Wizards.Base.BaseProjectItemWizard
    {
        [ComRegisterFunction]
        public static void RegisterWizard(Type aType)
        {
            // The exception is caught and logged, not rethrown, so a failed VSZ registration does
            // not surface to the caller of RegisterWizard.
            try
            {
                Files.RegisterVSZFile(Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#110", 4, "#111", "203", 0, "#112", "CSharp");
                Files.RegisterVSZFile(Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#110", 4, "#111", "203", 0, "#112", "Basic");
            }
            catch (Exception ex)
            {
                Log.SendException("Error registering PullDownDesignerItemWizard", ex);
            }
        }

        [ComUnregisterFunction]
        public static void UnregisterWizard(Type aType)
        {
            // Unlike registration, this has no try/catch, so an exception from either call reaches
            // the caller.
            Files.UnregisterVSZFile(Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CSharp");
            Files.UnregisterVSZFile(Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Basic");
        }

        protected override wizardResult Execute(object[] aCustomParams)
        {
            Project lProject = ProjectItems.ContainingProject;
            string[] lReferenceNames = new string[] {
                "DevExpress.CodeRush.Core.dll",
                "DevExpress.CodeRush.PlugInCore.dll",
                "DevExpress.CodeRush.VSCore.dll",
                "EnvDTE.dll",
                "System.dll",
                "System.Drawing.dll",
                "System.Windows.Forms.dll"
            };
            // A null reference is skipped. For each added reference, CopyLocal is turned off so
            // the DLL is not copied into the project's output folder.
            foreach (string lReferenceName in lReferenceNames)
            {
                VSLangProj.Reference lReference = AddReference(lProject, lReferenceName);
                if (lReference != null)
                    lReference.CopyLocal = false;
            }

            // For example, if CodeFileExtension is ".cs", the template is "PullDownDesigner.cs"
            // under TemplatePath.
            string lTemplateFile = Path.Combine(TemplatePath, "PullDownDesigner" + this.CodeFileExtension);

            // The new item keeps the user's name but takes the code extension. For example,
            // "MyDesigner.x" becomes "MyDesigner.cs" when the extension is ".cs".
            ProjectItem lProjectItem = ProjectItems.AddFromTemplate(lTemplateFile, Path.ChangeExtension(NewItemName, this.CodeFileExtension));

            // For example, "MyPlugIn.csproj" yields namespace "MyPlugIn", and "MyDesigner.cs"
            // yields class "MyDesigner".
            string lNamespace = Path.GetFileNameWithoutExtension(ProjectName);
            string lClassName = Path.GetFileNameWithoutExtension(NewItemName);
            ReplaceArguments(lProjectItem, new TemplateArgument("NAMESPACE", lNamespace), new TemplateArgument("CLASSNAME", lClassName));

            // The generated file is opened in its code view and activated.
            Window lWindow = lProjectItem.Open(EnvDTE.Constants.vsViewKindCode);
            lWindow.Activate();

            return wizardResult.wizardResultSuccess;
        }
    }
}
