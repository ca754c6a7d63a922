/*
 * Shared base for the wizards that Visual Studio launches through IDTWizard. Derived classes
 * supply ParseContextParams and Execute. The class holds the DTE application object, the owner
 * window and the detected Visual Studio version. It offers helpers that add or query assembly
 * references, delete or replace template tokens in files (either through the editor or as plain
 * text), and map the language to file extensions and template folders. The static
 * LaunchProjectItemWizard methods build the .vsz file and context array that a
 * BaseProjectItemWizard later parses.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Specialized;
using DevExpress.CodeRush.Common;
using DevExpress.CodeRush.Wizards.Helpers;
using EnvDTE;
using VSLangProj;
using System.Runtime.InteropServices;
using DevExpress.CodeRush.Diagnostics.Wizards;

namespace DevExpress.CodeRush.Wizards.Base
{
    [ComVisible(false)]
	public abstract partial class BaseWizard : IDTWizard
	{
        /// <summary>
        /// A template placeholder. The constructor upper-cases the name and wraps it in percent
        /// signs, so ("projectName", "Foo") gives Name "%PROJECTNAME%". Two arguments are equal
        /// when both Name and Value match.
        /// </summary>
        [ComVisible(false)]
		protected struct TemplateArgument
		{
			public readonly string Name;
			public readonly string Value;
			public TemplateArgument(string aName, string aValue)
			{
				Name = aName.ToUpper();
				if (!Name.StartsWith("%"))
					Name = "%" + Name;
				if (!Name.EndsWith("%"))
					Name = Name + "%";
				Value = aValue;
			}
            public override bool Equals(object aObj)
            {
                if (aObj == null)
                    return false;

                return aObj is TemplateArgument && Equals((TemplateArgument)aObj);
            }
            public bool Equals(TemplateArgument aArg)
            {
                if (aArg == null)
                    return false;
                
                if (!Name.Equals(aArg.Name))
                    return false;

                if (!Value.Equals(aArg.Value))
                    return false;

                return true;
            }
            public override int GetHashCode()
            {
                return Name.GetHashCode() ^ Value.GetHashCode();
            }
			public override string ToString()
			{
				return String.Format("{{Name={0}, Value={1}}}", Name, Value);
			}
			public static bool operator == (TemplateArgument aArg1, TemplateArgument aArg2)
			{
				if (aArg1 == null)
                    return (aArg2 == null);

				return aArg1.Equals(aArg2);
			}
			public static bool operator != (TemplateArgument aArg1, TemplateArgument aArg2)
			{
				return !(aArg1 == aArg2);
			}
		}
		private string _PlugInsPath = string.Empty;
		private string _TemplatePath = string.Empty;
		private DTE _ApplicationObject;
		private IntPtr _OwnerHandle;
		private Win32Window _Owner;
		private VisualStudioVersion _VSVersion;
		protected string _Language = string.Empty;
		protected abstract wizardResult Execute(object[] customParams);
		protected abstract void ParseContextParams(object[] contextParams);
		/// <summary>
		/// Maps a version prefix to the enum: "7.0" gives VS2002, "7.1" gives VS2003 and "8.0"
		/// gives VS2005. Any other string gives Unknown.
		/// </summary>
		private void CalcVSVersion(DTE appObject)
		{
			string version = appObject.Version;
			if (version.StartsWith("7.0"))
				_VSVersion = VisualStudioVersion.VS2002;
			else if (version.StartsWith("7.1"))
				_VSVersion = VisualStudioVersion.VS2003;
			else
				if (version.StartsWith("8.0"))
				_VSVersion = VisualStudioVersion.VS2005;
			else
				_VSVersion = VisualStudioVersion.Unknown;
		}

		private VSProject GetVSProject(Project project)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			return project.Object as VSProject;
		}
		/// <summary>
		/// Validates the arguments, then reuses an existing reference found by References.Find
		/// before adding one, so repeated calls do not add duplicates. For projects without a
		/// VSLangProj model, it logs a warning and returns null.
		/// </summary>
		protected Reference AddReference(Project project, string assemblyPath)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");
			if (assemblyPath == String.Empty)
				throw new ArgumentException("assemblyPath cannot be empty.");
			VSProject vsProject = GetVSProject(project);
			if (vsProject == null)
			{
				Log.SendWarning("AddReference: This project does not support VSLangProj.VSProject.");
				return null;
			}
			Reference result = vsProject.References.Find(assemblyPath);
			if (result == null)
				result = vsProject.References.Add(assemblyPath);
			return result;
		}
		/// <summary>
		/// Uses the same lookup as AddReference. It returns false, rather than throwing, for
		/// projects without a VSLangProj model.
		/// </summary>
		protected bool HasReference(Project project, string assemblyPath)
		{
			if (project == null)
				throw new ArgumentNullException("project");
			if (assemblyPath == null)
				throw new ArgumentNullException("assemblyPath");
			if (assemblyPath == String.Empty)
				throw new ArgumentException("assemblyPath cannot be empty.");
			VSProject vsProject = GetVSProject(project);
			if (vsProject == null)
			{
				Log.SendWarning("HasReference: This project does not support VSLangProj.VSProject.");
				return false;
			}
			return vsProject.References.Find(assemblyPath) != null;
		}
		/// <summary>
		/// Opens the item in the code view and searches for whole-word, case-sensitive matches. For
		/// each start token it finds an end token and deletes the selected span between them, and
		/// it also removes the line when only whitespace remains.
		/// </summary>
		protected void DeleteBetweenTokens(ProjectItem item, string startToken, string endToken)
		{
			Window wnd = item.Open(EnvDTE.Constants.vsViewKindCode);
			TextDocument doc = (TextDocument)wnd.Document.Object("TextDocument");
			EditPoint epStart = doc.StartPoint.CreateEditPoint();
			EditPoint epEnd = doc.StartPoint.CreateEditPoint();
			vsFindOptions fo = vsFindOptions.vsFindOptionsMatchWholeWord | vsFindOptions.vsFindOptionsMatchCase;
			TextRanges tr = null;
			EditPoint ep = null;
			while (epStart.FindPattern(startToken, (int)fo, ref ep, ref tr))
			{
				if (epEnd.FindPattern(endToken, (int)fo, ref epEnd, ref tr))
				{
					doc.Selection.MoveToPoint(epStart, false);
					doc.Selection.MoveToPoint(epEnd, true);
					doc.Selection.Delete(1);
					doc.Selection.SelectLine();
					string line = doc.Selection.Text.Trim();
					if (line == "")
						doc.Selection.Delete(1);
				}
			}
		}
		/// <summary>
		/// FindPattern moves ep to the start of each match, so deleting token.Length characters
		/// there removes exactly the token. The loop continues from that point until no match is
		/// left, and drops any line that becomes blank.
		/// </summary>
		protected void DeleteToken(ProjectItem item, string token)
		{
			Window wnd = item.Open(EnvDTE.Constants.vsViewKindCode);
			TextDocument doc = (TextDocument)wnd.Document.Object("TextDocument");
			EditPoint ep = doc.StartPoint.CreateEditPoint();
			vsFindOptions fo = vsFindOptions.vsFindOptionsMatchWholeWord | vsFindOptions.vsFindOptionsMatchCase;
			TextRanges tr = null;
			EditPoint epTokenEnd = null;
			while (ep.FindPattern(token, (int)fo, ref epTokenEnd, ref tr))
			{
				doc.Selection.MoveToPoint(ep, false);
				doc.Selection.Delete(token.Length);
				doc.Selection.SelectLine();
				string line = doc.Selection.Text.Trim();
				if (line == "")
					doc.Selection.Delete(1);
			}
		}
		/// <summary>
		/// Replaces each argument's Name with its Value through the editor, in array order. The
		/// match is case-sensitive, whole-word and includes hidden text, so a placeholder inside a
		/// longer word stays as it is.
		/// </summary>
		protected void ReplaceArguments(ProjectItem item, params TemplateArgument[] args)
		{
			item.Open(EnvDTE.Constants.vsViewKindCode);
			TextDocument doc = (TextDocument)item.Document.Object("TextDocument");
			vsFindOptions fo = vsFindOptions.vsFindOptionsMatchInHiddenText |
									vsFindOptions.vsFindOptionsMatchCase |
									vsFindOptions.vsFindOptionsMatchWholeWord;
			TextRanges tr = null;
			for (int i = 0; i < args.Length; i++)
				doc.ReplacePattern(args[i].Name, args[i].Value, (int)fo, ref tr);
		}
		/// <summary>
		/// Text-file variant that reads the whole file, applies plain String.Replace for each
		/// argument in order and rewrites the file. Unlike the editor overload, it has no
		/// whole-word rule, and a Value containing a later Name is replaced again.
		/// </summary>
		protected void ReplaceArguments(string fileName, TemplateArgument[] args)
		{
			string text = string.Empty;
			using (StreamReader reader = new StreamReader(fileName))
			{
				text = reader.ReadToEnd();
			}
			for (int i = 0; i < args.Length; i++)
			{
				text = text.Replace(args[i].Name, args[i].Value);
			}
			using (StreamWriter sw = new StreamWriter(fileName))
			{
				sw.Write(text);
			}
		}
		/// <summary>
		/// "Basic" maps to ".vb"; any other language, including the empty default, maps to ".cs".
		/// </summary>
		public string CodeFileExtension
		{
			get
			{
				switch (Language)
				{
					case "Basic":
						return ".vb";
					default:
						return ".cs";
				}
			}
		}
		public string Language
		{
			get { return _Language; }
		}
		/// <summary>
		/// Copies the type's .vsz template to a temp file, appends one "Param=" line per custom
		/// parameter, launches the wizard from that copy and then deletes the temp file. Each
		/// parameter's ToString is what ends up in the file.
		/// </summary>
		public static void LaunchProjectItemWizard(DTE aApplicationObject, Type aType, object[] aCustomParams,
			string aTemplateKind,			
			string aProjectName, ProjectItems aProjectItems, string aNewItemLocation, string aNewItemName, string aProductInstallDirectory, bool aRunSilent)
		{
			string templatePath = Files.GetTemplatePath(aApplicationObject, false, aTemplateKind);
			string fileName = Files.GetVSZFileName(aType);
			string templateFileName = Path.Combine(templatePath, fileName);
			string resultFileName = Path.GetTempFileName();
			StringCollection lines = Files.ReadFile(templateFileName);
			for (int i = 0; i < aCustomParams.Length; i++)
				lines.Add("Param=" + aCustomParams[i].ToString());
			Files.WriteFile(resultFileName, lines);
			LaunchProjectItemWizard(resultFileName, aApplicationObject,
				aProjectName, aProjectItems, aNewItemLocation, aNewItemName, aProductInstallDirectory, aRunSilent);
			File.Delete(resultFileName);
		}
		public static void LaunchProjectItemWizard(string aVSZFile, DTE aApplicationObject,
			string aProjectName, ProjectItems aProjectItems, string aNewItemLocation, string aNewItemName, string aProductInstallDirectory, bool aRunSilent)
		{
			Log.SendString("VSZ file name", aVSZFile);
			Log.SendAssigned("Application object", aApplicationObject);
			Log.SendString("Project name", aProjectName);
			Log.SendAssigned("Project items", aProjectItems);
			Log.SendString("New item location", aNewItemLocation);
			Log.SendString("New item name", aNewItemName);
			Log.SendString("Project install directory", aProductInstallDirectory);
			Log.SendBool("Run silent", aRunSilent);
			// The element order here must match the indices that
			// BaseProjectItemWizard.ParseContextParams reads: the wizard kind, then the project
			// name, items, location, item name, install directory and the silent flag.
			object[] contextParams = new object[] {EnvDTE.Constants.vsWizardAddItem,
																									   aProjectName,
																									   aProjectItems,
																									   aNewItemLocation,
																									   aNewItemName,
																									   aProductInstallDirectory,
																									   aRunSilent};
			aApplicationObject.LaunchWizard(aVSZFile, ref contextParams);
		}		
		protected BaseWizard()
		{
		}
		public DTE ApplicationObject
		{
			get { return _ApplicationObject; }
		}
		public Win32Window Owner
		{
			get { return _Owner; }
		}
		public IntPtr OwnerHandle
		{
			get { return _OwnerHandle; }
		}
		/// <summary>
		/// The empty string marks "not yet computed". The path is built once from the install path
		/// plus "PlugIns" and then cached.
		/// </summary>
		public string PlugInsPath
		{
			get
			{
				if (_PlugInsPath == String.Empty)
				{
					DevExpress.CodeRush.Core.CodeRushPaths paths = new ZenmeRixPaths();
					_PlugInsPath = Path.Combine(paths.InstallPath, "PlugIns");
				}
				return _PlugInsPath;
			}
		}
		public string ProjectFileExtension
		{
			get
			{
				switch (Language)
				{
					case "Basic":
						return ".vbproj";
					default:
						return ".csproj";
				}
			}
		}
		/// <summary>
		/// Uses _Language at the first read, for example "Basic" gives
		/// "...\Wizards\Templates.Basic\". The result is cached, so a later language change does
		/// not alter it.
		/// </summary>
		public string TemplatePath
		{
			get
			{
				if (_TemplatePath == String.Empty)
				{
					DevExpress.CodeRush.Core.CodeRushPaths paths = new ZenmeRixPaths();
					_TemplatePath = Path.Combine(paths.InstallPath, String.Format(@"Wizards\Templates.{0}\", _Language));
				}
				return _TemplatePath;
			}
		}
		public VisualStudioVersion VSVersion
		{
			get { return _VSVersion; }
		}
	}
}
