using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.CaptionControl;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    /// <summary>
    /// Summary description for FrameForm.
    /// </summary>
    public class FrameForm : Form
    {
        #region Attributes
        
        private FrameManager frameManager;
        private FrameControl frameContainer;
        private CaptionControl captionControl;

        //Contains the ID of FrameControl that has focus last time when the FrameForm was deactivated 
        private string lastFrameContainsFocusID = string.Empty;
        #endregion

        /// <summary>
        /// Used when the form has no FrameContainer yet; frameContainer stays null until the
        /// FrameContainer setter assigns one, so OnResize skips the transparent-form update until
        /// then.
        /// </summary>
        public FrameForm(FrameManager fManager)
        {
            InitializeComponent();
            frameManager = fManager;
            // BugFix NortaVel3917: (Reentrance to a disposed object)
            // Standard Eventhandler replaced by ControlEventhandler, which only fires, if a control is deleted by ControlCollection.
            this.ControlRemoved += new ControlEventHandler(this.OnControlRemovedForm);
        }

        /// <summary>
        /// Constructor
        /// Since the FrameForm has to have the same size as FrameControl and a direct child control,
        /// the content of FrameControl is transfered into the FrameForm
        /// </summary>
        public FrameForm(FrameControl fControl, FrameManager fManager)
        {
            // The caption control is created and wired to OnGotFocusCaptionControl here, before
            // any other field is set.
            InitializeComponent();
            // The pane is wrapped in a new container of type Other so that GetFrameContainsFocus
            // descends into it and OnControlRemovedForm can recognise the container by reference.
            frameContainer = new FrameControl(fManager);
            frameContainer.Visible = true;
            frameContainer.TypeFrame = FrameType.Other;
            frameContainer.Dock = DockStyle.Fill;

            // BugFix NortaVel3917: (Reentrance to a disposed object)
            // Standard Eventhandler replaced by ControlEventhandler, which only fires, if a control is deleted by ControlCollection.
            this.ControlRemoved += new ControlEventHandler(this.OnControlRemovedForm);

            frameManager = fManager;
            this.Name = fControl.Name + "Form";
            this.Text = fControl.Name;
            // Location is taken from the pane's own origin mapped to screen coordinates, so the
            // floating window opens over the area the pane occupied.
            Location = fControl.PointToScreen(Point.Empty);
            // VisibleSize rather than Size is used, so the window matches what was actually shown
            // of the pane.
            Size = fControl.VisibleSize;

            // A detached pane has no neighbour to split against, so its splitter is hidden while
            // it lives in this form.
            fControl.SplitterFrame.Visible = false;
            fControl.Dock = DockStyle.Fill;
            // The container must be a direct child of the form before the pane is moved into it;
            // removing that container later is what tears the form down.
            Controls.Add(frameContainer);
            frameContainer.Controls.Add(fControl);
        }

        /// <summary>
        /// Returns or Sets the ID of the FrameControl that has focus the last time when this FrameForm was deactivated
        /// </summary>
        public string LastFrameContainsFocusID
        {
            get { return lastFrameContainsFocusID; }
            set { lastFrameContainsFocusID = value; }
        }

        /// <summary>
        /// Container containing the FrameControl used when the captionControl is visible.
        /// </summary>
        public FrameControl FrameContainer
        {
            get { return frameContainer; }
            set { frameContainer = value; }
        }

        #region public methods

        /// <summary>
        /// Counts all visible and valid FrameControls that are located in FrameForm
        /// </summary>
        public int GetNumberAllValidVisibleFrames()
        {
            int number = 0;
            // Only direct children are inspected; nested FrameControls are counted by each child's
            // own GetNumberValidVisibleFrames.
            for (int i = 0; i < Controls.Count; i++)
            {
                FrameControl fc = Controls[i] as FrameControl;
                if (fc != null && fc.Visible)
                {
                    number = number + fc.GetNumberValidVisibleFrames();
                }
            }
            return number;
        }

        /// <summary>
        /// Sets the captionControl as FrameForm control and visible
        /// </summary>
        public void SetCaption()
        {
            // Adding the caption again while it is already a child only moves it within the
            // collection, so repeated calls do not duplicate it.
            Controls.Add(captionControl);
            captionControl.Visible = true;
        }


        /// <summary>
        /// Removes the captionControl
        /// </summary>
        public void RemoveCaption()
        {
            // The check makes the call a no-op after OnControlRemovedForm has disposed the caption
            // and set it to null.
            if (Controls.Contains(captionControl))
            {
                Controls.Remove(captionControl);
                // Re-docking to Fill lets the container take over the strip the caption used to
                // occupy.
                frameContainer.Dock = DockStyle.Fill;
            }
        }

        /// <summary>
        /// returns or sets the captioncontrol of the framform.
        /// </summary>
        public CaptionControl CaptionFormControl
        {
            get { return captionControl; }
            set
            {
                captionControl = value;
                // The width leaves 4 pixels, matching the 2-pixel DockPadding on the left and
                // right edges. For example, a 292-pixel client area gives a 288-pixel caption.
                captionControl.Size = new Size((ClientSize.Width - 4), captionControl.Height);
            }
        }

        /// <summary>
        /// returns the child form or the active FrameControl.
        /// </summary>
        /// <returns>The actived FrameControl if the hierarchy contains the focus control otherwise null</returns>
        private FrameControl GetFrameContainsFocus(FrameControl fControl)
        {
            FrameControl activeControl = null;
            // ContainsFocus prunes the search, so only the branch holding the focused control is
            // walked.
            if (fControl.ContainsFocus)
            {
                // Only InnerMost frames can be returned; container types are descended, and any
                // other type yields null.
                if (fControl.TypeFrame == FrameType.InnerMost)
                {
                    activeControl = fControl;
                }
                else
                    if (fControl.TypeFrame == FrameType.SubformContainer || fControl.TypeFrame == FrameType.FormWithCaption || fControl.TypeFrame == FrameType.Other)
                    {
                        foreach (Control ctrl in fControl.Controls)
                        {
                            FrameControl frmControl = ctrl as FrameControl;
                            if (frmControl != null && frmControl.ContainsFocus)
                            {
                                // Recursion continues until an InnerMost frame is found. A focused
                                // branch that yields null does not stop the loop, so later
                                // siblings are still tried.
                                activeControl = GetFrameContainsFocus(frmControl);
                                if (activeControl != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
            }
            return activeControl;
        }

        /// <summary>
        ///performes a hittest and tests if the point is in a framecontrol. If so return it.
        /// </summary>
        /// <returns>The FrameControl which position matches with mouse position.</returns>
        private FrameControl HitTest(Point mPoint)
        {
            FrameControl clickedFrame = null;

            Control.ControlCollection controls = this.Controls;
            for (int i = 0; i < controls.Count; i++)
            {
                FrameControl fControl = controls[i] as FrameControl;
                if (fControl != null && fControl.Visible)
                {
                    // Floating frames are skipped, so a click is never resolved to a frame that is
                    // not docked in this form.
                    if (fControl.TypeFrame != FrameType.Floating)
                    {
                        // mPoint is in screen coordinates; each candidate converts it to its own
                        // client space before testing.
                        Point point1 = fControl.PointToClient(mPoint);
                        if (fControl.ClientRectangle.Contains(point1))
                        {
                            clickedFrame = fControl;
                            break;
                        }
                    }
                }
            }
            return clickedFrame;
        }

        #endregion


        #region Eventhandler
        private void OnGotFocusCaptionControl(object sender, System.EventArgs e)
        {
            // A frame with an active caption takes priority; otherwise focus goes back to the
            // frame that held it when this form was last deactivated.
            FrameControl fc = frameManager.CheckForActiveCaption(this);
            if (fc != null)
            {
                fc.SetActiveFrame();
            }
            else
            {
                frameManager.SetFocusInLastFrame(this);
            }
        }

        /// <summary>
        /// EventHandler for the ControlRemoved event
        ///</summary>
        private void OnControlRemovedForm(Object sender, ControlEventArgs e)
        {
            FrameControl fc = e.Control as FrameControl;
            // Only the removal of the container triggers teardown; removing the caption or any
            // other child is ignored.
            if (fc != null && fc.Equals(frameContainer))
            {
                // The form is unregistered from the manager first, so the manager never hands out
                // a form that is being disposed.
                frameManager.ListCollections.Remove(this);
                captionControl.Visible = false;
                // The handler must be detached before the caption is disposed; otherwise a late
                // GotFocus could re-enter this form after disposal.
                captionControl.GotFocus -= new EventHandler(this.OnGotFocusCaptionControl);

                //Bugfix NortaVel119455: Must be done here not only in the dispose, to release
                //                    resources, because otherwise the dispose is called too late.                
                captionControl.Dispose();
                captionControl = null;

                // Dispose also unhooks this handler. The lines after it touch only fields and the
                // removed control, not the disposed form.
                Dispose();
                // The container survives its removal from this form and is retyped so it can act
                // as a subform container in its new parent.
                fc.TypeFrame = FrameType.SubformContainer;
                frameContainer = null;
            }
        }
        #endregion

        #region Overridden Windows Methods
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            FrameControl fc = frameManager.CheckForActiveCaption(this);
            if (fc != null)
            {
                fc.SetActiveFrame();
            }
            else
            {
                // All frames are deactivated before focus is restored, so only one frame ends up
                // marked active.
                frameManager.DeactivateAllFrames();
                frameManager.SetFocusInLastFrame(this);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // for TransparentForm
            if (frameContainer != null)
            {
                // The overlay of the visible frame is resized to the whole window, so drag
                // feedback covers the entire floating form.
                FrameControl TheVisibleFrame = frameContainer.GetTheVisible();
                if (TheVisibleFrame != null)
                {
                    TheVisibleFrame.TransparentFormSize = Size;
                }
            }

            // The border is drawn by OnPaint from the full Width and Height, so the whole form is
            // repainted after every resize.
            Invalidate(false);
        }

        /// <summary>
        /// With FormBorderStyle None, Windows provides no resize borders. This maps the 2-pixel
        /// padding band to the standard hit-test codes so the edges still resize.
        /// </summary>
        protected virtual int OnNCHitTest(Point ptHitTest)
        {
            int cmdResult = 0;
            // EhorVer => East-West-Resize, NorthSouthResize, NorthWestSouthEastResize, NorthEastSouthWestResize
            int EhorVer = 10;
            // The edges are tested in a fixed order (left, top, bottom, right), so a point lying
            // in two bands takes the first match.
            if (ptHitTest.X <= DockPadding.Left)
            {
                if (ptHitTest.Y < EhorVer)
                {
                    cmdResult = NativeMethods.HTTOPLEFT;
                }
                else if (ptHitTest.Y >= Height - EhorVer)
                {
                    cmdResult = NativeMethods.HTBOTTOMLEFT;
                }
                else
                {
                    cmdResult = NativeMethods.HTLEFT;
                }
            }
            else if (ptHitTest.Y <= DockPadding.Top)
            {
                if (ptHitTest.X < EhorVer)
                {
                    cmdResult = NativeMethods.HTTOPLEFT;
                }
                else if (ptHitTest.X >= Width - EhorVer)
                {
                    cmdResult = NativeMethods.HTTOPRIGHT;
                }
                else
                {
                    cmdResult = NativeMethods.HTTOP;
                }
            }
            else if (ptHitTest.Y >= Height - DockPadding.Bottom)
            {
                if (ptHitTest.X < EhorVer)
                {
                    cmdResult = NativeMethods.HTBOTTOMLEFT;
                }
                else if (ptHitTest.X >= Width - EhorVer)
                {
                    cmdResult = NativeMethods.HTBOTTOMRIGHT;
                }
                else
                {
                    cmdResult = NativeMethods.HTBOTTOM;
                }
            }
            else if (ptHitTest.X >= Width - DockPadding.Right)
            {
                if (ptHitTest.Y < EhorVer)
                {
                    cmdResult = NativeMethods.HTTOPRIGHT;
                }
                else if (ptHitTest.Y >= Height - EhorVer)
                {
                    cmdResult = NativeMethods.HTBOTTOMRIGHT;
                }
                else
                {
                    cmdResult = NativeMethods.HTRIGHT;
                }
            }
            else
            {
                cmdResult = NativeMethods.HTCLIENT;
            }

            return cmdResult;
        }

        protected IntPtr WM_NCHitTest(IntPtr lParam)
        {
            Point ptHitTest;

            // The low and high words of lParam carry the screen X and Y. Cast to int, the
            // Point(int) constructor splits them, which keeps negative coordinates on
            // multi-monitor setups.
            ptHitTest = PointToClient(new Point(((int)lParam)));
            IntPtr returnValue = new IntPtr(OnNCHitTest(ptHitTest));

            return returnValue;
        }

        protected override void WndProc(ref Message m)
        {
           
            int msg = m.Msg;
            if (msg == NativeMethods.WM_NCHITTEST)
            {
                // The message is answered here and base.WndProc is skipped, so the default hit
                // test cannot override the edge result.
                m.Result = WM_NCHitTest(m.LParam);
                return;
            }
            base.WndProc(ref m);

        }
        #endregion

        #region internal Methods

        /// <summary>
        /// corrects all transparentforms contained in FrameForm
        /// </summary>
        internal void CorrectTransparentFormSize(Size transparentFormSize)
        {
            foreach (Control control in Controls)
            {
                FrameControl fControl = control as FrameControl;
                if (fControl != null)
                {
                    fControl.CorrectTransparentFormSize(transparentFormSize);
                }
            }
        }
        #endregion

        #region WindowPainting

        protected override void Dispose(bool disposing)
        {
            // The guard keeps a second Dispose, such as the one from OnControlRemovedForm followed
            // by the framework's, from unhooking the handler or disposing the base twice.
            if (!IsDisposed)
            {
                try
                {
                    if (disposing)
                    {
                        // BugFix NortaVel3917: (Reentrance to a disposed object)
                        // Standard Eventhandler replaced by ControlEventhandler, which only fires, if a control is deleted by ControlCollection.
                        // Now, the event is deregistered here, that leads to a not existent delete event.
                        this.ControlRemoved -= new ControlEventHandler(this.OnControlRemovedForm);
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }


        protected override void OnPaint(PaintEventArgs pe)
        {
            // The size is reduced by 1 because DrawRectangle covers Width+1 by Height+1 pixels.
            Rectangle rectInside = new Rectangle(0, 0, Width - 1, Height - 1);

            using (SolidBrush BlackBrush = new SolidBrush(Color.Black))
            {
                using (SolidBrush WhiteBrush = new SolidBrush(Color.White))
                {
                    using (SolidBrush backBrush = new SolidBrush(BackColor))
                    {
                        using (Pen BlackPen = new Pen(BlackBrush, 1))
                        {
                            using (Pen WhitePen = new Pen(WhiteBrush, 1))
                            {
                                // This draws a black outer line and a white inner line, then fills
                                // the rest with BackColor. For a 292x273 form, the fill starts at
                                // (2,2) and is 288x269.
                                pe.Graphics.DrawRectangle(BlackPen, rectInside);
                                rectInside.Inflate(-1, -1);
                                pe.Graphics.DrawRectangle(WhitePen, rectInside);
                                rectInside.Width -= 1;
                                rectInside.Height -= 1;
                                rectInside.Offset(1, 1);
                                pe.Graphics.FillRectangle(backBrush, rectInside);
                            }
                        }
                    }
                }
            }
        }

        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            // The background is painted by the same routine, so no separate erase pass runs
            // between the background and the border.
            OnPaint(pe);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.captionControl = new CaptionControl(String.Empty);
            this.captionControl.Dock = DockStyle.Top;
            this.captionControl.IsAutoCaption = false;
            this.captionControl.ActiveCaption = true;
            this.captionControl.GotFocus += new EventHandler(this.OnGotFocusCaptionControl);

            this.DockPadding.All = 2;
            this.BackColor = Colors.WindowCaptionActive;

            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(292, 273);
            this.MinimizeBox = false;
            this.Name = "FrameForm";
            this.StartPosition = FormStartPosition.Manual;
            this.ShowInTaskbar = false;
            this.Text = "FrameForm";
            this.TopLevel = true;
            this.ControlBox = false;
            this.FormBorderStyle = FormBorderStyle.None;
        }
        #endregion

    }
}
