/*
 * The outcome a wizard type's Execute returns to its caller.
 */
namespace DevExpress.CodeRush.Wizards
{
	public enum WizardResult
	{
		Succeeded,
		Cancelled,
		Failed
	}
}
