/*
 * A separator control that draws a single horizontal or vertical line centered in its bounds, over
 * a fill of the parent's background color. The brush and pen are created lazily in OnPaint and are
 * discarded, then rebuilt on the next paint, whenever a property, the parent's color or the system
 * colors change.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using DevExpress.CodeRush.Wizards.Helpers;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Controls
{
	[ComVisible(false)]
	public class Line : Control
	{
		private System.ComponentModel.Container components = null;

		private LineDirection _Direction = LineDirection.Horizontal;
		private Color _LineColor1 = SystemColors.Highlight;
		private Color _LineColor2 = SystemColors.Highlight;
		private byte _LineColor1Percent = 50;
		private float _LineWidth = 2.0F;

		private Brush _BackBrush;
		private Pen _LinePen;

		public Line()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		// Component overrides dispose to clean up the component list.
		protected override void Dispose(bool aDisposing)
		{
			if (aDisposing)
				if (components != null)
					components.Dispose();
			base.Dispose(aDisposing);
		}
		/// <summary>
		/// Disposes and clears the pen so that OnPaint recreates it with the current color,
		/// percentage and width, then forces a repaint. Setters whose changes don't affect the pen,
		/// such as Direction, call it only for that repaint.
		/// </summary>
		protected void InvalidateLinePen()
		{
			if (_LinePen != null)
				_LinePen.Dispose();
			_LinePen = null;
			Refresh();
		}
		/// <summary>
		/// Fills only the clip rectangle with the parent's color so the control blends into its
		/// container, then draws the line across the full width or height.
		/// </summary>
		protected override void OnPaint(PaintEventArgs ea)
		{
			if (_BackBrush == null)
				_BackBrush = new SolidBrush(Parent.BackColor);

			if (_LinePen == null)
				_LinePen = new Pen(Colors.Blend(_LineColor1, _LineColor2, _LineColor1Percent), _LineWidth);

			ea.Graphics.FillRectangle(_BackBrush, ea.ClipRectangle);
			int pos;
			switch (_Direction)
			{
				case LineDirection.Horizontal:
					// The line sits at the integer midpoint: a height of 10 puts it at y = 5, and
					// a height of 9 puts it at y = 4.
					pos = Size.Height / 2;
					ea.Graphics.DrawLine(_LinePen, 0, pos, Size.Width, pos);
					break;
				case LineDirection.Vertical:
					pos = Size.Width / 2;
					ea.Graphics.DrawLine(_LinePen, pos, 0, pos, Size.Height);
					break;
			}
		}
		/// <summary>
		/// The fill brush copies the parent's color, so it is dropped here and rebuilt on the next
		/// paint.
		/// </summary>
		protected override void OnParentBackColorChanged(EventArgs ea)
		{
			if (_BackBrush != null)
				_BackBrush.Dispose();
			_BackBrush = null;
			Refresh();
			base.OnParentBackColorChanged(ea);
		}
		protected override void OnSystemColorsChanged(EventArgs ea)
		{
			if (_BackBrush != null)
				_BackBrush.Dispose();
			_BackBrush = null;

			if (_LinePen != null)
				_LinePen.Dispose();
			_LinePen = null;
			Refresh();
			base.OnSystemColorsChanged(ea);
		}

		[DefaultValue(typeof(LineDirection), "Horizontal")]
		public LineDirection Direction
		{
			get { return _Direction; }
			set
			{
				if (_Direction == value)
					return;
				_Direction = value;
				InvalidateLinePen();
			}
		}
		[DefaultValue(typeof(Color), "Highlight")]
		public Color LineColor1
		{
			get { return _LineColor1; }
			set
			{
				if (_LineColor1 == value)
					return;
				_LineColor1 = value;
				InvalidateLinePen();
			}
		}
		[DefaultValue(typeof(Color), "Highlight")]
		public Color LineColor2
		{
			get { return _LineColor2; }
			set
			{
				if (_LineColor2 == value)
					return;
				_LineColor2 = value;
				InvalidateLinePen();
			}
		}
		[DefaultValue(50)]
		public byte LineColor1Percent
		{
			get { return _LineColor1Percent; }
			set
			{
				// Accepts 0 to 100 and throws above that. An unchanged value returns early without
				// a repaint.
				if (value > 100)
					throw new ArgumentOutOfRangeException("LineColor1Percent");
				if (_LineColor1Percent == value)
					return;
				_LineColor1Percent = value;
				InvalidateLinePen();
			}
		}
		[DefaultValue(2.0F)]
		public float LineWidth
		{
			get { return _LineWidth; }
			set
			{
				if (_LineWidth == value)
					return;
				_LineWidth = value;
				InvalidateLinePen();
			}
		}
	}
}
