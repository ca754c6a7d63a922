// Stand-in for Visual Studio: the solution, its projects (project files on disk), their items and
// references, and text documents that edit the items' files.
using System;
using System.Collections;
using System.IO;
using System.Xml;
using EnvDTE;

namespace VisualStudio
{
	[As(typeof(EnvDTE80.Solution2), typeof(EnvDTE.Solution))]
	public partial class Solution : IEnumerable
	{
		private ArrayList _Projects = new ArrayList();
		private bool _Open;

		internal Solution(Dte dte)
		{
			Dte = dte;
		}

		internal Dte Dte { get; private set; }

		// Where this stand-in keeps its project and item templates, by language folder.
		internal static string TemplateRoot
		{
			get { return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Solution).Assembly.Location), "VisualStudio"); }
		}
		internal static string Language(string projectKind)
		{
			return String.Compare(projectKind, Project.BasicKind, true) == 0 ? "VisualBasic" : "CSharp";
		}
		// Paths that the project's code gives with '\' take it as a separator.
		internal static string Local(string path)
		{
			return path.Replace('\\', System.IO.Path.DirectorySeparatorChar);
		}

		private static string TemplateFolder(string kind, string projectKind)
		{
			string folder = System.IO.Path.Combine(TemplateRoot, kind, Language(projectKind));
			Directory.CreateDirectory(folder);
			return folder + System.IO.Path.DirectorySeparatorChar;
		}
		public string get_TemplatePath(string ProjectType)
		{
			return TemplateFolder("ProjectTemplates", ProjectType);
		}
		public string ProjectItemsTemplatePath(string ProjectKind)
		{
			return TemplateFolder("ItemTemplates", ProjectKind);
		}

		public int Count { get { return _Projects.Count; } }
		public Project Item(object index)
		{
			return (Project)_Projects[Convert.ToInt32(index) - 1];
		}
		public IEnumerator GetEnumerator()
		{
			return _Projects.GetEnumerator();
		}
		/// <summary>
		/// Exclusive is ignored, so the project always joins the open solution. Visual Studio
		/// instead closes that solution and puts the project in a new one when Exclusive is true.
		/// </summary>
		public Project AddFromFile(string FileName, bool Exclusive)
		{
			Project project = new Project(Local(FileName));
			_Projects.Add(project);
			_Open = true;
			Saved = false;
			return project;
		}

		// The solution's file lists its projects, by their paths relative to it.
		private void Write()
		{
			// The file holds only the header and Project entries, each with a fresh project Guid
			// on every write, and no Global section, unlike a solution file written by Visual
			// Studio.
			using (StreamWriter writer = new StreamWriter(FileName))
			{
				writer.WriteLine("Microsoft Visual Studio Solution File, Format Version 9.00");
				writer.WriteLine("# Visual Studio 2005");
				foreach (Project project in _Projects)
				{
					string path = project.FullName.StartsWith(System.IO.Path.GetDirectoryName(FileName)) ? project.FullName.Substring(System.IO.Path.GetDirectoryName(FileName).Length + 1) : project.FullName;
					writer.WriteLine("Project(\"{0}\") = \"{1}\", \"{2}\", \"{3}\"", project.Kind, project.Name, path.Replace('/', '\\'), Guid.NewGuid().ToString("B").ToUpper());
					writer.WriteLine("EndProject");
				}
			}
			Saved = true;
		}

		public bool IsOpen { get { return _Open; } }
		public bool Saved { get; private set; } = true;
		public string FileName { get; private set; } = string.Empty;
		public string FullName { get { return FileName; } }
		/// <summary>
		/// Destination and Name are ignored, so no solution file is named or written until SaveAs,
		/// whereas Visual Studio creates the solution under that name in Destination.
		/// </summary>
		public void Create(string Destination, string Name)
		{
			Close(false);
			_Open = true;
			Saved = false;
		}
		public void SaveAs(string FileName)
		{
			this.FileName = Local(FileName);
			Write();
		}
		public void Close(bool SaveFirst)
		{
			if (SaveFirst && FileName.Length > 0)
				Write();
			_Projects.Clear();
			_Open = false;
			FileName = string.Empty;
			Saved = true;
		}
		public void Open(string FileName)
		{
			Close(false);
			string folder = System.IO.Path.GetDirectoryName(Local(FileName));
			foreach (string line in File.ReadAllLines(Local(FileName)))
				if (line.StartsWith("Project("))
					AddFromFile(System.IO.Path.Combine(folder, Local(line.Split(',')[1].Trim().Trim('"'))), false);
			_Open = true;
			this.FileName = Local(FileName);
			Saved = true;
		}
		// The template project file, with the files it lists, copied into Destination under the project's name;
		// Exclusive puts it in a new solution when the open one already has projects.
		public Project AddFromTemplate(string FileName, string Destination, string ProjectName, bool Exclusive)
		{
			if (Exclusive && _Projects.Count > 0)
				Create(Destination, ProjectName);
			Destination = Local(Destination);
			if (FileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
				return AddFromZip(Local(FileName), Destination, ProjectName);
			string template = Local(FileName);
			Directory.CreateDirectory(Destination);
			string projectFile = System.IO.Path.Combine(Destination, ProjectName + System.IO.Path.GetExtension(template));
			File.Copy(template, projectFile, true);
			Project project = AddFromFile(projectFile, false);
			foreach (ProjectItem item in project.ProjectItems)
				File.Copy(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(template), Local(item.Name)), item.get_FileNames(1), true);
			if (this.FileName.Length > 0)
				Write();
			return project;
		}
	}

	public partial class Solution
	{
		// The project template of that name for the language ("CSharp", "VisualBasic"), from the template folder.
		public string GetProjectTemplate(string TemplateName, string Language)
		{
			string fileName = System.IO.Path.Combine(TemplateRoot, "ProjectTemplates", Language, TemplateName);
			if (!File.Exists(fileName))
				throw new FileNotFoundException(string.Format("There is no project template {0} for {1}.", TemplateName, Language), fileName);
			return fileName;
		}

		// A zipped template (.vstemplate): its wizard, if it names one, runs first (its RunStarted may cancel with
		// WizardCancelledException); then its project and items are unpacked into Destination with the template
		// parameters replaced, the project file taking the project's name.
		private Project AddFromZip(string zipFile, string destination, string projectName)
		{
			using (System.IO.Compression.ZipArchive zip = System.IO.Compression.ZipFile.OpenRead(zipFile))
			{
				XmlDocument vstemplate = new XmlDocument();
				foreach (System.IO.Compression.ZipArchiveEntry entry in zip.Entries)
					if (entry.Name.EndsWith(".vstemplate"))
						using (Stream stream = entry.Open())
							vstemplate.Load(stream);
				// Only these three template parameters are replaced; Visual Studio also fills
				// others such as $year$, $time$ and $guid2$ to $guid10$, which stay as written in
				// the unpacked files here.
				Hashtable replacements = new Hashtable();
				replacements["$projectname$"] = projectName;
				replacements["$safeprojectname$"] = projectName.Replace(' ', '_').Replace('-', '_');
				replacements["$guid1$"] = Guid.NewGuid().ToString("D");
				XmlElement wizard = (XmlElement)vstemplate.SelectSingleNode("//*[local-name()='WizardExtension']");
				if (wizard != null)
				{
					string assembly = wizard.SelectSingleNode("*[local-name()='Assembly']").InnerText;
					object extension = System.Reflection.Assembly.Load(assembly).CreateInstance(wizard.SelectSingleNode("*[local-name()='FullClassName']").InnerText);
					try
					{
						// Only the wizard's RunStarted is called here, with two arguments and a
						// Hashtable. Visual Studio's IWizard also gets a run kind and custom
						// parameters, and later has ShouldAddProjectItem,
						// ProjectFinishedGenerating and RunFinished called.
						extension.GetType().GetMethod("RunStarted").Invoke(extension, new object[] { ComProxy.Wrap(Dte), replacements });
					}
					catch (System.Reflection.TargetInvocationException e)
					{
						throw e.InnerException;
					}
				}
				Directory.CreateDirectory(destination);
				string projectFile = null;
				foreach (XmlElement file in vstemplate.SelectNodes("//*[local-name()='Project' or local-name()='ProjectItem']"))
				{
					string name = file.LocalName == "Project" ? file.GetAttribute("File") : file.InnerText;
					string target = file.LocalName == "Project" ? projectName + System.IO.Path.GetExtension(name) : (file.GetAttribute("TargetFileName").Length > 0 ? file.GetAttribute("TargetFileName") : name);
					string text;
					using (StreamReader reader = new StreamReader(zip.GetEntry(name).Open()))
						text = reader.ReadToEnd();
					// Parameters are replaced in every unpacked file whatever its
					// ReplaceParameters attribute says, whereas Visual Studio replaces them only
					// in files that set it to true.
					foreach (DictionaryEntry parameter in replacements)
						text = text.Replace((string)parameter.Key, (string)parameter.Value);
					File.WriteAllText(System.IO.Path.Combine(destination, Local(target)), text);
					if (file.LocalName == "Project")
						projectFile = System.IO.Path.Combine(destination, target);
				}
				Project project = AddFromFile(projectFile, false);
				if (FileName.Length > 0)
					Write();
				return project;
			}
		}
	}

	[As(typeof(EnvDTE.ItemOperations))]
	public class ItemOperations
	{
		// Asks whether to save the open solution.
		public vsPromptResult PromptToSave
		{
			get
			{
				switch (System.Windows.Forms.MessageBox.Show("Save changes to the open solution?", "Microsoft Visual Studio", System.Windows.Forms.MessageBoxButtons.YesNoCancel))
				{
					case System.Windows.Forms.DialogResult.Yes: return vsPromptResult.vsPromptResultYes;
					case System.Windows.Forms.DialogResult.No: return vsPromptResult.vsPromptResultNo;
					default: return vsPromptResult.vsPromptResultCancelled;
				}
			}
		}
	}

	// A project's or a configuration's properties: the elements of its PropertyGroup in the project file.
	[As(typeof(EnvDTE.Properties))]
	public class Properties
	{
		private Project _Project;
		private XmlElement _Group;

		internal Properties(Project project, XmlElement group)
		{
			_Project = project;
			_Group = group;
		}

		public Property Item(object index)
		{
			return new Property(_Project, _Group, (string)index);
		}
	}

	[As(typeof(EnvDTE.Property))]
	public class Property
	{
		private Project _Project;
		private XmlElement _Group;
		private string _Element;

		internal Property(Project project, XmlElement group, string name)
		{
			_Project = project;
			_Group = group;
			Name = name;
			_Element = name == "DefaultNamespace" ? "RootNamespace" : name;
		}

		public string Name { get; private set; }
		public object Value
		{
			get
			{
				XmlNode element = _Group.SelectSingleNode(string.Format("*[local-name()='{0}']", _Element));
				return element == null ? null : element.InnerText;
			}
			set
			{
				string text = Name == "StartAction" && value is int ? new string[] { "Project", "Program", "URL" }[(int)value] : Convert.ToString(value);
				_Project.SetMetadata(_Group, _Element, text);
			}
		}
	}

	[As(typeof(EnvDTE.ConfigurationManager))]
	public class ConfigurationManager : IEnumerable
	{
		private ArrayList _Configurations = new ArrayList();

		internal ConfigurationManager(Project project, XmlNodeList groups)
		{
			foreach (XmlElement group in groups)
				if (group.GetAttribute("Condition").IndexOf('|') >= 0)
					_Configurations.Add(new Configuration(project, group));
		}

		public int Count { get { return _Configurations.Count; } }
		public IEnumerator GetEnumerator()
		{
			return _Configurations.GetEnumerator();
		}
	}

	[As(typeof(EnvDTE.Configuration))]
	public class Configuration
	{
		internal Configuration(Project project, XmlElement group)
		{
			ConfigurationName = group.GetAttribute("Condition").Split('\'')[3].Split('|')[0];
			Properties = new Properties(project, group);
		}

		public string ConfigurationName { get; private set; }
		public Properties Properties { get; private set; }
	}

	[As(typeof(EnvDTE.Project))]
	public class Project
	{
		internal const string CSharpKind = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
		internal const string BasicKind = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
		private XmlDocument _Xml = new XmlDocument();
		private ProjectItems _ProjectItems;
		private VSProject _VSProject;

		internal Project(string fileName)
		{
			FullName = System.IO.Path.GetFullPath(fileName);
			_Xml.Load(FullName);
			_ProjectItems = new ProjectItems(this);
			_VSProject = new VSProject(this);
		}

		internal string Folder { get { return System.IO.Path.GetDirectoryName(FullName); } }
		internal XmlNodeList Items(string kind)
		{
			return _Xml.SelectNodes(string.Format("//*[local-name()='{0}']", kind));
		}
		// Adds <kind Include="include"> to the project file, with its metadata.
		internal XmlElement AddItem(string kind, string include)
		{
			XmlNode group = Items(kind).Count > 0 ? Items(kind)[0].ParentNode : _Xml.DocumentElement.AppendChild(_Xml.CreateElement("ItemGroup", _Xml.DocumentElement.NamespaceURI));
			XmlElement item = _Xml.CreateElement(kind, _Xml.DocumentElement.NamespaceURI);
			item.SetAttribute("Include", include);
			group.AppendChild(item);
			Save();
			return item;
		}
		internal void SetMetadata(XmlElement item, string name, string value)
		{
			XmlElement element = (XmlElement)item.SelectSingleNode(string.Format("*[local-name()='{0}']", name));
			if (element == null)
				element = (XmlElement)item.AppendChild(_Xml.CreateElement(name, _Xml.DocumentElement.NamespaceURI));
			element.InnerText = value;
			Save();
		}

		public string Name { get { return System.IO.Path.GetFileNameWithoutExtension(FullName); } }
		public string FileName { get { return FullName; } }
		public string FullName { get; private set; }
		public string Kind { get { return FullName.EndsWith(".vbproj", StringComparison.OrdinalIgnoreCase) ? BasicKind : CSharpKind; } }
		public ProjectItems ProjectItems { get { return _ProjectItems; } }
		public object Object { get { return _VSProject; } }
		public Properties Properties { get { return new Properties(this, (XmlElement)Items("PropertyGroup")[0]); } }
		public ConfigurationManager ConfigurationManager { get { return new ConfigurationManager(this, Items("PropertyGroup")); } }
		public void Save()
		{
			_Xml.Save(FullName);
		}
	}

	[As(typeof(EnvDTE.ProjectItems))]
	public class ProjectItems : IEnumerable
	{
		private Project _Project;

		internal ProjectItems(Project project)
		{
			_Project = project;
		}

		private ArrayList List
		{
			get
			{
				ArrayList result = new ArrayList();
				// Only Compile and None items are listed, with no folders, nesting or other kinds
				// such as Content or EmbeddedResource, all of which Visual Studio's ProjectItems
				// shows.
				foreach (string kind in new string[] { "Compile", "None" })
					foreach (XmlElement item in _Project.Items(kind))
						result.Add(new ProjectItem(_Project, item.GetAttribute("Include")));
				return result;
			}
		}

		public Project ContainingProject { get { return _Project; } }
		public int Count { get { return List.Count; } }
		public ProjectItem Item(object index)
		{
			foreach (ProjectItem item in List)
				if (index is string ? item.Name == (string)index : false)
					return item;
			return (ProjectItem)List[Convert.ToInt32(index) - 1];
		}
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
		// A copy of the template, named Name, in the project's folder.
		public ProjectItem AddFromTemplate(string FileName, string Name)
		{
			File.Copy(Solution.Local(FileName), System.IO.Path.Combine(_Project.Folder, Name), true);
			_Project.AddItem(Name.EndsWith(".cs") || Name.EndsWith(".vb") ? "Compile" : "None", Name);
			return new ProjectItem(_Project, Name);
		}
	}

	[As(typeof(EnvDTE.ProjectItem))]
	public class ProjectItem
	{
		private Project _Project;
		private Document _Document;

		internal ProjectItem(Project project, string include)
		{
			_Project = project;
			Name = include;
		}

		public string Name { get; private set; }
		public Project ContainingProject { get { return _Project; } }
		public string get_FileNames(short index)
		{
			return System.IO.Path.Combine(_Project.Folder, Solution.Local(Name));
		}
		public Document Document { get { return _Document; } }
		// Opens the item's file in a text editor window.
		public Window Open(string ViewKind)
		{
			if (_Document == null)
				_Document = new Document(get_FileNames(1));
			return new Window(_Document.Name, _Document);
		}
	}

	[As(typeof(EnvDTE.Document))]
	public class Document
	{
		private TextDocument _TextDocument;

		internal Document(string fileName)
		{
			FullName = fileName;
			_TextDocument = new TextDocument(fileName);
		}

		public string FullName { get; private set; }
		public string Name { get { return System.IO.Path.GetFileName(FullName); } }
		/// <summary>
		/// ModelKind is ignored, so the TextDocument comes back for any kind, where Visual Studio
		/// gives it only for the text document model.
		/// </summary>
		public object Object(string ModelKind)
		{
			return _TextDocument;
		}
	}

	// The document's text; each edit is saved to its file at once, and its edit points follow the edits.
	[As(typeof(EnvDTE.TextDocument))]
	public class TextDocument
	{
		private string _FileName;
		private ArrayList _Points = new ArrayList();
		private TextSelection _Selection;

		internal TextDocument(string fileName)
		{
			_FileName = fileName;
			Text = File.ReadAllText(fileName);
			_Selection = new TextSelection(this);
		}

		internal string Text { get; private set; }
		internal EditPoint NewPoint(int offset)
		{
			EditPoint point = new EditPoint(this, offset);
			_Points.Add(point);
			return point;
		}
		internal void Replace(int start, int length, string text)
		{
			Text = Text.Substring(0, start) + text + Text.Substring(start + length);
			foreach (EditPoint point in _Points)
				if (point.Offset >= start + length)
					point.Offset += text.Length - length;
				else if (point.Offset > start)
					point.Offset = start;
			// Visual Studio keeps edits in the editor's buffer until the document is saved; here
			// each one rewrites the file.
			File.WriteAllText(_FileName, Text);
		}
		// The next match at or after the offset, or -1; whole words when asked: a match is not glued to a
		// word character on a side where the pattern itself ends with one.
		internal int Find(string pattern, int from, int options)
		{
			// Only plain text is matched, and only forward. The options for regular expressions,
			// wildcards and searching backwards, which Visual Studio honours, are ignored, as are
			// the Tags of ReplacePattern and FindPattern.
			StringComparison comparison = (options & (int)vsFindOptions.vsFindOptionsMatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			bool wholeWord = (options & (int)vsFindOptions.vsFindOptionsMatchWholeWord) != 0;
			for (int at = Text.IndexOf(pattern, from, comparison); at >= 0; at = Text.IndexOf(pattern, at + 1, comparison))
			{
				int end = at + pattern.Length;
				if (!wholeWord || ((!IsWord(pattern[0]) || at == 0 || !IsWord(Text[at - 1]))
					&& (!IsWord(pattern[pattern.Length - 1]) || end == Text.Length || !IsWord(Text[end]))))
					return at;
			}
			return -1;
		}
		private static bool IsWord(char c)
		{
			return char.IsLetterOrDigit(c) || c == '_';
		}

		public EditPoint StartPoint { get { return NewPoint(0); } }
		public EditPoint EndPoint { get { return NewPoint(Text.Length); } }
		public TextSelection Selection { get { return _Selection; } }
		public bool ReplacePattern(string Pattern, string Replace, int vsFindOptionsValue, ref TextRanges Tags)
		{
			bool found = false;
			for (int at = Find(Pattern, 0, vsFindOptionsValue); at >= 0; at = Find(Pattern, at + Replace.Length, vsFindOptionsValue))
			{
				this.Replace(at, Pattern.Length, Replace);
				found = true;
			}
			return found;
		}
	}

	[As(typeof(EnvDTE.EditPoint), typeof(EnvDTE.TextPoint))]
	public class EditPoint
	{
		private TextDocument _Document;

		internal EditPoint(TextDocument document, int offset)
		{
			_Document = document;
			Offset = offset;
		}

		internal int Offset { get; set; }

		public int AbsoluteCharOffset { get { return Offset + 1; } }
		public EditPoint CreateEditPoint()
		{
			return _Document.NewPoint(Offset);
		}
		// Moves to the start of the next match; EndPoint is its end.
		public bool FindPattern(string Pattern, int vsFindOptionsValue, ref EditPoint EndPoint, ref TextRanges Tags)
		{
			int at = _Document.Find(Pattern, Offset, vsFindOptionsValue);
			if (at < 0)
				return false;
			Offset = at;
			EndPoint = _Document.NewPoint(at + Pattern.Length);
			return true;
		}
	}

	[As(typeof(EnvDTE.TextSelection))]
	public class TextSelection
	{
		private TextDocument _Document;
		private EditPoint _Anchor;
		private EditPoint _Active;

		internal TextSelection(TextDocument document)
		{
			_Document = document;
			_Anchor = document.NewPoint(0);
			_Active = document.NewPoint(0);
		}

		private int Start { get { return Math.Min(_Anchor.Offset, _Active.Offset); } }
		private int Length { get { return Math.Abs(_Anchor.Offset - _Active.Offset); } }

		public string Text { get { return _Document.Text.Substring(Start, Length); } }
		public void MoveToPoint(EditPoint Point, bool Extend)
		{
			_Active.Offset = Point.Offset;
			if (!Extend)
				_Anchor.Offset = Point.Offset;
		}
		// The selection, or else Count characters from the insertion point.
		public void Delete(int Count)
		{
			_Document.Replace(Start, Length > 0 ? Length : Math.Min(Count, _Document.Text.Length - Start), string.Empty);
		}
		// The line of the insertion point, with its line break.
		public void SelectLine()
		{
			string text = _Document.Text;
			int start = _Active.Offset > 0 ? text.LastIndexOf('\n', _Active.Offset - 1) + 1 : 0;
			int end = text.IndexOf('\n', _Active.Offset);
			_Anchor.Offset = start;
			_Active.Offset = end < 0 ? text.Length : end + 1;
		}
	}

	[As(typeof(VSLangProj.VSProject))]
	public class VSProject
	{
		private Project _Project;
		private References _References;

		internal VSProject(Project project)
		{
			_Project = project;
			_References = new References(project);
		}

		public Project Project { get { return _Project; } }
		public References References { get { return _References; } }
	}

	[As(typeof(VSLangProj.References))]
	public class References : IEnumerable
	{
		private Project _Project;

		internal References(Project project)
		{
			_Project = project;
		}

		private ArrayList List
		{
			get
			{
				ArrayList result = new ArrayList();
				foreach (XmlElement item in _Project.Items("Reference"))
					result.Add(new Reference(_Project, item));
				return result;
			}
		}

		public int Count { get { return List.Count; } }
		public IEnumerator GetEnumerator()
		{
			return List.GetEnumerator();
		}
		private static string AssemblyName(string file)
		{
			string name = System.IO.Path.GetFileName(file);
			return name.EndsWith(".dll", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".exe", StringComparison.OrdinalIgnoreCase) ? name.Substring(0, name.Length - 4) : name;
		}
		// By its name or file name.
		public Reference Find(string bstrIdentity)
		{
			string name = AssemblyName(bstrIdentity);
			foreach (Reference reference in List)
				if (String.Compare(reference.Name, name, true) == 0)
					return reference;
			return null;
		}
		public Reference Add(string bstrPath)
		{
			// Only the assembly's name goes into the project file, with no HintPath and no check
			// that the file exists, where Visual Studio records where the referenced file is.
			return new Reference(_Project, _Project.AddItem("Reference", AssemblyName(bstrPath)));
		}
	}

	[As(typeof(VSLangProj.Reference))]
	public class Reference
	{
		private Project _Project;
		private XmlElement _Item;

		internal Reference(Project project, XmlElement item)
		{
			_Project = project;
			_Item = item;
		}

		public string Name { get { return _Item.GetAttribute("Include"); } }
		// The project file's <Private>.
		public bool CopyLocal
		{
			get { return _Item.InnerText != "False"; }
			set { _Project.SetMetadata(_Item, "Private", value ? "True" : "False"); }
		}
	}
}
