namespace DevExpress.CodeRush.Wizards.Controls
{
	/// <summary>
	/// Specifies the direction the line is drawn.
	/// </summary>
	public enum LineDirection
	{
		/// <summary>
		/// The line is vertical.
		/// </summary>
		Vertical = 1,
		/// <summary>
		/// The line is horizontal.
		/// </summary>
		Horizontal = 0
	}
}
