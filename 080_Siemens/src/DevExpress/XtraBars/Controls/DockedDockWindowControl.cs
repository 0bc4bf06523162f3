/*
 * Hosts a docked bar dock window inside a control that surrounds it with three nested borders, a
 * title bar, a tab strip and thin sizing strips. The view info lays these out from the control's
 * client rectangle, shrinking it step by step, and the space left over becomes the dock window's
 * bounds; the painter then draws each element from those rectangles. Pressing a sizing strip
 * enters a sizing mode that captures the mouse and draws a reversible line on screen; releasing
 * applies the drag distance to the docked size of the window and the others in its row. Dragging
 * the title bar or a tab more than 5 pixels starts moving the window instead. The press point, the
 * sizing mode and the on-screen line position are shared between the mouse handlers.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.Utils;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Painters;
using DevExpress.XtraBars.Objects;
using DevExpress.XtraBars.ViewInfo;
using DevExpress.Accessibility;
namespace DevExpress.XtraBars.Controls {
	#region DockedDockWindowControl
	[ToolboxItem(false)]
	public class DockedDockWindowControl : CustomControl {
		public enum SizingModeEnum {None, Vertical, Horizontal};
		public enum HitTest {None, TitleBar, VerticalSizer, HorizontalSizer, TabPage}
		BarDockWindow dockWindow;
		TitleBarEl titleBar;
		TabBarEl tabBar;
		BorderEl[] borders;
		/// <summary>
		/// Point.Empty means no press is being tracked; OnMouseMove only sizes or starts a move
		/// while this is non-empty.
		/// </summary>
		Point lastMouseDown = Point.Empty;
		SizingModeEnum sizingMode;
		HitTest lastHitTest;
		/// <summary>
		/// Together with sizerPosition, this records where the reversible line was last drawn on
		/// screen, so that drawing at the same place again erases it.
		/// </summary>
		internal bool sizerVisible;
		internal Point sizerPosition = Point.Empty;
		/// <summary>
		/// The dock window is made a child with Dock set to None because UpdateViewInfo assigns its
		/// Bounds directly. The title bar is not created here; Init creates it once the view info
		/// exists.
		/// </summary>
		internal DockedDockWindowControl(BarDockWindow dockWindow, BarManager manager) : base(manager) {
			this.TabStop = false;
			this.sizingMode = SizingModeEnum.None;
			this.dockWindow = dockWindow;
			this.DockWindow.Parent = this;
			this.DockWindow.Dock = DockStyle.None;
			this.tabBar = new TabBarEl(DockWindow);
			this.tabBar.Control = this;
			TabBar.TabBarLayoutChanged += new EventHandler(OnTabBarLayoutChanged);
			// Borders 0 and 2 are raised and take the dock window's back colour. Border 1, the
			// middle one, uses the window's docked border style and colour. CalcViewInfo nests
			// them in index order.
			this.borders = new BorderEl[3];
			borders[0] = new BorderEl();
			borders[1] = new BorderEl();
			borders[2] = new BorderEl();
			borders[2].Border = borders[0].Border = BarItemBorderStyle.Raised;
			DockWindow.BackColorChanged += new EventHandler(OnDockWindowBackColorChanged);
			UpdateBorders();
		}
		protected override void Init() {
			// The CanInit guard keeps the title bar from being created before base initialisation
			// can run.
			if(!CanInit) return;
			base.Init();
			CreateTitleBar();
		}
		protected virtual void CreateTitleBar() {
			this.titleBar = ViewInfo.CreateTitleBarInstance();
			this.titleBar.CloseItemClick += new EventHandler(OnCloseItemClick);
			DockWindow.UpdateTitleBar(this.titleBar);
			this.titleBar.Control = this;
		}
		protected virtual void DestroyTitleBar() {
			// This returns quietly when the title bar was never created, so Dispose and a scheme
			// change can both call it.
			if(TitleBar == null) return;
			this.titleBar.CloseItemClick -= new EventHandler(OnCloseItemClick);
			this.titleBar.Dispose();
			this.titleBar = null;
		}
		protected override void RaiseSchemeChanged() {
			// The title bar is rebuilt on a scheme change so that the instance comes from the view
			// info's CreateTitleBarInstance.
			DestroyTitleBar();
			CreateTitleBar();
			base.RaiseSchemeChanged ();
		}
		public virtual DockedDockWindowControlViewInfo ViewInfo { get { return base.ViewInfo as DockedDockWindowControlViewInfo; } }
		void OnTabBarLayoutChanged(object sender, EventArgs e) { LayoutChanged(); }
		/// <summary>
		/// The old window is detached by unhooking the colour handler, clearing its parent and its
		/// unvalidated-control entry on its form, and dropping its back reference. The new window
		/// then replaces it in every row of the dock control and is attached with the same steps as
		/// the constructor. Passing the current window does nothing.
		/// </summary>
		internal void SwitchDockWindow(BarDockWindow newDockWindow) {
			if(DockWindow == newDockWindow) return;
			BarDockWindow oldWindow = DockWindow;
			DockWindow.BackColorChanged -= new EventHandler(OnDockWindowBackColorChanged);
			ContainerControl host = BarDockWindow.FindForm(DockWindow);
			DockWindow.ClearParent();
			BarDockWindow.ClearUnvalidatedControl(DockWindow, host);
			DockWindow.barControl = null;
			dockWindow = newDockWindow;
			foreach(DevExpress.XtraBars.Docking.DockRow row in DockControl.Rows) {
				row.Replace(oldWindow, newDockWindow);
			}
			TabBar.DockWindow = newDockWindow;
			DockWindow.barControl = this;
			DockWindow.Parent = this;
			DockWindow.Visible = true;
			DockWindow.Dock = DockStyle.None;
			DockWindow.BackColorChanged += new EventHandler(OnDockWindowBackColorChanged);
			DockWindow.UpdateTitleBar(this.titleBar);
			UpdateBorders();
			LayoutChanged();
		}
		/// <summary>
		/// Chooses which sides of the outer border are drawn. Windows docked left or right get only
		/// that side. For a top or bottom row of three windows, index 0 gets Left, index 2 gets
		/// Right and index 1 gets None. A lone window, a missing row or a missing dock control gets
		/// both sides.
		/// </summary>
		BorderEl.BorderElSides CalcOuterBorders() {
			BorderEl.BorderElSides sides = BorderEl.BorderElSides.Left | BorderEl.BorderElSides.Right;
			if(this.DockControl == null) return sides;
			if(DockWindow.DockStyle == BarDockStyle.Left) return BorderEl.BorderElSides.Left;
			if(DockWindow.DockStyle == BarDockStyle.Right) return BorderEl.BorderElSides.Right;
			DockRow row = GetDockRow();
			if(row == null) return sides;
			if(row.ObjectCount == 1) return sides;
			int index = row.IndexOf(DockWindow);
			if(index == 0) return BorderEl.BorderElSides.Left;
			if(index == row.ObjectCount - 1) return BorderEl.BorderElSides.Right;
			return BorderEl.BorderElSides.None;
		}
		protected void UpdateBorders() { 
			this.borders[0].Sides = CalcOuterBorders();
			this.borders[1].Border = DockWindow.DockedBorderStyle;
			this.borders[1].BorderColor = DockWindow.DockedBorderColor;
			// Calling the colour handler here also refreshes borders 0 and 2 and invalidates the
			// control.
			OnDockWindowBackColorChanged(this, EventArgs.Empty);
		}
		protected void OnDockWindowBackColorChanged(object sender, EventArgs e) {
			this.borders[2].BorderColor = this.borders[0].BorderColor = DockWindow.BackColor;
			Invalidate();
		}
		void OnCloseItemClick(object sender, EventArgs e) {
			DockWindow.OnCloseButtonClickCore();
		}
		protected override void WndProc(ref Message m) {
			base.WndProc (ref m);
			// After the base handler answers WM_MOUSEACTIVATE with MA_ACTIVATE, the control takes
			// focus unless focus is already inside it; OnEnter then highlights the title bar.
			if(m.Msg == (int)Win32.MSG.WM_MOUSEACTIVATE)
				if(m.Result.ToInt32() == (int)Win32.MA.MA_ACTIVATE) 
					if(!this.ContainsFocus) Focus();
		}
		public BarDockWindow DockWindow { get { return dockWindow; } }
		public TabBarEl TabBar { get { return tabBar; } }
		public TitleBarEl TitleBar { get { return titleBar; } }
		public BorderEl[] Borders { get { return borders; } }
		public override bool IsNeededKey(KeyEventArgs e) {
			return false;
		}
		protected HitTest CalcHitTest(Point p) {
			// Regions are tested in a fixed order: title bar, vertical sizer, horizontal sizer,
			// then the tab bar, which counts only where GetHitIndex finds a tab. The sizer
			// rectangles come from the last CalcViewInfo.
			if(TitleBar.ElementRectangle.Contains(p)) return HitTest.TitleBar;
			DockedDockWindowControlViewInfo vi = ViewInfo;
			if(vi.SizingRectV.Contains(p)) return HitTest.VerticalSizer;
			if(vi.SizingRectH.Contains(p)) return HitTest.HorizontalSizer;
			if(TabBar.ElementRectangle.Contains(p) && TabBar.GetHitIndex(p) != -1) return HitTest.TabPage;
			return HitTest.None;
		}
		protected SizingModeEnum SizingMode { 
			get { return sizingMode; } 
			set { 
				// The order matters here. The old line is erased before the mode changes, because
				// DrawSizerCore reads SizingMode to choose its orientation. The mouse is captured
				// for the whole sizing drag, and the first line is drawn at the press point in
				// screen coordinates.
				if(SizingMode == value) return;
				if(value == SizingModeEnum.None) DrawSizer(Point.Empty, false);
				this.sizingMode = value; 
				this.Capture = SizingMode != SizingModeEnum.None;
				Cursor.Current = CursorBySizingMode(SizingMode);
				if(SizingMode != SizingModeEnum.None)
					DrawSizer(PointToScreen(this.lastMouseDown), true);
			} 
		}
		Cursor CursorBySizingMode(SizingModeEnum sizing) {
			switch(sizing) {
				case SizingModeEnum.Vertical: return Cursors.VSplit;
				case SizingModeEnum.Horizontal: return Cursors.HSplit;
			}
			return Cursors.Default;
		}
		BarDockControl DockControl { get { return ((IDockableObject)DockWindow).DockControl; } }
		public DockRow GetDockRow() { 
			return DockControl.RowByDockable(DockWindow);
		}
		/// <summary>
		/// Takes the row rectangle in screen coordinates and narrows it to a 4 pixel strip at p
		/// along the sizing axis. For example, in Horizontal mode with p.Y of 300, the strip spans
		/// the row's width at Y 300 with a height of 4. The reversible fill inverts pixels, so a
		/// second call at the same spot restores them.
		/// </summary>
		void DrawSizerCore(Point p) {
			BarDockControl dc = DockControl;
			DockRow row = GetDockRow();
			if(row == null) return;
			Rectangle r = row.RowRect;
			r.Location = dc.PointToScreen(r.Location);
			if(SizingMode == SizingModeEnum.Horizontal) {
				r.Y = p.Y;
				r.Height = 4;
			} else {
				r.X = p.X;
				r.Width = 4;
			}
			ControlPaint.FillReversibleRectangle(r, SystemColors.Control);
		}
		public void DrawSizer(Point p, bool show) {
			// Hiding erases the line only if it is showing, so repeated hide calls draw nothing.
			if(!show) { 
				if(sizerVisible) DrawSizerCore(sizerPosition);
				sizerVisible = false;
				return; 
			}
			// When the line is already at p it is left as is, because drawing again would erase
			// it. At a new position the old line is erased before the new one is drawn.
			if(p == sizerPosition) {
				if(!sizerVisible) DrawSizerCore(p);
			}
			else {
				if(sizerVisible) DrawSizerCore(sizerPosition);
				DrawSizerCore(p);
			}
			sizerPosition = p;
			sizerVisible = true;
		}
		/// <summary>
		/// Picks the dock control that bounds a sizing drag. If the drag runs across the window's
		/// own dock control, for example vertical sizing of a top-docked window, that control is
		/// returned. Otherwise the dock control on the opposite side is returned, such as Left for
		/// a window docked Right.
		/// </summary>
		BarDockControl CalcOppositeDockControl(SizingModeEnum sizingMode) {
			if(sizingMode == SizingModeEnum.Vertical) {
				if(!DockControl.IsVertical) return DockControl;
				return Manager.DockControls[DockWindow.DockStyle == BarDockStyle.Right ? BarDockStyle.Left : BarDockStyle.Right];
			} 
			if(DockControl.IsVertical) return DockControl;
			return Manager.DockControls[DockWindow.DockStyle == BarDockStyle.Bottom ? BarDockStyle.Top : BarDockStyle.Bottom];
		}
		/// <summary>
		/// Clamps p, in client coordinates, along the sizing axis so the line stays 40 pixels
		/// inside its limits. For a left-docked window the range runs from 40 to the opposite dock
		/// control's left edge minus 40. When the opposite control is the window's own, the range
		/// is that control's own edges inset by 40.
		/// </summary>
		Point CalcSizerPos(Point p) {
			BarDockControl oppositeDockControl = CalcOppositeDockControl(sizingMode);
			if(SizingMode == SizingModeEnum.Vertical) {
				int minX = 0, maxX = 0;
				if(DockWindow.DockStyle != BarDockStyle.Left) {
					// The minimum also grows by 40 times the value GetDockableDockRow returns for
					// this window.
					minX = PointToClient(oppositeDockControl.PointToScreen(new Point(oppositeDockControl.Width, 0))).X + 40 * DockControl.GetDockableDockRow(DockWindow);
					maxX = Width - 40;
				} else {
					minX = 40;
					maxX = PointToClient(oppositeDockControl.PointToScreen(Point.Empty)).X - 40;
				}
				if(oppositeDockControl == DockControl) {
					minX = PointToClient(oppositeDockControl.PointToScreen(Point.Empty)).X + 40 * DockControl.GetDockableDockRow(DockWindow);
					maxX = PointToClient(oppositeDockControl.PointToScreen(new Point(oppositeDockControl.Width, 0))).X - 40;
				}
				p.X = Math.Max(p.X, minX);
				p.X = Math.Min(p.X, maxX);
			} else {
				int minY = 0, maxY = 0;
				if(DockWindow.DockStyle != BarDockStyle.Top) {
					minY = PointToClient(oppositeDockControl.PointToScreen(new Point(0, oppositeDockControl.Height))).Y + 40;
					maxY = Height - 40;
				} else {
					minY = 40;
					maxY = PointToClient(oppositeDockControl.PointToScreen(Point.Empty)).Y - 40;
				}
				if(oppositeDockControl == DockControl) {
					minY = PointToClient(oppositeDockControl.PointToScreen(Point.Empty)).Y + 40;
					maxY = PointToClient(oppositeDockControl.PointToScreen(new Point(0, oppositeDockControl.Height))).Y - 40;
				}
				p.Y = Math.Max(p.Y, minY);
				p.Y = Math.Min(p.Y, maxY);
			}
			return p; 
		}
		protected override void OnMouseDown(MouseEventArgs e) {
			lastHitTest = HitTest.None;
			// A left double-click on the title bar switches the dock style; other double-clicks
			// are passed to the base class. Single presses are handled only here.
			if(e.Button == MouseButtons.Left && e.Clicks > 1) {
				Point p = PointToClient(Control.MousePosition);
				if(TitleBar.ElementRectangle.Contains(p)) DockWindow.SwitchDockStyle();
				else base.OnMouseDown(e);
				return;
			}
			if(e.Button == MouseButtons.Left) {
				lastMouseDown = new Point(e.X, e.Y);
				lastHitTest = CalcHitTest(lastMouseDown);
				switch(lastHitTest) {
					case HitTest.HorizontalSizer:
						SizingMode = SizingModeEnum.Horizontal;
						break;
					case HitTest.VerticalSizer:
						SizingMode = SizingModeEnum.Vertical;
						break;
					case HitTest.TitleBar:
						Capture = true;
						if(DockWindow.IsDesignMode) DockWindow.SelectInDesigner();
						break;
					case HitTest.TabPage:
						int tabIndex = TabBar.GetHitIndex(lastMouseDown);
						DockWindow.SelectedInnerWindowIndex = tabIndex;
						if(DockWindow.IsDesignMode && DockWindow.SelectedInnerWindow != null)
							DockWindow.SelectedInnerWindow.SelectInDesigner();
						break;
					default:
						// A press on no active region clears the press point, so later moves
						// neither size nor start a move.
						this.lastMouseDown = Point.Empty;
						break;
				}
			}
		}
		protected override void OnMouseMove(MouseEventArgs e) {
			if(e.Button == MouseButtons.Left && !lastMouseDown.IsEmpty) {
				if(SizingMode == SizingModeEnum.None) {
					// The press point is cleared before StartMoving so that later move events
					// don't start a second move. The tab index under the press point is passed on,
					// which is -1 when no tab was hit.
					if(Math.Abs(e.X - lastMouseDown.X) > 5 || Math.Abs(e.Y - lastMouseDown.Y) > 5) {
						Point tempLastMouseDown = lastMouseDown;
						lastMouseDown = Point.Empty;
						int tabIndex = TabBar.GetHitIndex(tempLastMouseDown);
						DockWindow.StartMoving(this, tabIndex);
					}
					return;
				}
				// While sizing, the pointer is clamped and the reversible line follows it in
				// screen coordinates.
				Point p = CalcSizerPos(new Point(e.X, e.Y));
				DrawSizer(PointToScreen(p), true);
			}
			// With no button pressed, only the cursor is updated to show which sizer is under the
			// pointer.
			if(e.Button == MouseButtons.None) {
				HitTest ht = CalcHitTest(new Point(e.X, e.Y));
				SizingModeEnum sizingMode = ht == HitTest.HorizontalSizer ? SizingModeEnum.Horizontal :
					ht == HitTest.VerticalSizer ? SizingModeEnum.Vertical : SizingModeEnum.None;
				Cursor.Current = CursorBySizingMode(sizingMode);
			}
		}
		/// <summary>
		/// Erases the line and converts its last screen position back to client coordinates. The
		/// offset from the press point becomes the size change, negated for Right and Bottom
		/// windows because their strip lies on the inner edge. For example, a right-docked window
		/// 200 wide, pressed at X 2 and released at X -48, gives -50, negated to +50, so the new
		/// width is 250.
		/// </summary>
		protected virtual void DoEndSizing() {
			DrawSizer(Point.Empty, false);
			Size dockWindowOldSize = DockWindow.DockedSize;
			Point p = PointToClient(sizerPosition);
			// Both BeginUpdate calls batch the size changes; the finally block ensures the
			// matching EndUpdate calls run even if a setter throws.
			DockControl.BeginUpdate();
			DockWindow.BeginUpdate();
			try {
				if(SizingMode == SizingModeEnum.Vertical) {
					int size = p.X - lastMouseDown.X;
					if(DockWindow.DockStyle == BarDockStyle.Right) size = 0 - size;
					DockWindow.DockedSize = new Size(dockWindowOldSize.Width + size, dockWindowOldSize.Height);
					// The size is read back from DockedSize so that the row is synced to the
					// stored value, not the computed one.
					dockWindowOldSize = DockWindow.DockedSize;
				} else {
					int size = (p.Y - lastMouseDown.Y);
					if(DockWindow.DockStyle == BarDockStyle.Bottom)	size = 0 - size;
					DockWindow.DockedSize = new Size(dockWindowOldSize.Width, dockWindowOldSize.Height + size);
					dockWindowOldSize = DockWindow.DockedSize;
				}
				DockRow row = this.GetDockRow();
				// Every dock window in a row of several windows gets the same width for vertical
				// sizing, or the same height for horizontal sizing.
				if(row != null && row.ObjectCount > 1) {
					for(int i = 0; i < row.ObjectCount; i++) {
						BarDockWindow dw = row[i] as BarDockWindow;
						if(dw != null) {
							dw.BeginUpdate();
							try {
								if(SizingMode == SizingModeEnum.Vertical) 
									dw.DockedSize = new Size(dockWindowOldSize.Width, dw.DockedSize.Height);
								else 
									dw.DockedSize = new Size(dw.DockedSize.Width, dockWindowOldSize.Height);
							}
							finally {
								dw.EndUpdate();
							}
						}
					}
				}
			}
			finally {
				DockWindow.EndUpdate();
				DockControl.EndUpdate();
			}
			// Resetting the mode erases any line, releases capture and restores the cursor.
			SizingMode = SizingModeEnum.None;
		}
		protected override void OnMouseUp(MouseEventArgs e) {
			if(SizingMode != SizingModeEnum.None) DoEndSizing();
			// Clearing the press point and capture here also ends a title-bar press that never
			// turned into a move.
			lastMouseDown = Point.Empty;
			Capture = false;
			base.OnMouseUp (e);
		}
		protected override void OnEnter(EventArgs e) {
			base.OnEnter (e);
			// Outside design mode, the title bar shows as selected while focus is inside the
			// control. Only the title rectangle is repainted.
			if(!DockWindow.IsDesignMode) TitleBar.Selected = true;
			Invalidate(TitleBar.ElementRectangle);
		}
		protected override void OnLeave(EventArgs e) {
			base.OnLeave (e);
			if(!DockWindow.IsDesignMode) TitleBar.Selected = false;
			Invalidate(TitleBar.ElementRectangle);
		}
		protected override void Dispose(bool disposing) {
			if(disposing) {
				DestroyTitleBar();
				if(DockWindow != null)
					DockWindow.BackColorChanged -= new EventHandler(OnDockWindowBackColorChanged);
				dockWindow.ClearParent();
				if(this.Manager != null) {
					BarDockWindow.ClearUnvalidatedControl(this, this.Manager.Form);
				}
			}
			base.Dispose (disposing);
		}
		public override bool IsVertical { get { return DockWindow.DockStyle == BarDockStyle.Left || DockWindow.DockStyle == BarDockStyle.Right; } }
		/// <summary>
		/// The docked size is returned unchanged for both orientations, so width is ignored.
		/// </summary>
		public override System.Drawing.Size CalcSize(int width) {
			System.Drawing.Size size = DockWindow.DockedSize;
			if(IsVertical) { 
				return size;
			}
			return size;
		}
		protected override void OnResize (EventArgs e) {
			base.OnResize (e);
		}
		public override void UpdateViewInfo() {
			UpdateBorders();
			// Borders are refreshed before the layout so that CalcViewInfo uses their current
			// sides and styles.
			UpdateViewInfo(true);
			base.UpdateViewInfo();
		}
		public override void LayoutChanged() {
			base.LayoutChanged();
			UpdateViewInfo(true);
		}
		/// <summary>
		/// Does nothing while the control is being destroyed. When forced, or when the view info is
		/// not ready, it recomputes the layout and pushes the remaining rectangle onto the dock
		/// window's Bounds.
		/// </summary>
		protected void UpdateViewInfo(bool always) {
			if(Destroying) return;
			if(always || !DockViewInfo.IsReady) {
				DockViewInfo.CalcViewInfo(null);
				DockWindow.Bounds = DockViewInfo.Bounds;
			}
		}
		public DockedDockWindowControlViewInfo DockViewInfo { get { return ViewInfo; } }
	}
	#endregion
	#region DockedDockWindowControlViewInfo
	public class DockedDockWindowControlViewInfo : CustomControlViewInfo {
		/// <summary>
		/// Thickness in pixels of each sizing strip that CalcSizingRectangle cuts off.
		/// </summary>
		public const int ResizeBorderWidth = 4;
		public Rectangle SizingRectV, SizingRectH;
		public StringFormat CaptionStringFormat;
		public DockedDockWindowControlViewInfo(BarDrawParameters drawParameters, CustomControl control) : base(drawParameters, control) {
			Clear();
		}
		public virtual TitleBarEl CreateTitleBarInstance() {
			return new TitleBarEl(Manager);
		}
		public virtual DockedDockWindowControl BarControl { get { return base.BarControl as DockedDockWindowControl; } }
		public override void Clear() {
			SizingRectV = SizingRectH = bounds = Rectangle.Empty;
			CaptionStringFormat = DrawParameters.SingleLineStringFormat;
			base.Clear();
		}
		public void CalcViewInfo(Graphics g) { CalcViewInfo(g, null, Rectangle.Empty); }
		/// <summary>
		/// Cuts a 4 pixel strip off source and shrinks source to match. The strip is taken from the
		/// bottom for Top, the top for Bottom, the right for Left, and the left for every other
		/// style. For example, source (0,0,200,100) with Top gives a strip (0,96,200,4) and leaves
		/// (0,0,200,96); with Bottom it gives (0,0,200,4) and leaves (0,4,200,96).
		/// </summary>
		protected Rectangle CalcSizingRectangle(BarDockStyle dockStyle, ref Rectangle source) {
			Rectangle saveSource = source;
			Rectangle ret = saveSource;
			if(dockStyle == BarDockStyle.Top || dockStyle == BarDockStyle.Bottom) {
				ret.Height = ResizeBorderWidth;
				saveSource.Height -= ResizeBorderWidth;
				if(dockStyle == BarDockStyle.Top)
					ret.Y = saveSource.Bottom;
				else
					saveSource.Y += ResizeBorderWidth;
			}
			else {
				ret.Width = ResizeBorderWidth;
				saveSource.Width -= ResizeBorderWidth;
				if(dockStyle == BarDockStyle.Left)
					ret.X = saveSource.Right;
				else
					saveSource.X += ResizeBorderWidth;
			}
			source = saveSource;
			return ret;
		}
		public override void CalcViewInfo(Graphics g, object sourceObject, Rectangle rs) {
			Clear();
			Graphics gr = g;
			// A Graphics is created only when none is passed in, and the finally block disposes
			// only that one.
			if(g == null) g = BarControl.CreateGraphics();
			try {
				Rectangle SlidingClientRect = ClientRectangle;
				DockRow row = BarControl.GetDockRow();
				// A window that is not first in a row of several gets a second sizer on the cross
				// axis: a left-edge strip for top and bottom windows, or a top-edge strip for left
				// and right windows.
				bool sameRow = row != null && row.ObjectCount > 1 && row.IndexOf(DockWindow) > 0;
				if((DockWindow.DockStyle == BarDockStyle.Top || DockWindow.DockStyle == BarDockStyle.Bottom)) {
					this.SizingRectH = this.CalcSizingRectangle(DockWindow.DockStyle, ref SlidingClientRect);
					if(sameRow) this.SizingRectV = this.CalcSizingRectangle(BarDockStyle.Right, ref SlidingClientRect);
				}
				else {
					this.SizingRectV = this.CalcSizingRectangle(DockWindow.DockStyle, ref SlidingClientRect);
					if(sameRow) this.SizingRectH = this.CalcSizingRectangle(BarDockStyle.Bottom, ref SlidingClientRect);
				}
				// Each border takes the current rectangle, and its inner rectangle becomes the
				// input for the next, so border 0 is outermost.
				for(int i = 0; i < 3; i++) {
					BarControl.Borders[i].ElementRectangle = SlidingClientRect;
					SlidingClientRect = BarControl.Borders[i].InnerRectangle;
				}
				Rectangle titleRect = SlidingClientRect;
				titleRect.Height = BarControl.TitleBar.CalcHeight(g, 0);
				// The caption is assigned between BeginUpdate and CancelUpdate so that setting it
				// doesn't trigger the title bar's own update.
				BarControl.TitleBar.BeginUpdate();
				BarControl.TitleBar.Caption = DockWindow.DockCaption;
				BarControl.TitleBar.CancelUpdate();
				BarControl.TitleBar.ElementRectangle = titleRect;
				SlidingClientRect.Y += titleRect.Height;
				SlidingClientRect.Height -= titleRect.Height;
				BarControl.TabBar.InitTabPages();
				Rectangle tabControlRect = SlidingClientRect;
				int tabHeight = BarControl.TabBar.ViewInfo.CalcSize(new ObjectElCalcSizeArgs(g)).Height;
				// The tab bar sits at the bottom of what is left, clamped so that it never starts
				// above the top of that space. A tab strip with zero height takes no room.
				if(tabHeight > 0) {
					tabControlRect.Y = SlidingClientRect.Bottom - tabHeight;
					if(tabControlRect.Y < SlidingClientRect.Y) tabControlRect.Y = SlidingClientRect.Y;
					tabControlRect.Height = SlidingClientRect.Bottom - tabControlRect.Y;
					BarControl.TabBar.BeginUpdate();
					BarControl.TabBar.ElementRectangle = tabControlRect;
					BarControl.TabBar.EndUpdate();
					SlidingClientRect.Height = tabControlRect.Y - SlidingClientRect.Y;
				}
				// Whatever remains after sizers, borders, title and tabs becomes the area for the
				// dock window.
				this.bounds = SlidingClientRect;
			}
			finally {
				if(gr == null) g.Dispose();
			}
			this.ready = true;
		}
		protected virtual Size CalcTextSize(Graphics g, string caption) {
			// Text is measured with the manager's floating caption font and the single-line
			// caption format set in Clear.
			SizeF sz = PaintHelper.CalcTextSize(g, caption, DockWindow.Manager.DrawParametersCore.FloatingCaptionFont, 0, CaptionStringFormat);
			return sz.ToSize();
		}
		public virtual Size BorderSize { get { return System.Drawing.Size.Empty; } }
		public Rectangle ClientRectangle { get { return BarControl.ClientRectangle; } }
		public BarDockWindow DockWindow { get { return BarControl.DockWindow; } }
	}
	#endregion
	#region DockedDockWindowControlPainter
	public class DockedDockWindowControlPainter : CustomPainter {
		public DockedDockWindowControlPainter(BarManager manager) : base(manager) {
		}
		/// <summary>
		/// Paints in layout order: borders, title bar, tab bar, then the sizing strips filled with
		/// the main menu back colour. Strips not used in the current layout are empty rectangles.
		/// The title bar's Selected state is recomputed from focus under BeginUpdate and
		/// CancelUpdate so the assignment doesn't trigger an update during painting.
		/// </summary>
		public override void Draw(DrawArgs e, CustomViewInfo info, object sourceInfo) {
			DockedDockWindowControlViewInfo vi = info as DockedDockWindowControlViewInfo;
			foreach(BorderEl b in vi.BarControl.Borders)
				b.DoDraw(e);
			vi.BarControl.TitleBar.BeginUpdate();
			vi.BarControl.TitleBar.Selected = vi.BarControl.ContainsFocus && !vi.BarControl.DockWindow.IsDesignMode;
			vi.BarControl.TitleBar.DoDraw(e);
			vi.BarControl.TitleBar.CancelUpdate();
			vi.BarControl.TabBar.DoDraw(e);
			PaintHelper.FillRectangle(e.Graphics, vi.DrawParameters.Colors.Brushes(BarColor.MainMenuBackColor), vi.SizingRectV);
			PaintHelper.FillRectangle(e.Graphics, vi.DrawParameters.Colors.Brushes(BarColor.MainMenuBackColor), vi.SizingRectH);
		}
	}
	#endregion
}
