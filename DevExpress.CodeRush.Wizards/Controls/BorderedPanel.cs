/*
 * A panel that paints its own background and one-pixel-inset border. Each fill is a color that
 * Colors.Blend makes from two colors and a percentage. The brush and pen are rebuilt whenever a
 * color, percentage or width changes, or when system colors change, and the panel is then
 * repainted. The inherited BackColor and BorderStyle are hidden from the designer because the
 * blend drives them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.CodeRush.Wizards.Helpers;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace DevExpress.CodeRush.Wizards.Controls
{
	[ComVisible(false)]
	public class BorderedPanel : Panel
	{
		private System.ComponentModel.Container components = null;

		private Color _BackColor1 = SystemColors.Control;
		private Color _BackColor2 = SystemColors.Control;
		private byte _BackColor1Percent = 50;
		private Color _BorderColor1 = SystemColors.WindowFrame;
		private Color _BorderColor2 = SystemColors.WindowFrame;
		private byte _BorderColor1Percent = 50;
		private float _BorderWidth = 1.0F;

		private Brush _BackBrush;
		private Pen _BorderPen;

		public BorderedPanel()
		{
			// The brush and pen must exist before the first paint, so they are built before the
			// designer call.
			SetBackColor();
			SetBorderPen();

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// With UserPaint and AllPaintingInWmPaint set, OnPaint does all drawing; double
			// buffering avoids flicker during resize.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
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
		/// The rectangle shrinks by one pixel because DrawRectangle covers width+1 by height+1
		/// pixels. Without this, the right and bottom border edges would fall outside the client
		/// area.
		/// </summary>
		protected override void OnPaint(PaintEventArgs ea)
		{
			Rectangle rect = ClientRectangle;
			rect.Height -= 1;
			rect.Width -= 1;
			ea.Graphics.FillRectangle(_BackBrush, rect);
			ea.Graphics.DrawRectangle(_BorderPen, rect);
		}
		/// <summary>
		/// Repaints the whole panel so that the border is redrawn at the new edges and not just in
		/// the newly exposed area.
		/// </summary>
		protected override void OnResize(EventArgs ea)
		{
			Refresh();

			base.OnResize(ea);
		}
		/// <summary>
		/// The defaults are system colors, so the blend is recomputed when the theme changes.
		/// </summary>
		protected override void OnSystemColorsChanged(EventArgs ea)
		{
			SetBackColor();
			SetBorderPen();
			Refresh();
			base.OnSystemColorsChanged(ea);
		}

		/// <summary>
		/// Writes the blend into the inherited BackColor so that child controls and
		/// OnBackColorChanged listeners see the painted color. The old brush is disposed before it
		/// is replaced.
		/// </summary>
		protected void SetBackColor()
		{
			// Hide panel's BackColor and use our colors
			BackColor = Colors.Blend(_BackColor1, _BackColor2, _BackColor1Percent);

			if (_BackBrush != null)
				_BackBrush.Dispose();
			_BackBrush = new SolidBrush(BackColor);

			OnBackColorChanged(EventArgs.Empty);
		}
		protected void SetBorderPen()
		{
			if (_BorderPen != null)
				_BorderPen.Dispose();
			_BorderPen = new Pen(Colors.Blend(_BorderColor1, _BorderColor2, _BorderColor1Percent), _BorderWidth);
		}
		// Hide base class properties
		[Browsable(false)]
		public new Color BackColor
		{
			get { return base.BackColor; }
			set { base.BackColor = value; }
		}
		[DefaultValue(typeof(Color), "Control")]
		public Color BackColor1
		{
			get { return _BackColor1; }
			set
			{
				if (_BackColor1 != value)
				{
					_BackColor1 = value;
					SetBackColor();
					Refresh();
				}
			}
		}
		[DefaultValue(typeof(Color), "Control")]
		public Color BackColor2
		{
			get { return _BackColor2; }
			set
			{
				if (_BackColor2 != value)
				{
					_BackColor2 = value;
					SetBackColor();
					Refresh();
				}
			}
		}
		/// <summary>
		/// Accepts 0 to 100 and throws above that. Like the other setters, it rebuilds and repaints
		/// only when the value actually changes.
		/// </summary>
		[DefaultValue(50)]
		public byte BackColor1Percent
		{
			get { return _BackColor1Percent; }
			set
			{
				if (value > 100)
					throw new ArgumentOutOfRangeException("BackColor1Percent");
				if (_BackColor1Percent != value)
				{
					_BackColor1Percent = value;
					SetBackColor();
					Refresh();
				}
			}
		}
		[Browsable(false)]
		public new BorderStyle BorderStyle
		{
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}
		[DefaultValue(typeof(Color), "WindowFrame")]
		public Color BorderColor1
		{
			get { return _BorderColor1; }
			set
			{
				if (_BorderColor1 != value)
				{
					_BorderColor1 = value;
					SetBorderPen();
					Refresh();
				}
			}
		}
		[DefaultValue(typeof(Color), "WindowFrame")]
		public Color BorderColor2
		{
			get { return _BorderColor2; }
			set
			{
				if (_BorderColor2 != value)
				{
					_BorderColor2 = value;
					SetBorderPen();
					Refresh();
				}
			}
		}
		[DefaultValue(50)]
		public byte BorderColor1Percent
		{
			get { return _BorderColor1Percent; }
			set
			{
				if (value > 100)
					throw new ArgumentOutOfRangeException("BorderColor1Percent");
				if (_BorderColor1Percent != value)
				{
					_BorderColor1Percent = value;
					SetBorderPen();
					Refresh();
				}
			}
		}
		[DefaultValue(1.0F)]
		public float BorderWidth
		{
			get { return _BorderWidth; }
			set
			{
				if (_BorderWidth < 0)
					throw new ArgumentOutOfRangeException("BorderWidth");
				if (_BorderWidth != value)
				{
					_BorderWidth = value;
					SetBorderPen();
					Refresh();
				}
			}
		}
	}
}
