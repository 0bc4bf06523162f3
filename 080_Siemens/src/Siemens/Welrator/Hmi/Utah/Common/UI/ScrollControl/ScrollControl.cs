/*
 * A scrolling container control built from custom horizontal and vertical scroll bars and an inner
 * drawing surface. It can also show a panning button that opens a small popup holding a control
 * supplied by a subclass. The content lives on the inner `DrawingControl`, and its paint, mouse
 * and click events are forwarded to this control's own `On*` methods. `scrollPosition` always
 * mirrors the negated scroll bar values. `SetScrollBars` computes bar ranges and clamps values,
 * and `CheckScrollBars` shows or hides the bars and shrinks the drawing area to match. The
 * constructor runs `InitializeComponent` before `SetUp`, because `SetUp` reads the controls it
 * creates.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;



namespace Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl
{
	public class ScrollControl : System.Windows.Forms.Control
	{

		public class DoScrollEventArgs : EventArgs
		{
			public Point newPoint;
			public DoScrollEventArgs()
			{

			}
		}

		/// <summary>
		/// `DoScroll` is raised during a panning drag with the mouse position in drawing-surface
		/// coordinates.
		/// </summary>
		public delegate void DoScrollEventHandler(Point newPoint);
		public event DoScrollEventHandler DoScroll;

		/// <summary>
		/// This inner surface is what the hidden `Controls`, `Invalidate`, `CreateGraphics` and
		/// `SetStyle` members act on.
		/// </summary>
		private DrawingControl drawingControl;
		public Form panningForm;
		private Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HScrollBar horScrollBar;
		public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.VScrollBar verScrollBar;
		public Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button panningButton ;
		/// <summary>
		/// A subclass must assign this in `InitPanningControl`, because
		/// `PanningButtonDownEventHandler` adds it to `panningForm` right after that call.
		/// </summary>
		protected ScrollControl panningControl;
		public Size scrollMinSize;
		/// <summary>
		/// Holds the negated bar values; for example, a horizontal bar value of 40 gives X = -40.
		/// </summary>
		public Point scrollPosition;
		private bool showPanning = false;
		/// <summary>
		/// When true, mouse events are forwarded to this control; when false, dragging moves the
		/// panning box and raises `DoScroll`.
		/// </summary>
		private bool letMouse = true;
		public bool letScroll = false;
		private Point panningOffSet = new Point(0,0);
		/// <summary>
		/// `panningBox` is the size of the rectangle drawn while panning, and `panningBoxPt` is its
		/// top-left corner; a corner of (0,0) means no rectangle is drawn.
		/// </summary>
		public Size panningBox = new Size(0,0);
		private Point panningBoxPt = new Point(0,0);
		/// <summary>
		/// `InitializeComponent` overwrites this with the vertical bar's default width before
		/// laying out the other controls.
		/// </summary>
		public int ScrollBarSize = 10;
		/// <summary>
		/// Decides whether the panning button is visible: it is true only when `showPanning` is set
		/// and the content exceeds the control on some axis.
		/// </summary>
		private bool allowPanning = false;
		
		public const int WHEEL_DELTA = 120;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ScrollControl()
		{
			InitializeComponent();
			SetUp();
		}
		/// <summary>
		/// Bar ranges are recomputed on every set, but bar visibility and layout are redone only
		/// when the size actually changed.
		/// </summary>
		public Size AutoScrollMinSize
		{
			get { return scrollMinSize;	}
			set
			{
				int saveWidth = scrollMinSize.Width ;
				int saveHeight = scrollMinSize.Height;
				scrollMinSize = value;
				SetScrollBars();
				if ((saveWidth != scrollMinSize.Width) ||
					(saveHeight != scrollMinSize.Height))
				{
					CheckScrollBars();	
				}
			}
		}
		/// <summary>
		/// The setter expects non-positive coordinates and negates them into bar values; the bars'
		/// `ValueChanged` handlers then resync `scrollPosition` and repaint.
		/// </summary>
		public Point AutoScrollPosition
		{
			get { return scrollPosition;}
			set
			{
				scrollPosition = value;
				this.horScrollBar.Value = -scrollPosition.X;
				this.verScrollBar.Value = -scrollPosition.Y;
				
			}
		}
		public bool AutoScroll
		{
			set 
			{
				letScroll = value;
				CheckScrollBars();
			}
			get {return letScroll;}
		}
		/// <summary>
		/// Panning is forced off unless `AutoScroll` is enabled, and the button's visibility is
		/// recomputed at once.
		/// </summary>
		public bool ShowPanning
		{
			get {return showPanning;}
			set
			{
				if (letScroll)
					showPanning = value;
				else
					showPanning = false;

				allowPanning = showPanning && ((scrollMinSize.Width > this.Width) || (scrollMinSize.Height > this.Height));
				Refresh();
			}

		}
		public bool LetMouse
		{
			set {letMouse = value;}
		}
		public Point PanningOffSet
		{
			set {panningOffSet = value;}
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				// The popup form is owned by this control, so it is disposed here.
				if(panningForm != null)
				{
					panningForm.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		[
#pragma warning disable CA1416
		System.ComponentModel.Browsable(false)]
		public override System.Drawing.Font Font
		{
			get { return base.Font; }
			set { base.Font = value; }
		}
#pragma warning restore CA1416
		/// <summary>
		/// Fills the corner square where the two bars meet when no panning button covers it, and
		/// repositions the button in that corner on every paint.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			if (letScroll && !showPanning)
			{	
#pragma warning disable CA1416
				SolidBrush sBrush = new SolidBrush(Color.LightGray);
				Point pt = new Point(this.Width-ScrollBarSize, this.Height -ScrollBarSize);
				e.Graphics.FillRectangle(sBrush,pt.X,pt.Y,ScrollBarSize,ScrollBarSize);
				sBrush.Dispose();
			}
			this.panningButton.Location = new Point((this.Width-ScrollBarSize), (this.Height-ScrollBarSize));
			if (allowPanning)
				this.panningButton.Show();
			else
				this.panningButton.Hide();
#pragma warning restore CA1416
		}

		/// <summary>
		/// These `new` members replace the base members only when called through a `ScrollControl`
		/// reference; calls made through a `Control` reference still reach the outer control.
		/// </summary>
		public new void Invalidate()
		{
			this.drawingControl.Invalidate();
		}
		public new void Invalidate(Rectangle rt,bool children)
		{
			this.drawingControl.Invalidate(rt,children);
		}
		public new Graphics CreateGraphics()
		{
			return drawingControl.CreateGraphics();
		}
		public new ControlCollection Controls
		{
			get { return drawingControl.Controls; }
		}
		public new void SetStyle(ControlStyles style,bool value)
		{
			drawingControl.SetStyle(style,value);
		}
		/// <summary>
		/// Base implementation does nothing; subclasses override it to create `panningControl`.
		/// </summary>
		protected virtual void InitPanningControl()
		{

		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.verScrollBar = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.VScrollBar();
			this.horScrollBar = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.HScrollBar();
			this.drawingControl = new DrawingControl();
			this.panningButton = new Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Button();
			this.panningForm = new Form();
			this.SuspendLayout();
			// 
			// verScrollBar
			// 
			this.verScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom;
			this.verScrollBar.Location = new System.Drawing.Point(240, 0);
			this.verScrollBar.Name = "verScrollBar";
			this.ScrollBarSize = this.verScrollBar.Size.Width;
			this.verScrollBar.Size = new System.Drawing.Size(ScrollBarSize, 216);
			this.verScrollBar.TabIndex = 2;
#pragma warning disable CA1416
			this.verScrollBar.ValueChanged +=new EventHandler(this.ChangeVScrollEventHandler);
			// 
			// horScrollBar
			// 
			this.horScrollBar.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.horScrollBar.Location = new System.Drawing.Point(0, 216);
			this.horScrollBar.Name = "horScrollBar";
			this.horScrollBar.Size = new System.Drawing.Size(240, ScrollBarSize);
			this.horScrollBar.TabIndex = 1;
			this.horScrollBar.ValueChanged +=new EventHandler(this.ChangeHScrollEventHandler);
			// 
			// drawingControl
			// 
			this.drawingControl.Name = "drawingControl";
			this.drawingControl.Size = new System.Drawing.Size(240, 216);
			this.drawingControl.TabIndex = 3;
#pragma warning restore CA1416
			this.drawingControl.Paint +=new System.Windows.Forms.PaintEventHandler(this.PaintEventHandler);
			this.drawingControl.MouseDown +=new System.Windows.Forms.MouseEventHandler(this.MouseDownEventHandler);
			this.drawingControl.MouseMove +=new System.Windows.Forms.MouseEventHandler(this.MouseMoveEventHandler);
			this.drawingControl.MouseUp +=new System.Windows.Forms.MouseEventHandler(this.MouseUpEventHandler);
			this.drawingControl.Click +=new EventHandler(this.DrawingClickEventHandler);
			this.drawingControl.DoubleClick +=new EventHandler(this.DrawingDoubleClickEventHandler);
			// 
			// panningButton
			// 
			this.panningButton.Name = "panningButton";
			this.panningButton.Size = new System.Drawing.Size(ScrollBarSize, ScrollBarSize);
#pragma warning disable CA1416
			this.panningButton.Location = new System.Drawing.Point((this.Width-ScrollBarSize), (this.Height-ScrollBarSize));
			this.panningButton.FlatStyle = FlatStyle.Flat;
			this.panningButton.BackColor = Color.LightGray;
			this.panningButton.MouseEnter +=new EventHandler(this.PanButtonMouseEnterEventHandler);
			this.panningButton.MouseLeave +=new EventHandler(this.PanButtonMouseLeaveEventHandler);
			this.panningButton.MouseDown +=new MouseEventHandler(this.PanningButtonDownEventHandler);
			// 
			// ScrollControl
			// 
			base.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.verScrollBar,
																		  this.horScrollBar,
																		  this.panningButton,
																		  this.drawingControl});
			this.Name = "ScrollControl";
			this.Size = new System.Drawing.Size(256, 232);
			this.Resize +=new EventHandler(this.MainControlResizeEventHandler);
			this.ResumeLayout(false);
			// 
			// panningForm
			// 
			this.panningForm.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.panningForm.ClientSize = new System.Drawing.Size(100, 100);
			this.panningForm.ControlBox = false;
			this.panningForm.MaximizeBox = false;
			this.panningForm.MinimizeBox = false;
			this.panningForm.MaximumSize = new System.Drawing.Size(100, 100);
			this.panningForm.MinimumSize = new System.Drawing.Size(100, 100);
			this.panningForm.Name = "PanningForm";
			this.panningForm.ShowInTaskbar = false;
			
			this.panningForm.Deactivate +=new EventHandler(this.PanningDeactivateEventHandler);
#pragma warning restore CA1416
		}
		#endregion
		#region private SetUp
		/// <summary>
		/// `letScroll` is still false when the constructor calls this, so the drawing area fills
		/// the control and the minimum size equals the drawing surface size, meaning no scrolling
		/// yet.
		/// </summary>
		private void SetUp()
		{
			try
			{
				this.scrollMinSize = new System.Drawing.Size(drawingControl.Width,drawingControl.Height);
				this.scrollPosition = new System.Drawing.Point(0,0);

				if (this.letScroll)
				{
					this.drawingControl.Height = this.Height-this.ScrollBarSize;
					this.drawingControl.Width = this.Width-this.ScrollBarSize;
				}
				else
				{
					this.drawingControl.Height = this.Height;
					this.drawingControl.Width = this.Width;
				}
				this.verScrollBar.Minimum = 0;
				this.horScrollBar.Minimum = 0;
				SetScrollBars();
				this.showPanning = false;
				this.verScrollBar.TabStop = false;
				this.horScrollBar.TabStop = false;
				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
				System.Resources.ResourceManager resourceManager = 
					new System.Resources.ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl.ScrollControl", assembly);
#pragma warning disable CA1416
				this.panningButton.Image = (Image)resourceManager.GetObject("Panning");
#pragma warning restore CA1416

			}
			catch(OutOfMemoryException)
			{
				throw;
			}
			catch(Exception ex)
			{
				this.DisplayErrorLog(ex);
			}
		}
		#endregion
		#region DisplayErrorLog private method
		/// <summary>
		/// Writes the error messages to the log file
		/// </summary>
		/// <param name="exception"></param>
		private void DisplayErrorLog(Exception exception)
		{
			ErrorService.AddMessageToLogFile(this,exception);
		}
		#endregion
		#region drawingControl Event Handlers
		private void DrawingClickEventHandler(object sender,EventArgs e)
		{
			this.OnClick(e);
		}
		private void DrawingDoubleClickEventHandler(object sender,EventArgs e)
		{
			this.OnDoubleClick(e);
		}
		/// <summary>
		/// `OnPaint` lets this control and its subclasses draw onto the inner surface's `Graphics`;
		/// `base.OnPaint` then raises this control's `Paint` event, and the panning rectangle is
		/// drawn on top.
		/// </summary>
		private void PaintEventHandler(object sender,PaintEventArgs e)
		{
			this.OnPaint(e);
			base.OnPaint(e);

#pragma warning disable CA1416
			if (panningBoxPt != new System.Drawing.Point(0,0))
			{
				using (Pen pen = new Pen(System.Drawing.Color.PaleVioletRed,2))
				{
					e.Graphics.DrawRectangle(pen,panningBoxPt.X,panningBoxPt.Y,panningBox.Width, panningBox.Height);
				}
			}
		}
		/// <summary>
		/// With mouse forwarding off, a press is handled as a move, so the panning box jumps to the
		/// pointer immediately.
		/// </summary>
		private void MouseDownEventHandler(object sender,MouseEventArgs e)
		{
			if (letMouse)
				this.OnMouseDown(e);
			else
				this.MouseMoveEventHandler(sender, e);
		}
		private void MouseMoveEventHandler(object sender,MouseEventArgs e)
		{
			if (letMouse)
				this.OnMouseMove(e);
			else if ((e.Button == MouseButtons.Left) || (e.Button == MouseButtons.Right))
			{
				// Positions outside this control's bounds restore the default cursor and neither
				// move the box nor raise `DoScroll`.
				if ((e.X < 0) || (e.X > this.Width) || (e.Y < 0) || (e.Y > this.Height))
				{
						System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					return;
				}
				System.Windows.Forms.Cursor.Current = Cursors.Cross;
				this.DrawPanningBox(new Point(e.X,e.Y));
				if (DoScroll != null)
				{


					DoScroll(new Point(e.X,e.Y));


				}
			}
			else
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
#pragma warning restore CA1416
		#endregion
		/// <summary>
		/// Centres the box on the mouse and clamps its corner into the range 1 to the dimension
		/// minus the box size. For example, with Width 240, a 60x40 box and the mouse at (230,10),
		/// the corner starts at (200,-10) and ends at (180,1).
		/// </summary>
		private void DrawPanningBox(Point mousePoint)
		{
			Point pt = new Point(mousePoint.X - panningBox.Width / 2, mousePoint.Y - panningBox.Height / 2);
			if (pt.X + panningBox.Width > this.Width)
				pt.X = this.Width-panningBox.Width;
			if (pt.X < 1)
				pt.X = 1;
			if (pt.Y + panningBox.Height > this.Height)
				pt.Y = this.Height - this.panningBox.Height;
			if (pt.Y < 1)
				pt.Y = 1;
			panningBoxPt = pt;
			drawingControl.Refresh();
		}
		#region drawingControl mouseup eventhandlers
		private void MouseUpEventHandler(object sender,MouseEventArgs e)
		{
			if (letMouse)
				this.OnMouseUp(e);
		}
		#endregion

		/// <summary>
		/// Hiding the popup and removing its controls lets the next button press add the panning
		/// control again.
		/// </summary>
		private void PanningDeactivateEventHandler(object sender,EventArgs e)
		{
			Form 
				frm = sender as Form;
			if (frm != null)
			{
#pragma warning disable CA1416
				frm.Hide();
				frm.Controls.Clear();
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

			}
		}
		/// <summary>
		/// Each bar is shown only when scrolling is on and the content exceeds the full control
		/// dimension on that axis. A visible bar takes `ScrollBarSize` off the drawing area, and a
		/// hidden bar is reset to 0.
		/// </summary>
		private void CheckScrollBars()
		{
			allowPanning = false;
#pragma warning restore CA1416
			if ((scrollMinSize.Width > this.Width) && letScroll)
			{
				horScrollBar.Location = new Point(0,this.Height - ScrollBarSize);
				horScrollBar.Width = this.Width-ScrollBarSize;
				horScrollBar.Show();
				horScrollBar.BringToFront();
				allowPanning = showPanning;
				drawingControl.Height = this.Height-ScrollBarSize;
			}
			else
			{
				horScrollBar.Hide();
				drawingControl.Height = this.Height;
#pragma warning disable CA1416
				horScrollBar.Value = 0;
			}
			if ((scrollMinSize.Height > this.Height)&& letScroll)
			{
				verScrollBar.Location = new Point(this.Width - ScrollBarSize,0);
				verScrollBar.Height = this.Height-ScrollBarSize;
				verScrollBar.Show();
				verScrollBar.BringToFront();
				allowPanning = showPanning;
				drawingControl.Width = this.Width-ScrollBarSize;
			}
			else
			{
				verScrollBar.Hide();
				drawingControl.Width = this.Width;

#pragma warning restore CA1416
				verScrollBar.Value = 0;
			}
			Refresh();
		}
		/// <summary>
		/// The bar values may have been clamped by the new ranges, so `scrollPosition` is re-read
		/// from them before the layout is redone.
		/// </summary>
		private void MainControlResizeEventHandler(object sender,EventArgs e)
		{
			if (letScroll)
			{
				SetScrollBars();
#pragma warning disable CA1416
				scrollPosition.Y = -verScrollBar.Value;
				scrollPosition.X = -horScrollBar.Value;
				CheckScrollBars();
			}
			else
			{
				drawingControl.Height = this.Height;
				drawingControl.Width = this.Width;
#pragma warning restore CA1416
			}
			Refresh();
		}

		/// <summary>
		/// An axis gets a range when its content exceeds the control dimension minus
		/// `ScrollBarSize`; otherwise its maximum and position drop to 0. Both bar values are then
		/// clamped into their minimum-to-maximum range.
		/// </summary>
		private void SetScrollBars()
		{
			if (scrollMinSize.Width > (this.Width - ScrollBarSize))
					SetHorizontalScroll();
			else 
			{
				this.horScrollBar.Maximum = 0;
				scrollPosition.X = 0;
				this.horScrollBar.Value = 0;
			}
			if (scrollMinSize.Height > (this.Height - ScrollBarSize))
					SetVerticalScroll();
			else
			{
				this.verScrollBar.Maximum = 0;
				scrollPosition.Y = 0;
				this.verScrollBar.Value = 0;
			}
			if (-scrollPosition.Y < this.verScrollBar.Minimum)
				this.verScrollBar.Value = this.verScrollBar.Minimum;
#pragma warning disable CA1416
			else if (-scrollPosition.Y > this.verScrollBar.Maximum)
				this.verScrollBar.Value = this.verScrollBar.Maximum;
			else
				this.verScrollBar.Value = -scrollPosition.Y;
			if (-scrollPosition.X < this.horScrollBar.Minimum)
				this.horScrollBar.Value = this.horScrollBar.Minimum;
			else if (-scrollPosition.X > this.horScrollBar.Maximum)
				this.horScrollBar.Value = this.horScrollBar.Maximum ;
			else
				this.horScrollBar.Value = -scrollPosition.X;
		}
		/// <summary>
		/// For example, with Height 232 and a bar size of 10, `LargeChange` is 222 and
		/// `SmallChange` is 22.
		/// </summary>
		private void SetVerticalScroll()
		{
			verScrollBar.Maximum = scrollMinSize.Height;
			verScrollBar.Minimum = 0;
			verScrollBar.LargeChange = Math.Abs(this.Height - this.ScrollBarSize);
#pragma warning restore CA1416
			verScrollBar.SmallChange = verScrollBar.LargeChange/10 ;
		}

		/// <summary>
		/// Horizontal steps are a fifth of the visible width; for example, Width 256 gives a
		/// `LargeChange` of 246 and a `SmallChange` of 49.
		/// </summary>
		private void SetHorizontalScroll()
		{
			horScrollBar.Maximum = scrollMinSize.Width;
			horScrollBar.Minimum = 0;
			horScrollBar.LargeChange = Math.Abs(this.Width - this.ScrollBarSize);
			horScrollBar.SmallChange = horScrollBar.LargeChange/5;
		}
		private void ChangeVScrollEventHandler(object sender,EventArgs e)
		{
			scrollPosition.Y = - verScrollBar.Value;
#pragma warning disable CA1416
			Refresh();
		}

		private void ChangeHScrollEventHandler(object sender,EventArgs e)
		{
			scrollPosition.X = - horScrollBar.Value;
			Refresh();
		}
		/// <summary>
		/// The horizontal bar scrolls when the pointer is near the bottom strip and that bar is
		/// visible; otherwise the vertical bar scrolls. Each notch moves the bar by `SmallChange`,
		/// so a delta of 120 with a `SmallChange` of 22 turns a value of 50 into 28. Out-of-range
		/// results snap to 0 or to the computed maximum.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int value = 0;
			int newValue = 0;
			try
			{
				if ((e.Y > (this.drawingControl.Height - this.horScrollBar.Height)) && this.horScrollBar.Visible)
				{
#pragma warning disable CA1416
					value = this.horScrollBar.SmallChange * (e.Delta / WHEEL_DELTA);
					newValue = (this.horScrollBar.Value - value);
					if ((newValue <= (this.horScrollBar.Maximum - this.Width))
						&& (newValue >= 0))
					{
						this.horScrollBar.Value = newValue;
#pragma warning disable CA1416
						Refresh();
					}
					else if (value > 0)
					{
						if (this.horScrollBar.Value != 0)
						{
							this.horScrollBar.Value = 0;
							Refresh();
						}
					}
					else
					{
						// The end position counts the visible drawing width and adds the vertical
						// bar's width back in when that bar is hidden.
						int iMaxValue = this.horScrollBar.Maximum - this.drawingControl.Width + 1;
						if (!this.verScrollBar.Visible)
							iMaxValue = iMaxValue + this.verScrollBar.Width;
						if (this.horScrollBar.Value != iMaxValue)
						{
							this.horScrollBar.Value = iMaxValue;
							this.Refresh();
						}
					}
				}
				else if (verScrollBar.Visible)
				{
					value = this.verScrollBar.SmallChange * (e.Delta / WHEEL_DELTA);
					newValue = (this.verScrollBar.Value - value);
					if ((newValue <= (this.verScrollBar.Maximum - this.Height))
						&& (newValue >= 0))
					{
						this.verScrollBar.Value = newValue;
#pragma warning disable CA1416
						Refresh();
					}
					else if (value > 0)
					{
						if (this.verScrollBar.Value != 0)
						{
							this.verScrollBar.Value = 0;
							Refresh();
						}
					}
					else
					{
						int iMaxValue = this.verScrollBar.Maximum - this.drawingControl.Height + 1;
						if (!this.horScrollBar.Visible)
							iMaxValue = iMaxValue + this.horScrollBar.Height;
						if (this.verScrollBar.Value != iMaxValue)
						{
#pragma warning restore CA1416
							this.verScrollBar.Value = iMaxValue;
							this.Refresh();
						}
					}
				}
				base.OnMouseWheel (e);
			}
			catch(OutOfMemoryException)
			{
				throw;
			}
			catch(Exception ex)
			{
				this.DisplayErrorLog(ex);
			}
		}
		#region panningButton private methods
		/// <summary>
		/// Swaps in the highlighted image while the pointer is over the panning button, and loads
		/// the resource fresh on each event.
		/// </summary>
		private void PanButtonMouseEnterEventHandler(object sender,EventArgs e)
		{
			try
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
				System.Resources.ResourceManager resourceManager = 
					new System.Resources.ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl.ScrollControl", assembly);
#pragma warning disable CA1416
				this.panningButton.Image = (Image)resourceManager.GetObject("PanningHighLight");
			}
			catch(OutOfMemoryException)
			{
				throw;
			}
			catch(Exception ex)
			{
				this.DisplayErrorLog(ex);
			}
		}
		private void PanButtonMouseLeaveEventHandler(object sender,EventArgs e)
		{
			try
			{
				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
				System.Resources.ResourceManager resourceManager = 
					new System.Resources.ResourceManager("Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl.ScrollControl", assembly);
				this.panningButton.Image = (Image)resourceManager.GetObject("Panning");
#pragma warning restore CA1416
			}
			catch(OutOfMemoryException)
			{
				throw;
			}
			catch(Exception ex)
			{
				this.DisplayErrorLog(ex);
			}
		}
		/// <summary>
		/// Builds the popup each time the button is pressed. The subclass's control fills the form,
		/// the form is placed near this control's bottom-right corner, and the cursor is moved to
		/// the form's location plus `panningOffSet`.
		/// </summary>
		private void PanningButtonDownEventHandler(object sender,MouseEventArgs e)
		{
			this.InitPanningControl();
			panningForm.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 panningControl});
			panningControl.Dock = System.Windows.Forms.DockStyle.Fill;
			panningForm.StartPosition = FormStartPosition.Manual;
			panningForm.FormBorderStyle = FormBorderStyle.FixedSingle;
			panningForm.Location = this.FindPanningLocation();
			System.Windows.Forms.Cursor.Position = new System.Drawing.Point(this.panningForm.Location.X + panningOffSet.X, this.panningForm.Location.Y + panningOffSet.Y);
			this.panningForm.Show();
		}
		/// <summary>
		/// Starts with the form centred on this control's bottom-right corner and converts that
		/// point to screen coordinates. It then steps left and up one pixel at a time until the
		/// form fits within the working area's width and height.
		/// </summary>
		private Point FindPanningLocation()
		{
			Rectangle screen = SystemInformation.WorkingArea;
			Point 
				pt = new Point(this.Width - this.panningForm.Width / 2, this.Height - this.panningForm.Height / 2);
#pragma warning disable CA1416

			pt = this.PointToScreen(new Point(pt.X,pt.Y));
			int height = screen.Height;
			int width = screen.Width;
			while ((pt.X + this.panningForm.Width) > width)
			{
				pt.X = pt.X - 1;
			}
			while ((pt.Y + this.panningForm.Height) > height)
			{
				pt.Y = pt.Y - 1;
			}
			return pt;
		}
#pragma warning restore CA1416
		#endregion

		/// <summary>
		/// Exists to expose the protected `SetStyle` publicly, so the outer control can set styles
		/// on the inner surface.
		/// </summary>
		public class DrawingControl : Control
		{
			public DrawingControl()
				: base()
			{
			}
			public new void SetStyle(System.Windows.Forms.ControlStyles style,bool value)
			{
#pragma warning disable CA1416
				base.SetStyle(style, value);
			}
		}
	}
}
