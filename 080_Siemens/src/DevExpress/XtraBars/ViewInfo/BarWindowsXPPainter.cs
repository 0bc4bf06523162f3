/*
 * Builds the Windows XP style for bars. BarWindowsXPDrawParameters creates the XP constants and a
 * color table from the bar manager. The table mixes manager overrides, system colors and two
 * toolbar edge colors read from the visual theme. The draw parameters also fill MDI button glyphs
 * from the constants' bitmaps when those exist. The view info classes make docked bars rectangular
 * with a transparent back color and let dock controls draw their foreground.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using DevExpress.XtraBars.Styles.Registrator;
using DevExpress.Utils.DrawEffects;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Helpers;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars.Styles;
using DevExpress.XtraBars.Painters;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
namespace DevExpress.XtraBars.ViewInfo {
	using DevExpress.Skins;
	using DevExpress.Utils.WXPaint;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraBars.Controls;
	using DevExpress.XtraBars.Docking;
	using DevExpress.XtraBars.Forms;
	using DevExpress.XtraBars.Main;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Paint;
	public class BarWindowsXPColorConstants : BarColorConstants {
		public BarWindowsXPColorConstants(BarManager manager) : base(manager) { }
		/// <summary>
		/// Short form that reads a theme color with part and state both zero.
		/// </summary>
		protected virtual Color GetXPColor(string themeName, int propId) {
			return GetXPColor(themeName, 0, 0, propId);
		}
		/// <summary>
		/// Asks the painter for a color property of the named theme class, part and state; the
		/// property id is passed through unchanged.
		/// </summary>
		protected virtual Color GetXPColor(string themeName, int part, int state, int propId) {
			return Painter.GetThemeColor(
				PrimitivesPainterWindowsXP.CreateArgsCore(null, themeName, part, state),
				propId);
		}
		protected override void InitColors() {
			colors[BarColor.BarBackColor] = Manager.BarBackColor == Color.Empty ?
				SystemColors.Control : Manager.BarBackColor;
			colors[BarColor.SubMenuBackColor] = Manager.SubMenuBackColor == Color.Empty ? 
				SystemColors.Menu : Manager.SubMenuBackColor;
			colors[BarColor.SubMenuForeColor] = SystemColors.MenuText;
			colors[BarColor.SubMenuGlyphBackColor] = Colors(BarColor.SubMenuBackColor);
			// Non-recent items use a very light shade of the system highlight color and ignore any
			// manager sub-menu color.
			colors[BarColor.SubMenuNonRecentBackColor] = ControlPaint.LightLight(SystemColors.Highlight);
			colors[BarColor.SubMenuSeparatorColor] = SystemColors.ControlDark;
			colors[BarColor.LinkHighlightBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkHighlightBorderColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkPressedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkForeColor] = SystemColors.ControlText;
			colors[BarColor.LinkDisabledForeColor] = SystemColors.GrayText;
			colors[BarColor.LinkCheckedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkCheckedPressedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.TabBackColor] = ColorUtils.FlatTabBackColor;
			colors[BarColor.StatusBarBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.MainMenuBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.StatusBarBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.FloatingBarBorderColor] = SystemColors.Control;
			colors[BarColor.FlatBorderColor] = SystemColors.Control;
			// Toolbar edge colors come from the toolbar theme class by numeric property id, so
			// they follow the theme rather than the manager.
			colors[BarXPColor.ToolbarEdgeShadow] = GetXPColor("toolbar", 3806);
			colors[BarXPColor.ToolbarEdgeHighlight] = GetXPColor("toolbar", 3805);
			colors[BarXPColor.MainMenuContainerLinkBackColor] = SystemColors.Highlight;
			colors[BarXPColor.MainMenuContainerLinkForeColor] = SystemColors.HighlightText;
		}
	}
	public class BarWindowsXPDrawParameters : BarDrawParameters {
		public BarWindowsXPDrawParameters(BarManager manager) : base(manager) { }
		public virtual new BarWindowsXPConstants Constants { get { return base.Constants as BarWindowsXPConstants; } }
		protected override BarConstants CreateConstants() { return new BarWindowsXPConstants(); }
		protected override BarColorConstants CreateColors() { return new BarWindowsXPColorConstants(Manager); }
		public override void UpdateMdiGlyphs(DevExpress.XtraBars.InternalItems.BarMdiButtonItem item, string name) {
			// Without XP MDI glyphs in the constants, the base glyph handling is used and nothing
			// below runs.
			if(Constants.MdiGlyphs == null) { base.UpdateMdiGlyphs(item, name); return; }
			// Otherwise each of the four large glyph states gets the bitmap for this name and the
			// matching link state.
			item.LargeGlyph = Constants.GetBitmap(name, BarLinkState.Normal);
			item.LargeGlyphPressed = Constants.GetBitmap(name, BarLinkState.Pressed);
			item.LargeGlyphDisabled = Constants.GetBitmap(name, BarLinkState.Disabled);
			item.LargeGlyphHot = Constants.GetBitmap(name, BarLinkState.Highlighted);
		}
	}
}
namespace DevExpress.XtraBars.ViewInfo {
	using DevExpress.XtraBars.Controls;
	using DevExpress.XtraBars.Docking2010;
	using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
	using DevExpress.XtraBars.Docking2010.Views.Widget;
	public class DockControlWindowsXPViewInfo : DockControlViewInfo {
		public DockControlWindowsXPViewInfo(BarDrawParameters parameters, DevExpress.XtraBars.Controls.CustomControl barControl) : base(parameters, barControl) { }
		public override bool IsDrawForeground { get { return true; } }
	}
	public class DockedBarControlWindowsXPViewInfo : DockedBarControlViewInfo {
		public DockedBarControlWindowsXPViewInfo(BarDrawParameters parameters, DevExpress.XtraBars.Controls.CustomControl bar) : base(parameters, bar) { }
		/// <summary>
		/// A null region drops any clipping, so the docked bar is shown as its full rectangle.
		/// </summary>
		public override void UpdateControlRegion(Control control) {
			control.Region = null; 
		}
		/// <summary>
		/// The bar reports that it has its own back color, and that color is transparent.
		/// </summary>
		public override bool IsExistControlBackColor { get { return true; } }
		public override Color ControlBackColor { get { return Color.Transparent; } }
		public override bool LinksUseRealBounds { get { return true; } }
	}
}
