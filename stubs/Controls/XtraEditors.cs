// A stand-in for the DevExpress control library (XtraEditors: editors, their buttons and repository items), written for this project.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.CodeRush.Controls.Utils;
using DevExpress.CodeRush.Controls.XtraEditors.Controls;
using DevExpress.CodeRush.Controls.XtraEditors.Repository;

namespace DevExpress.CodeRush.Controls.XtraEditors.Controls
{
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D }
	public enum ButtonPredefines { Glyph, Combo, Down }

	// A button an editor shows beside its text: Combo and Down drop the list down, the spin editor's button steps the value.
	public class EditorButton
	{
		public EditorButton()
			: this(ButtonPredefines.Glyph)
		{
		}

		public EditorButton(ButtonPredefines kind)
		{
			Kind = kind;
		}

		public ButtonPredefines Kind { get; set; }
	}
}

namespace DevExpress.CodeRush.Controls.XtraEditors.Repository
{
	// An editor's settings. Those of an editor on a form act on that editor (Owner).
	public class RepositoryItem : Component, ISupportInitialize
	{
		private BorderStyles _BorderStyle;
		private bool _Enabled = true;

		internal Control Owner;

		public string Name { get; set; }
		public ViewStyle Style { get; set; }
		public FormatInfo DisplayFormat { get; } = new FormatInfo();

		public bool Enabled
		{
			get { return Owner == null ? _Enabled : Owner.Enabled; }
			set
			{
				_Enabled = value;
				if (Owner != null)
					Owner.Enabled = value;
			}
		}

		public BorderStyles BorderStyle
		{
			get { return _BorderStyle; }
			set
			{
				_BorderStyle = value;
				bool flat = value != BorderStyles.Default && value != BorderStyles.Style3D;
				if (Owner is TextBoxBase)
					((TextBoxBase)Owner).BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : flat ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D;
				else if (Owner is ComboBox)
					((ComboBox)Owner).FlatStyle = flat ? FlatStyle.Flat : FlatStyle.Standard;
				else if (Owner is UpDownBase)
					((UpDownBase)Owner).BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : flat ? System.Windows.Forms.BorderStyle.FixedSingle : System.Windows.Forms.BorderStyle.Fixed3D;
			}
		}

		public string GetDisplayText(object editValue)
		{
			return DisplayFormat.GetDisplayText(editValue);
		}

		public void BeginInit()
		{
			ISupportInitialize owner = Owner as ISupportInitialize;
			if (owner != null)
				owner.BeginInit();
		}

		public void EndInit()
		{
			ISupportInitialize owner = Owner as ISupportInitialize;
			if (owner != null)
				owner.EndInit();
		}
	}

	public class MaskData
	{
		public string Blank { get; set; }
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		public MaskData MaskData { get; } = new MaskData();
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		public List<EditorButton> Buttons { get; } = new List<EditorButton>();
	}

	public class RepositoryItemComboBox : RepositoryItemButtonEdit
	{
		// The drop-down's items.
		public ComboBox.ObjectCollection Items
		{
			// Works only once an editor owns these settings: a repository item on its own has a
			// null Owner and throws here, whereas in XtraEditors the item keeps its own list.
			get { return ((ComboBox)Owner).Items; }
		}
	}

	public class RepositoryItemSpinEdit : RepositoryItemButtonEdit
	{
		/// <summary>
		/// Every spin setting reads and writes the owning NumericUpDown, so without an owner each
		/// of them throws, unlike XtraEditors, where the repository item stores the values itself.
		/// </summary>
		private NumericUpDown Spin
		{
			get { return (NumericUpDown)Owner; }
		}

		public decimal Increment
		{
			get { return Spin.Increment; }
			set { Spin.Increment = value; }
		}

		// Whether the value may have a fraction; when not, it is rounded to a whole number.
		public bool IsFloatValue
		{
			get { return Spin.DecimalPlaces > 0; }
			set
			{
				Spin.DecimalPlaces = value ? 2 : 0;
				if (!value)
					Spin.Value = Math.Round(Spin.Value);
			}
		}

