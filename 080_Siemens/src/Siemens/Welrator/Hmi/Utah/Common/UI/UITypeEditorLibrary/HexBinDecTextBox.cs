using System;
using System.Globalization;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
	/// <summary>
	/// A text box for a number in decimal, hexadecimal or binary: only the digits of its base can be
	/// typed, changing the base converts the text, and the value is read back as a decimal string
	/// cut to the number's bit width.
	/// </summary>
	public class HexBinDecTextBox : Siemens.Welrator.Hmi.Utah.Common.UI.Controls.TextBox
	{
		private HexBinDecMode mode;

		/// <summary>The bit width of the number; 0 or 64 keeps all bits.</summary>
		public int Bits { get; set; }

		public HexBinDecMode Mode
		{
			get { return this.mode; }
			set
			{
				if (this.mode != value)
				{
					long? number = this.Parse();
					this.mode = value;
					if (number.HasValue)
					{
						this.Text = this.Format(number.Value);
					}
				}
			}
		}

		/// <summary>The number as a decimal string; the text as it is where it is no number of the base.</summary>
		public string ConvertToStringDecimal()
		{
			long? number = this.Parse();
			return number.HasValue ? number.Value.ToString(CultureInfo.InvariantCulture) : this.Text;
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			char c = char.ToUpperInvariant(e.KeyChar);
			bool digit = this.mode == HexBinDecMode.Binary ? (c == '0' || c == '1')
				: this.mode == HexBinDecMode.Hexadecimal ? Uri.IsHexDigit(c)
				: char.IsDigit(c) || (c == '-' && this.SelectionStart == 0);
			if (!digit && !char.IsControl(e.KeyChar))
			{
				e.Handled = true;
				return;
			}
			base.OnKeyPress(e);
		}

		private long? Parse()
		{
			string text = (this.Text ?? string.Empty).Trim().Replace("_", string.Empty);
			if (text.Length == 0)
			{
				return null;
			}
			try
			{
				long number;
				switch (this.mode)
				{
					case HexBinDecMode.Hexadecimal:
						number = Convert.ToInt64(text, 16);
						break;
					case HexBinDecMode.Binary:
						number = Convert.ToInt64(text, 2);
						break;
					default:
						number = long.Parse(text, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
						break;
				}
				return this.Bits > 0 && this.Bits < 64 ? number & ((1L << this.Bits) - 1) : number;
			}
			catch (FormatException)
			{
				return null;
			}
			catch (OverflowException)
			{
				return null;
			}
		}

		private string Format(long number)
		{
			switch (this.mode)
			{
				case HexBinDecMode.Hexadecimal:
					return Convert.ToString(number, 16).ToUpperInvariant();
				case HexBinDecMode.Binary:
					return Convert.ToString(number, 2);
				default:
					return number.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
