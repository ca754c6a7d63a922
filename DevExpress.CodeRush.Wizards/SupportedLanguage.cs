/*
 * Languages a wizard can target, as bit flags that combine.
 */
using System;

namespace DevExpress.CodeRush.Wizards
{
	[Flags]
	public enum SupportedLanguage
	{
		CSharp = 1,
		Basic = 1 << 1
	}
}
