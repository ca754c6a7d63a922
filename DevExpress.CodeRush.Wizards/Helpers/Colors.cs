/*
 * Mixes two colours channel by channel with a percentage weight, producing an opaque result.
 */
using System.Runtime.InteropServices;
using System.Drawing;

namespace DevExpress.CodeRush.Wizards.Helpers
{
	[ComVisible(false)]
	sealed class Colors
	{
		private Colors()
		{
		}

		/// <summary>
		/// Each channel is (p*c1 + (100-p)*c2)/100 with integer division. For example, red
		/// (255,0,0) and blue (0,0,255) at 25 give (63,0,191). Alpha is ignored and the result is
		/// fully opaque.
		/// </summary>
		public static Color Blend( Color aColor1, Color aColor2, byte aPercentOfColor1 )
		{
			// Values above 100 are clamped so the second colour's weight never goes negative.
			if ( aPercentOfColor1 > 100 )
				aPercentOfColor1 = 100;

			int lRed1 = aColor1.R;
			int lGreen1 = aColor1.G;
			int lBlue1 = aColor1.B;

			int lRed2 = aColor2.R;
			int lGreen2 = aColor2.G;
			int lBlue2 = aColor2.B;

			int lPercentOfColor2 = 100 - aPercentOfColor1;

			Color lBlendedColor = Color.FromArgb( ( aPercentOfColor1 * lRed1 + lPercentOfColor2 * lRed2 ) / 100, 
												  ( aPercentOfColor1 * lGreen1 + lPercentOfColor2 * lGreen2 ) / 100, 
												  ( aPercentOfColor1 * lBlue1 + lPercentOfColor2 * lBlue2 ) / 100 );
			
			return lBlendedColor;
		}
		
		public static Color Blend( Color aColor1, Color aColor2 )
		{
			return Blend( aColor1, aColor2, 50 );
		}
	}
}
