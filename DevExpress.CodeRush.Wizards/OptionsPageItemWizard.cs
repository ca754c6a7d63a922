/*
 * Adds an options-page class to an existing project as a COM-registered item wizard. Execute gets
 * a category and page name either from the custom parameters in silent mode or from
 * OptionsPageItemForm. It then ensures six assembly references exist without local copies. Finally
 * it adds the OptionsPage template under the new item's name and substitutes the namespace, class,
 * category and page placeholders.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EnvDTE;
using VSLangProj;
using Microsoft.Win32;
using DevExpress.CodeRush.Wizards.Base;
using DevExpress.CodeRush.Wizards.Helpers;
using DevExpress.CodeRush.Diagnostics.Wizards;

namespace DevExpress.CodeRush.Wizards
{
	[ComVisible(true)]
	[ProgId("DevExpress.CodeRush.Wizards.OptionsPageItemWizard")]
	[Guid("834E8724-7BA0-4f99-A87F-6E8D6CA2BEB4")]
	public sealed class OptionsPageItemWizard : BaseProjectItemWizard
	{
		[ComRegisterFunction]
		public static void RegisterWizard(Type aType)
		{
			try
			{
				Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#113", 2, "#114", "202", 0, "#115", "CSharp" );
				Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#113", 2, "#114", "202", 0, "#115", "Basic" );
			}
			catch (Exception exc)
			{
				Log.SendException("Error registering OptionsPageItemWizard", exc);
			}
		}

		[ComUnregisterFunction]
		public static void UnregisterWizard(Type aType)
		{
			Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, false, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CSharp" );
			Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, false, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Basic" );
		}

		protected override wizardResult Execute( object[] aCustomParams )
		{
			string category = string.Empty;
			string page = string.Empty;
			if ( RunSilent)
			{
				// Silent runs need at least two string parameters, category then page; fewer
				// throws, and nothing here catches it.
				category = (string)aCustomParams[0];
				page = (string)aCustomParams[1];
			}
			else
			{
				// A false return means the dialog was dismissed, so nothing is added to the
				// project.
				if (!OptionsPageItemForm.GetInfo( Owner, out category, out page ))
					return wizardResult.wizardResultCancel;
			}
			Project project = ProjectItems.ContainingProject;
			// Each reference's CopyLocal is cleared only when AddReference returns a non-null
			// reference.
			Reference reference = AddReference( project, "DevExpress.CodeRush.Core.dll" );
			if (reference != null)
				reference.CopyLocal = false;
			reference = AddReference( project, "DevExpress.CodeRush.VSCore.dll" );
			if (reference != null)
				reference.CopyLocal = false;
			reference = AddReference( project, "EnvDTE.dll" );
			if (reference != null)
				reference.CopyLocal = false;
			reference = AddReference( project, "System.dll" );
			if (reference != null)
				reference.CopyLocal = false;
			reference = AddReference( project, "System.Drawing.dll" );
			if (reference != null)
				reference.CopyLocal = false;
			reference = AddReference( project, "System.Windows.Forms.dll" );
			if (reference != null)
				reference.CopyLocal = false;

			string templatePath = Path.Combine( TemplatePath, "OptionsPage" + CodeFileExtension );
			// The item's extension is forced to the project's code extension, so "Settings.vb" in
			// a C# project becomes "Settings.cs".
			ProjectItem projectItem = ProjectItems.AddFromTemplate(templatePath, Path.ChangeExtension(NewItemName, CodeFileExtension ));
			// The namespace is the project name without its extension, so "CR_Tools.csproj" gives
			// "CR_Tools"; the class name likewise comes from the new item name.
			string projectName = Path.GetFileNameWithoutExtension(ProjectName);
			string className = Path.GetFileNameWithoutExtension(NewItemName);
			ReplaceArguments(projectItem, new TemplateArgument("NAMESPACE", projectName), new TemplateArgument("CLASSNAME", className ), new TemplateArgument("CATEGORY", category ), new TemplateArgument("PAGENAME", page ));
			return wizardResult.wizardResultSuccess;
		}
	}
}
