using System;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards
{
	// Shows a plug-in file name as CodeRush names it: with the format "OP", an options page's name begins with
	// "Opt" (as OptMessageLog does).
	[ComVisible(false)]
	public class PlugInNameFormatter : IFormatProvider, ICustomFormatter
	{
		private const string STR_OptionsPage = "OP";
		private const string STR_OptionsPagePrefix = "Opt";

		public object GetFormat(Type formatType)
		{
			return formatType == typeof(ICustomFormatter) ? this : null;
		}

		public string Format(string format, object arg, IFormatProvider formatProvider)
		{
			// Convert.ToString turns a null arg into an empty string, so Trim never sees null.
			string name = Convert.ToString(arg).Trim();
			// An empty name stays empty and an existing "Opt" prefix is not doubled; any other
			// format only trims.
			if (format == STR_OptionsPage && name.Length > 0 && !name.StartsWith(STR_OptionsPagePrefix))
				return STR_OptionsPagePrefix + name;
			return name;
		}
	}
}
