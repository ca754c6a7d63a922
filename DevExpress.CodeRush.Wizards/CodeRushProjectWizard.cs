/*
 * Builds a plug-in project inside Visual Studio and defines the pieces its setup wizard passes
 * around. CodeRushProjectWizard.Execute asks CodeRushProjectForm for a ProjectManifest, which is a
 * set of WizardInfo entries keyed by name plus a language string. It then adds a project from a
 * template, points every build configuration's output and debug start at the host IDE, and fills
 * in AssemblyInfo. Last, it launches one project-item wizard per manifest entry. WizardPage is the
 * base for the form's pages; it reads and writes the form's manifest and project name through the
 * form it was built with.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.ComponentModel;
using System.IO;
using EnvDTE;
using VSLangProj;
using DevExpress.CodeRush.Wizards.Base;
using DevExpress.CodeRush.Wizards.Helpers;
using DevExpress.CodeRush.Diagnostics.Wizards;

namespace DevExpress.CodeRush.Wizards
{
	[ComVisible(false)]
	public struct WizardInfo
	{
		/// <summary>
		/// Name of the entry; Execute also uses it as the file name of the generated item.
		/// </summary>
		private string _Name;
		private Type _WizardType;
		private object[] _CustomParams;
		public WizardInfo( string aName, Type aWizardType, object[] aCustomParams )
		{
			_Name = aName;
			_WizardType = aWizardType;
			_CustomParams = aCustomParams;
		}
		public WizardInfo( string aName, Type aWizardType )
		{
			_Name = aName;
			_WizardType = aWizardType;
			// The two-argument constructor stores an empty array, so CustomParams is non-null when
			// this constructor is used.
			_CustomParams = new object[0];
		}
		public override string ToString()
		{
			string result = string.Format( "Name={0}, WizardType={1}", _Name, _WizardType.Name );
			// Appends one ", Param=" segment per custom parameter, in array order.
			foreach ( object param in this._CustomParams )
				result = result + ", Param=" + param.ToString();
			return result;
		}
		public string Name
		{
			get { return _Name; }
			set { _Name = value; }
		}
		public Type WizardType
		{
			get { return _WizardType; }
			set { _WizardType = value; }
		}
		public object[] CustomParams
		{
			get { return _CustomParams; }
			set { _CustomParams = value; }
		}
	}

	[ComVisible(false)]
	public class ProjectManifest : IEnumerable
	{
		/// <summary>
		/// Maps each entry name to its WizardInfo; Hashtable.Add throws ArgumentException on a
		/// duplicate name.
		/// </summary>
		private Hashtable _Infos = new Hashtable();
		/// <summary>
		/// Internal so Execute can copy the language straight into the wizard's _Language.
		/// </summary>
		internal string _Language;
		public ProjectManifest( string language )
		{
			_Language = language;
		}
		public void Add( string aName, Type aWizardType, params object[] aCustomParams )
		{
			_Infos.Add( aName, new WizardInfo( aName, aWizardType, aCustomParams ) );
		}
		/// <summary>
		/// A call with no extra arguments binds to this overload rather than the params one, and it
		/// stores null as CustomParams, not an empty array.
		/// </summary>
		public void Add( string aName, Type aWizardType )
		{
			_Infos.Add( aName, new WizardInfo( aName, aWizardType, null ) );
		}
		public void Remove( string aName )
		{
			_Infos.Remove( aName );
		}
		public string Language
		{
			get { return _Language; }
		}
		public WizardInfo this[ string aName ]
		{
			// Hashtable returns null for an unknown name, and unboxing null to the struct throws
			// NullReferenceException.
			get { return (WizardInfo)_Infos[ aName ]; }
		}
		#region IEnumerable Members

		/// <summary>
		/// Enumeration yields the WizardInfo values rather than DictionaryEntry pairs, in Hashtable
		/// order, which is unspecified; Execute runs the item wizards in that order.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return new HashtableEnumerator( _Infos );
		}

		#endregion

		/// <summary>
		/// Adapts the dictionary enumerator so Current is the stored value, letting foreach cast
		/// straight to WizardInfo.
		/// </summary>
		private class HashtableEnumerator : IEnumerator
		{
			IDictionaryEnumerator _Enum;
			public HashtableEnumerator( Hashtable aHashtable )
			{
				_Enum = aHashtable.GetEnumerator();
			}
			public void Reset()
			{
				_Enum.Reset();
			}
			public object Current
			{
				get { return _Enum.Value; }
			}
			public bool MoveNext()
			{
				return _Enum.MoveNext();
			}
		}
	}

	[ComVisible(false)]
	public class WizardPage : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Null when the designer-only parameterless constructor is used; UpdateButtons, Manifest,
		/// ProjectName and ProjectNameDefined all dereference it.
		/// </summary>
		private CodeRushProjectForm _Form;
		private bool _FirstView = true;
		[EditorBrowsable( EditorBrowsableState.Never )]
		public WizardPage()
		{
			InitializeComponent();
		}
		public WizardPage( CodeRushProjectForm aForm )
		{
			_Form = aForm;
			InitializeComponent();
		}

		[Browsable(false)]
		public bool FirstView
		{
			get { return _FirstView; }
			set { _FirstView = value; }
		}
		public virtual ButtonKind AcceptButton
		{
			get { return ButtonKind.Finish; }
		}
		private void InitializeComponent()
		{
			this.Name = "WizardPage";
			this.Size = new System.Drawing.Size( 478, 320 );
		}
		protected override void Dispose( bool aDisposing )
		{
			if ( aDisposing )
				if ( components != null )
					components.Dispose();
			base.Dispose( aDisposing );
		}
		/// <summary>
		/// Delegates to the owning form so a page can refresh button states after its own
		/// Is*Enabled answers change.
		/// </summary>
		protected void UpdateButtons()
		{
			_Form.UpdateButtons();
		}
		public virtual void Entered()
		{

		}
		public virtual void Exited()
		{
		}
		public virtual void CancelClicked()
		{

		}
		/// <summary>
		/// The Is*Enabled defaults below leave every button enabled; pages override them to block
		/// navigation.
		/// </summary>
		[Browsable(false)]
		public virtual bool IsCancelEnabled
		{
			get { return true; }
		}
		[Browsable(false)]
		public virtual bool IsBackEnabled
		{
			get { return true; }
		}
		[Browsable(false)]
		public virtual bool IsNextEnabled
		{
			get { return true; }
		}
		[Browsable(false)]
		public virtual bool IsFinishEnabled
		{
			get { return true; }
		}
		public virtual void BackClicked()
		{

		}
		public virtual void FinishClicked()
		{

		}
		public virtual void NextClicked()
		{

		}
		protected ProjectManifest Manifest
		{
			get { return _Form.Manifest; }
		}
		protected string ProjectName
		{
			get { return _Form.ProjectName; }
			set { _Form.ProjectName = value; }
		}
		/// <summary>
		/// BackPageOffset and NextPageOffset both default to one page; subclasses override them to
		/// change the step.
		/// </summary>
		[Browsable(false)]
		public virtual int BackPageOffset
		{
			get { return 1; }
		}
		[Browsable(false)]
		public virtual int NextPageOffset
		{
			get { return 1; }
		}
		public bool ProjectNameDefined
		{
			get { return _Form.ProjectNameDefined; }
		}
	}

	[ComVisible(true)]
	[ProgId("DevExpress.CodeRush.Wizards.CodeRushProjectWizard")]
	[Guid("834E8724-7BA0-4f99-A87F-6E8D6CA2BEB5")]
	public sealed class CodeRushProjectWizard : BaseProjectWizard
	{
		[ComRegisterFunction]
		public static void RegisterWizard(Type aType)
		{
			// Registration failures are logged and swallowed so COM registration still completes;
			// unregistration below has no such guard and lets exceptions propagate.
			try
			{
				// The same GUID is paired with "CSharp" here and is used for the non-Basic branch
				// in Execute.
				Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, true, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#116", 30, "#117", "204", 0, "#118", "CSharp" );
				Files.RegisterVSZFile( Constants.PROGID_VS2003, aType, true, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "{13041012-50AF-4d13-A1E1-4978B21E49CD}", "#116", 30, "#117", "204", 0, "#118", "Basic" );
			}
			catch (Exception exc)
			{
				Log.SendException("Error registering FormDesignerItemWizard", exc);
			}
		}

		[ComUnregisterFunction]
		public static void UnregisterWizard(Type aType)
		{
			Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, true, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", "CSharp" );
			Files.UnregisterVSZFile( Constants.PROGID_VS2003, aType, true, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", "Basic" );
		}

		protected override wizardResult Execute( object[] aCustomParams )
		{
			wizardResult result = wizardResult.wizardResultSuccess;
			try
			{
				string selectedProjectName = ProjectName;
				string selectedSolutionName = SolutionName;
				string installPath = ProjectInstallPath;
				Solution solution = ApplicationObject.Solution;
				// Stays false unless the first custom parameter is exactly the sentinel string, so
				// a null or empty parameter array takes the known-name path.
				bool projectNameUnknown = false;
				string projectName;
				if ( aCustomParams != null )
				{
					if ( aCustomParams.Length > 0 )
					{
						projectName = (string)aCustomParams[0];
						projectNameUnknown = projectName == "<unknown project name>";
					}
				}
				ProjectManifest manifest;
				// Known name: the form gets the IDE-supplied project name. Unknown: the solution
				// file is taken from the open solution or picked by the user, and the form
				// supplies the project name through its out parameter.
				if ( !projectNameUnknown )
				{
					manifest = CodeRushProjectForm.GetManifest( Owner, selectedProjectName, Language );
				}
				else
				{
					string solutionFileName;
					if ( !solution.IsOpen )
					{
						OpenFileDialog dialog = new OpenFileDialog();
						dialog.Title = "Create New Solution";
						dialog.CheckFileExists = false;
						dialog.Filter = "Solution files (*.sln)|*.sln";
						if ( dialog.ShowDialog( Owner ) == DialogResult.Cancel )
							return wizardResult.wizardResultCancel;
						solutionFileName = dialog.FileName;
						installPath = Path.GetDirectoryName( dialog.FileName );
						selectedSolutionName = Path.GetFileNameWithoutExtension( dialog.FileName );
						dialog.Dispose();
					}
					else
					{
						solutionFileName = solution.FileName;
						selectedSolutionName = Path.GetFileNameWithoutExtension( solutionFileName );
					}
					manifest = CodeRushProjectForm.GetManifest( Owner, out selectedProjectName, Language );
					// The name, solution and directory must be set before installPath is re-read
					// below, because ProjectInstallPath reflects SetLocalDirectory. For example, a
					// solution at C:\Work\Tools.sln with project CR_Foo gives C:\Work\CR_Foo.
					SetProjectName( selectedProjectName );
					SetSolutionName( selectedSolutionName );
					SetLocalDirectory( Path.Combine( Path.GetDirectoryName( solutionFileName ), selectedProjectName ) );
					installPath = ProjectInstallPath;
				}
				// A null manifest means the form was dismissed, which ends in a cancel result.
				if ( manifest != null )
				{
					_Language = manifest._Language;
					// Any non-success result from closing the current solution aborts the run
					// before anything is created.
					result = CloseSolutionIfNeeded();
					if ( result != wizardResult.wizardResultSuccess )
						return result;
					// Order matters: the directory and solution must exist before AddFromTemplate
					// adds the project into them.
					CreateInstallPathIfNeeded();
					CreateSolutionIfNeeded();
					Project coderushProject = solution.AddFromTemplate( Path.Combine( TemplatePath, "PlugInProject" + ProjectFileExtension ), installPath, selectedProjectName, Exclusive );

					Property prop = coderushProject.Properties.Item( "RootNamespace" );
					prop.Value = selectedProjectName;
					prop = coderushProject.Properties.Item( "DefaultNamespace" );
					prop.Value = selectedProjectName;

					// Every configuration builds into PlugInsPath and debugs by starting the host
					// IDE, whose executable path DTE.FullName gives.
					foreach ( Configuration config in coderushProject.ConfigurationManager )
					{
						Properties props = config.Properties;
						Property propOutputPath = props.Item( "OutputPath" );
						propOutputPath.Value = PlugInsPath;
						Property propStartAction = props.Item( "StartAction" );
						propStartAction.Value = 1; //prjStartActionProgram = 1
						Property propStartProgram = props.Item( "StartProgram" );
						propStartProgram.Value = ApplicationObject.FullName;
					}

					Reference devAssemblyReference = AddReference( coderushProject, "DevExpress.CodeRush.Common.dll" );
					// AddReference may return null; CopyLocal is set only when a reference came
					// back.
					if ( devAssemblyReference != null )
						devAssemblyReference.CopyLocal = false;

					ProjectItem projectItem = coderushProject.ProjectItems.AddFromTemplate(Path.Combine(TemplatePath, "AssemblyInfo" + CodeFileExtension), "AssemblyInfo" + CodeFileExtension );
					string shortProjectName = ProjectName;
					// The "CR_" prefix is dropped for the template argument, so "CR_Navigator"
					// becomes "Navigator".
					if ( shortProjectName.StartsWith( "CR_" ) )
						shortProjectName = shortProjectName.Substring( 3 );
					ReplaceArguments(projectItem, new TemplateArgument("PROJECTNAME", shortProjectName ) );
					foreach ( WizardInfo info in manifest )
					{
						switch ( manifest.Language )
						{
							case "Basic":
								// Each item file is installPath plus the entry name with its
								// extension replaced, so "MyPlugIn.x" with ".vb" becomes
								// installPath\MyPlugIn.vb.
								LaunchProjectItemWizard( ApplicationObject, info.WizardType, info.CustomParams, "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}", selectedProjectName, coderushProject.ProjectItems, Path.ChangeExtension( Path.Combine( installPath, info.Name ), CodeFileExtension ), info.Name, "", true );
								break;
							default:
								LaunchProjectItemWizard( ApplicationObject, info.WizardType, info.CustomParams, "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}", selectedProjectName, coderushProject.ProjectItems, Path.ChangeExtension( Path.Combine( installPath, info.Name ), CodeFileExtension ), info.Name, "", true );
								break;
						}
					}
					return wizardResult.wizardResultSuccess;
				}
				return wizardResult.wizardResultCancel;
			}
			catch ( Exception exc )
			{
				// Any exception in the whole run is logged and reported as a failure instead of
				// reaching the IDE.
				DevExpress.CodeRush.Diagnostics.Wizards.Log.SendException( exc );
				return wizardResult.wizardResultFailure;
			}
		}
	}
}
