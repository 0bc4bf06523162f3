/*
 * Stores width, indents, text alignment and a sizing mode for a bar item, and each setter skips
 * unchanged values and otherwise calls OnItemChanged. AutoSize keeps width consistent with the
 * chosen mode.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
namespace DevExpress.XtraBars {
	public class BarStaticItem : BarItem {
		internal int width;
		int leftIndent, rightIndent;
		StringAlignment textAlignment;
		BarStaticItemSize autoSize;
		public BarStaticItem() {
			this.autoSize = BarStaticItemSize.Content;
			this.width = 0;
			this.leftIndent = this.rightIndent = 0;
			this.textAlignment = StringAlignment.Near;
			// Sets the inherited border field to match the Single default declared on the
			// BorderStyle override.
			this.borderStyle = BarItemBorderStyle.Single;
		}
		[Category("Appearance"), DefaultValue(BarItemBorderStyle.Single)]
		public override BarItemBorderStyle BorderStyle {
			get { return base.BorderStyle; }
			set { base.BorderStyle = value; }
		}
		[Browsable(true), DefaultValue(0), Category("Appearance")]
		public override int Width {
			get { return this.width; }
			set {
				if(Width == value) return;
				this.width = value;
				// Pushes the new width to the item's links before signalling the change. It leaves
				// AutoSize alone, so a later switch to Content resets the width.
				UpdateLinkProperty(BarLinkProperty.Width);
				OnItemChanged();
			}
		}
		[DefaultValue(BarStaticItemSize.Content), Category("Behavior")]
		public virtual BarStaticItemSize AutoSize {
			get { return autoSize; }
			set {
				if(AutoSize == value) return;
				autoSize = value;
				// Example: switching away from Content with width 0 gives 32, while an existing
				// width such as 120 is kept.
				if(AutoSize == BarStaticItemSize.Content) width = 0;
				else 
					if(width == 0) width = 32;
				OnItemChanged();
			}
		}
		[DefaultValue(0), Category("Appearance")]
		public int LeftIndent {
			get { return this.leftIndent; }
			set {
				// Clamping runs before the equality check, so setting -5 when the indent is 0
				// raises no change.
				if(value < 0) value = 0;
				if(LeftIndent == value) return;
				this.leftIndent = value;
				OnItemChanged();
			}
		}
		[DefaultValue(0), Category("Appearance")]
		public int RightIndent {
			get { return this.rightIndent; }
			set {
				if(value < 0) value = 0;
				if(RightIndent == value) return;
				this.rightIndent = value;
				OnItemChanged();
			}
		}
		[Category("Appearance")]
		public virtual StringAlignment TextAlignment {
			get { return this.textAlignment; }
			set {
				if(TextAlignment == value) return;
				this.textAlignment = value;
				OnItemChanged();
			}
		}
		protected override BarItemPaintStyle CalcRealPaintStyle(BarItemLink link) {
			BarItemPaintStyle res = PaintStyle;
			// Standard becomes CaptionGlyph for a link in a menu and Caption elsewhere. Any other
			// style is returned unchanged.
			if(res == BarItemPaintStyle.Standard) {
				if(link.IsLinkInMenu) res = BarItemPaintStyle.CaptionGlyph;
				else res = BarItemPaintStyle.Caption;
			}
			return res;
		}
	}
}
