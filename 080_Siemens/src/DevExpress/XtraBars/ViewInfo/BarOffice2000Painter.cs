/*
 * Builds the Office 2000 style for bars and dock windows. BarOffice2000DrawParameters creates the
 * style constants and, from the bar manager, the color table. The color table fills each BarColor
 * entry from a manager override or from a system color. The view info classes shape docked bars
 * and dock windows. The floating and docked dock window view infos both create
 * DockWindowTitleBarOffice2000El as their title bar, so changing that class restyles both.
 */
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.XtraBars.Styles;
using DevExpress.Utils.Drawing;
namespace DevExpress.XtraBars.ViewInfo {
	using System.Drawing.Drawing2D;
	using DevExpress.Skins;
	using DevExpress.Utils.DrawEffects;
	using DevExpress.Utils.Menu;
	using DevExpress.XtraBars.Controls;
	using DevExpress.XtraBars.Docking;
	using DevExpress.XtraBars.Helpers;
	using DevExpress.XtraBars.Internal;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Paint;
	using DevExpress.XtraEditors.Repository;
	using Region = System.Drawing.Region;
	public class BarOffice2000ColorConstants : BarColorConstants {
		public BarOffice2000ColorConstants(BarManager manager) : base(manager) { }
		/// <summary>
		/// Later entries read back through Colors what earlier lines stored, so BarBackColor and
		/// SubMenuBackColor must be assigned before the entries derived from them.
		/// </summary>
		protected override void InitColors() {
			// Color.Empty on the manager means no override, so the system control color is used
			// instead.
			colors[BarColor.BarBackColor] = Manager.BarBackColor == Color.Empty ? 
				SystemColors.Control : Manager.BarBackColor;
			colors[BarColor.SubMenuBackColor] = Manager.SubMenuBackColor == Color.Empty ?
				SystemColors.Control : Manager.SubMenuBackColor;
			colors[BarColor.SubMenuForeColor] = SystemColors.ControlText;
			colors[BarColor.SubMenuGlyphBackColor] = Colors(BarColor.SubMenuBackColor); 
			// The non-recent and separator colors are lighter and darker shades of the resolved
			// sub-menu back color, so a manager override of that color shifts them too.
			colors[BarColor.SubMenuNonRecentBackColor] = ControlPaint.Light(Colors(BarColor.SubMenuBackColor));
			colors[BarColor.SubMenuSeparatorColor] = ControlPaint.Dark(Colors(BarColor.SubMenuBackColor));
			colors[BarColor.LinkHighlightBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkHighlightBorderColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkPressedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkForeColor] = SystemColors.ControlText;
			colors[BarColor.LinkDisabledForeColor] = SystemColors.GrayText;
			colors[BarColor.LinkCheckedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.LinkCheckedPressedBackColor] = Colors(BarColor.BarBackColor);
			colors[BarColor.TabBackColor] = ColorUtils.FlatTabBackColor;
			colors[BarColor.StatusBarBackColor] = Colors(BarColor.BarBackColor);
			// The main menu falls back to the resolved bar back color rather than straight to a
			// system color, so a bar back override carries over to the main menu.
			colors[BarColor.MainMenuBackColor] = Manager.MainMenuBarBackColor == Color.Empty ? 
				Colors(BarColor.BarBackColor) :
				Manager.MainMenuBarBackColor;
			colors[BarColor.StatusBarBackColor] = Manager.StatusBarBackColor == Color.Empty ? 
				SystemColors.Control : Manager.StatusBarBackColor;
			colors[BarColor.FloatingBarBorderColor] = SystemColors.Control;
			colors[BarColor.FlatBorderColor] = SystemColors.Control;
		}
	}
	public class BarOffice2000DrawParameters : BarDrawParameters {
		public BarOffice2000DrawParameters(BarManager manager) : base(manager) { }
		protected override DevExpress.XtraBars.ViewInfo.BarConstants CreateConstants() { return new BarOffice2000Constants(); }
		protected override BarColorConstants CreateColors() { return new BarOffice2000ColorConstants(Manager); }
	}
}
namespace DevExpress.XtraBars.ViewInfo {
	using DevExpress.XtraBars.Docking;
	using DevExpress.XtraBars.Internal;
	using System.Windows.Forms;
	using System.Drawing;
	public class DockedBarControlOffice2000ViewInfo : DockedBarControlViewInfo {
		public DockedBarControlOffice2000ViewInfo(BarDrawParameters parameters, DevExpress.XtraBars.Controls.CustomControl bar) : base(parameters, bar) { }
		/// <summary>
		/// Setting the region to null drops any clipping region, so the docked bar is shown as its
		/// full rectangle.
		/// </summary>
		public override void UpdateControlRegion(Control control) {
			control.Region = null; 
		}
		/// <summary>
		/// Status bars get no vertical indent; other bars keep the base value.
		/// </summary>
		protected override int VertIndent { get { if(IsStatusBar) return 0; return base.VertIndent; } }
	}
}
namespace DevExpress.XtraBars.ViewInfo {
	using System.Windows.Forms;
	using System.Drawing;
	using DevExpress.XtraBars;
	using DevExpress.XtraBars.Helpers;
	using DevExpress.XtraBars.Controls;
	using DevExpress.XtraBars.Objects;
	using DevExpress.Utils.Drawing;
	using DevExpress.XtraEditors.Registrator;
	using DevExpress.XtraBars.Styles.Registrator;
	using DevExpress.XtraEditors.ViewInfo;
	using DevExpress.XtraEditors.Repository;
	using Region = System.Drawing.Region;
	public class FloatingBarTitleBarOffice2000El : FloatingBarTitleBarEl {
		protected override Size ButtonImageSize { get { return new Size(11, 13); } }
		/// <summary>
		/// Floating bar titles use the highlight colors for both the normal and the selected state,
		/// so the title looks the same either way, and its links start in the highlighted state.
		/// </summary>
		public FloatingBarTitleBarOffice2000El(BarManager manager):base(manager) {
			Border.Border = BarItemBorderStyle.None;
			Font = Siemens.Welrator.Hmi.Utah.Text.FontGenerator.GenerateFont(Control.DefaultFont, Control.DefaultFont.Style | FontStyle.Bold);
			SelectedForeColor = ForeColor = SystemColors.HighlightText;
			SelectedBackColor = BackColor = SystemColors.Highlight;
			BarControl.DefaultLinkState = BarLinkState.Highlighted;
		}
		/// <summary>
		/// Each call builds a new solid brush in the system control color instead of using the bar
		/// color table.
		/// </summary>
		protected override void UpdateBrush() {
			BarBackBrush = new SolidBrush(SystemColors.Control);
		}
	}
	public class FloatingDockWindowControlFormOffice2000ViewInfo : FloatingDockWindowControlFormViewInfo {
		public FloatingDockWindowControlFormOffice2000ViewInfo(BarDrawParameters parameters, DevExpress.XtraBars.Forms.ControlForm controlForm):base(parameters, controlForm) { }
		public override TitleBarEl CreateTitleBarInstance() { return new DockWindowTitleBarOffice2000El(ControlForm.Manager); }
		/// <summary>
		/// Floating dock windows get a fixed 3 by 3 border and a 2 pixel content indent, whatever
		/// indent is passed in.
		/// </summary>
		protected override Size CalcBorderSize() { return new Size(3,3); }
		protected override int CalcContentIndent(BarIndent indent) { return 2; }
	}
	public class DockWindowTitleBarOffice2000El : TitleBarEl { 
		protected override Size ButtonImageSize { get { return new Size(11, 13); } }
		/// <summary>
		/// Unlike the floating bar title, this title uses the active caption colors when selected
		/// and the inactive caption colors otherwise, with the default font and no bold.
		/// </summary>
		public DockWindowTitleBarOffice2000El(BarManager manager):base(manager) {
			Border.Border = BarItemBorderStyle.None;
			Font = Control.DefaultFont;
			SelectedForeColor = SystemColors.ActiveCaptionText;
			SelectedBackColor = SystemColors.ActiveCaption;
			ForeColor = SystemColors.InactiveCaptionText;
			BackColor = SystemColors.InactiveCaption;
			BarControl.DefaultLinkState = BarLinkState.Highlighted;
		}
		protected override void UpdateBrush() {
			BarBackBrush = new SolidBrush(SystemColors.Control);
		}
	}  
}
namespace DevExpress.XtraBars.ViewInfo {
	using System.Drawing;
	using DevExpress.XtraBars.Controls;
	using DevExpress.XtraBars.Objects;
	public class DockedDockWindowControlOffice2000ViewInfo : DockedDockWindowControlViewInfo {
		public DockedDockWindowControlOffice2000ViewInfo(BarDrawParameters drawParameters, CustomControl control) : base(drawParameters, control) { }
		/// <summary>
		/// Docked dock windows reuse the title bar element of floating ones, built from this
		/// control's manager.
		/// </summary>
		public override TitleBarEl CreateTitleBarInstance() { return new DockWindowTitleBarOffice2000El(Manager); }
	}
}
