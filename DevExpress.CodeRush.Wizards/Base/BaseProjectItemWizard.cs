/*
 * Base for add-item wizards. ParseContextParams copies the host's context array into private
 * fields, and derived wizards read those values through read-only properties. Index 0 of the
 * array, the wizard kind, is not stored.
 */
using EnvDTE;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Base
{
	[ComVisible(false)]
	public abstract class BaseProjectItemWizard : BaseWizard
	{
		private string _ProjectName;
		private ProjectItems _ProjectItems;
		private string _NewItemLocation;
		private string _NewItemName;
		private string _ProductInstallDirectory;
		private bool _RunSilent;
		/// <summary>
		/// Indices 1 to 6 must follow the order in which BaseWizard.LaunchProjectItemWizard builds
		/// the array. A short array or an entry of the wrong type throws on the cast.
		/// </summary>
		protected override void ParseContextParams(object[] contextParams)
		{
			_ProjectName = (string)contextParams[1];
			_ProjectItems = (ProjectItems)contextParams[2];
			_NewItemLocation = (string)contextParams[3];
			_NewItemName = (string)contextParams[4];
			_ProductInstallDirectory = (string)contextParams[5];
			_RunSilent = (bool)contextParams[6];
		}
		public string ProjectName
		{
			get { return _ProjectName; }
		}
		public ProjectItems ProjectItems
		{
			get { return _ProjectItems; }
		}
		public string NewItemLocation
		{
			get { return _NewItemLocation; }
		}
		public string NewItemName
		{
			get { return _NewItemName; }
		}
		public string ProductInstallDirectory
		{
			get { return _ProductInstallDirectory; }
		}
		public bool RunSilent
		{
			get { return _RunSilent; }
		}		
		protected BaseProjectItemWizard()
		{
		}
	}
}
