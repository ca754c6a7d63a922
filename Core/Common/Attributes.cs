/*
 * Assembly-level attributes that describe a plug-in assembly to the loader: its name, its
 * ZenmeRixAssemblyType, an optional evaluation window held as two dates, and for
 * ZenmeRixAssemblyAttribute a default PlugInLoadType. ZenmeRixAssemblyAttribute and
 * CodeRushAssemblyAttribute both parse their dates through ParseDate, so an absent date becomes
 * DateTime.MinValue in the same way for each. ZenmeRixAuthorizedAssemblyAttribute carries only a
 * LoadAuthorization value.
 */
using System;

namespace DevExpress.CodeRush.Common
{
	[AttributeUsage(AttributeTargets.Assembly)]
	public class ZenmeRixAssemblyAttribute : Attribute
	{
		private string _Name;
		private ZenmeRixAssemblyType _Type;
		private PlugInLoadType _DefaultLoadType;
		/// <summary>
		/// DateTime.MinValue marks "no date". It stays that way when the three-argument constructor
		/// is used, or when the date text is null or empty.
		/// </summary>
		private DateTime _StartDate = DateTime.MinValue;
		private DateTime _ExpirationDate = DateTime.MinValue;
		/// <summary>
		/// These are settable properties, so they can be given as named arguments where the
		/// attribute is applied. Until then they hold empty strings rather than null.
		/// </summary>
		private string _UpdateLinkText = String.Empty;
		private string _UpdateURL = String.Empty;

		public ZenmeRixAssemblyAttribute(string name, ZenmeRixAssemblyType type, PlugInLoadType defaultLoadType)
		{
			_Name = name;
			_Type = type;
			_DefaultLoadType = defaultLoadType;
		}
		// Evaluation copies: dates as "yyyy-MM-dd", empty for none.
		public ZenmeRixAssemblyAttribute(string name, ZenmeRixAssemblyType type, PlugInLoadType defaultLoadType, string startDate, string expirationDate)
			: this(name, type, defaultLoadType)
		{
			_StartDate = ParseDate(startDate);
			_ExpirationDate = ParseDate(expirationDate);
		}

		/// <summary>
		/// Null and empty text both give MinValue. Any text not exactly in the four-digit-year,
		/// two-digit-month, two-digit-day form makes ParseExact throw FormatException, and that
		/// happens when the attribute is read by reflection, since that is when its constructor
		/// runs.
		/// </summary>
		internal static DateTime ParseDate(string date)
		{
			if (date == null || date.Length == 0)
				return DateTime.MinValue;
			return DateTime.ParseExact(date, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
		}

		public string Name { get { return _Name; } }
		public ZenmeRixAssemblyType Type { get { return _Type; } }
		public PlugInLoadType DefaultLoadType { get { return _DefaultLoadType; } }
		public DateTime StartDate { get { return _StartDate; } }
		public DateTime ExpirationDate { get { return _ExpirationDate; } }
		public string UpdateLinkText { get { return _UpdateLinkText; } set { _UpdateLinkText = value; } }
		public string UpdateURL { get { return _UpdateURL; } set { _UpdateURL = value; } }
	}

	[AttributeUsage(AttributeTargets.Assembly)]
	public class CodeRushAssemblyAttribute : Attribute
	{
		private string _Name;
		private ZenmeRixAssemblyType _AssemblyType;
		private DateTime _StartDate = DateTime.MinValue;
		private DateTime _ExpirationDate = DateTime.MinValue;
		private string _UpdateLinkText = String.Empty;
		private string _UpdateURL = String.Empty;

		public CodeRushAssemblyAttribute(string name, ZenmeRixAssemblyType assemblyType)
		{
			_Name = name;
			_AssemblyType = assemblyType;
		}
		/// <summary>
		/// The dates follow the same rules as the evaluation constructor of
		/// ZenmeRixAssemblyAttribute because this constructor calls its ParseDate. Unlike that
		/// attribute, this one carries no load type.
		/// </summary>
		public CodeRushAssemblyAttribute(string name, ZenmeRixAssemblyType assemblyType, string startDate, string expirationDate)
			: this(name, assemblyType)
		{
			_StartDate = ZenmeRixAssemblyAttribute.ParseDate(startDate);
			_ExpirationDate = ZenmeRixAssemblyAttribute.ParseDate(expirationDate);
		}

		public string Name { get { return _Name; } }
		public ZenmeRixAssemblyType AssemblyType { get { return _AssemblyType; } }
		public DateTime StartDate { get { return _StartDate; } }
		public DateTime ExpirationDate { get { return _ExpirationDate; } }
		public string UpdateLinkText { get { return _UpdateLinkText; } set { _UpdateLinkText = value; } }
		public string UpdateURL { get { return _UpdateURL; } set { _UpdateURL = value; } }
	}

	[AttributeUsage(AttributeTargets.Assembly)]
	public class ZenmeRixAuthorizedAssemblyAttribute : Attribute
	{
		private LoadAuthorization _Authorization;

		public ZenmeRixAuthorizedAssemblyAttribute(LoadAuthorization authorization)
		{
			_Authorization = authorization;
		}

		public LoadAuthorization Authorization { get { return _Authorization; } }
	}
}
