// A stand-in for the DevExpress control library (Utils: view styles, alignment, display formats, themes), written for this project.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.CodeRush.Controls.Utils
{
	public enum HorzAlignment { Default, Near, Center, Far }
	public enum VertAlignment { Default, Top, Center, Bottom }

	[Flags]
	public enum StyleOptions { None = 0, UseBackColor = 1, UseForeColor = 2, UseFont = 4, UseHorzAlignment = 8, UseWordWrap = 16, UseVertAlignment = 256, UseDrawEndEllipsis = 512 }

	public enum FormatType { None, Custom }

	// How a cell or an editor looks: colours, font, alignment, wrapping; StrFormat and the brushes follow them.
	public class ViewStyle
	{
		private SolidBrush _BackBrush;
		private SolidBrush _ForeBrush;
		private Brush _CustomBackBrush;

		public ViewStyle(string name, string parentName, Font font, string description, StyleOptions options, bool wordWrap, bool drawEndEllipsis, bool rightToLeft, HorzAlignment hAlignment, VertAlignment vAlignment, Brush backBrush, Color backColor, Color foreColor)
		{
			Name = name;
			ParentName = parentName;
			Font = font;
			Description = description;
			Options = options;
			WordWrap = wordWrap;
			DrawEndEllipsis = drawEndEllipsis;
			RightToLeft = rightToLeft;
			HAlignment = hAlignment;
			VAlignment = vAlignment;
			_CustomBackBrush = backBrush;
			BackColor = backColor;
			ForeColor = foreColor;
		}

		internal ViewStyle(string name, ViewStyle parent)
			: this(name, parent == null ? "" : parent.Name, parent == null ? null : parent.Font, "", parent == null ? StyleOptions.None : parent.Options,
				parent != null && parent.WordWrap, parent != null && parent.DrawEndEllipsis, parent != null && parent.RightToLeft,
				parent == null ? HorzAlignment.Default : parent.HAlignment, parent == null ? VertAlignment.Default : parent.VAlignment,
				parent == null ? null : parent._CustomBackBrush, parent == null ? Color.Empty : parent.BackColor, parent == null ? Color.Empty : parent.ForeColor)
		{
		}

		public string Name { get; private set; }
		public string ParentName { get; private set; }
		public string Description { get; set; }
		public Color BackColor { get; set; }
		public Color ForeColor { get; set; }
		public Font Font { get; set; }
		public StyleOptions Options { get; set; }
		public bool WordWrap { get; set; }
		public bool DrawEndEllipsis { get; set; }
		public bool RightToLeft { get; set; }
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }

		public Brush BackBrush
		{
			get
			{
				if (_CustomBackBrush != null)
					return _CustomBackBrush;
				Color color = BackColor.IsEmpty ? SystemColors.Window : BackColor;
				if (_BackBrush == null || _BackBrush.Color != color)
					_BackBrush = new SolidBrush(color);
				return _BackBrush;
			}
		}

		public Brush ForeBrush
		{
			get
			{
				Color color = ForeColor.IsEmpty ? SystemColors.WindowText : ForeColor;
				if (_ForeBrush == null || _ForeBrush.Color != color)
					_ForeBrush = new SolidBrush(color);
				return _ForeBrush;
			}
		}

		public StringFormat StrFormat
		{
			get
			{
				StringFormat result = new StringFormat();
				result.Alignment = ToStringAlignment((int)HAlignment);
				result.LineAlignment = ToStringAlignment((int)VAlignment);
				if (!WordWrap)
					result.FormatFlags |= StringFormatFlags.NoWrap;
				if (RightToLeft)
					result.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
				result.Trimming = DrawEndEllipsis ? StringTrimming.EllipsisCharacter : StringTrimming.Character;
				result.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
				return result;
			}
		}

		// Both alignments run Default, Near/Top, Center, Far/Bottom.
		private static StringAlignment ToStringAlignment(int value)
		{
			if (value == 2)
				return StringAlignment.Center;
			return value == 3 ? StringAlignment.Far : StringAlignment.Near;
		}
	}

	// A control's named styles.
	public class ViewStyles : KeyedCollection<string, ViewStyle>
	{
		// A new style named name, starting from the style parentName when there is one; it replaces a style of the same name.
		public ViewStyle Add(string name, string parentName)
		{
			ViewStyle parent = parentName != null && Contains(parentName) ? this[parentName] : null;
			ViewStyle result = new ViewStyle(name, parent);
			if (Contains(name))
				Remove(name);
			Add(result);
			return result;
		}

		protected override string GetKeyForItem(ViewStyle item)
		{
			return item.Name;
		}
	}

	// How an editor turns its value into the text it shows.
	public class FormatInfo
	{
		private string _FormatString = "";

		public FormatType FormatType { get; set; }
		public IFormatProvider Format { get; set; }
		public string FormatString
		{
			get { return _FormatString; }
			set { _FormatString = value ?? ""; }
		}

		public string GetDisplayText(object value)
		{
			if (value == null || value == DBNull.Value)
				return "";
			if (FormatType == FormatType.Custom && Format != null)
			{
				ICustomFormatter formatter = Format.GetFormat(typeof(ICustomFormatter)) as ICustomFormatter;
				if (formatter != null)
					return formatter.Format(FormatString, value, Format);
			}
			IFormattable formattable = value as IFormattable;
			if (formattable != null && FormatString.Length > 0)
				return formattable.ToString(FormatString, Format);
			return Convert.ToString(value, Format);
		}
	}

	public class LookAndFeelOptions
	{
		public bool UseWindowsXPTheme { get; set; }
	}

	public static class WXPaint
	{
		public static class Painter
		{
			// Whether controls are drawn with the system's visual styles (themes).
			public static bool ThemesEnabled
			{
				get { return Application.RenderWithVisualStyles; }
			}
		}
	}
}
