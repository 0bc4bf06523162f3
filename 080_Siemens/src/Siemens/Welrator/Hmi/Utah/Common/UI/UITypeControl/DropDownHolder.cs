using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Threading;
using System.Reflection;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;

using System.Windows.Automation;
using System.Windows.Automation.Provider; 

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeControl
{
    /// <summary>
    /// Holds the UI type control, which is hosted by it.
    /// </summary>
    public class DropDownHolder : Form, ISupportInitialize, IDropDownHolder, IRawElementProviderSimple
    {
        #region Fields
        // Holds the chain of created holder in the order of their activation
        protected static ArrayList holderChain = null;
        #endregion
    
        #region Constructors
        internal DropDownHolder(IUITypeAdapter uiTypeAdapter)
        {
            this.uiTypeAdapter = uiTypeAdapter;
            InitializeDropDownHolder();

            SetOwner();
        }

        internal DropDownHolder(IUITypeAdapter uiTypeAdapter, IModalDialog  MyDialog)
        {
            this.uiTypeAdapter = uiTypeAdapter;
            InitializeDropDownHolder();

            SetOwner();
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the hosted control.
        /// Set to 'null' to remove a hosted control.
        /// </summary>
        public Control HostedControl
        {
            get
            {
                return currentControl;
            }
            set
            {
                SuspendLayout();

                if (currentControl != null)
                {
                    bool fControlHasFocus = currentControl.Focused;

                    AttachToHostedControlResizeEvent(false);

                    Controls.Remove(currentControl);

                    currentControl = null;
                }

                currentControl = value != null && !value.IsDisposed ? value : null;
                if (currentControl != null)
                {
                    IAdvancedDropDownHolderSupport advSupport = currentControl as IAdvancedDropDownHolderSupport;
                    if (advSupport != null && advSupport.SupportUserResize == true)
                    {
                        bAllowUserResize = true;
                        // A padding of 3 leaves room for the three border rings drawn in OnPaint
                        // at offsets 0, 1 and 2. It also sets the width of the resize band used by
                        // the hit test.
                        DockPadding.All = 3;
                    }
                    else
                    {
                        bAllowUserResize = false;
                        // A padding of 1 leaves room for the single black border line.
                        DockPadding.All = 1;
                    }

                    if (advSupport != null && advSupport.ButtonSupport == true)
                    {
                        // A bar that already exists is kept. RemoveButtonPanel disposes the bar
                        // when the new editor does not want buttons.
                        CreateButtonPanel();
                    }
                    else
                    {
                        RemoveButtonPanel();
                    }

                    Controls.Add(currentControl);

                    Controls.ListBox lb = currentControl as Controls.ListBox;
                    if (lb != null)
                    {
                        // A list box is shown with at most six rows. With no items the height
                        // becomes 0, and AdaptSizeToInnerControl then falls back to one item
                        // height.
                        currentControl.Height = lb.ItemHeight * Math.Min(lb.Items.Count, 6);
                    }

                    currentControl.Visible = true;

                    // Size is fitted before layout, so UpdateLayout places the editor and the bar
                    // within the final client area.
                    AdaptSizeToInnerControl();

                    UpdateLayout();

                    // Hack: When showing drop down the first time, the OKCancel buttons are disabled.
                    //       Therefore, we need to enable the Dialog.
                    this.Enabled = true;


                    AttachToHostedControlResizeEvent(true);
                }

                ResumeLayout(false);
            }
        }

        /// <summary>
        /// Gets the UI type adapter operating as attribute browser container for the current property.
        /// </summary>
        public IUITypeAdapter UiTypeAdapter
        {
            get
            {
                return this.uiTypeAdapter;
            }
        }

        #endregion

        #region Public Methods
        /// <summary>
        /// Closes the DropDown dialog.
        /// </summary>
        public void SendToBack()
        {
            CloseWindow();
        }

        /// <summary>
        /// Processes windows messages for the  the drop down holder, until the window is destroyed.
        /// </summary>
        public void DoModalLoop()
        {
            try
            {
                // First release any existing mouse capture
                if (User32.GetCapture() != IntPtr.Zero)
                {
                    User32.SetCapture(IntPtr.Zero);
                }
            }
            catch
            {
            }


            // Messages are pumped until the holder is hidden, which happens when the editor
            // service closes the drop down. The 100 ms sleep limits CPU use, at the cost of up to
            // that much delay before control returns.
            while (this.Visible == true)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Don't Focus Component within the dropdown Holder.
        /// This overrides "FocusComponent" from "IDropDownHolder".
        /// </summary>
        public void FocusComponent()
        {
            return;
        }


        /// <summary>
        /// Gets or sets a value indicating whether the current drop down window should not be closed when 
        /// losing focus.
        /// </summary>
        public bool ExcludeFromClosing
        {
            get
            {
                return excludeFromClosing;
            }
            set
            {
                excludeFromClosing = value;
            }
        }

        #endregion

        #region ISupportInitialize
        void ISupportInitialize.BeginInit()
        {
            // The resize handler is detached before the flag is set, because
            // AttachToHostedControlResizeEvent does nothing while initializing.
            AttachToHostedControlResizeEvent(false);
            bIsInitializing = true;
        }

        void ISupportInitialize.EndInit()
        {
            bIsInitializing = false;
            // The flag is cleared first, because attaching is skipped while bIsInitializing is
            // true.
            AttachToHostedControlResizeEvent(true);
        }
        #endregion

        #region Overrides

        protected override void Dispose(bool fDisposing)
        {
            if (fDisposing)
            {
                // remove hosted control the right way = notify hosting control
                HostedControl = null;
                RemoveButtonPanel();

                const string cstrFormIcon = "_smallIcon";
                // The form's small icon is held in a private Form field. It is disposed here and
                // the field cleared, so the icon handle is released with the holder.
                FieldInfo fi = typeof(Form).GetField(cstrFormIcon, BindingFlags.Instance | BindingFlags.NonPublic);
                Icon icon = (Icon)fi.GetValue(this);
                if (icon != null)
                {
                    icon.Dispose();
                    fi.SetValue(this, null);
                }
            }

            base.Dispose(fDisposing);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);

            // A modal dialog elsewhere can disable this form. The form is re-enabled at once so it
            // still receives keys and activation and can close. Only the hosted editor and the OK
            // button are disabled instead.
            if (this.Enabled == false)
            {
                // Ignore modal state
                Enabled = true;

                if (currentControl != null)
                {
                    currentControl.Enabled = false;

                }
                if (btnOKCancel != null)
                {
                    btnOKCancel.OKButton.Enabled = false;
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs me)
        {
            base.OnMouseDown(me);

            // see if the event was from the left mouse button
            if (me.Button == MouseButtons.Left)
            {
                // Only clicks on the holder's own surface, meaning the padding or border, reach
                // here. Clicks on the editor go to the editor.
                CloseWindow();
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            bool isKeyProcessed = true;

            // F4
            if (keyData == Keys.F4)
            {
                CloseWindow();
            }
            // Escape
            else if (keyData == Keys.Escape)
            {
                CloseWindow();
            }
            // Alt-Down
            else if (((keyData & Keys.Alt) == Keys.Alt) && ((keyData & Keys.KeyCode) == Keys.Down))
            {
                CloseWindow();
            }
            else
            {
                // Keys that are not handled here go to the base class, which also handles
                // AcceptButton and CancelButton.
                isKeyProcessed = base.ProcessDialogKey(keyData);
            }

            return isKeyProcessed;
        }


        /// <summary>
        /// Paints the control
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Draw border
            using (SolidBrush brush = new SolidBrush(Color.Black))
            {
                using (Pen pen = new Pen(brush))
                {
                    // DrawRectangle covers width plus one pixel, so Width - 1 keeps the right and
                    // bottom lines inside the window.
                    pe.Graphics.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                }
            }

            // Draw corners 
            if (bAllowUserResize == true)
            {
                using (SolidBrush brush = new SolidBrush(Color.LightGray))
                {
                    using (Pen pen = new Pen(brush))
                    {
                        pe.Graphics.DrawRectangle(pen, 1, 1, Width - 3, Height - 3);
                    }
                }

                using (SolidBrush brush = new SolidBrush(Color.White))
                {
                    using (Pen pen = new Pen(brush))
                    {
                        pe.Graphics.DrawRectangle(pen, 2, 2, Width - 5, Height - 5);
                    }
                }
            }
        }


        protected override void OnClosed(EventArgs e)
        {
            // A close that bypassed the editor service is routed through CloseWindow while the
            // window is still visible.
            if (Visible == true)
            {
                CloseWindow();
            }

            base.OnClosed(e);
        }

        /// <summary>
        /// On handle resize event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnResize(EventArgs e)
        {
            try
            {
                // The editor's Resize handler is detached while the holder resizes the editor.
                // Otherwise that handler would resize the holder again, in a loop. The finally
                // block makes sure it is reattached even if layout throws.
                AttachToHostedControlResizeEvent(false);
                base.OnResize(e);
                ResizeInnerControl();
            }
            finally
            {
                AttachToHostedControlResizeEvent(true);
            }
        }

        protected override void OnLayout(System.Windows.Forms.LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            UpdateLayout();
        }

        protected override void WndProc(ref Message m)
        {
            // Automation object requests are answered first. A handled message must not reach the
            // base window procedure.
            if (ControlExtension.HandleGetObjectMessageForAutoTest(this, ref m) == true)
            {
                // If the given message has been processed,
                // no more action needed for the given message;
                return;
            }

            switch (m.Msg)
            {
                // WM_ACTIVATE drives the holder chain. base.WndProc must still run afterwards so
                // Windows Forms performs its normal activation handling.
                case 0x0006:
                    // Exclude form from automatic closing, 
                    //  if focus is controlled by the tooltip window.
                    HandleActivation(ref m);
                    base.WndProc(ref m);
                    return;
                // WM_NCHITTEST. On a borderless popup, returning edge and corner codes lets
                // Windows treat the padding area as a resize border. Without the resize option,
                // the default handling applies.
                case 0x0084:
                    if (bAllowUserResize == true)
                    {
                        m.Result = WM_NCHitTest(m.LParam);
                        return;
                    }
                    break;
            }

            try
            {
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                // Exceptions from message handling are passed to the global check instead of
                // escaping the message loop.
                UITypeControlBase.CheckRethrowGlobalExceptions(this, ex);
            }
        }
        #endregion

        #region Properties

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // WS_POPUP gives a top-level window with no caption. WS_CLIPCHILDREN stops the
                // painted border from drawing over child controls.
                cp.Style = unchecked((int)0x82000000);   // WS_POPUP | WS_CLIPCHILDREN
                // WS_EX_TOOLWINDOW keeps the popup out of the task switcher. Replacing ExStyle
                // outright drops any extended styles set by the base class.
                cp.ExStyle = 0x00000080;                 // WS_EX_TOOLWINDOW

                // A null parent keeps the popup top level, so it is not clipped by the property
                // field it drops down from. Ownership is set separately through Owner.
                cp.Parent = IntPtr.Zero;

                return cp;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Detects the position of a hit test and defines the appropriate return code. 
        /// </summary>
        /// <param name="ptHitTest"></param>
        protected virtual int OnNCHitTest(Point ptHitTest)
        {
            int nHitTest = (int)NCHitTestValues.HTCLIENT; // Default, mouse cursor is normal arrow

            const int sciResizeBorder = 10;


            // Vertical hit test
            if (DockPadding.Left > ptHitTest.X)
            {
                nHitTest = (int)NCHitTestValues.HTLEFT;          // Left edge of window
            }

            if (Width - DockPadding.Right <= ptHitTest.X)
            {
                nHitTest = (int)NCHitTestValues.HTRIGHT;         // Right edge of window
            }

            if ((int)NCHitTestValues.HTCLIENT != nHitTest)
            {
                if (ptHitTest.Y < sciResizeBorder)
                {
                    if ((int)NCHitTestValues.HTRIGHT == nHitTest)
                    {
                        nHitTest = (int)NCHitTestValues.HTTOPRIGHT;    // Upper-right corner of window
                    }
                    else
                    {
                        nHitTest = (int)NCHitTestValues.HTTOPLEFT;     // Upper-left corner of window
                    }
                }
                else if (ptHitTest.Y > Height - sciResizeBorder)
                {
                    if ((int)NCHitTestValues.HTRIGHT == nHitTest)
                    {
                        nHitTest = (int)NCHitTestValues.HTBOTTOMRIGHT; // Lower-right corner of window
                    }
                    else
                    {
                        nHitTest = (int)NCHitTestValues.HTBOTTOMLEFT;  // Lower-left corner of window
                    }
                } // if (ptHitTest.y <
            } // if ((int) NCHitTestValues.HTCLIENT) != nHitTest)


            // Horizontal hit test
            if ((int)NCHitTestValues.HTCLIENT == nHitTest)              // nHitTest != to new cases above
            {

                if (DockPadding.Top > ptHitTest.Y)
                {
                    nHitTest = (int)NCHitTestValues.HTTOP;         // Top edge of window
                }

                if (Height - DockPadding.Bottom <= ptHitTest.Y)
                {
                    nHitTest = (int)NCHitTestValues.HTBOTTOM;          // Bottom edge of window
                }

                if ((int)NCHitTestValues.HTCLIENT != nHitTest)     // nHitTest != to new cases above
                {
                    if (ptHitTest.X < sciResizeBorder)
                    {
                        if ((int)NCHitTestValues.HTTOP == nHitTest)     // nHitTest != to new cases above
                        {
                            nHitTest = (int)NCHitTestValues.HTTOPLEFT;  // Upper-left corner of window
                        }
                        else
                        {
                            nHitTest = (int)NCHitTestValues.HTBOTTOMLEFT;   // Lower-left corner of window
                        }
                    }
                    else if (ptHitTest.X > this.Width - sciResizeBorder)
                    {
                        if ((int)NCHitTestValues.HTTOP == nHitTest)     // nHitTest != to new cases above
                        {
                            nHitTest = (int)NCHitTestValues.HTTOPRIGHT; // Upper-right corner of window
                        }
                        else
                        {
                            nHitTest = (int)NCHitTestValues.HTBOTTOMRIGHT; // Lower-right corner of window
                        }
                    } // if (ptHitTest.X <
                } // if ((int)NCHitTestValues.HTCLIENT != nHitTest ..
            } // if ((int)NCHitTestValues.HTCLIENT == nHitTest)

            return nHitTest;
        } // protected virtual int OnNCHitTest (Point ptHitTest)
        /// <summary>
        /// Detects the position of a hit test and defines the appropriate return code.
        /// </summary>
        /// <param name="lParam"></param>
        protected IntPtr WM_NCHitTest(IntPtr lParam)
        {
            // LParam packs screen coordinates, x in the low word and y in the high word. The
            // Point(int) constructor splits them the same way before they are converted to client
            // coordinates.
            Point ptHitTest = PointToClient(new Point((int)lParam));

            return (IntPtr)(OnNCHitTest(ptHitTest));
        }

        #endregion

        #region Protected
        /// <summary>
        /// Activates the currently open window if necessary. 
        /// Handles the child window chain.
        /// All drop down holders in the chain are activated, 
        /// as well as their UI adapter.
        /// </summary>
        /// <remarks>This method is only invoked when the window is being activated.</remarks>
        protected void ActivateHolder()
        {
            if (DropDownHolder.holderChain == null)
            {
                DropDownHolder.holderChain = new ArrayList();
            }

            int iIndex = DropDownHolder.holderChain.IndexOf(this);
            if (iIndex == -1)
            {
                DropDownHolder.holderChain.Add(this);
            }
            else
            {
                // Reactivating a holder that is not the last in the chain means the user went back
                // to an outer popup, so every holder opened after it is closed.
                if (iIndex < DropDownHolder.holderChain.Count - 1)
                {
                    // We are in the middle of the chain, we need to close the rest of the chain
                    CloseHolderChain(iIndex);
                }
            }
        }

        /// <summary>
        /// Deactivates the current dropdown holder window.
        /// </summary>
        protected void DeactivateHolder(Control sender)
        {
            if (DropDownHolder.holderChain == null)
            {
                return;
            }

            DropDownHolder ddParent = sender as DropDownHolder;
            if (ddParent == null)
            {
                // Not from another drop down window: close holder chain
                // from the beginning.
                CloseHolderChain(-1);
                return;
            }

            // When focus moves to another drop down holder, this one closes only if that holder's
            // active control lives in the form that owns this holder. Focus moving into an
            // unrelated popup leaves it open.
            if (Owner != null && ddParent.ActiveControl != null && ddParent.ActiveControl.IsDisposed == false)
            {
                Form ddOwner = ddParent.ActiveControl.FindForm();
                if (Owner == ddOwner)
                {
                    CloseWindow();
                }
            }
        }

        /// <summary>
        /// Closes a chain of modal methods from the end to a given start.
        /// </summary>
        protected void CloseHolderChain(int start)
        {
            if (DropDownHolder.holderChain == null)
            {
                return;
            }

            // Walks from the newest holder down to, but not including, index start. For example,
            // with four holders and start 1, indices 3 and 2 are closed and indices 0 and 1
            // remain. A start of -1 closes the whole chain.
            for (int i = DropDownHolder.holderChain.Count - 1; i > start; --i)
            {
                DropDownHolder ddHolder = null;

                try
                {
                    ddHolder = (DropDownHolder)DropDownHolder.holderChain[i];
                    DropDownHolder.holderChain.RemoveAt(i);

                    // CloseWindow returns true when the window stays open, which happens when it
                    // is excluded from closing or the help tooltip has focus. The holder is then
                    // put back at its old index and the loop stops, so every holder below it in
                    // the chain also stays open.
                    if (ddHolder.CloseWindow() == true)
                    {
                        // Editor doesn't want to close the window
                        DropDownHolder.holderChain.Insert(i, ddHolder);
                        break;
                    }
                }
                catch (Exception ex)
                {
                    // If nothing usefull can be done about the exception, just rethrow it
                    UITypeControlBase.CheckRethrowGlobalExceptions(this, ex);
                }
            }
        }

        /// <summary>
        /// Method called to close the current window.
        /// This methods will call the CloseDropDown.
        /// </summary>
        /// <returns>Returns True if the window is not closed</returns>
        protected bool CloseWindow()
        {
            // The method starts from true, meaning "not closed". It becomes false only when a
            // close request is actually sent.
            bool bCancel = true;

            // Return without doing anything, if this drop down holder holds
            // the HELP tool tip window
            if (ExcludeFromClosing == false)
            {
                // Don't close the window, if the tooltip is focused 
                // (via mouse click inside the tooltip window).
                bool bIsToolTipFocused = false;
                IHmiHelpManager helpManager =
                  ((IServiceProvider)UtahApplication.SnapinContext).GetService(typeof(IHmiHelpManager)) as IHmiHelpManager;
                if (helpManager != null)
                {
                    bIsToolTipFocused = helpManager.IsToolTipFocused;
                }

                // A mouse click inside the help tooltip deactivates the holder. The holder stays
                // open so the tooltip can be used.
                if (bIsToolTipFocused == false)
                {
                    bCancel = false;

                    if (uiTypeAdapter != null)
                    {
                        IWindowsFormsEditorService editorService = uiTypeAdapter.GetService(
                        typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
                        if (editorService != null)
                        {
                            // Closing goes through the editor service so the hosting property grid
                            // ends its drop down session, rather than the form closing itself.
                            editorService.CloseDropDown();
                        }
                    }
                } // if ( bIsToolTipFocused == false )
            }

            return bCancel;
        }
        #endregion

        #region Private
        /// <summary>
        /// Finds top level window on which the current drop down window should be placed.
        /// </summary>
        private void  SetOwner()
        {
            // The owner form is static and shared by all holders. It is looked up once from the
            // workbench frame service and reused. If the service is missing, no owner is set.
            if (ownerForm == null)
            {
                IWorkbenchFrame wf = ((IServiceProvider)UtahApplication.SnapinContext).GetService(typeof(IWorkbenchFrame)) as
                    IWorkbenchFrame;

                if (wf != null)
                {
                    ownerForm = wf.MainFrame;
                }
            }

            if (ownerForm != null)
            {
                Owner = DropDownHolder.ownerForm;
            }
        }

        /// <summary>
        /// Initialize the DropDownHolder
        /// </summary>
        private void  InitializeDropDownHolder()
        {
            // Init
            currentControl = null;

            // Init Dialog
            ShowInTaskbar = false;
            ControlBox = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Text = "";
            FormBorderStyle = FormBorderStyle.None;
            MinimumSize = new Size(10, 10);
            StartPosition = FormStartPosition.Manual;

            // Assign correct font
            Font = FontMetrics.DefaultFont;

            // Do all painting in WM_PAINT (to avoid flickering)
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        }

        private void btnOKCancel_OKClicked(object sender, EventArgs e)
        {
            IAdvancedDropDownHolderSupport advSupport = currentControl as IAdvancedDropDownHolderSupport;
            // OnOK and OnCancel go to the editor only when it still asks for buttons. The window
            // is closed in every case.
            if (advSupport != null && advSupport.ButtonSupport == true)
            {
                advSupport.OnOK();
            }

            CloseWindow();
        }

        private void btnOKCancel_CancelClicked(object sender, EventArgs e)
        {
            IAdvancedDropDownHolderSupport advSupport = currentControl as IAdvancedDropDownHolderSupport;
            if (advSupport != null && advSupport.ButtonSupport == true)
            {
                advSupport.OnCancel();
            }

            CloseWindow();
        }

        private void RemoveButtonPanel()
        {
            if (btnOKCancel != null)
            {
                // Handlers are unhooked before disposal so a disposed bar cannot call back into
                // this holder.
                btnOKCancel.OKClicked -= new EventHandler(btnOKCancel_OKClicked);
                btnOKCancel.CancelClicked -= new EventHandler(btnOKCancel_CancelClicked);

                Controls.Remove(btnOKCancel);

                btnOKCancel.Dispose();
                btnOKCancel = null;
            }
        }

        private void CreateButtonPanel()
        {
            if (btnOKCancel == null)
            {
                btnOKCancel = new OKCancelImageButtonBar();
                btnOKCancel.OKClicked += new EventHandler(btnOKCancel_OKClicked);
                btnOKCancel.CancelClicked += new EventHandler(btnOKCancel_CancelClicked);

                if (btnOKCancel.OKButton != null)
                {
                    // With the OK and Cancel buttons registered as accept and cancel buttons,
                    // Enter and Escape trigger them through the form.
                    this.AcceptButton = btnOKCancel.OKButton;
                }
                if (btnOKCancel.CancelButton != null)
                {
                    this.CancelButton = btnOKCancel.CancelButton;
                }

                Controls.Add(btnOKCancel);

                btnOKCancel.Visible = true;
            }
        }

            private void OnCurrentControlResize(object sender, EventArgs e)
        {
            // This is the mirror guard: the editor resized itself, so the holder follows without
            // its own resize feeding back into the editor.
            AttachToHostedControlResizeEvent(false);
            AdaptSizeToInnerControl();
            AttachToHostedControlResizeEvent(true);
        }

        /// <summary>
        /// Resize drop down holder to inner control.
        /// </summary>
        private void AdaptSizeToInnerControl()
        {
            if (currentControl != null)
            {
                Size newSize = currentControl.Size;

                // A zero height would collapse the popup. A list box falls back to one item
                // height, and any other control falls back to 10 pixels.
                if (newSize.Height == 0)
                {
                    if (currentControl is System.Windows.Forms.ListBox)
                    {
                        newSize.Height = (currentControl as System.Windows.Forms.ListBox).ItemHeight;
                    }
                    else
                    {
                        newSize.Height = 10;
                    }
                }

                if (btnOKCancel != null)
                {
                    newSize.Height += btnOKCancel.Height;
                }

                // The holder's client size is the editor plus the button bar plus the padding on
                // both sides. For example, a 200x100 editor with padding 3 and a 24-pixel bar
                // gives a client size of 206x130.
                newSize.Width += (DockPadding.Left + DockPadding.Right);
                newSize.Height += (DockPadding.Top + DockPadding.Bottom);

                ClientSize = newSize;

            }
        }

        /// <summary>
        /// Resize Inner control to holder control.
        /// </summary>
        private void ResizeInnerControl()
        {
            if (currentControl != null)
            {
                Size innerControlSize = ClientSize;

                // This is the inverse of AdaptSizeToInnerControl. With a 206x130 client, padding 3
                // and a 24-pixel bar, the editor gets 200x100.
                innerControlSize.Width -= (DockPadding.Left + DockPadding.Right);
                innerControlSize.Height -= (DockPadding.Top + DockPadding.Bottom);

                if (btnOKCancel != null)
                {
                    innerControlSize.Height -= btnOKCancel.Height;
                }


                // The size is assigned only when it changed, so no Resize event is raised when
                // nothing moved.
                if (currentControl.Size != innerControlSize)
                {
                    currentControl.Size = innerControlSize;
                }
            }
        }

        private void AttachToHostedControlResizeEvent(bool bAttach)
        {
            // The flag keeps the handler subscribed at most once. Nothing is attached or detached
            // while ISupportInitialize is between BeginInit and EndInit.
            if (currentControl != null && bIsInitializing == false)
            {
                if (bIsHostedControlResizeEventAttached == true && bAttach == false)
                {
                    currentControl.Resize -= new EventHandler(this.OnCurrentControlResize);
                    bIsHostedControlResizeEventAttached = false;
                }
                else if (bIsHostedControlResizeEventAttached == false && bAttach == true)
                {
                    currentControl.Resize += new EventHandler(this.OnCurrentControlResize);
                    bIsHostedControlResizeEventAttached = true;
                }
            }
        }

        private void UpdateLayout()
        {
            // We must call UpdateLayout to correct the control's location. Normally this would
            // be taken-care off by WinForms, in our case this is not possible, because we use
            // CreateParams without using CreateControl. 
            if (currentControl != null && isUpdatingLayout == false)
            {
                // Setting Location and Width can raise layout again. The flag keeps this method
                // from reentering itself through OnLayout.
                isUpdatingLayout = true;
                
                currentControl.Location = new Point(DockPadding.Left, DockPadding.Top);

                if (btnOKCancel != null)
                {
                    // The button bar sits directly under the editor and takes the editor's width.
                    btnOKCancel.Location = new Point(currentControl.Left, currentControl.Top + currentControl.Height);
                    btnOKCancel.Width = currentControl.Width;
                }

                isUpdatingLayout = false;
            }
        }

        /// <summary>
        /// Handles the WM_ACTIVATE windows messages.
        /// </summary>
        /// <param name="m"></param>
        private void HandleActivation(ref Message m)
        {
            try
            {
                bool fIsActivationPositive = false;

                try
                {
                    // WParam actually contains more information about the activation.
                    // but only the low word can be extracted without getting exceptions all the time
                    if (m.WParam != IntPtr.Zero)
                    {
                        // The low byte of WParam carries the activation state from WM_ACTIVATE.
                        // Zero means the window is being deactivated, and any nonzero value means
                        // activation by keyboard or by mouse click. The high word holds the
                        // minimized flag and is ignored here.
                        fIsActivationPositive = (((int)m.WParam) & 0x0FF) != 0;
                    }
                }
                catch (Exception ex)
                {
                    // If nothing usefull can be done about the exception, just rethrow it
                    UITypeControlBase.CheckRethrowGlobalExceptions(this, ex);
                }

                // Exclude HELP tool tip window from deactivation
                if (fIsActivationPositive == true && ExcludeFromClosing == false)
                {
                    // Activate
                    ActivateHolder();
                }
                else if (ExcludeFromClosing == false)
                {
                    // Deactivate
                    DeactivateHolder(Control.FromHandle(m.LParam));
                }
            }
            catch (Exception ex)
            {
                // If something goes bad, close the drop down window forever. It is better
                // than throwing the exception, because that would break the procedure of
                // receiving windows messages. This way, we most probably never get this message again
                // which means the windows message queue will function normally.
                CloseWindow();

                // Eventually notify the world about the exception
                UITypeControlBase.CheckRethrowGlobalExceptions(this, ex);
            }
        }


        #region UI type control Automation

        #region IRawElementProviderSimple Members

        ProviderOptions IRawElementProviderSimple.ProviderOptions
        {
            get
            {
                // The provider runs in the server process and lets UI Automation marshal calls
                // onto COM threading.
                return ProviderOptions.UseComThreading | ProviderOptions.ServerSideProvider;
            }
        }

        object IRawElementProviderSimple.GetPatternProvider(int patternId)
        {
            // The holder implements no pattern provider, so it reports none.
            return null;
        }

        object IRawElementProviderSimple.GetPropertyValue(int propId)
        {
            if (propId == AutomationElementIdentifiers.NameProperty.Id
                || propId == AutomationElementIdentifiers.AutomationIdProperty.Id)
            {
                // The control's Name serves as both the automation name and the automation id.
                return Name;
            }

            if (propId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            {
                return ControlType.Pane.Id;
            }

            if (propId == AutomationElementIdentifiers.IsContentElementProperty.Id
                || propId == AutomationElementIdentifiers.IsControlElementProperty.Id)
            {
                return true;
            }

            return null;
        }

        IRawElementProviderSimple IRawElementProviderSimple.HostRawElementProvider
        {
            get
            {
                // Returning null once disposed keeps Handle from recreating a window for a dead
                // form.
                return IsDisposed ? null : AutomationInteropProvider.HostProviderFromHandle(this.Handle);
            }
        }

        #endregion

        #endregion


        #endregion

        #region Fields
        private Control currentControl;

        // Holds the container with OK CANCEL buttons.
        private OKCancelImageButtonBar btnOKCancel;

        // Reference to the editing UI type adapter.
        private IUITypeAdapter uiTypeAdapter;

        // Indicates whether the OnLayout method is currently executed.
        private bool isUpdatingLayout = false;

        // Indicates whether the hosted control has been attached to the Resize event
        private bool bIsHostedControlResizeEventAttached = false;

        // Indicates whether the user is allowed to resize the drop down window or not
        private bool bAllowUserResize = false;

        // Indicates whether the drop down holder is in an initialize step
        private bool bIsInitializing = false;


        // Used when the holder has a parent dialog.
        private static Form ownerForm = null;

        private bool excludeFromClosing;
        #endregion
    }

    #region ApplicableTypeEntry class
    /// <summary>
    /// Saves the Editorname and the value for one ApplicableType found in UI Type Attribute.
    /// </summary>
    internal class ApplicableTypeEntry
    {
        #region Fields
        private string editorName;
        private object storedValue;
        #endregion

        #region Constructors
        public ApplicableTypeEntry(string editorName, Type editingType)
        {
            storedValue = null;

            if (!String.IsNullOrEmpty(editorName))
            {
                this.editorName = editorName;
            }
            else
            {
                // An empty or missing editor name falls back to the object picker editor.
                this.editorName = "UIObjectPickerEditor";
            }

            if (null != editingType)
            {
                storedValue = new HmiObjectHandle(editingType);
            }
            else
            {
                // A missing editing type stores the empty handle rather than null.
                storedValue = HmiObjectHandle.Empty;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the editor control.
        /// </summary>
        public string EditorName
        {
            get
            {
                return editorName;
            }
        }

        /// <summary>
        /// Gets the last stored value.
        /// </summary>
        public object LastStoredValue
        {
            get
            {
                return storedValue;
            }
        }

        #endregion
    }
    #endregion
}
