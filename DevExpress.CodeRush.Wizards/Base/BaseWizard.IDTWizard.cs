using System;
using EnvDTE;
using DevExpress.CodeRush.Wizards.Helpers;

namespace DevExpress.CodeRush.Wizards.Base
{
	public abstract partial class BaseWizard
	{
		// Visual Studio runs the wizard with the context of the .vsz launch; the first custom param is the
		// language that the .vsz names (its Param= line), the others go to the wizard.
		void IDTWizard.Execute(object Application, IntPtr hwndOwner, ref object[] ContextParams, ref object[] CustomParams, ref wizardResult retval)
		{
			_ApplicationObject = (DTE)Application;
			_OwnerHandle = hwndOwner;
			_Owner = new Win32Window(hwndOwner);
			CalcVSVersion(_ApplicationObject);
			ParseContextParams(ContextParams);
			// A null CustomParams is treated as an empty array.
			object[] customParams = CustomParams == null ? new object[0] : CustomParams;
			if (customParams.Length > 0)
			{
				// The first custom param is taken as the language and removed. For example,
				// {"Basic", "A"} sets Language to "Basic" and passes {"A"} to Execute.
				_Language = (string)customParams[0];
				object[] rest = new object[customParams.Length - 1];
				Array.Copy(customParams, 1, rest, 0, rest.Length);
				customParams = rest;
			}
			retval = Execute(customParams);
		}
	}
}
