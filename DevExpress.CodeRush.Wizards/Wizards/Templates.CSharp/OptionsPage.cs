/*
 * Options page template whose category and page name are the %CATEGORY% and %PAGENAME% text.
 * Static getters let Storage fetch the page's settings without an instance, and the instance
 * properties return the same values.
 */
using System;
using System.ComponentModel;
using DevExpress.CodeRush.Core;

namespace %NAMESPACE%
{
	[UserLevel(UserLevel.Novice)]
	public class %CLASSNAME% : OptionsPage
	{
		public %CLASSNAME%()
		{
			((ISupportInitialize)this).BeginInit();
			((ISupportInitialize)this).EndInit();
		}

		public static string GetCategory()
		{
			return @"%CATEGORY%";
		}
		public static string GetPageName()
		{
			return @"%PAGENAME%";
		}
		public static DecoupledStorage Storage
		{
			get { return CodeRush.Options.GetStorage(GetCategory(), GetPageName()); }
		}
		public override string Category
		{
			get { return GetCategory(); }
		}
		public override string PageName
		{
			get { return GetPageName(); }
		}
	}
}
