/*
 * Small first- and last-character checks on strings that reject null and empty input.
 */
using System;

namespace DevExpress.CodeRush.Wizards.Helpers
{
	public sealed class StrUtils
	{
		private StrUtils()
		{
		}

		/// <summary>
		/// Throws ArgumentNullException for null and ArgumentException for an empty string.
		/// </summary>
		public static char FirstChar( string value )
		{
			if ( value == null )
				throw new ArgumentNullException( "value" );

			if ( value == string.Empty )
				throw new ArgumentException( "value cannot be empty." );

			return value[0];
		}

		/// <summary>
		/// Null or empty input throws instead of returning false.
		/// </summary>
		public static bool FirstCharIs( string value, char testChar )
		{
			return FirstChar( value ) == testChar;
		}

		public static char LastChar( string value )
		{
			if ( value == null )
				throw new ArgumentNullException( "value" );

			if ( value == string.Empty )
				throw new ArgumentException( "value cannot be empty." );

			return value[value.Length - 1];
		}

		public static bool LastCharIs( string value, char testChar )
		{
			return LastChar( value ) == testChar;
		}
	}
}
