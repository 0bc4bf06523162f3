/*
 * Style for a printing brick: border sides, width and colour, back and fore colours, a font and a
 * string format. The font and format are created lazily on first read. The font defaults to a
 * generated Arial 9 font, or to the WinForms default font when generation throws. Clone builds a
 * new style through the full constructor, which calls Clone on the font and format. Equals and
 * GetHashCode take in all seven values.
 */
using System.Drawing;
namespace DevExpress.XtraPrinting {
	using System.Drawing;
	using System;

	public class BrickStyle : Accessible, ICloneable {
		public static Font DefaultFont {
			get {
				try {
					return Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont("Arial", 9f);
				} catch {
					return System.Windows.Forms.Control.DefaultFont;
				}
			}
		}
		protected Color borderColor = Color.Empty;
		protected Color backColor = Color.Empty;
		protected Color foreColor = Color.Empty;
		protected BorderSide sides;
		protected float borderWidth;
		protected BrickStringFormat sf;
		protected Font font;
		public BorderSide Sides  { 
			get { return sides; } 
			set { sides = value; }
		}
		public float BorderWidth  { 
			get { return borderWidth; } 
			set { borderWidth = value; }
		}
		public Color BorderColor  { 
			get { return borderColor; } 
			set { borderColor = value; }
		}
		public Color BackColor { 
			get { return backColor; } 
			set { backColor = value; }
		}
		public Color ForeColor { 
			get { return foreColor; } 
			set { foreColor = value; }
		}
		public Font Font { 
			get {
				// The first read with no font set stores the default, so later reads return that
				// same instance.
				if(font == null) 
					font = BrickStyle.DefaultFont;
				return font;
			} 
			set { font = value; }
		}
		public BrickStringFormat StringFormat { 
			get {
				if(sf == null) 
					sf = new BrickStringFormat();
				return sf;
			} 
			set { sf = value; }
		}
		public BrickStyle() {
		}
		/// <summary>
		/// font and sf must be non-null, because both are cloned here.
		/// </summary>
		public BrickStyle(BorderSide sides, float borderWidth, Color borderColor, Color backColor, Color foreColor, 
			Font font, BrickStringFormat sf) {
			this.sides = sides;
			this.borderWidth = borderWidth;
			this.borderColor = borderColor;
			this.backColor = backColor;
			this.foreColor = foreColor;
			this.font = (Font)font.Clone();
			this.sf = (BrickStringFormat)((ICloneable)sf).Clone();
		}
		public virtual object Clone() {
			// Passes the Font and StringFormat properties rather than the fields, so that null
			// fields get their defaults before the constructor clones them.
			return new BrickStyle(this.sides, this.borderWidth, this.borderColor, 
									this.backColor, this.foreColor, this.Font, 
									this.StringFormat);
		}
		protected int GetMyHashCode() {
			// Each colour's ARGB is rotated left by a different amount (26, 7 and 24 bits), so
			// equal colours in different slots do not cancel out under XOR. borderWidth is cast to
			// uint, which drops its fraction, and is rotated by 13; for example, 1.5 becomes 1 and
			// then 0x2000.
			return (int)sides ^ ((int)(uint)borderWidth << 13 | (int)((uint)borderWidth >> 0x13)) ^ (borderColor.ToArgb() << 26 | (int)((uint)borderColor.ToArgb() >> 6))
					^ (backColor.ToArgb() << 7 | (int)((uint)backColor.ToArgb() >> 0x19)) ^ (foreColor.ToArgb() << 24 | (int)((uint)foreColor.ToArgb() >> 8));
		}
		public override int GetHashCode() {
			return this.GetMyHashCode() ^ this.Font.GetHashCode() ^ this.StringFormat.GetHashCode();
		}
		public override bool Equals(object obj) {
			if(obj is BrickStyle) {
				BrickStyle item = (BrickStyle)obj;
				// Reads item.Font and item.StringFormat through the properties, so the lazy
				// defaults are filled in on both sides before comparing.
				return (((((((this.sides.Equals(item.Sides) && this.borderWidth.Equals(item.BorderWidth)) 
					&& (this.borderColor.Equals(item.BorderColor) && this.backColor.Equals(item.BackColor))) 
					&& (this.foreColor.Equals(item.ForeColor) && this.Font.Equals(item.Font))) && this.StringFormat.Equals(item.StringFormat)))));
			}
			return false;				   
		}
	}

}
