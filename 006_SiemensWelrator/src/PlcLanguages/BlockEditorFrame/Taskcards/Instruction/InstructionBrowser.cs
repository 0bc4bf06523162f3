/*
 * Hosts a domain grid, configured from a meta XML file, that shows the instruction tree of an
 * InstructionLogic, and relays its selection, double-click, Enter-key, clipboard and version
 * events to listeners. Callers set the view frame, working context, optional layout string and
 * accessibility name before InitControl, because InitControl reads them while building the grid.
 * Assigning Logic subscribes to its events: an instruction-set change rebuilds BrowserLines and
 * refreshes the grid, and the next vertical rebuild selects the top-left cell. Commands and
 * service requests go to the grid, session calls save and restore the selection path and grid
 * layout, and a nested seeker provides text search over the lines.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.Archiving;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.SessionMemory;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Searching;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    /// <summary>
    /// The InstructionBrowser.<br />
    /// Base class for InstructionBrowserControl.
    /// </summary>
    internal class InstructionBrowser : Control, IViewSessionState, ICommandTarget, IServiceProvider
    {
        #region Constants (2)

        /// <summary>
        /// Full path of the default grid configuration, built once by the static constructor and
        /// handed out by ConfigurationMeta, which subclasses override to use another file.
        /// </summary>
        private static readonly string s_ConfigureMeta;

        /// <summary>
        /// Data factory id passed to DomainGrid.RefreshData, so the grid reloads its rows from that
        /// factory.
        /// </summary>
        private const string c_InstructionFactoryDlcId =
            "Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.InstructionFactory";

        #endregion


        #region Static Constructor (1)

        static InstructionBrowser()
        {
            // The relative part uses backslashes, so the file is looked up in a DomainGrid
            // subfolder of the platform meta directory.
            s_ConfigureMeta = Path.Combine(PlatformEnvironment.MetaDirectory,
                @"DomainGrid\Welrator-Lang-BlockEditorFrame-InstructionBrowser-Table.xml");
        }

        #endregion


        #region Nested Classes (1)

        /// <summary>
        /// Search provider handed out by GetService for ISearchable; each match is returned as a
        /// command that scrolls the grid to that line and column.
        /// </summary>
        private class InstructionBrowserSeeker : ISearchable
        {
            #region Fields (1)

            private readonly InstructionBrowser m_Browser;

            #endregion


            /// <summary>
            /// True when any control yielded by ControlsRecursive on the browser has focus; decides
            /// whether "search from selection" makes sense.
            /// </summary>
            private bool Focused
            {
                get { return m_Browser.ControlsRecursive().Any(c => c.Focused); }
            }


            #region Constructors (1)

            public InstructionBrowserSeeker(InstructionBrowser browser)
            {
                m_Browser = browser;
            }

            #endregion


            #region Methods (5)

            // Public Methods (1)

            public SearchResult SearchNext(string searchText, SearchDirection direction, SearchMode mode)
            {
                // Without this guard an empty text would match every line, because IndexOf of an
                // empty string returns 0.
                if (String.IsNullOrEmpty(searchText))
                {
                    return SearchResult.Empty;
                }

                if (m_Browser.Logic == null)
                {
                    return SearchResult.Empty;
                }

                // A selection only counts as a starting point while the browser has focus;
                // otherwise the search runs over all lines from the top (Down) or the bottom (Up).
                if (mode == SearchMode.Selection && !Focused)
                {
                    mode = direction == SearchDirection.Down ? SearchMode.All : SearchMode.AllReverse;
                }

                // Lines are enumerated lazily and the first line that matches ends the search, so
                // later lines are never examined.
                foreach (GuiNodeLine element in EnumerateElements(direction, mode))
                {
                    SearchResult result = GetElementMatch(searchText, element);
                    if (!result.IsEmpty)
                    {
                        return result;
                    }
                }

                return SearchResult.Empty;
            }

            // Private Methods (4)

            private IEnumerable<GuiNodeLine> EnumerateElements(SearchDirection direction, SearchMode mode)
            {
                if (m_Browser.Logic == null)
                {
                    return Enumerable.Empty<GuiNodeLine>();
                }

                IEnumerable<GuiNodeLine> allElements = EnumerateAllElements(direction);

                // Starts just after the selected line: SkipWhile drops lines up to the one whose
                // path equals the selection, and Skip(1) drops that line itself. If no line has
                // the selected path, nothing is left and the search finds nothing.
                if (mode == SearchMode.Selection && m_Browser.SelectedLine != null)
                {
                    string[] selectedPath = m_Browser.SelectedLine.NavigationPath;

                    return allElements.SkipWhile(e => !IsPathEqual(e.NavigationPath, selectedPath)).Skip(1);
                }
                else
                {
                    return allElements;
                }
            }

            private IEnumerable<GuiNodeLine> EnumerateAllElements(SearchDirection direction)
            {
                if (m_Browser.Logic == null)
                {
                    return Enumerable.Empty<GuiNodeLine>();
                }

                // Only direction picks the order here; Down walks the instruction data forward, Up
                // walks it in reverse, and any other value throws.
                switch (direction)
                {
                    case SearchDirection.Down:
                        return m_Browser.Logic.InstructionData.Iterate();
                    case SearchDirection.Up:
                        return m_Browser.Logic.InstructionData.IterateReverse();
                    default:
                        throw new ArgumentException(@"Unknown enumeration value", nameof(direction));
                }
            }

            /// <summary>
            /// A null path on either side never counts as equal, so lines without a navigation path
            /// can never be the selected starting point.
            /// </summary>
            private static bool IsPathEqual(string[] a, string[] b)
            {
                if (a == null || b == null)
                {
                    return false;
                }

                return a.SequenceEqual(b);
            }

            private SearchResult GetElementMatch(string searchText, GuiNodeLine element)
            {
                //remove normal underscore representation for display
                string name = element.GetDisplayString().ToString();
                // Replace with null removes every underscore, so "MOVE_BLK" is also tried as
                // "MOVEBLK" and a search for "moveblk" still hits; both forms are compared
                // case-insensitively with the invariant culture.
                string nameWithoutCorrectionChar = name.Replace("_", null);
                if (name.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                    nameWithoutCorrectionChar.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    return BuildSearchResult(element.NavigationPath, "Name");
                }
                else if (m_Browser.DescriptionVisible)
                {
                    var guiElement = element as GuiElementNodeLine;
                    if (guiElement != null)
                    {
                        string toolTip = guiElement.GetToolTip().ToString();
                        if (toolTip.IndexOf(searchText, StringComparison.InvariantCultureIgnoreCase) >= 0)
                        {
                            return BuildSearchResult(element.NavigationPath, "Description");
                        }
                    }
                }

                return SearchResult.Empty;
            }

            private SearchResult BuildSearchResult(string[] navigationPath, string column = null)
            {
                if (m_Browser.Logic == null)
                {
                    return SearchResult.Empty;
                }

                // The column names "Name" and "Description" are the grid column ids, so the
                // trigger can scroll to and mark the exact cell that matched.
                var trigger = new ScrollToGridItemTrigger(m_Browser.Logic.CommandProcessor, m_Browser.DomainGrid,
                    navigationPath, column);
                return new CommandSearchResult(trigger);
            }

            #endregion
        }

        #endregion

        public event EventHandler<InstructionEventArgs> SelectedInstructionChanged;

        public event EventHandler<InstructionEventArgs> InstructionDoubleClicked;

        public event EventHandler<InstructionEventArgs> InstructionEnterKeyPressed;

        public event EventHandler<CanDisplayCommandArgs> CanDisplayCommand;


        #region Fields (7)

        /// <summary>
        /// Source of the instruction data; only written through the Logic property, which keeps the
        /// event subscriptions in step with it.
        /// </summary>
        private InstructionLogic m_Logic;

        private IViewFrame m_ViewFrame;

        private GridKeyboardExtension m_GridKeyboardExtension;

        private GridColumnHeaderExtension m_GridColumnHeaderExtention;

        /// <summary>
        /// Set by UpdateDomainGrid and cleared once Grid_VerticallyRebuiltEvent has selected the
        /// first cell, so the automatic selection happens once per data refresh.
        /// </summary>
        private bool m_InitializeSelection;

        private readonly ISearchable m_InstructionSeeker;

        /// <summary>
        /// Grid layout state taken on CloseView. It is kept so InitControl can apply it when
        /// RestoreSession ran before the grid existed; string and string[] values are never stored
        /// here, because those are selection paths.
        /// </summary>
        private object m_SessionObject;

        #endregion
        #region Events (2)

        public event EventHandler VersionUpdated;

        public event EventHandler<ClipboardEventArgs> ProvideInstructionData;

        #endregion


        #region Internal Members

        #region Properties (4)

        /// <summary>
        /// Null while no grid exists or the grid offers no local selection provider.
        /// </summary>
        protected ILocalSelectionProvider DomainGridSelectionProvider
        {
            get { return DomainGrid?.GetService(typeof(ILocalSelectionProvider)) as ILocalSelectionProvider; }
        }

        protected internal DomainGrid DomainGrid
        {
            get;
            private set;
        }

        protected string LayoutString { get; set; }

        /// <summary>
        /// Null when there is no grid, no selection provider, or the primary selection is not a
        /// BrowserLine.
        /// </summary>
        protected internal BrowserLine SelectedLine
        {
            get
            {
                ILocalSelectionProvider selectionProvider = DomainGridSelectionProvider;
                return DomainGrid == null || selectionProvider == null
                    ? null
                    : selectionProvider.PrimarySelection as BrowserLine;
            }
        }

        #endregion

        /// <summary>
        /// Called when the <see cref="InstructionBrowser"/> selection has changed.
        /// </summary>
        /// <param name="args">New InstructionSelectionArgs</param>
        internal void OnSelectedInstructionChanged(InstructionEventArgs args)
        {
            if (SelectedInstructionChanged != null)
            {
                SelectedInstructionChanged(this, args);
            }
        }

        /// <summary>
        /// Called when a <see cref="BrowserLine"/> was doublcliked.
        /// </summary>
        /// <param name="args">Click-on BrowserLine.</param>
        internal void OnInstructionDoubleClicked(InstructionEventArgs args)
        {
            if (InstructionDoubleClicked != null)
            {
                InstructionDoubleClicked(this, args);
            }
        }

        /// <summary>
        /// Called when the enter key was pressed on a <see cref="BrowserLine"/>.
        /// </summary>
        /// <param name="args">Selected BrowserLine.</param>
        internal void OnInstructionEnterKeyPressed(InstructionEventArgs args)
        {
            if (InstructionEnterKeyPressed != null)
            {
                InstructionEnterKeyPressed(this, args);
            }
        }

        internal void OnCanDisplayCommand(CanDisplayCommandArgs e)
        {
            if (CanDisplayCommand != null)
            {
                CanDisplayCommand(this, e);
            }
        }

        private void OnProvideInstructionData(ClipboardEventArgs e)
        {
            ProvideInstructionData?.Invoke(this, e);
        }
        #endregion


        #region Constructors (1)

        public InstructionBrowser()
        {
            m_InstructionSeeker = new InstructionBrowserSeeker(this);
        }

        #endregion


        #region Properties (12)

        public IWorkingContext WorkingContext { get; protected set; }


        public string AccessibilityName { get; set; }

        public bool AutoExpandAll { get; set; }

        /// <summary>
        /// The old logic is unsubscribed before the new one is subscribed, so handlers neither pile
        /// up nor keep listening to a replaced instance; assigning null just detaches.
        /// </summary>
        public InstructionLogic Logic
        {
            get { return m_Logic; }
            set
            {
                if (m_Logic != null)
                {
                    m_Logic.InstructionSetChanged -= Logic_InstructionSetChanged;
                    m_Logic.LogicDisposing -= Logic_LogicDisposing;
                    m_Logic.VersionUpdated -= Logic_VersionUpdated;
                }
                m_Logic = value;
                if (m_Logic != null)
                {
                    m_Logic.InstructionSetChanged += Logic_InstructionSetChanged;
                    m_Logic.LogicDisposing += Logic_LogicDisposing;
                    m_Logic.VersionUpdated += Logic_VersionUpdated;
                }
            }
        }

        /// <summary>
        /// Reports true while no grid exists, so the seeker then also searches descriptions;
        /// setting it without a grid has no effect.
        /// </summary>
        public bool DescriptionVisible
        {
            get
            {
                return (DomainGrid == null || DomainGrid.IsColumnVisible("Description"));
            }
            set
            {
                if (DomainGrid != null)
                {
                    if (value)
                    {
                        DomainGrid.ShowColumn("Description");
                    }
                    else
                    {
                        DomainGrid.HideColumn("Description");
                    }
                }
            }
        }

        public bool VersionVisible
        {
            get
            {
                return (DomainGrid == null || DomainGrid.IsColumnVisible("Version"));
            }
            set
            {
                if (DomainGrid != null)
                {
                    if (value)
                    {
                        DomainGrid.ShowColumn("Version");
                    }
                    else
                    {
                        DomainGrid.HideColumn("Version");
                    }
                }
            }
        }

        /// <summary>
        /// The getter reads only the first column header, assuming all headers share one state,
        /// which the setter ensures by writing every header.
        /// </summary>
        public bool HeaderVisible
        {
            get
            {
                if (DomainGrid != null)
                {
                    var grid = (Grid) DomainGrid.GetBaseControl();
                    return grid.ColumnHeaders[0].ColumnHeaderVisible;
                }
                return true;
            }
            set
            {
                if (DomainGrid != null)
                {
                    var grid = (Grid) DomainGrid.GetBaseControl();
                    foreach (IGridColumnHeader header in grid.ColumnHeaders)
                    {
                        header.ColumnHeaderVisible = value;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilt from Logic.InstructionData on each UpdateDomainGrid and disposed when the logic
        /// goes away; FindBrowserLine walks it.
        /// </summary>
        internal BrowserLineCollection BrowserLines
        {
            get;
            private set;
        }

        #endregion
        #region Initialization Member (2)

        /// <summary>
        /// LayoutString, when set, replaces the default layout from the meta file. The view frame,
        /// working context and context object are set before CreateGrid so the new grid can use
        /// them.
        /// </summary>
        public void InitControl()
        {
            DomainGrid = new DomainGrid();

            if (String.IsNullOrEmpty(LayoutString))
            {
                DomainGrid.ConfigureGrid(ConfigurationMeta);
            }
            else
            {
                DomainGrid.ConfigureGrid(ConfigurationMeta, LayoutString);
            }

            DomainGrid.SetViewFrame(m_ViewFrame);
            DomainGrid.SetWorkingContext(WorkingContext);
            DomainGrid.SetContextObject(this);

            DomainGrid.CreateGrid(null);

            if (!String.IsNullOrEmpty(AccessibilityName))
            {
                DomainGrid.SetAccessibilityName(AccessibilityName);
            }

            Control baseControl = DomainGrid.GetBaseControl();
            baseControl.Dock = DockStyle.Fill;
            Controls.Add(baseControl);

            // The grid's base control must be docked and added first, so DoOperation runs on a
            // control that is part of this browser.
            DomainGrid.DoOperation();

            IGrid grid = TryGetIGrid();
            // Applies a layout that RestoreSession stored before the grid existed; path values
            // from DeactivateView are excluded because they are not layout state.
            if (m_SessionObject != null && grid != null && !(m_SessionObject is string) && !(m_SessionObject is string[]))
            {
                SessionMemoryHelper.ApplyLayoutSessionState(m_SessionObject, grid);
            }

            if (grid != null)
            {
                grid.Body.VerticallyRebuiltEvent += Grid_VerticallyRebuiltEvent;
            }

            // The keyboard extension turns Enter on a line into InstructionEnterKeyPressed via
            // GridKeyboardExtension_EnterKeyPressed; both extensions are released in Dispose.
            m_GridKeyboardExtension = new GridKeyboardExtension(DomainGrid);
            m_GridKeyboardExtension.EnterKeyPressed += GridKeyboardExtension_EnterKeyPressed;

            m_GridColumnHeaderExtention = new GridColumnHeaderExtension(DomainGrid);
        }

        public void SetViewFrame(IViewFrame viewFrame)
        {
            m_ViewFrame = viewFrame;
        }

        public void SetWorkingContext(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
        }

        #endregion
        #region IViewSessionState Members (2)

        /// <summary>
        /// DeactivateView returns the selected line's navigation path, or null without a selection.
        /// CloseView captures the current grid layout into m_SessionObject and returns it; without
        /// a grid the previously cached state is returned instead.
        /// </summary>
        public object GetSession(SessionReason sessionReason)
        {
            switch (sessionReason)
            {
                case SessionReason.DeactivateView:
                {
                    BrowserLine selectedLine = SelectedLine;
                    if (selectedLine != null)
                    {
                        return selectedLine.NavigationPath;
                    }
                }
                    break;
                case SessionReason.CloseView:
                    if (DomainGrid != null)
                    {
                        IGrid grid = TryGetIGrid();
                        if (grid != null)
                        {
                            m_SessionObject = SessionMemoryHelper.CreateLayoutSessionState(grid);
                        }
                    }
                    return m_SessionObject;
            }

            return null;
        }

        public void RestoreSession(object session, SessionReason sessionReason)
        {
            string[] navigationPath;

            switch (sessionReason)
            {
                case SessionReason.DeactivateView:
                    navigationPath = session as string[];
                    if (navigationPath != null)
                    {
                        // Logic must be set here, since its command processor executes the scroll.
                        // The command scrolls the grid to the saved path and selects that line
                        // again.
                        ICommand command = Logic.CommandProcessor.CreateCommand("DomainGrid.ScrollToGridItem");
                        command.Arguments["GridItem"] = navigationPath;
                        command.Arguments["SetSelection"] = "true";
                        command.Arguments["RequiresInputValidation"] = false;
                        command.CommandTarget = DomainGrid;
                        Logic.CommandProcessor.Execute(command);
                    }
                    break;
                case SessionReason.CloseView:
                    // String values are selection paths, not layout state, so they are ignored
                    // rather than applied as layout.
                    if (session is string || session is string[])
                    {
                        return;
                    }
                    // Cached even when no grid exists yet, so InitControl can apply it later.
                    m_SessionObject = session;
                    if (DomainGrid != null)
                    {
                        IGrid grid = TryGetIGrid();
                        if (m_SessionObject != null && grid != null)
                        {
                            SessionMemoryHelper.ApplyLayoutSessionState(m_SessionObject, grid);
                        }
                    }
                    break;
            }
        }

        #endregion
        #region ICommandTarget Members (4)

        /// <summary>
        /// Clipboard data is not produced here; listeners of ProvideInstructionData fill it from
        /// the formatter cache and node.
        /// </summary>
        public void ProvideClipboardData(IFormatterCache formatterCache, IGuiElementNode node)
        {
            OnProvideInstructionData(new ClipboardEventArgs(formatterCache, node));
        }

        /// <summary>
        /// All ICommandTarget members forward to the grid; without a grid they answer not
        /// responsible, no UI update, failure, no undo, an empty macro and empty descriptions.
        /// </summary>
        public bool IsResponsible(ICommand command)
        {
            return DomainGrid != null && DomainGrid.IsResponsible(command);
        }

        public bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            return DomainGrid != null && DomainGrid.UpdateCommandUI(command, updateUI);
        }

        public CommandResult Execute(ICommand command)
        {
            if (DomainGrid != null)
            {
                return DomainGrid.Execute(command);
            }
            else
            {
                return new CommandResult(CommandReturnCodes.Failure);
            }
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            if (DomainGrid != null)
            {
                return DomainGrid.GetUndoBehavior(command);
            }
            else
            {
                return TargetUndoBehavior.None;
            }
        }

        public string CreateMacro(ICommand command)
        {
            if (DomainGrid != null)
            {
                return DomainGrid.CreateMacro(command);
            }
            else
            {
                return String.Empty;
            }
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription,
            out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            if (DomainGrid != null)
            {
                DomainGrid.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
            }
            else
            {
                simpleDescription = new MultiLanguageString(String.Empty);
                detailedDescription = new MultiLanguageString(String.Empty);
                tooltipText = new MultiLanguageString(String.Empty);
            }
        }

        #endregion
        #region IServiceProvider Members

        /// <summary>
        /// The browser answers for ICommandTarget, Control and IViewSessionState itself and the
        /// seeker answers for ISearchable. These checks come before the grid fallback so the grid's
        /// own implementations never shadow them; anything else comes from the grid, or null
        /// without one.
        /// </summary>
        protected override object GetService(Type serviceType)
        {
            if (serviceType == typeof(ICommandTarget))
            {
                return this;
            }
            else if (serviceType == typeof(Control))
            {
                return this;
            }
            else if (serviceType == typeof(IViewSessionState))
            {
                return this;
            }
            else if (serviceType == typeof(ISearchable))
            {
                return m_InstructionSeeker;
            }
            else if (DomainGrid != null)
            {
                return DomainGrid.GetService(serviceType);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The explicit interface implementation routes IServiceProvider callers to the same
        /// override, so both lookup paths give the same answers.
        /// </summary>
        object IServiceProvider.GetService(Type service)
        {
            return GetService(service);
        }

        #endregion


        #region Protected Members

        #region Properties (1)

        protected virtual string ConfigurationMeta
        {
            get { return s_ConfigureMeta; }
        }

        #endregion


        #region Methods (1)

        /// <summary>
        /// Handlers are removed before each object is disposed; the grid event is unsubscribed
        /// while the grid still exists, and Logic is set to null through its setter so its events
        /// are detached as well.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_GridKeyboardExtension != null)
                {
                    m_GridKeyboardExtension.EnterKeyPressed -= GridKeyboardExtension_EnterKeyPressed;
                    m_GridKeyboardExtension.Dispose();
                    m_GridKeyboardExtension = null;
                }
                if (m_GridColumnHeaderExtention != null)
                {
                    m_GridColumnHeaderExtention.Dispose();
                    m_GridColumnHeaderExtention = null;
                }
                if (DomainGrid != null)
                {
                    IGrid grid = TryGetIGrid();
                    if (grid != null)
                    {
                        grid.Body.VerticallyRebuiltEvent -= Grid_VerticallyRebuiltEvent;
                    }
                    DomainGrid.Dispose();
                    DomainGrid = null;
                }
                if (Logic != null)
                {
                    Logic.Dispose();
                    Logic = null;
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Throws if InitControl has not run, and needs a non-null Logic for its InstructionData.
        /// The old collection is disposed before being replaced, and the flag is armed so the first
        /// cell gets selected once the grid has rebuilt.
        /// </summary>
        protected virtual void UpdateDomainGrid()
        {
            if (DomainGrid == null)
            {
                throw new InvalidOperationException("grid is missing");
            }
            BrowserLines?.Dispose();
            BrowserLines = new BrowserLineCollection(this, null, Logic.InstructionData);
            DomainGrid.RefreshData(c_InstructionFactoryDlcId);
            m_InitializeSelection = true;
        }

        #endregion


        #endregion

        #region Private Members

        #region Methods (5)

        // Protected Methods (1)
        protected override void OnGotFocus(EventArgs e)
        {
            // Passes focus on to the grid's own control so keyboard input reaches the grid.
            if (DomainGrid != null)
            {
                DomainGrid.GetBaseControl().Focus();
            }
        }

        // Private Methods (4)
        private IGrid TryGetIGrid()
        {
            // Needs DomainGrid to be non-null, which every caller checks first; it returns null
            // when the grid provides no IGrid service.
            var grid = (IGrid) DomainGrid.GetService(typeof(IGrid));
            return grid;
        }

        private void GridKeyboardExtension_EnterKeyPressed(object sender, InstructionEventArgs e)
        {
            OnInstructionEnterKeyPressed(e);
        }

        /// <summary>
        /// Each early return leaves the flag set, so a rebuild with an empty grid or an incomplete
        /// first cell is retried on the next rebuild; the flag is cleared just before the selection
        /// is made.
        /// </summary>
        private void Grid_VerticallyRebuiltEvent(object sender, EventArgs e)
        {
            if (!m_InitializeSelection)
            {
                return;
            }

            var grid = sender as IGrid;
            if (grid == null)
            {
                return;
            }

            if (grid.Rows.Count == 0 || grid.Columns.Count == 0)
            {
                return;
            }

            Cell cell = grid.Cells[0, 0];

            if (cell == null)
            {
                return;
            }

            if (cell.AssociatedColumn == null || cell.AssociatedRow == null)
            {
                return;
            }

            m_InitializeSelection = false;

            grid.SelectionManager.CreateSelection(new[] {cell.AssociatedColumn.Identifier},
                new[] {cell.AssociatedRow.Identifier}, false);
        }

        /// <summary>
        /// Raised by the logic when its instruction set changes; the grid is rebuilt from the new
        /// data.
        /// </summary>
        private void Logic_InstructionSetChanged(object sender, EventArgs e)
        {
            UpdateDomainGrid();
        }

        /// <summary>
        /// Drops the logic reference (which also unsubscribes), disposes the lines built from it,
        /// and refreshes the grid so it no longer shows rows from the disposed logic.
        /// </summary>
        private void Logic_LogicDisposing(object sender, EventArgs e)
        {
            Logic = null;

            if (BrowserLines != null)
            {
                BrowserLines.Dispose();
                BrowserLines = null;
            }

            if (DomainGrid != null)
            {
                DomainGrid.RefreshData(c_InstructionFactoryDlcId);
            }
        }

        private void Logic_VersionUpdated(object sender, EventArgs e)
        {
  VersionUpdated?.Invoke(this, e);
        }

        #endregion


        #endregion

        /// <summary>
        /// Walks down one level at a time: each collection is queried, FindDeep gives the index of
        /// the line on the path, and its children become the next level. The walk ends when no line
        /// is found or a line has no children. The result counts only if the deepest line's path
        /// equals the requested path: for {"A","B"} with only "A" present, the walk stops at "A",
        /// the paths differ, and null is returned.
        /// </summary>
        internal BrowserLine FindBrowserLine(string[] path)
        {
            BrowserLineCollection browserLines = BrowserLines;
            BrowserLine childContainer = null;

            while (browserLines != null)
            {
                browserLines.ExecuteQuery();
                int index = browserLines.FindDeep(path);
                if (index < 0)
                {
                    break;
                }
                childContainer = browserLines[index];
                browserLines = childContainer.Children;
            }

            return childContainer != null && BrowserLineCollection.IsPathEqual(childContainer.NavigationPath, path)
                ? childContainer
                : null;
        }
    }
}
