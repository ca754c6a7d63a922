/*
 * Holds the COM ProgIDs and class IDs that the wizards and the Visual Studio automation objects
 * register under. The CLSIDs share one prefix and differ only in their last character. The
 * tool-window CLSID and ProgID are the same strings as the Guid and ProgId attributes on
 * ToolWindowItemWizard.
 */
namespace DevExpress.CodeRush.Wizards
{
	public sealed class Constants
	{
		/// <summary>
		/// ProgIDs of the DTE automation object; ToolWindowItemWizard registers against the 7.1
		/// one.
		/// </summary>
		public const string PROGID_VS2002 = "VisualStudio.DTE.7";
		public const string PROGID_VS2003 = "VisualStudio.DTE.7.1";

		public const string CLSID_StandardPlugInItemWizard = "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB1";
		public const string CLSID_FormDesignerItemWizard = "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB2";
		public const string CLSID_ToolWindowItemWizard = "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB0";
		public const string CLSID_OptionsPageItemWizard = "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB4";
		public const string CLSID_CodeRushProjectWizard = "834E8724-7BA0-4f99-A87F-6E8D6CA2BEB5";

		public const string PROGID_StandardPlugInItemWizard = "DevExpress.CodeRush.Wizards.StandardPlugInItemWizard";
		public const string PROGID_FormDesignerItemWizard = "DevExpress.CodeRush.Wizards.FormDesignerItemWizard";
		public const string PROGID_ToolWindowItemWizard = "DevExpress.CodeRush.Wizards.ToolWindowItemWizard";
		public const string PROGID_OptionsPageItemWizard = "DevExpress.CodeRush.Wizards.OptionsPageItemWizard";
		public const string PROGID_CodeRushProjectWizard = "DevExpress.CodeRush.Wizards.CodeRushProjectWizard";
					
		/// <summary>
		/// With a private constructor, no instance can be created from outside, so the class only
		/// holds constants.
		/// </summary>
		private Constants()
		{
			// don't allow any instances
		}
	}
}
