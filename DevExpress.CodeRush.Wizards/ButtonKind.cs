namespace DevExpress.CodeRush.Wizards
{
	/// <summary>
	/// Specifies a wizard button.
	/// </summary>
	public enum ButtonKind
	{
		/// <summary>
		/// The Cancel button.
		/// </summary>
		Cancel,
		/// <summary>
		/// The Back button.
		/// </summary>
		Back,
		/// <summary>
		/// The Next button.
		/// </summary>
		Next,		
		/// <summary>
		/// The Finish button.
		/// </summary>
		Finish		
	}
}