		public decimal MinValue
		{
			get { return Spin.Minimum; }
			set { Spin.Minimum = value; }
		}

		public decimal MaxValue
		{
			get { return Spin.Maximum; }
			set { Spin.Maximum = value; }
		}

		public bool UseCtrlIncrement { get; set; }
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		// The text beside the check box.
		public string Caption
		{
			// Needs an owning check box; with no Owner this throws, unlike XtraEditors, where the
			// repository item keeps the caption itself.
			get { return Owner.Text; }
			set { Owner.Text = value; }
		}
	}
}

namespace DevExpress.CodeRush.Controls.XtraEditors
{
	public class SimpleButton : Button
	{
	}

	public class TextEdit : TextBox
	{
		private RepositoryItemTextEdit _Properties;

		public TextEdit()
			: this(new RepositoryItemTextEdit())
		{
		}

		internal TextEdit(RepositoryItemTextEdit properties)
		{
			_Properties = properties;
			_Properties.Owner = this;
		}

		public RepositoryItemTextEdit Properties
		{
			get { return _Properties; }
		}

		public object EditValue
		{
			// Stored as text: a number set here reads back as a string, whereas XtraEditors gives
			// back the object that was assigned.
			get { return Text; }
			set { Text = Convert.ToString(value); }
		}
	}

	public class MemoEdit : TextEdit
	{
		public MemoEdit()
			: base(new RepositoryItemMemoEdit())
		{
			Multiline = true;
			ScrollBars = ScrollBars.Vertical;
		}

		public new RepositoryItemMemoEdit Properties
		{
			get { return (RepositoryItemMemoEdit)base.Properties; }
		}
	}

	// A text box with a drop-down list of Properties.Items; any text may be typed.
	public class ComboBoxEdit : ComboBox
	{
		private RepositoryItemComboBox _Properties = new RepositoryItemComboBox();

		public ComboBoxEdit()
		{
			_Properties.Owner = this;
		}

		public RepositoryItemComboBox Properties
		{
			get { return _Properties; }
		}

		public object EditValue
		{
			get { return Text; }
			set { Text = Convert.ToString(value); }
		}
	}

	// A number box with spin buttons; without Properties.MinValue/MaxValue it has no limits.
	public class SpinEdit : NumericUpDown
	{
		private RepositoryItemSpinEdit _Properties = new RepositoryItemSpinEdit();

		public SpinEdit()
		{
			_Properties.Owner = this;
			// The limits start at the full decimal range here; in XtraEditors MinValue and
			// MaxValue start at 0 and two zero limits mean no limit, whereas setting both to 0 in
			// this stub holds the value at 0.
			Maximum = decimal.MaxValue;
			Minimum = decimal.MinValue;
			DecimalPlaces = 2;
		}

		public RepositoryItemSpinEdit Properties
		{
			get { return _Properties; }
		}

		// Values out of range are brought to the nearest limit.
		public new decimal Value
		{
			get { return base.Value; }
			set
			{
				if (DecimalPlaces == 0)
					value = Math.Round(value);
				base.Value = Math.Max(Minimum, Math.Min(Maximum, value));
			}
		}

		public object EditValue
		{
			get { return Value; }
			set { Value = value == null ? 0 : Convert.ToDecimal(value); }
		}
	}

	public class CheckEdit : CheckBox
	{
		private RepositoryItemCheckEdit _Properties = new RepositoryItemCheckEdit();

		public CheckEdit()
		{
			_Properties.Owner = this;
		}

		public RepositoryItemCheckEdit Properties
		{
			get { return _Properties; }
		}

		public object EditValue
		{
			get { return Checked; }
			set { Checked = value != null && value != DBNull.Value && Convert.ToBoolean(value); }
		}
	}
}
