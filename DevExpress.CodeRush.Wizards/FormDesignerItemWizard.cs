/*
 * A COM-visible item wizard. Its register and unregister functions add and remove it among the
 * IDE's item templates for two template kinds, paired with the language names "CSharp" and
 * "Basic", through Files.RegisterVSZFile and Files.UnregisterVSZFile. When the wizard runs,
 * Execute adds a fixed set of assembly references to the containing project. It then creates a
 * code file from the "FormDesigner" template, fills the namespace and class-name placeholders, and
 * opens the file in the code view.
 */
using System;
using System.Runtime.InteropServices;
using DevExpress.CodeRush.Diagnostics.Wizards;
using DevExpress.CodeRush.Wizards.Helpers;
using DevExpress.CodeRush.Wizards.Base;
using VSLangProj;
using EnvDTE;
using System.IO;

namespace DevExpress.CodeRush.Wizards
{
	[ ComVisible( true ), 
	ProgId( "DevExpress.CodeRush.Wizards.FormDesignerItemWizard" ), 
	Guid( "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB2" ) ]
	public sealed class FormDesignerItemWizard : DevExpress.CodeRush.Wizards.Base.BaseProjectItemWizard
	{
        /// <summary>
        /// Called during COM registration. It registers one .vsz item entry per template kind with
        /// the same class id, resource ids, sort priority 3, icon "201" and flags 0.
        /// </summary>
        [ComRegisterFunction()]
        public static void RegisterWizard( Type aType )
        {
            // Any exception is logged and not rethrown. A failure in the first registration
            // therefore also skips the second.
            try
            {
                Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}",
                                        "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#107", 3, "#108", "201", 0, "#109", "CSharp");

                Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}",
                                        "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#107", 3, "#108", "201", 0, "#109", "Basic");
            }
            catch (Exception ex)
            {
                Log.SendException("Error registering FormDesignerItemWizard", ex);
            }
        }

        /// <summary>
        /// Failures here are not caught and propagate to the COM unregistration caller.
        /// </summary>
        [ComUnregisterFunction()]
        public static void UnregisterWizard( Type aType )
        {
            Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CSharp");
            Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Basic");
        }

        /// <summary>
        /// Uses ProjectItems, TemplatePath, CodeFileExtension, NewItemName and ProjectName supplied
        /// by the base wizard, and reports success once the new file is open.
        /// </summary>
        protected override wizardResult Execute( object[] aCustomParams )
        {
            Project lProject = this.ProjectItems.ContainingProject;

            // AddReference can return null, so each result is checked before use. CopyLocal =
            // false keeps the referenced assembly out of the project's output folder.
            Reference lReference = AddReference( lProject, "DevExpress.CodeRush.Core.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "DevExpress.CodeRush.PlugInCore.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "DevExpress.CodeRush.VSCore.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "EnvDTE.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "System.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "System.Drawing.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            lReference = AddReference( lProject, "System.Windows.Forms.dll" );
            if ( lReference != null ) lReference.CopyLocal = false;

            // With a CodeFileExtension of ".cs", this resolves to FormDesigner.cs in the template
            // folder, and the new item takes NewItemName with that same extension.
            string lTemplateFileName = Path.Combine( this.TemplatePath, "FormDesigner" + this.CodeFileExtension );
            ProjectItem lProjectItem = ProjectItems.AddFromTemplate( lTemplateFileName, Path.ChangeExtension( NewItemName, CodeFileExtension ) );

            // For a ProjectName of "MyPlugIn.csproj", the namespace becomes "MyPlugIn".
            string lNamespaceName = Path.GetFileNameWithoutExtension( ProjectName );
            string lClassName = Path.GetFileNameWithoutExtension( NewItemName );

            // The NAMESPACE and CLASSNAME arguments are handed to ReplaceArguments together with
            // the item just added from the template.
            ReplaceArguments( lProjectItem, 
                              new TemplateArgument( "NAMESPACE", lNamespaceName ),
                              new TemplateArgument( "CLASSNAME", lClassName ) );
                              
            // Opens the new item in the code view rather than the designer and brings that window
            // to the front.
            Window lWindow = lProjectItem.Open( EnvDTE.Constants.vsViewKindCode );
            lWindow.Activate();

            return wizardResult.wizardResultSuccess;
        }
    }
}
