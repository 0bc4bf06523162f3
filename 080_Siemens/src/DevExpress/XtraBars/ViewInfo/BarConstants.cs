/*
 * Holds the size, indent and on/off values that bar layout and drawing read, as public fields plus
 * virtual switches. A new instance has every field at zero or false. Init assigns each field, so
 * callers need to call Init before reading any value. Init and the properties are virtual, so a
 * derived class can change single values by overriding them.
 */
#pragma warning disable 1591

using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraBars.ViewInfo {
	using DevExpress.XtraEditors.Controls;
	public class BarConstants : IDisposable {
		public int FloatingShadowSize;
		public int BarItemVertIndent;
		public int BarItemHorzIndent;
		public int BarCaptionGlyphIndent;
		public int BarControlFormBorderIndent;
		public int ImageShadowHIndent, ImageShadowVIndent;
		public int ImageOffset;
		public int BarSeparatorWidth;
		public int BarSeparatorLineThickness;
		public int DragBorderSize;
		public int SubMenuGlyphCaptionIndent;
		public int SubMenuGlyphHorzIndent;
		public int SubMenuArrowWidth, SubMenuRealArrowWidth;
		public int SubMenuSepartorHeight;
		public int BarQuickButtonWidth;
		public int BarButtonArrowWidth, BarMenuButtonArrowWidth, BarButtonRealArrowWidth;
		public int SubMenuQGlyphGlyphIndent;
		public int SubMenuCaptionIndentShortCut;
		public int SubMenuHorzRightIndent;
		public int BarDockedIndent;
		public int BarLinksVertIndent;
		public int BarLinksHorzIndent;
		public int ImageHIndent;
		public int ImageVIndent;
		public int SumMenuItemBottomIndent, SumMenuItemTopIndent;
		public int StatusBarSizeGripWidth;
		public bool BarControlFormHasShadow;
		/// <summary>
		/// Sets nothing: every field stays zero or false until Init runs.
		/// </summary>
		public BarConstants() {
		}
		public virtual void Dispose() { }
		/// <summary>
		/// All three link effect switches return true here; a derived class can override any of
		/// them to turn that effect off.
		/// </summary>
		public virtual bool AllowLinkGlyphShadow { get { return true; } }
		public virtual bool AllowLinkLighting { get { return true; } }
		public virtual bool AllowLinkShadows { get { return true; } }
		public virtual BorderStyles DefaultEditBorderStyle {
			get { return DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat; }
		}
		/// <summary>
		/// Assigns fixed values to every field. For example, a separator is 5 wide with a 1-thick
		/// line, and images get no extra indent (0). An override that calls this base version first
		/// can then replace just the values it needs.
		/// </summary>
		public virtual void Init() {
			BarDockedIndent = 2;
			DragBorderSize = 7;
			FloatingShadowSize = 4;
			SumMenuItemBottomIndent = SumMenuItemTopIndent = 2;
			BarItemVertIndent = 2;
			BarItemHorzIndent = 3;
			BarCaptionGlyphIndent = 3;
			StatusBarSizeGripWidth = 16;
			BarControlFormBorderIndent = 2;
			BarControlFormHasShadow = true;
			SubMenuQGlyphGlyphIndent = 2;
			SubMenuGlyphCaptionIndent = SubMenuGlyphHorzIndent = 3;
			SubMenuArrowWidth = 21;
			SubMenuHorzRightIndent = 22;
			SubMenuCaptionIndentShortCut = 19;
			// Chained assignment: the quick button width and the bar button arrow width both
			// become 11.
			BarQuickButtonWidth = BarButtonArrowWidth = 11;
			BarMenuButtonArrowWidth = 5;
			BarButtonRealArrowWidth = 5;
			SubMenuRealArrowWidth = 7;
			SubMenuSepartorHeight = 3;
			ImageShadowHIndent = ImageShadowVIndent = 2;
			ImageHIndent = ImageVIndent = 0;
			ImageOffset = 1;
			BarSeparatorWidth = 5;
			BarSeparatorLineThickness = 1;
			BarLinksVertIndent = 1;
			BarLinksHorzIndent = 1;
			BarControlFormHasShadow = true;
		}
	}
}
