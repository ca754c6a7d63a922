namespace DevExpress.CodeRush.Wizards
{
	/// <summary>
	/// The abstract base class for all CodeRush wizard types.
	/// </summary>
	/// <remarks>
	/// To add your own template, simply create a type that inherits from BaseProjectWizardType.
	/// Implement the BaseProjectWizardType.Description property to return a description of your wizard type.
	/// Implement the BaseProjectWizardType.Execute method to create your project items.
	/// Override BaseProjectWizardType.GetWizardPage and BaseProjectWizardType.WizardPageCount to add wizard pages.
	/// </remarks>
	public abstract class BaseProjectWizardType
	{
		/// <summary>
		/// Creates the wizard project items.
		/// </summary>
		/// <param name="context">The context of the domain in which the user is working, such as the DTE, VSVersion, etc.</param>
		/// <returns>The result of the wizard execution (success, cancelled, failed).</returns>
		protected internal abstract WizardResult Execute(WizardContext context);
		/// <summary>
		/// Gets the description of the wizard type.
		/// </summary>
		protected internal abstract string Description { get; }
			
		/// <summary>
		/// Returns the wizard page at the specified index.
		/// </summary>
		/// <param name="index">The desired page's index. The array of wizard pages is zero-based.</param>
		/// <returns>The requested wizard page.</returns>
		protected internal virtual BaseProjectWizardPage GetWizardPage(int index)
		{
			// The base type has no pages, which matches its WizardPageCount of zero. A subclass
			// that adds pages should override both members so that every index from 0 to
			// WizardPageCount - 1 returns a page.
			return null;
		}
		/// <summary>
		/// Gets the number of pages to be displayed by the wizard.
		/// </summary>
		protected internal virtual int WizardPageCount { get { return 0; } }
	}
}
