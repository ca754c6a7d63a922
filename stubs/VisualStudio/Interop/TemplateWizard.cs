// Stand-in: the exception of Visual Studio's template wizards (Microsoft.VisualStudio.TemplateWizard), which no package serves.
using System;

namespace Microsoft.VisualStudio.TemplateWizard
{
	// A template wizard was cancelled: Visual Studio creates nothing from the template.
	[Serializable]
	public class WizardCancelledException : Exception
	{
		public WizardCancelledException()
		{
		}
		public WizardCancelledException(string message) : base(message)
		{
		}
		protected WizardCancelledException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
