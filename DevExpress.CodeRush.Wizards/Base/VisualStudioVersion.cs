namespace DevExpress.CodeRush.Wizards.Base
{
	/// <summary>
	/// Specifies a Visual Studio version.
	/// </summary>
	public enum VisualStudioVersion
	{
		/// <summary>
		/// Unknown.
		/// </summary>
		Unknown = 0,
		/// <summary>
		/// Visual Studio .NET 2002 (v7.0).
		/// </summary>
		VS2002 = 1,
		/// <summary>
		/// Visual Studio .NET 2003 (v7.1).
		/// </summary>
		VS2003 = 2,
		/// <summary>
		/// Visual Studio .NET 2005 (v8.0).
		/// </summary>
		VS2005 = 3
	}	
}
