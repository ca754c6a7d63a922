/*
 * TransparentBitmap pairs a bitmap with the colour to treat as transparent. GraphicUtilities turns
 * a colour into an eight-digit hex ARGB string and parses that string back.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace DevExpress.CodeRush.Drawing
{
	public class TransparentBitmap
	{
		private Bitmap _Bitmap;
		private Color _TransparentColor;

		public Bitmap Bitmap { get { return _Bitmap; } set { _Bitmap = value; } }
		public Color TransparentColor { get { return _TransparentColor; } set { _TransparentColor = value; } }
	}

	public sealed class GraphicUtilities
	{
		private GraphicUtilities()
		{
		}

		public static string ColorToString(Color color)
		{
			// For example, opaque red (ARGB FF,FF,00,00) gives "FFFF0000".
			return color.ToArgb().ToString("X8", CultureInfo.InvariantCulture);
		}
		public static Color StringToColor(string value)
		{
			// Null or empty input gives Color.Empty instead of a parse error.
			if (value == null || value.Length == 0)
				return Color.Empty;
			// HexNumber parsing reads "FFFF0000" as the Int32 -65536, which FromArgb takes back as
			// opaque red.
			return Color.FromArgb(Int32.Parse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture));
		}
	}
}
