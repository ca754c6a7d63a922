/*
 * Provides an assertion that throws AssertException in every build configuration rather than only
 * in debug builds.
 */
using System;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Helpers
{
	[Serializable]
	[ComVisible( false )]
	public sealed class AssertException : SystemException
	{
		public AssertException() {}
		public AssertException( string aMessage ) : base( aMessage ) {}
		public AssertException( string aMessage, Exception aInnerException ) : base( aMessage, aInnerException ) {}
	}

	[ComVisible( false )]
	sealed class Debug
	{
		private Debug()
		{
		}

		/// <summary>
		/// A false expression raises AssertException carrying the given message.
		/// </summary>
		public static void Assert( bool aExpression, string aMessage )
		{
			if ( !aExpression )
				throw new AssertException( aMessage );
		}
	}
}
