/*
 * Gives a wizard type the Visual Studio session and target project it works in, plus helpers to
 * change that project. The constructor rejects null arguments and works out the Visual Studio
 * version and the VSLangProj view of the project once, so later calls read cached values. AddFile
 * and AddReference act on that project, while ReplaceArguments and the extension helpers only
 * transform strings.
 */
using System;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;

using EnvDTE;
using VSLangProj;

using DevExpress.CodeRush.Diagnostics.Wizards;

namespace DevExpress.CodeRush.Wizards
{
	public class WizardContext
	{
		private DTE _ApplicationObject;
		private IWin32Window _ParentWindow;
		private VisualStudioVersion _VSVersion;
		private SupportedLanguage _Language;
		private Project _Project;
		private VSProject _VSProject;
		
		internal WizardContext(DTE applicationObject, IWin32Window parentWindow, SupportedLanguage language, Project project)
		{
			if (applicationObject == null)
				throw new ArgumentNullException("applicationObject");
			if (parentWindow == null)
				throw new ArgumentNullException("parentWindow");
			if (project == null)
				throw new ArgumentNullException("project");
			
			_ApplicationObject = applicationObject;
			_ParentWindow = parentWindow;
			_Language = language;
			_Project = project;
			// Both values are computed here once and never refreshed.
			_VSVersion = GetVSVersion();
			_VSProject = GetVSProject(_Project);
		}
		
		private VSProject GetVSProject(Project project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			
			// Yields null when the project's automation object is not a VSProject; AddReference
			// then logs a warning and returns null.
			return project.Object as VSProject;
		}
		
		private VisualStudioVersion GetVSVersion()
		{
			string vVersion = _ApplicationObject.Version;
					
			// Only the first three characters matter: "7.10" becomes "7.1" and maps to VS2003,
			// while "8" is too short and gives Unknown.
			if (vVersion == null || vVersion.Length < 3)
				return VisualStudioVersion.Unknown;
			
			vVersion = vVersion.Substring(0, 3);
			switch (vVersion)
			{
				case "7.0"	: return VisualStudioVersion.VS2002;
				case "7.1"	: return VisualStudioVersion.VS2003;
				case "8.0"	: return VisualStudioVersion.VS2005;
				default		: return VisualStudioVersion.Unknown;
			}
		}
		
		public ProjectItem AddFile(string fileName, string text)
		{
			if (fileName == null)
				throw new ArgumentNullException("fileName");
			if (text == null)
				throw new ArgumentNullException("text");
						
			// The text is first written to a temporary file in code page 1252, which then serves
			// as the template for the new item; characters outside that code page are written as
			// replacements.
			string vTempFilename = Path.GetTempFileName();
			
			FileIOPermission vFIOPerm = new FileIOPermission(FileIOPermissionAccess.AllAccess, vTempFilename);
			vFIOPerm.Demand();
		
			using (FileStream vFileStream = new FileStream(vTempFilename, FileMode.Create, FileAccess.Write))
				using (StreamWriter vFileWriter = new StreamWriter(vFileStream, System.Text.Encoding.GetEncoding(1252)))
				{
					vFileWriter.Write(text);
					vFileWriter.Flush();
				}
				
			// AddFromTemplate copies the temporary file into the project under fileName, so the
			// temporary copy can be deleted afterwards.
			ProjectItem vNewItem = _Project.ProjectItems.AddFromTemplate(vTempFilename, fileName);
			File.Delete(vTempFilename);
			
			return vNewItem;
		}

		public VSLangProj.Reference AddReference(string assemblyPath)
		{
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");
			if (assemblyPath == string.Empty)
				throw new ArgumentException("assemblyPath cannot be empty.");
				
			if (_VSProject == null)
			{
				Log.SendWarning("WizardContext.AddReference: Could not add reference to \"{0}\" because VSLangProj.VSProject is not supported.", new object[] { assemblyPath});
				return null;
			}

			// An existing reference is reused instead of being added a second time.
			Reference vRef = _VSProject.References.Find(assemblyPath);
			if (vRef == null)
				vRef = _VSProject.References.Add(assemblyPath);
			
			if (vRef == null)
				Log.SendWarning("WizardContext.AddReference: Attempt to add reference to \"{0}\" failed.", new object[] { assemblyPath });
				
			return vRef;
		}
		
		public string ReplaceArguments(string text, Argument[] args)
		{
			if (text == null)
				throw new ArgumentNullException("text");
			
			if (args == null || args.Length == 0)
				return text;
						
			StringBuilder vBuilder = new StringBuilder(text);
			// Each "%Name%" token is replaced in array order, so a value that itself contains a
			// later token is replaced too. For example, "namespace %NAMESPACE%" with NAMESPACE=Foo
			// gives "namespace Foo".
			for (int i = 0; i < args.Length; i++)
				vBuilder.Replace('%' + args[i].Name + '%', args[i].Value);

			return vBuilder.ToString();
		}

		public string GetCodeFileExtension(SupportedLanguage language)
		{
			// A combined flags value such as CSharp|Basic matches no case and yields an empty
			// string.
			switch (language)
			{
				case SupportedLanguage.Basic	: return ".vb";
				case  SupportedLanguage.CSharp	: return ".cs";
				default							: return string.Empty;
			}
		}

		public string GetProjectFileExtension(SupportedLanguage language)
		{
			switch (language)
			{
				case SupportedLanguage.Basic	: return ".vbproj";
				case  SupportedLanguage.CSharp	: return ".csproj";
				default							: return string.Empty;
			}
		}
		
		public DTE ApplicationObject { get { return _ApplicationObject; } }
		public IWin32Window ParentWindow { get { return _ParentWindow; } }
		public VisualStudioVersion VSVersion { get { return _VSVersion; } }
		public SupportedLanguage Language { get { return _Language; } }
	}
}
