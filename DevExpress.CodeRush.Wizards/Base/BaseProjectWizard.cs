/*
 * Base for new-project wizards. It reads the project context array into fields and derives two
 * paths from it: ProjectInstallPath, which is the local directory, and SolutionInstallPath, the
 * folder for the .sln file. Derived wizards can override the parsed name and directory through the
 * Set methods. Helpers close an open solution, create the project folder and create and save a new
 * solution, in that order, before the project is added.
 */
using System;
using System.IO;
using EnvDTE;
using DevExpress.CodeRush.Wizards.Helpers;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Base
{
	[ComVisible(false)]
	public abstract class BaseProjectWizard : BaseWizard
	{		
		private string _ProjectName;
		private string _LocalDirectory;
		private string _InstallationDirectory;
		private bool _Exclusive;
		private string _SolutionName;
		private bool _RunSilent;
		private string _SolutionInstallPath;
		/// <summary>
		/// Index 0 of the context array, the wizard kind, is skipped; indices 1 to 6 are read in a
		/// fixed order, so a short array or an entry of the wrong type throws.
		/// </summary>
		protected override void ParseContextParams(object[] contextParams)
		{
			_ProjectName = (string)contextParams[1];
			_LocalDirectory = (string)contextParams[2];
			_InstallationDirectory = (string)contextParams[3];
			_Exclusive = (bool)contextParams[4];
			_SolutionName = (string)contextParams[5];
			_RunSilent = (bool)contextParams[6];
		}	
		/// <summary>
		/// Acts only in exclusive mode with a solution open. If the solution is unsaved, the user
		/// is prompted; Cancel returns wizardResultCancel without closing, so callers should stop
		/// on that result. Otherwise the solution closes and is saved only on Yes.
		/// </summary>
		protected wizardResult CloseSolutionIfNeeded()
		{
			Solution solution = ApplicationObject.Solution;
			if (Exclusive && solution.IsOpen)
			{
				bool saveChanges = false;
				if (!solution.Saved)
				{
					vsPromptResult res = ApplicationObject.ItemOperations.PromptToSave;
					if (res == vsPromptResult.vsPromptResultCancelled)
						return wizardResult.wizardResultCancel;
					saveChanges = res == vsPromptResult.vsPromptResultYes;
				}
				solution.Close(saveChanges);
			}
			return wizardResult.wizardResultSuccess;
		}
		/// <summary>
		/// Directory.CreateDirectory also creates missing parents, so calling this first makes the
		/// SolutionInstallPath folder exist; CreateSolutionIfNeeded checks that folder.
		/// </summary>
		protected void CreateInstallPathIfNeeded()
		{
			if (!Directory.Exists(ProjectInstallPath))
				Directory.CreateDirectory(ProjectInstallPath);
		}
		/// <summary>
		/// Does nothing if a solution is already open, the solution folder is absent or no solution
		/// name was given. SaveAs runs only while the new solution reports unsaved.
		/// </summary>
		protected void CreateSolutionIfNeeded()
		{
			Solution solution = ApplicationObject.Solution;
			if ((!solution.IsOpen) &&
					(Directory.Exists(SolutionInstallPath)) &&
					(_SolutionName != null) &&
					(_SolutionName != string.Empty))
			{
				solution.Create(SolutionInstallPath, SolutionName);
				if (!solution.Saved)
					solution.SaveAs(Path.Combine(SolutionInstallPath, SolutionName + ".sln"));
			}
		}
		protected void SetLocalDirectory(string newPath)
		{
			_LocalDirectory = newPath;
		}
		protected void SetProjectName(string newName)
		{
			_ProjectName = newName;
		}
		protected void SetSolutionName(string newName)
		{
			_SolutionName = newName;
		}

		public string ProjectName
		{
			get { return _ProjectName; }
		}
		public string LocalDirectory
		{
			get { return _LocalDirectory; }
		}
		public string InstallationDirectory
		{
			get { return _InstallationDirectory; }
		}
		public bool Exclusive
		{
			get { return _Exclusive; }
		}
		public string SolutionName
		{
			get { return _SolutionName; }
		}
		public bool RunSilent
		{
			get { return _RunSilent; }
		}
		public bool CreateDirectoryForSolution
		{
			get { return _SolutionName != null && _SolutionName != string.Empty; }
		}
		public string ProjectInstallPath
		{
			get
			{
				return _LocalDirectory;
			}
		}
		/// <summary>
		/// Without a solution name, this returns LocalDirectory and caches nothing. Otherwise it
		/// drops a trailing separator, a ProjectName suffix (a plain string match) and a trailing
		/// separator again, then caches the result. Later calls to SetLocalDirectory or
		/// SetProjectName do not change a cached value. For example, "C:\Work\MyApp\" with project
		/// "MyApp" becomes "C:\Work\MyApp", then "C:\Work\", then "C:\Work".
		/// </summary>
		public string SolutionInstallPath
		{
			get
			{
				if (_SolutionInstallPath == null)
				{
					if (!CreateDirectoryForSolution)
						return _LocalDirectory;
					_SolutionInstallPath = _LocalDirectory;
					if (StrUtils.LastCharIs(_SolutionInstallPath, Path.DirectorySeparatorChar))
						_SolutionInstallPath = _SolutionInstallPath.Substring(0, _SolutionInstallPath.Length - 1);
					if (_SolutionInstallPath.EndsWith(_ProjectName))
						_SolutionInstallPath = _SolutionInstallPath.Substring(0, _SolutionInstallPath.Length - _ProjectName.Length);
					if (StrUtils.LastCharIs(_SolutionInstallPath, Path.DirectorySeparatorChar))
						_SolutionInstallPath = _SolutionInstallPath.Substring(0, _SolutionInstallPath.Length - 1);
				}
				return _SolutionInstallPath;
			}
		}
		protected BaseProjectWizard()
		{
		}
	}
}
