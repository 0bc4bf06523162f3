/*
 * Hosts a bar dock window in its own floating top-level form, with a tab bar, a title bar and
 * resizable edges. FloatingDockWindowControl takes the BarDockWindow as a fill-docked child, and
 * FloatingDockWindowControlForm wraps that control. The form writes moves and resizes back to the
 * dock window's floatLocation and floatSize fields, and it turns close, double-click and drag
 * gestures into calls on the dock window. SwitchDockWindow on the control swaps in a different
 * dock window and then retargets the form's tab bar. The painter draws the form and then draws the
 * tab bar over it.
 */
using System;

using System.Drawing;
using System.ComponentModel;

using System.Windows.Forms;


using System.Runtime.InteropServices;
using System.Collections;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars.Commands;
using DevExpress.XtraBars.Forms;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Objects;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.Utils.Gesture;
using DevExpress.Accessibility;
using System.Runtime.CompilerServices;
using DevExpress.Utils.Drawing;
using DevExpress.XtraBars.Internal;
using DevExpress.XtraBars.Alerter;
using DevExpress.Utils.Ripple;
using DevExpress.Utils.Text;

namespace DevExpress.XtraBars.Controls {
	[ToolboxItem(false)]
	public class FloatingDockWindowControlForm : ControlForm {
		[DllImport("USER32.dll")]
		static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
		public FloatingDockWindowControlForm(BarManager manager, Control containedControl)
			: base(manager, containedControl) {
			ContainedControl.Visible = true;
			Location = ContainedControl.FloatLocation;
			// When the manager has an OForm, UpdateZOrder makes this form owned by it, so in
			// WinForms it stays above that window. Otherwise the base placement is used.
			UpdateZOrder(IntPtr.Zero);
		}
		protected override bool AllowMouseActivate {
			get {
				return true;
			}
		}
		protected override IntPtr InsertAfterWindow {
			get {
				Form form = Manager.OForm;
				if(form != null)
					return form.Handle;
				return base.InsertAfterWindow;
			}
		}
		protected override void UpdateZOrder(IntPtr after) {
			Form form = Manager.OForm;
			if (form != null) {
				form.AddOwnedForm(this);
			} else {
				base.UpdateZOrder(after);
			}
		}
		protected override void Init() {
			// The tab bar is created and its layout event hooked before base.Init runs.
			tabBar = new TabBarEl(DockWindow);
			tabBar.Control = this;
			tabBar.TabBarLayoutChanged += new EventHandler(OnTabBarLayoutChanged);
			base.Init();
		}
		public virtual FloatingDockWindowControl ContainedControl { get { return base.ContainedControl as FloatingDockWindowControl; } }
		protected override bool IsNeedTitleBar { get { return true; } }
		public override bool HasShadow { get { return false; } }
		protected override void UpdateLocationInfo() {
		}
		protected override void OnClosing(CancelEventArgs e) {
			// While the form is visible, a close request is cancelled and the dock window is
			// hidden instead, so the form itself stays alive.
			if(Visible && !closing) {
				e.Cancel = true;
				DockWindow.HideDockWindow();
				return;
			}
			base.OnClosing(e);
		}
		private void OnTabBarLayoutChanged(object sender, EventArgs e) {
			LayoutChanged();
		}
		TabBarEl tabBar;
		public TabBarEl TabBar { get { return tabBar; } }
		bool closing = false;
		internal void SwitchDockWindow(BarDockWindow newDockWindow) {
			TabBar.DockWindow = newDockWindow;
			UpdateTitleBar();
		}
		/// <summary>
		/// A double-click inside the title bar rectangle toggles the dock style. Anywhere else, it
		/// gets the base handling.
		/// </summary>
		protected override void OnDoubleClick(EventArgs e) {
			Point p = PointToClient(Control.MousePosition);
			if(TitleBar.ElementRectangle.Contains(p)) {
				DockWindow.SwitchDockStyle();
			} else {
				base.OnDoubleClick(e);
			}
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			// Only single clicks are handled here; double-clicks go straight to the base. A left
			// click on a tab selects that inner window. A left click on a sizing edge records the
			// cursor and enters sizing mode. Any other click falls through to the base.
			if(e.Clicks == 1) {
				if(e.Button == MouseButtons.Left) {
					int index = TabBar.GetHitIndex(new Point(e.X, e.Y));
					if(index != -1) {
						DockWindow.SelectedInnerWindowIndex = index;
						return;
					}
				}
				if(e.Button == MouseButtons.Left) {
					SizingModeEnum mode = CheckCanSize(Control.MousePosition);
					if(mode != SizingModeEnum.None) {
						lastCursorPos = Control.MousePosition;
						SizingMode = mode;
						return;
					}
				}
			}
			base.OnMouseDown(e);
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// Children that are not CustomControl are detached before base disposal, so they
				// are not disposed along with the form. They are collected first because setting
				// Parent changes the Controls collection being enumerated.
				ArrayList al = new ArrayList();
				foreach(Control c in Controls) {
					if(!(c is CustomControl))
						al.Add(c);
				}
				foreach(object c in al) {
					((Control)c).Parent = null;
				}
			}
			base.Dispose(disposing);
		}
		protected override bool CanDragged(MouseEventArgs e) { return true; }
		protected override bool CanCornerSizing { get { return true; } }
		protected override bool CanSized { get { return true; } }
		protected override void DraggingChanged() {
			// When a form drag begins, the move is handed to the dock window along with the tab
			// index under the cursor, or -1 if no tab is hit.
			if(IsFormDragging && DockWindow != null)
				DockWindow.StartMoving(this, TabBar.GetHitIndex(PointToClient(Control.MousePosition)));
			else base.DraggingChanged();
		}
		public BarDockWindow DockWindow { get { return ContainedControl.DockWindow; } }
		protected override void OnActivated(EventArgs e) {
			// ShowWindow is called on the manager's real form before the base activation, and then
			// the title bar is marked selected outside design mode.
			if(Manager.RealFormCore != null)
				ShowWindow(Manager.RealFormCore.Handle, 8);
			base.OnActivated(e);
			if(!DockWindow.IsDesignMode)
				TitleBar.Selected = true;
			Invalidate(TitleBar.ElementRectangle);
		}
		protected override void OnDeactivate(EventArgs e) {
			base.OnDeactivate(e);
			// Deactivation can arrive during disposal; the title bar is not touched then.
			if(this.Disposing) return;
			if(!DockWindow.IsDesignMode)
				TitleBar.Selected = false;
			Invalidate(TitleBar.ElementRectangle);
		}
		protected override void OnMove(EventArgs e) {
			base.OnMove(e);
			// Every move other than one with X equal to BarManager.zeroPoint.X is stored as the
			// float location.
			if(Location.X != BarManager.zeroPoint.X) 
				SetDockObjectFloatLocation(Location);
		}
		protected virtual void SetDockObjectFloatLocation(Point p) {
			if(DockWindow != null)
				DockWindow.floatLocation = p;
		}
		protected override Size CalcSizeByWidth(int width) {
			Size res = new Size(width, DockWindow.FloatSize.Height);
			CalcFormSize(ref res, false);
			// A negative width means the stored float width is used instead.
			if(width < 0) width = DockWindow.FloatSize.Width;
			res.Width = width;
			CalcFormSize(ref res, true);
			return res;
		}
		protected override Size CalcSizeByHeight(int width, int heightDelta) {
			Size res = new Size(width, DockWindow.FloatSize.Height + heightDelta);
			CalcFormSize(ref res, true);
			res.Height = DockWindow.FloatSize.Height + heightDelta;
			return res;
		}
		protected override void SetFormBounds(Rectangle newBounds, SizingModeEnum smode) {
			Size size = newBounds.Size;
			// The 40-pixel minimum is applied to the size as produced by the first CalcFormSize
			// call, and then converted back. Example: 30x100 becomes 40x100 in that form before
			// the second call.
			CalcFormSize(ref size, false);
			if(size.Width < 40) size.Width = 40;
			if(size.Height < 40) size.Height = 40;
			CalcFormSize(ref size, true);
			newBounds.Size = size;
			// Clamping keeps the top-left corner. So when sizing from the top or left, a raised
			// size moves the opposite edge, and that change is dropped. Example: top sizing to
			// height 30 becomes 40, Bottom shifts by 10, and the method returns.
			if(smode == SizingModeEnum.Top && newBounds.Bottom != this.Bounds.Bottom) return;
			if(smode == SizingModeEnum.Left && newBounds.Right != this.Bounds.Right) return;
			// The accepted size is saved as the float size before the form bounds change.
			DockWindow.floatSize = size;
			base.SetFormBounds(newBounds, smode);
		}
		public virtual void SwitchDockStyle() {
			DockWindow.SwitchDockStyle();
		}
		protected override void HideDockableObject() {
			DockWindow.OnCloseButtonClickCore();
		}
		protected override void UpdateTitleBar() {
			DockWindow.UpdateTitleBar(TitleBar);
		}
	}
	[ToolboxItem(false)]
	public class FloatingDockWindowControl : CustomControl, IFormContainedControl {
		/// <summary>
		/// The dock window is shown fill-docked as the only content; form is set later through
		/// IFormContainedControl.SetParentForm.
		/// </summary>
		BarDockWindow dockWindow;
		FloatingDockWindowControlForm form;
		public FloatingDockWindowControl(BarDockWindow dockWindow, BarManager manager)
			: base(manager) {
			this.TabStop = false;
			this.form = null;
			this.dockWindow = dockWindow;
			// The dock window is detached from any earlier parent before being adopted here.
			DockWindow.ClearParent();
			DockWindow.Parent = this;
			DockWindow.Dock = DockStyle.Fill;
			DockWindow.Visible = true;
			Visible = true;
		}
		protected override void Dispose(bool disposing) {
			if (disposing) {
				// The dock window is detached first so it outlives this control.
				if (DockWindow != null)
					DockWindow.ClearParent();
				// When CanDispose is false, the form is only hidden and base disposal is skipped.
				if (!CanDispose) {
					Form.Visible = false;
					return;
				}
				if (Form != null)
					Form.Controls.Remove(this);
				Form form = Form;
				// The owning form is disposed unless it is already disposing, which avoids
				// re-entering its disposal.
				if (Form != null && !Form.Disposing)
					form.Dispose();
				this.form = null;
			}
			base.Dispose(disposing);
		}
		protected override void RaiseSchemeChanged() {
			if(Form != null) Form.UpdateSchemeCore();
			base.RaiseSchemeChanged();
		}
		public virtual FloatingDockWindowControlForm Form {
			get {
				return form;
			}
			set {
				form = value;
			}
		}
		public virtual BarDockWindow DockWindow {
			get { return dockWindow; }
		}
		internal void SwitchDockWindow(BarDockWindow newDockWindow) {
			// Switching to the same window does nothing. Otherwise the old window is detached, the
			// new one is adopted and fill-docked, and the form's tab bar and title are retargeted
			// before layout.
			if(DockWindow == newDockWindow) return;
			DockWindow.ClearParent();
			dockWindow = newDockWindow;
			DockWindow.barControl = this;
			DockWindow.ClearParent();
			DockWindow.Parent = this;
			DockWindow.Visible = true;
			DockWindow.Dock = DockStyle.Fill;
			DockWindow.Visible = true;
			Form.SwitchDockWindow(DockWindow);
			LayoutChanged();
			UpdateViewInfo();
		}
		public override bool IsNeededKey(System.Windows.Forms.KeyEventArgs e) { return false; }
		public virtual Point FloatLocation { get { return DockWindow != null ? DockWindow.FloatLocation : Point.Empty; } }
		public override void DoSetVisible(bool newVisible) {
			if(newVisible) {
				DockWindow.Visible = true;
				Visible = true;
				Form.Visible = true;
			}
			base.DoSetVisible(newVisible);
		}
		#region IFormContainedControl Members
		void IFormContainedControl.SetParentForm(ControlForm form) {
			Form = form as FloatingDockWindowControlForm;
		}
		Size IFormContainedControl.CalcSize(int width) {
			Size size = DockWindow.FloatSize;
			// The form's height is FloatSize minus the title bar height. Example: FloatSize
			// 200x300 with a 20-pixel title gives 200x280.
			if(Form != null && Form.TitleBar != null)
				size.Height -= Form.TitleBar.CalcHeight(null, 0);
			return size;
		}
		#endregion
	}
	public class FloatingDockWindowControlFormPainter : ControlFormPainter {
		public FloatingDockWindowControlFormPainter(BarManager manager) : base(manager){}
		public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo) {
			FloatingDockWindowControlFormViewInfo vinfo = (FloatingDockWindowControlFormViewInfo)info;
			// Selection is recomputed from the active form on every paint, so the title bar is
			// drawn correctly even when no activation event is raised. The tab bar is drawn after
			// the base so it lies on top.
			vinfo.ControlForm.TitleBar.Selected = Form.ActiveForm == vinfo.ControlForm && !vinfo.ControlForm.DockWindow.IsDesignMode;
			base.Draw(e, info, sourceInfo);
			vinfo.ControlForm.TabBar.DoDraw(e);
		}
	}
}
