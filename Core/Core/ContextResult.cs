namespace DevExpress.CodeRush.Core
{
	// What a context resolves to.
	public enum ContextResult
	{
		Unknown,
		Satisfied,
		NotSatisfied
	}
}
