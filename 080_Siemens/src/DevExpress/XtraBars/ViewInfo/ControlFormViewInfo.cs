/*
 * Defines view info for two kinds of control form, both built on ControlFormViewInfo. The popup
 * container variant adds nothing of its own. The floating bar variant always shows a caption and
 * uses a 3 by 3 border. Its caption is the name of the bar held by the floating bar control inside
 * the form.
 */
#pragma warning disable 1591

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using DevExpress.Utils;
using DevExpress.XtraBars.Objects;
using DevExpress.XtraBars.Styles;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Base;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Forms;
using DevExpress.XtraBars.Internal;

namespace DevExpress.XtraBars.ViewInfo {
	public class PopupContainerFormViewInfo : ControlFormViewInfo {
		public PopupContainerFormViewInfo(BarDrawParameters parameters, ControlForm controlForm) : base(parameters, controlForm) { }
	}
	public class FloatingBarControlFormViewInfo : ControlFormViewInfo {
		public FloatingBarControlFormViewInfo(BarDrawParameters parameters, ControlForm controlForm) : base(parameters, controlForm) { }
		public override bool IsShowCaption { get { return true; } }
		public virtual Bar Bar { get { if(BarControl != null) return BarControl.Bar; return null; } }
		/// <summary>
		/// Returns null when the form hosts no control, or hosts a control of another type.
		/// </summary>
		public virtual DevExpress.XtraBars.Controls.FloatingBarControl BarControl { get { if(ControlForm.ContainedControl == null) return null; return ControlForm.ContainedControl as DevExpress.XtraBars.Controls.FloatingBarControl; } }
		public override TitleBarEl CreateTitleBarInstance() {
			return new FloatingBarTitleBarEl(ControlForm.Manager);
		}
		protected override Size CalcBorderSize() {
			return new Size(3, 3);
		}
		protected override string GetCaptionText() {
			// Gives an empty caption when no bar can be found.
			if(this.Bar == null) return "";
			return this.Bar.BarName;
		}
	}
}
