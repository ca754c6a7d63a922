/*
 * Holds compile-time string constants shared by the loader: a default format version, a category
 * name, two profile file names and XML element names. Because they are const, an assembly that
 * references them embeds the literal values when it is compiled and keeps them until it is
 * rebuilt.
 */
namespace DevExpress.ZenmeRix.Loader
{
	internal sealed class Constants
	{
		/// <summary>
		/// Version string passed whenever StoreToXml or LoadFromXml is called without a version
		/// argument in DemandableItem and DemandableItemTable.
		/// </summary>
		public const string DEFAULT_Version = "1.7";
		public const string STR_Category = "Loader";

		public const string FILE_SystemPlugInProfiles = "system-plugin-profiles.xml";
		public const string FILE_PlugInProfiles = "plugin-profiles.xml";

		public const string XML_Plugins = "plugins";
		public const string XML_Version = "version";
		public const string XML_Plugin = "plugin";
		public const string XML_Filename = "file_name";
		public const string XML_FileLastWriteTime = "last_write_time";
		public const string XML_LoadTime = "load_time";
		public const string XML_Filesize = "file_size";
		public const string XML_EvaluationStatus = "evaluation_status";
		public const string XML_Name = "name";
		public const string XML_Updatelinktext = "update_link_text";
		public const string XML_Updatelinkurl = "update_link_url";
		public const string XML_Assemblytype = "assembly_type";
		public const string XML_Startdate = "start_date";
		public const string XML_Expirationdate = "expiration_date";
		public const string XML_DefaultLoadType = "default_load_type";
		public const string XML_Assemblytitle = "assembly_title";
		public const string XML_Assemblydescription = "assembly_description";
		public const string XML_Assemblyproduct = "assembly_product";
		public const string XML_Assemblycompany = "assembly_company";
		public const string XML_Assemblycopyright = "assembly_copyright";
		public const string XML_Assemblytrademark = "assembly_trademark";
		public const string XML_Assemblyculture = "assembly_culture";
		public const string XML_Assemblyversion = "assembly_version";
		public const string XML_Loadtype = "load_type";
		/// <summary>
		/// DemandableAction writes and reads its two registration flags under these names. Renaming
		/// either one makes ReadElementString reject files that were written with the old name.
		/// </summary>
		public const string XML_Register_in_CR = "register_in_CR";
		public const string XML_Register_in_VS = "register_in_VS";
		public const string XML_Description = "description";
		public const string XML_Visible = "visible";

		/// <summary>
		/// The private constructor keeps the class from being instantiated, so its constants are
		/// reached only through the type name.
		/// </summary>
		private Constants()
		{
		}
	}
}
