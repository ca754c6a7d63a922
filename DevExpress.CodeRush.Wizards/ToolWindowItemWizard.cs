/*
 * Adds a CodeRush tool window item to a C# or Visual Basic project. When its assembly is
 * registered for COM, the class registers itself as a Visual Studio item wizard, and it removes
 * that registration again on unregistration. Each of these writes or removes one .vsz entry per
 * language for the 7.1 DTE. Execute adds the CodeRush and framework references, takes the title
 * and event choice from custom parameters or a dialog, then builds the code file from the
 * ToolWindow template, fills its tokens and opens it in the designer.
 */
using System;
using System.Runtime.InteropServices;

using EnvDTE;

using DevExpress.CodeRush.Diagnostics.Wizards;
using DevExpress.CodeRush.Wizards.Base;
using DevExpress.CodeRush.Wizards.Helpers;
using DevExpress.CodeRush.Wizards.Forms;

namespace DevExpress.CodeRush.Wizards
{
	[ComVisible(true), GuidAttribute("834E8724-7BA0-4f99-A87F-6E8D6CA2BEB0"), ProgIdAttribute("DevExpress.CodeRush.Wizards.ToolWindowItemWizard")]
	public sealed class ToolWindowItemWizard : BaseProjectItemWizard
	{
		[ComRegisterFunction()]
		public static void RegisterWizard(Type aType) 
		{
			try
			{
				Files.RegisterVSZFile(Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#101", 2, "#102", "205",  0, "#103", "CSharp");
				Files.RegisterVSZFile(Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#101", 2, "#102", "205",  0, "#103", "Basic");
			}
			catch (Exception ex)
			{	
				// Errors are logged and not rethrown, so COM registration completes even if a .vsz
				// entry cannot be written.
				Log.SendException("Error registering " + nameof(ToolWindowItemWizard), ex);   
			}
		}
	
		[ComUnregisterFunction()]
		public static void UnregisterWizard(Type aType)
		{
			Files.UnregisterVSZFile(Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CSharp");
			Files.UnregisterVSZFile(Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Basic");
		}
			
		protected override wizardResult Execute(Object[] aCustomParams)
		{
			Project vProject = ProjectItems.ContainingProject;
			
			// Each reference is set to not copy locally; AddReference can yield null, so every
			// result is checked before it is changed.
			VSLangProj.Reference vRef = base.AddReference(vProject, "DevExpress.CodeRush.Core.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			vRef = base.AddReference(vProject, "DevExpress.CodeRush.PlugInCore.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			vRef = base.AddReference(vProject, "DevExpress.CodeRush.StructuralParser.dll");
			if (vRef != null)
				vRef.CopyLocal = false;        
			vRef = base.AddReference(vProject, "DevExpress.CodeRush.VSCore.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			vRef = base.AddReference(vProject, "EnvDTE.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			vRef = base.AddReference(vProject, "System.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			vRef = base.AddReference(vProject, "System.Drawing.dll");
			if (vRef != null)
				vRef.CopyLocal = false;   
			vRef = base.AddReference(vProject, "System.Windows.Forms.dll");
			if (vRef != null)
				vRef.CopyLocal = false;
			
			string vTitle = string.Empty;
			string vGuid = Guid.NewGuid().ToString("D");
			bool vHandleEvents = false;
			// In silent mode the first custom parameter is the title, and the second is a "true"
			// or "false" string that Convert.ToBoolean parses case-insensitively. Otherwise the
			// dialog supplies both, and a cancel returns with the references already added.
			if (RunSilent)
			{
				vTitle = (string)aCustomParams[0];
				vHandleEvents = Convert.ToBoolean((string)aCustomParams[1]);
			}
			else if (!ToolWindowItemForm.GetInfo(Owner, out vTitle, out vHandleEvents))
				return wizardResult.wizardResultCancel;			
			
			// For example, with a ".cs" extension this is TemplatePath\ToolWindow.cs, and a new
			// item named MyWindow.xyz is saved as MyWindow.cs.
			string vTemplatePath = System.IO.Path.Combine(TemplatePath, "ToolWindow" + CodeFileExtension);
    	
			ProjectItem vNewItem = ProjectItems.AddFromTemplate(vTemplatePath, System.IO.Path.ChangeExtension(NewItemName, CodeFileExtension));
			// The namespace is the project name without its extension: MyPlugIn.csproj gives
			// MyPlugIn.
			string vNamespace = System.IO.Path.GetFileNameWithoutExtension(ProjectName);
			string vClassName = System.IO.Path.GetFileNameWithoutExtension(NewItemName);
			
			ReplaceArguments(vNewItem, 
				new TemplateArgument("NAMESPACE", vNamespace),
				new TemplateArgument("CLASSNAME", vClassName),
				new TemplateArgument("GUID", vGuid),
				new TemplateArgument("TITLE", vTitle)
			);
			
			// Without event handling the whole marked block is removed; with it, only the two
			// markers go and the block's body stays.
			if (!vHandleEvents)
				DeleteBetweenTokens(vNewItem, "%BEGINEVENTS%", "%ENDEVENTS%");
			else
			{
				DeleteToken(vNewItem, "%BEGINEVENTS%");
				DeleteToken(vNewItem, "%ENDEVENTS%");
			}
													                   
			EnvDTE.Window vWindow = vNewItem.Open(EnvDTE.Constants.vsViewKindDesigner);
			vWindow.Activate();
			return wizardResult.wizardResultSuccess;
		}
	}
}
