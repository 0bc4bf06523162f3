/*
 * Shows a modal dialog that sits next to a given rectangle, with a configured domain grid of the
 * new symbols held by NewSymbolService and a commit and a cancel button. The constructor builds
 * the buttons, the mode-specific texts and the grid, then sizes the form to the symbol count. Show
 * positions the form and runs it modally, returning true only for OK. The service's IsValidChanged
 * event keeps the commit button's enabled state in step, and a one-shot timer after showing puts a
 * chosen grid cell into edit mode. Static fields carry the last client width and the grid layout
 * over to the next dialog.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.UI.Dpi;
using Siemens.Automation.FrameApplication.SessionMemory;
using Button = Siemens.Automation.UI.Controls.Button;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    internal sealed class NewSymbolDialogForm : DialogWindow, INewSymbolDialog
    {
        #region Constants
        /// <summary>
        /// Fixed height reserved beyond the grid; CheckBounds adds it to the computed grid height.
        /// </summary>
        private const int c_NewSymbolDialogHeight = 74;
        #endregion

        #region Fields
        private NewSymbolService m_NewSymbolService;

        private readonly IWorkingContext m_WorkingContext;

        private IDomainGrid m_DomainGrid;
        private IGridScrolling m_ScrollManager;

        private Button m_CommitButton;
        private Button m_CancelButton;

        /// <summary>
        /// Created once in OnShown and stopped on its first tick, so the focus step in
        /// HandleDelayTimerTick runs once per dialog.
        /// </summary>
        private Timer m_DelayTimer;

        /// <summary>
        /// Static, so shared by every instance: set on closing and applied in CheckBounds, so the
        /// next dialog opens with the width the user left; -1 means no dialog has closed yet.
        /// </summary>
        private static int m_LastClientWidth = -1;
        /// <summary>
        /// Recorded in CheckBounds only while no last width exists, and used as the minimum form
        /// width.
        /// </summary>
        private static int m_InitialClientWidth = -1;
        /// <summary>
        /// Grid layout captured in Dispose and reapplied when the next dialog builds its grid; null
        /// until a first dialog is disposed.
        /// </summary>
        private static object m_GridSessionState = null;
        #endregion

        #region Public Properties
        public NewSymbolService NewSymbolService { get { return m_NewSymbolService; } }
        #endregion

        /// <summary>
        /// Keeps the commit button enabled only while the service reports a valid state; does
        /// nothing once Dispose has released the service.
        /// </summary>
        private void HandleNewSymbolServiceValidityStateChangedEvent(object sender, EventArgs e)
        {
            if (NewSymbolService == null)
                return;
            
            m_CommitButton.Enabled = NewSymbolService.IsValid;
        }

        /// <summary>
        /// Escape closes the form from the grid body or a button; Close gives a close reason other
        /// than None, so OnFormClosing cancels the session.
        /// </summary>
        private void NewSymbolDialogForm_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Escape:
                    Close();
                    e.Handled = true;
                    break;
            }
        }

        /// <summary>
        /// Enter, on key release, only moves focus to the commit button and is handled only while
        /// that button is enabled.
        /// </summary>
        private void NewSymbolDialogForm_KeyUp(object sender, KeyEventArgs e)
        {
            switch (e.KeyData)
            {
                case Keys.Enter:
                    if (m_CommitButton.Enabled)
                    {
                        m_CommitButton.Focus();
                        e.Handled = true;
                    }
                    break;
            }
        }

        /// <summary>
        /// Cancels the service session for any close reason other than None, remembers the client
        /// width for the next dialog and detaches the event handlers.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);

            if (e.CloseReason != CloseReason.None)
            {
                NewSymbolService.CancelSession();
            }

            m_LastClientWidth = ClientSize.Width;
            UnregisterEvents();
        }

        /// <summary>
        /// Order matters: the buttons must exist before the mode texts are set, and the grid, which
        /// also sets m_ScrollManager, must exist before the keyboard hooks and CheckBounds. Layout
        /// is suspended while the controls are added. Only the service is checked for null, and its
        /// IsValidChanged subscription is removed again in UnregisterEvents and Dispose.
        /// </summary>
        public NewSymbolDialogForm(NewSymbolService newSymbolService, IWorkingContext workingContext)
        {
            if (newSymbolService == null)
                throw new ArgumentNullException("newSymbolService");

            m_WorkingContext = workingContext;
            m_NewSymbolService = newSymbolService;
            m_NewSymbolService.IsValidChanged += HandleNewSymbolServiceValidityStateChangedEvent;

            SuspendLayout();

            InitializeComponent();
            InitializeModeDependentTexts();
            InitializeDomainGrid();
            InitializeKeyboardBehavior();
            InitializeCommitButtonEnabledState();

            ResumeLayout();
            // Sizes the grid and the form to the symbol count after layout resumes, so Show
            // positions a form that already has its final height.
            CheckBounds((Grid)m_DomainGrid.GetBaseControl());   
        }

        /// <summary>
        /// Places the form using its current size, then blocks in ShowDialog; returns true only
        /// when the commit button's OK result closed it.
        /// </summary>
        public bool Show(Rectangle rect, bool showBelow)
        {
            SetOwnLocation(rect, showBelow);
            
            var dialogResult = ShowDialog();
            return dialogResult == DialogResult.OK;
        }

        #region Privates
        /// <summary>
        /// True when the rectangle lies wholly inside the working area of a single screen; a
        /// rectangle spanning two screens counts as not contained.
        /// </summary>
        private static bool DoesAnyWorkingAreaContainRect(Rectangle currentDialogRect)
        {
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.WorkingArea.Contains(currentDialogRect))
                    return true;
            }
            return false;
        }
        #endregion

        #region protected

        /// <summary>
        /// Detaches the handlers and drops the references. The grid layout is saved to the static
        /// session state before the grid is disposed, so the next dialog can restore it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_DelayTimer != null)
                {
                    m_DelayTimer.Tick -= HandleDelayTimerTick;
                    m_DelayTimer.Stop();
                    m_DelayTimer = null;
                }

                if (m_ScrollManager != null)
                {
                    m_ScrollManager.HorizontalScrollbarActiveChanged -= ScrollManager_HorizontalScrollbarActiveChanged;
                    m_ScrollManager = null;
                }

                if (m_NewSymbolService != null)
                {
                    m_NewSymbolService.IsValidChanged -= HandleNewSymbolServiceValidityStateChangedEvent;
                    m_NewSymbolService = null;
                }

                if (m_DomainGrid != null)
                {
                    m_GridSessionState = SessionMemoryHelper.CreateLayoutSessionState((IGrid)m_DomainGrid.GetBaseControl());
                    m_DomainGrid.DisposeGrid();
                    m_DomainGrid = null;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// StartPosition is Manual so the Location chosen in SetOwnLocation takes effect. The
        /// buttons' OK and Cancel results end ShowDialog, and their size and position come from the
        /// form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            StartPosition = FormStartPosition.Manual;

            var resources = new System.ComponentModel.ComponentResourceManager(typeof (NewSymbolDialogForm));
            m_CommitButton = new Button();
            m_CancelButton = new Button();

            SuspendLayout();

            // Map Layout to Project setting
            DpiAwarenessHelper.ApplyAutoScaleDimension(this);
            DpiAwarenessHelper.ApplyAutoScaleMode(this);

            resources.ApplyResources(m_CommitButton, "m_CommitButton");
            m_CommitButton.DialogResult = DialogResult.OK;
            m_CommitButton.Name = "m_CommitButton";
            m_CommitButton.UseMnemonic = false;
            resources.ApplyResources(m_CancelButton, "m_CancelButton");
            m_CancelButton.DialogResult = DialogResult.Cancel;
            m_CancelButton.Name = "m_CancelButton";
            m_CancelButton.UseMnemonic = false;
            resources.ApplyResources(this, "$this");
            BackColor = Color.FromArgb(178, 178, 178);
            Controls.Add(m_CancelButton);
            Controls.Add(m_CommitButton);
            Cursor = Cursors.Default;
            DoubleBuffered = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewSymbolDialogForm";
            ShowIcon = false;
            SizeGripStyle = SizeGripStyle.Show;

            ResumeLayout(false);
        }

        /// <summary>
        /// The grid body gets both key handlers, while each button gets only KeyDown, so Escape
        /// closes from anywhere but Enter is handled only inside the grid. Must run after
        /// InitializeDomainGrid, since it reads m_DomainGrid.
        /// </summary>
        private void InitializeKeyboardBehavior()
        {
            var grid = (IGrid)m_DomainGrid.GetBaseControl();

            grid.Body.BaseControl.KeyDown += NewSymbolDialogForm_KeyDown;
            grid.Body.BaseControl.KeyUp += NewSymbolDialogForm_KeyUp;

            var buttons = Controls
                .OfType<Button>()
                .ToArray();

            foreach (var button in buttons)
            {
                button.KeyDown += NewSymbolDialogForm_KeyDown;
            }
        }

        /// <summary>
        /// Define gets its own caption and button text, while Rename and Rewire share Btn_Change
        /// and differ only in caption. Any other mode keeps the resource texts applied in
        /// InitializeComponent.
        /// </summary>
        private void InitializeModeDependentTexts()
        {
            switch (m_NewSymbolService.Mode)
            {
                case Mode.Define:
                    MultiLanguageText = new MultiLanguageString("DialogCaption_Define", typeof(NewSymbolDialogForm));
                    m_CommitButton.MultiLanguageText = new MultiLanguageString("Btn_Define", typeof(NewSymbolDialogForm));
                    break;

                case Mode.Rename:
                    MultiLanguageText = new MultiLanguageString("DialogCaption_Rename", typeof(NewSymbolDialogForm));
                    m_CommitButton.MultiLanguageText = new MultiLanguageString("Btn_Change", typeof(NewSymbolDialogForm));
                    break;

                case Mode.Rewire:
                    MultiLanguageText = new MultiLanguageString("DialogCaption_Rewire", typeof(NewSymbolDialogForm));
                    m_CommitButton.MultiLanguageText = new MultiLanguageString("Btn_Change", typeof(NewSymbolDialogForm));
                    break;
            }
        }

        /// <summary>
        /// Steps run in order: configure from the XML table definition, attach the working context,
        /// create the control with its resource manager, set it up through InitializeGrid and run
        /// DoOperation. It then restores a layout if an earlier dialog left one, and finally adds
        /// the control to the form.
        /// </summary>
        private void InitializeDomainGrid()
        {
            m_DomainGrid = new DomainGrid();
            m_DomainGrid.ConfigureGrid("Welrator-Lang-BlockEditorFrame-NewSymbolDialog-Table.xml");
            m_DomainGrid.SetWorkingContext(m_WorkingContext);
            var gridResourceManager = new System.Resources.ResourceManager(
                "Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentView.AssignmentGridResource",
                GetType().Assembly);

            m_DomainGrid.CreateGrid(gridResourceManager);

            var grid = (Grid)m_DomainGrid.GetBaseControl();
            InitializeGrid(grid);

            m_DomainGrid.DoOperation();

            if (m_GridSessionState != null)
            {
                SessionMemoryHelper.ApplyLayoutSessionState(m_GridSessionState, grid);
            }

            Controls.Add(grid);
        }

        /// <summary>
        /// Showing or hiding the horizontal scrollbar changes the needed grid height, so the bounds
        /// are recomputed.
        /// </summary>
        void ScrollManager_HorizontalScrollbarActiveChanged(object sender, EventArgs e)
        {
            var grid = (Grid)m_DomainGrid.GetBaseControl();
            if (grid != null)
                CheckBounds(grid);
        }

        /// <summary>
        /// Derives the grid and form heights from the symbol count, restores the remembered width
        /// and moves the buttons below the grid. Minimum and maximum height are pinned to the same
        /// value, so the user can change only the width, from the initial width up to a scaled
        /// 1920.
        /// </summary>
        private void CheckBounds(Grid grid)
        {
            if (NewSymbolService == null)
                return;

            var itemCount = NewSymbolService.NewSymbolCollection.Count;
            // Shows at most 9 rows including the header. Example: 3 symbols with 20-pixel rows
            // give 4 rows, 80 minus 3 = 77 pixels, plus the scrollbar thickness when the
            // horizontal bar is active. 12 symbols are capped at 9 rows, so 180 minus 8 = 172.
            var visibleRows = Math.Min(9, itemCount + 1); // + 1 for header
            var newHeight = visibleRows * grid.RowHeight;

            // The additional 1 is subtracted because Windows.Forms.Control.Dock seems
            // to hide the horizontal scrolling bar although already visible before.
            newHeight -= visibleRows - 1;

            if (m_ScrollManager.HorizontalScrollbarActive)
                newHeight += m_ScrollManager.ScrollBarThickness;
            
            grid.Height = newHeight;

            Height = c_NewSymbolDialogHeight + newHeight;

            // The first dialog keeps its resource width and records it as the minimum; later
            // dialogs reuse the width of the last closed one.
            if (m_LastClientWidth > -1)
            {
                ClientSize = new Size(m_LastClientWidth, ClientSize.Height);
            }
            else
            {
                // Save initial width
                m_InitialClientWidth = ClientSize.Width;
            }
            
            // The buttons sit a scaled 5 pixels below the grid, whose height changes with the row
            // count.
            m_CancelButton.Location = new Point(m_CancelButton.Location.X, newHeight + DpiAwarenessHelper.GetScaledValue(5));
            m_CommitButton.Location = new Point(m_CommitButton.Location.X, newHeight + DpiAwarenessHelper.GetScaledValue(5));

            MinimumSize = new Size(m_InitialClientWidth, DpiAwarenessHelper.GetScaledValue(c_NewSymbolDialogHeight) + newHeight);
            MaximumSize = new Size(DpiAwarenessHelper.GetScaledValue(1920), DpiAwarenessHelper.GetScaledValue(c_NewSymbolDialogHeight) + newHeight);
        }

        /// <summary>
        /// Called from OnFormClosing, and Dispose repeats the detaching; the null checks let either
        /// path run when a field was never set or is already cleared.
        /// </summary>
        private void UnregisterEvents()
        {
            if (m_DelayTimer != null)
                m_DelayTimer.Tick -= HandleDelayTimerTick;

            if (m_NewSymbolService != null)
                m_NewSymbolService.IsValidChanged -= HandleNewSymbolServiceValidityStateChangedEvent;

            if (m_ScrollManager != null)
                m_ScrollManager.HorizontalScrollbarActiveChanged -= ScrollManager_HorizontalScrollbarActiveChanged;
        }

        /// <summary>
        /// Runs once after the form is shown: stops the timer, focuses the grid, selects a cell in
        /// the first row and enters edit mode. In Rename mode that is the name cell. Otherwise it
        /// is the address cell when the first symbol has an address, else the data type cell, and
        /// the count check keeps an empty collection from being indexed.
        /// </summary>
        private void HandleDelayTimerTick(object sender, EventArgs e)
        {
            if (m_DelayTimer == null)
                return;

            if (NewSymbolService == null)
                return;
            
            m_DelayTimer.Stop();
            
            var firstControl = m_DomainGrid.GetBaseControl();
            firstControl.Focus();

            switch (NewSymbolService.Mode)
            {
                case Mode.Rename:
                    m_DomainGrid.InvokeAction("SetCellNameToRow0");
                    break;

                default:
                    if (NewSymbolService.NewSymbolCollection.Count != 0 &&
                        !(String.IsNullOrEmpty(NewSymbolService.NewSymbolCollection[0].Address)))
                    {
                        m_DomainGrid.InvokeAction("SetCellAddressToRow0");
                    }
                    else
                    {
                        m_DomainGrid.InvokeAction("SetCellDatatypeToRow0");
                    }
                    break;
            }
            m_DomainGrid.InvokeAction("EditMode");
        }

        /// <summary>
        /// Defers the focus step by 300 ms after the form is shown; the null check keeps a repeated
        /// Shown from starting a second timer.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (m_DelayTimer == null)
            {
                m_DelayTimer = new Timer();
                m_DelayTimer.Interval = 300;
                m_DelayTimer.Tick += HandleDelayTimerTick;
                m_DelayTimer.Start();
            }
        }
        #endregion

        #region Layout
        /// <summary>
        /// Docks the grid at the top at the form's width and lets Tab leave it after the last cell.
        /// It stores the scroll manager that CheckBounds reads and subscribes to its scrollbar
        /// changes.
        /// </summary>
        private void InitializeGrid(Grid grid)
        {
            grid.TabIndex = 0;
            grid.Dock = DockStyle.Top;
            grid.Width = Width;
            grid.Body.LeaveGridOnLastCellTabKey = true;
            m_ScrollManager = grid.Body.ScrollManager;
            m_ScrollManager.HorizontalScrollbarActiveChanged += ScrollManager_HorizontalScrollbarActiveChanged;
        }
        #endregion

        #region Size/Location
        /// <summary>
        /// An empty rectangle centers the form; otherwise the form goes just below or above the
        /// rectangle. If no screen holds it, it flips to the other side on vertical overflow, and
        /// on horizontal overflow it snaps to the left edge or right-aligns. If the working area
        /// under the rectangle's corner still cannot hold it, the form is centered.
        /// </summary>
        private void SetOwnLocation(Rectangle rect, bool showBelow)
        {
            if (rect.IsEmpty)
            {
                CenterToScreen();
                return;
            }

            var newDialogLocationRect = showBelow
                    ? new Rectangle(rect.X, rect.Y + rect.Height, Width, Height)
                    : new Rectangle(rect.X, rect.Y - Height, Width, Height);

            if (!DoesAnyWorkingAreaContainRect(newDialogLocationRect))
            {
                var workingRect = Screen.GetWorkingArea(new Point(rect.X, rect.Y));

                if (newDialogLocationRect.Bottom > workingRect.Bottom)
                {
                    // Example: rect Y 500, height 20, form height 150, shown below at Y 520; a
                    // bottom of 670 past a working-area bottom of 600 moves it to 520 - 20 - 150 =
                    // 350, directly above the rectangle.
                    newDialogLocationRect.Location = new Point(newDialogLocationRect.X, newDialogLocationRect.Y - rect.Height - newDialogLocationRect.Height);
                }
                else if (newDialogLocationRect.Top < workingRect.Top)
                {
                    newDialogLocationRect.Location = new Point(newDialogLocationRect.X, newDialogLocationRect.Y + newDialogLocationRect.Height + rect.Height);
                }

                if (newDialogLocationRect.Left < workingRect.Left)
                {
                    newDialogLocationRect.Location = new Point(workingRect.X, newDialogLocationRect.Y);
                }
                else if (newDialogLocationRect.Right > workingRect.Right)
                {
                    // Aligns the form's right edge with the rectangle's right edge.
                    newDialogLocationRect.Location = new Point(newDialogLocationRect.X - newDialogLocationRect.Width + rect.Width, newDialogLocationRect.Y);
                }

                if (!workingRect.Contains(newDialogLocationRect))
                {
                    CenterToScreen();
                    return;
                }

                Location = newDialogLocationRect.Location;
                return;
            }

            Location = newDialogLocationRect.Location;
        }
        #endregion

        #region Button
        /// <summary>
        /// Sets the enabled state once at construction;
        /// HandleNewSymbolServiceValidityStateChangedEvent keeps it current after that.
        /// </summary>
        private void InitializeCommitButtonEnabledState()
        {
            m_CommitButton.Enabled = NewSymbolService.IsValid;
        }
        #endregion
    }
}
