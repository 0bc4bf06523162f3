/*
 * Implements an abstract palette element for language editors. On top of the base palette element
 * it adds an optional editable title box, header drag and drop, command routing and content-size
 * bookkeeping. Turning HasTitle on creates the title text box and installs it as the extra
 * element. ValidateTitle commits edits by comparing the text against OldTitle, then raises
 * TitleChanging and TitleChanged. Header and title focus events record the focused part in
 * LastActiveChildUIControl, and the command-target methods forward commands to that child once the
 * search and replace helper declines them. Global search navigation maps a matched field key to
 * the title or comment and scrolls the caret into view.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.SearchReplace;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using UIElement = Siemens.Automation.UI.Controls.WindowlessFramework.UIElement;
    using Siemens.Automation.UI.Theming;
    using Siemens.Automation.UI.Controls;
    using Siemens.Automation.UI.Controls.NCPaintSupport;
    using Siemens.Welrator.PlcLanguages.GlobalSearch;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.Basics;
    using Blue = Siemens.Automation.CommonServices;
    using Siemens.Automation.UI.Controls.WindowlessFramework;
    using PaletteElement = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.PaletteElement;
    using Resources = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;

    /// <summary>
    /// Base class for language editor palette elements (palettes include two columns like line block, FBD network, etc.).
    /// It is derived from PaletteElement. Furthermore it can contain a title.
    /// </summary>
    [DebuggerDisplay("{GetType().ToString()} Index = {Index} Selected = {Selected} ContainsFocus = {ContainsFocus}")]
    public abstract class LanguagePaletteBaseElement : PaletteElement, ILanguagePaletteBase, ILayoutable
    {
        /// <summary>
        /// Default width in pixels for the title box; TitleWidth keeps the box in sync with this
        /// value.
        /// </summary>
        private int m_TitleWidth = 600;
        private bool m_HasTitle;
        private ICommandTextBox m_TitleElement;
        /// <summary>
        /// Shared across all instances and created lazily by TitleDefaultText.
        /// </summary>
        private static MultiLanguageString s_TitleDefault;

        /// <summary>
        /// Null when the palette is not draggable; Draggable reports exactly whether this helper
        /// exists.
        /// </summary>
        protected DragDropHelperElement DragDropHelper { get; private set; }

        /// <summary>
        /// Sort key used by VerticalElementComparer to order palettes from top to bottom.
        /// </summary>
        public int Index { get; set; }

        private int TitleHeight
        {
            get
            {
                // Two pixels less than the header height; for a 24-pixel header the title box is
                // 22 pixels high.
                return HeaderHeight - 2;
            }
        }

        /// <summary>
        /// Reentrancy guard for ValidateTitle: while it is set, nested validation requests return
        /// at once.
        /// </summary>
        private readonly Flag m_IsValidating = new Flag();
        /// <summary>
        /// Handles search and replace commands for this palette; it is asked before any command is
        /// forwarded to the active child.
        /// </summary>
        readonly SearchReplaceHelper m_SearchReplace;
        /// <summary>
        /// Stored exactly as assigned by the setter; this class does not derive it.
        /// </summary>
        private Size m_WantedSize;

        private bool m_SourceDrag = false;

        /// <summary>
        /// Null means the shared default provider is used, see CaretPositionProvider.
        /// </summary>
        private ICaretPositionProvider m_CaretPositionProvider;

        /// <summary>
        /// The part that last got focus or a header mouse-down; it holds this palette itself when
        /// the header was the target.
        /// </summary>
        private IUIControl m_LastActiveChild;

        internal protected ICaretPositionProvider CaretPositionProvider
        {
            get
            {
                // Falls back to the default instance, so assigning null restores the default
                // rather than leaving no provider.
                return this.m_CaretPositionProvider ?? DefaultCaretPositionProvider.Instance;
            }
            set
            {
                this.m_CaretPositionProvider = value;
            }
        }

        public bool IsDragSource
        {
            get
            {
                return this.m_SourceDrag;
            }
            set
            {
                this.m_SourceDrag = value;
            }
        }

        public bool Draggable
        {
            get
            {
                return this.DragDropHelper != null;
            }
            set
            {
                // The helper is only created when at least one child element exists, so setting
                // true on a palette without children leaves Draggable false. Only BeginDrag is
                // wired here, whereas the constructor also wires the header mouse events.
                if (this.DragDropHelper == null & value)
                {
                    if (this.ChildUIElements.Count > 0)
                    {
                        this.DragDropHelper = new DragDropHelperElement(this.HeaderElement);
                        this.DragDropHelper.BeginDrag += this.PaletteHeader_BeginDrag;
                    }
                }
                else if (this.DragDropHelper != null && !value)
                {
                    UnloadDragDropController();
                }
            }
        }

        /// <summary>
        /// Created on first use and then reused by every palette instance; the text comes from the
        /// GeneralResources resource key.
        /// </summary>
        protected static MultiLanguageString TitleDefaultText => s_TitleDefault ?? (s_TitleDefault = new MultiLanguageString("HeadingBlockTitleDefault",
                                                                                                                            typeof(Resources.GeneralResources)));

        public  virtual string Title
        {
            get
            {
                // Reading the title requires HasTitle to be on; otherwise an exception is thrown
                // rather than an empty string returned.
                if (m_HasTitle && m_TitleElement != null)
                {
                    return m_TitleElement.Text;
                }
                else
                {
                    throw new InvalidOperationException("Title is not switched on in LanguagePaletteBase!");
                }
            }

            set
            {
                if (m_HasTitle && m_TitleElement != null)
                {
                    // Store old title:
                    // This is important to mark this control as 'touched' (e.g. appears with yellow border in simulation)
                    if (value == null)
                        value = string.Empty;

                    // Setting OldTitle to the same value means the next ValidateTitle sees no
                    // change, so programmatic sets raise neither TitleChanging nor TitleChanged.
                    m_TitleElement.Text = value;
                    OldTitle = value;
                }
                else
                {
                    throw new LanguageFrameException("Title is not switched on in LanguagePaletteBase!");
                }
            }
        }

        public MultiLanguageString TitlePromptText
        {
            get
            {
                // Null while no title box exists.
                return m_TitleElement?.PromptText;
            }

            set
            {
                if (m_TitleElement != null)
                {
                    m_TitleElement.PromptText = value;
                }
            }
        }
          
        public bool ShowTitlePromptText
        {
            get
            {
                // False whenever no title box exists, regardless of the last value assigned.
                return m_TitleElement != null && m_TitleElement.ShowPromptText;
            }

            set
            {
                if (m_TitleElement != null)
                {
                    m_TitleElement.ShowPromptText = value;
                }
            }
        }
        
        public bool HasTitle
        {
            get
            {
                return m_HasTitle;
            }

            set
            {
                // Assigning the current value does nothing and raises no HasTitleChanged.
                if (m_HasTitle == value)
                    return;

                if (value)
                {
                    // Subclasses choose the concrete box type through CreateTitleTextBox.
                    m_TitleElement = CreateTitleTextBox();
                    m_TitleElement.PromptText = TitleDefaultText;
                    m_TitleElement.ShowPromptText = true;
                    m_TitleElement.BorderColor = ThemeManager.Instance.DefaultTheme.Color.PaletteHeader;
                    m_TitleElement.BorderWidth = new Siemens.Automation.UI.Controls.NCPaintSupport.BorderWidth(0, 0, 0, 0);
                    m_TitleElement.Multiline = false;
                    m_TitleElement.AccessibleName = "Title";
                    // The font is copied only at creation; later font changes reach the box
                    // through the Font override.
                    if (Font != null)
                    {
                        m_TitleElement.Font = Font;
                    }

                    m_TitleElement.Size = new Size(TitleWidth, TitleHeight);
                    // Installs the box as the palette's extra element; switching HasTitle off
                    // clears it again by assigning null.
                    this.ExtraElement = m_TitleElement as UIElement;

                    m_TitleElement.DragOver += new DragEventHandler(LanguagePaletteBaseElement_DragOver);

                    // The focus handlers switch the background colour for editing and record the
                    // box as the last active child; Validating commits the edit.
                    m_TitleElement.LostFocus += TitleLostFocus;
                    m_TitleElement.GotFocus += TitleGotFocus;
                    m_TitleElement.Validating += TitleElement_Validating;
                    m_TitleElement.KeyDown += TitleElement_KeyDown;

                    m_TitleElement.PromptText = TitleDefaultText;
                    m_TitleElement.BackColor = ThemeManager.Instance.DefaultTheme.Color.PaletteHeader;
                }
                else
                {
                    // The box is removed as extra element before it is disposed below.
                    this.ExtraElement = null;

                    if (m_TitleElement != null)
                    {
                        // Each handler attached above is detached before Dispose, so the disposed
                        // box keeps no references back to this palette.
                        m_TitleElement.DragOver -= new DragEventHandler(LanguagePaletteBaseElement_DragOver);

                        m_TitleElement.LostFocus -= TitleLostFocus;
                        m_TitleElement.GotFocus -= TitleGotFocus;
                        m_TitleElement.Validating -= TitleElement_Validating;
                        m_TitleElement.KeyDown -= TitleElement_KeyDown;

                        m_TitleElement.Dispose();
                        m_TitleElement = null;
                    }
                }

                // Stored only after the box has been created or disposed, so HasTitleChanged
                // handlers see the final state.
                m_HasTitle = value;

                OnHasTitleChanged();
            }
        }

        /// <summary>
        /// Can modify the KeyEvent in this given overridable function.
        /// Due to Header change:
        /// In LAD the grid element seems to be an own control, so the focus is moved to the
        /// language specific control and not kept inside of the Top element of the palette.
        /// In FBD it seems to be a part of the Top element itself, so the focus is still on
        /// the Top element itself and never has the text element for the title.
        ///
        /// At the moment when we press enter in LAD during header editing the focus
        /// next element is selected automatically but not in FBD.
        /// FBT TestCase-Item 3099986
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnTitleElementKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                m_TitleElement.SelectNextUIElement(m_TitleElement as UIElement, true);
            }
        }

        /// <summary>
        /// Call the protected function above to modify the KeyEvent
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitleElement_KeyDown(object sender, KeyEventArgs e)
        {
            OnTitleElementKeyDown(e);
        }

        /// <summary>
        /// Returns a reference to the TitleElement.
        /// </summary>
        public ICommandTextBox TitleBox
        {
            get
            {
                return m_TitleElement;
            }
        }

        protected int TitleWidth
        {
            get
            {
                return m_TitleWidth;
            }
            set
            {
                // Repeated values are ignored; an existing box follows every change immediately.
                if (value != m_TitleWidth)
                {
                    m_TitleWidth = value;
                    if (m_TitleElement != null)
                    {
                        m_TitleElement.Width = value;
                    }
                }
            }
        }

        /// <summary>
        /// Last committed title text. ValidateTitle compares the box text against it to detect a
        /// change, and restores it when TitleChanging cancels.
        /// </summary>
        protected string OldTitle { get; set; }

        /// <summary>
        /// Empty by default, so GotoGSR never matches a title or comment; subclasses return their
        /// field key to enable navigation.
        /// </summary>
        protected virtual string GSRTitleKey => string.Empty;

        protected virtual string GSRCommentKey => string.Empty;

        /// <summary>
        /// Optional mapping applied to the title box position in GotoAndSelectTitle before
        /// scrolling; when null, the position is used unchanged.
        /// </summary>
        public Func<Point, Point> CalculateEditorLocationFunc { get; set; }

        public event System.ComponentModel.CancelEventHandler TitleChanging;
        public event System.EventHandler TitleChanged;

        public event System.EventHandler HasTitleChanged;

        public event System.Windows.Forms.MouseEventHandler HeaderMouseClicked;
        public event System.Windows.Forms.MouseEventHandler HeaderMouseDown;
        public event System.Windows.Forms.MouseEventHandler HeaderMouseUp;

        public event System.EventHandler DragDropFinished;
        public event System.Windows.Forms.MouseEventHandler DragDropStarted;

        protected virtual System.Windows.Forms.Orientation Orientation { get; private set; }

        /// <summary>
        /// Creates a horizontal header and delegates to the other constructor.
        /// </summary>
        protected LanguagePaletteBaseElement(bool useCaptionHelper)
            : this(new PaletteHeaderElement(Orientation.Horizontal), useCaptionHelper)
        {
        }

        protected LanguagePaletteBaseElement(PaletteHeaderElement headerElement, bool useCaptionHelper)
            : base(headerElement, useCaptionHelper)
        {
            Orientation = Orientation.Horizontal;
            CollapsedChanged += OnCollapsedChanged;
            CollapsedChanging += OnCollapsedChanging;

            // Layout is suspended while the initial state and handlers are set up, and resumed
            // once at the end.
            SuspendLayout();

            Selectable = true;
            m_SearchReplace = new SearchReplaceHelper(this);

            // Drag and drop and the header handlers are wired only when the base constructor left
            // at least one child element.
            if (ChildUIElements.Count > 0)
            {
                this.DragDropHelper = new DragDropHelperElement(this.HeaderElement);
                this.DragDropHelper.BeginDrag += this.PaletteHeader_BeginDrag;
                this.DragDropHelper.MouseClick += this.PaletteHeader_Click;
                this.DragDropHelper.MouseDown += this.PaletteHeader_MouseDown;
                this.DragDropHelper.MouseUp += this.PaletteHeader_MouseUp;

                HeaderElement.DragOver += new DragEventHandler(LanguagePaletteBaseElement_DragOver);
                // Header focus records this palette itself as the last active child.
                HeaderElement.GotFocus += new EventHandler(HeaderElement_GotFocus);
            }

            ResumeLayout();
        }

        /// <summary>
        /// Precondition: DragDropHelper is not null, and every caller checks this first. Detaches
        /// all four handlers, disposes the helper and clears it, which makes Draggable false.
        /// </summary>
        private void UnloadDragDropController()
        {
            DragDropHelper.BeginDrag -= this.PaletteHeader_BeginDrag;
            DragDropHelper.MouseClick -= this.PaletteHeader_Click;
            DragDropHelper.MouseDown -= this.PaletteHeader_MouseDown;
            DragDropHelper.MouseUp -= this.PaletteHeader_MouseUp;
            DragDropHelper.Dispose();
            DragDropHelper = null;
        }

        /// <summary>
        /// Detaches the handlers this class attached to the header, the collapse events and the
        /// drag helper, then disposes the helper and title box before base disposal runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (HeaderElement != null)
            {
                HeaderElement.DragOver -= new DragEventHandler(LanguagePaletteBaseElement_DragOver);
                HeaderElement.GotFocus -= new EventHandler(HeaderElement_GotFocus);
            }

            CollapsedChanged -= OnCollapsedChanged;
            CollapsedChanging -= OnCollapsedChanging;

            if (DragDropHelper != null)
            {
                UnloadDragDropController();
            }

            if (m_TitleElement != null)
            {
                // The box is removed from its parent's child list before it is disposed, so the
                // parent does not keep a disposed element.
                if (m_TitleElement.Parent != null)
                {
                    m_TitleElement.Parent.ChildUIElements.Remove(m_TitleElement as UIElement);
                }

                m_TitleElement.DragOver -= new DragEventHandler(LanguagePaletteBaseElement_DragOver);

                m_TitleElement.LostFocus -= TitleLostFocus;
                m_TitleElement.GotFocus -= TitleGotFocus;
                m_TitleElement.KeyDown -= TitleElement_KeyDown;

                m_TitleElement.Dispose();
                m_TitleElement = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Does nothing here; subclasses that own a caret override it.
        /// </summary>
        public virtual void PositCaret(Point newPosition)
        {
        }

        public virtual Size WantedSize
        {
            get
            {
                return m_WantedSize;
            }
            set
            {
                m_WantedSize = value;
            }
        }

        public abstract event EventHandler RequestResize;

        public IPaletteHeaderElement PaletteHeader
        {
            get
            {
                return HeaderElement;
            }
        }

        public event EventHandler PaletteCollapsedChanged;

        public virtual void SetSize(Size size)
        {
            this.Size = size;
        }

        /// <summary>
        /// Starts the drag and, once DoDragDrop returns, raises DragDropFinished whatever effect
        /// was reached, including None. It then returns that effect.
        /// </summary>
        public virtual DragDropEffects DoManagedDragDrop(object data, DragDropEffects allowedEffects)
        {
            DragDropEffects effect = this.DoDragDrop(data, allowedEffects);

            if (DragDropFinished != null)
            {
                DragDropFinished(this, EventArgs.Empty);
            }

            return effect;
        }

        public override IUIControl ParentUIControl
        {
            get
            {
                if (this.Parent == null)
                {
                    return null;
                }

                IUIControl parentUIC = this.Parent as IUIControl;
                if (parentUIC != null)
                {
                    return parentUIC;
                }

                // A parent that is not an IUIControl is wrapped, and a new wrapper is created on
                // every access.
                return new UIControlWindowlessWrapper(this.Parent);
            }
        }

        public override IList<IUIControl> ChildControls
        {
            get
            {
                return CreateChildControlCollection(this);
            }
        }

        public virtual void InitializeComponent()
        {
            this.RendererStyle = RendererStyles.Default;
        }

        #region IActiveUiControlContainer interface

        /// <summary>
        /// Derived on every read from the child elements through FindFocusedUIControl; nothing is
        /// cached.
        /// </summary>
        public override IUIControl ActiveUIControl => FindFocusedUIControl(ChildUIElements);

        public IUIControl LastActiveChildUIControl
        {
            get
            {
                // When the header was the last focused part, the stored child is this palette and
                // the getter reports null, so command routing falls back to this palette's own
                // handling.
                if (m_LastActiveChild != null && m_LastActiveChild.Instance == this)
                    return null;

                return m_LastActiveChild;
            }

            set
            {
                var saveChild = m_LastActiveChild;
                m_LastActiveChild = value;

                // The parent container is told that this palette is its own last active child.
                var parent = this.Parent as IActiveUIControlContainer;
                if (parent != null)
                {
                    parent.LastActiveChildUIControl = this;
                }

                // Raised on every set, even when the same control is assigned again.
                OnLastActiveChildUIControlChanged(saveChild, m_LastActiveChild);
            }
        }

        public IUIControl LastActiveUIControlDeep
        {
            get
            {
                if (m_LastActiveChild == null)
                {
                    return null;
                }

                // Compares by reference with this palette, unlike the getter above, which compares
                // Instance.
                if (m_LastActiveChild == this)
                {
                    return this;
                }

                // Descends recursively through nested containers to the innermost recorded
                // control.
                var childContainer = m_LastActiveChild.Instance as IActiveUIControlContainer;
                if (childContainer != null)
                {
                    return childContainer.LastActiveUIControlDeep;
                }

                return m_LastActiveChild;
            }
        }

        public event LastActiveUIControlChangedHandler LastActiveChildUIControlChanged;

        #endregion

        #region IValidationElement

        /// <summary>
        /// The title box comes first, then the wrapped child container, each only when present; the
        /// list is empty when neither exists.
        /// </summary>
        public virtual List<IUIControl> GetChildUIControls()
        {
            var result = new List<IUIControl>();
            if (m_TitleElement != null)
            {
                result.Add(m_TitleElement);
            }

            if (this.ChildContainer != null)
            {
                result.Add(new UIControlWindowlessWrapper(this.ChildContainer));
            }

            return result;
        }

        public virtual void ValidateData()
        {
            ValidateTitle();
        }

        #endregion

        #region IResizeManageable

        public virtual int ContentWidth
        {
            get
            {
                return ContentSize.Width;
            }

            set
            {
                if (value != ContentSize.Width)
                {
                    // Writing the field directly bypasses the ContentSize setter, so the event is
                    // raised once. For example, widening 100x40 content to width 150 reports old
                    // 100x40 and new 150x40.
                    var oldSize = m_ContentSize;
                    m_ContentSize.Width = value;
                    OnContentSizeChanged(new ControlResizeEventArgs(oldSize, m_ContentSize));
                }
            }
        }

        public virtual int ContentHeight
        {
            get
            {
                return ContentSize.Height;
            }

            set
            {
                // Unlike ContentWidth, this setter raises ContentSizeChanged even when the height
                // does not change.
                var oldSize = ContentSize;
                m_ContentSize.Height = value;
                OnContentSizeChanged(new ControlResizeEventArgs(oldSize, m_ContentSize));
            }
        }

        public virtual Size CalculatedContentSize => ContentSize;

        private Size m_ContentSize;
        public virtual Size ContentSize
        {
            get
            {
                return m_ContentSize;
            }

            set
            {
                if (value != m_ContentSize)
                {
                    var oldSize = m_ContentSize;
                    m_ContentSize = value;
                    OnContentSizeChanged(new ControlResizeEventArgs(oldSize, m_ContentSize));
                }
            }
        }

        public event EventHandler<ControlResizeEventArgs> ContentSizeChanged;

        #endregion

        #region IScrollNavigation

        public abstract event EventHandler<ScrollToRequestArgs> ScrollToRequest;

        #endregion

        #region ILayoutable

        public virtual Padding Padding { get; set; }
        public virtual int Spacing { get; set; }

        /// <summary>
        /// Null when the parent is not itself layoutable.
        /// </summary>
        public virtual ILayoutable ParentLayoutable => this.Parent as ILayoutable;

        /// <summary>
        /// Explicit implementation that forwards subscriptions to the control's own SizeChanged
        /// event.
        /// </summary>
        event EventHandler ILanguagePaletteBase.SizeChanged
        {
            add
            {
                SizeChanged += value;
            }
            remove
            {
                SizeChanged -= value;
            }
        }

        /// <summary>
        /// Routes layout calls straight to the base SetBounds.
        /// </summary>
        void ILayoutable.SetBounds(int x, int y, int width, int height)
        {
            base.SetBounds(x, y, width, height);
        }

        /// <summary>
        /// Compares two ILayoutables to sort a list of ILayoutables vertically. Can be used with common sort routines.
        /// </summary>
        public static IComparer<ILayoutable> VerticalElementComparer => VerticalComparer.GetInstance();

        /// <summary>
        /// A comparer for vertically sorting
        /// </summary>
        private class VerticalComparer : IComparer<ILayoutable>
        {
            private static VerticalComparer s_Instance;

            /// <summary>
            /// Lazily created singleton: the first call creates the instance and later calls return
            /// the same one.
            /// </summary>
            public static VerticalComparer GetInstance()
            {
                if (s_Instance == null)
                    s_Instance = new VerticalComparer();

                return s_Instance;
            }

            public int Compare(ILayoutable x, ILayoutable y)
            {
                if (x == null)
                    throw new ArgumentNullException("x");
                if (y == null)
                    throw new ArgumentNullException("y");

                var ox = x as LanguagePaletteBaseElement;
                var oy = y as LanguagePaletteBaseElement;

                // Elements that are not palettes compare as equal to anything, so their relative
                // order is left to the sort routine.
                if (ox == null || oy == null)
                    return 0;

                // Orders by Index ascending; Index 1 against Index 3 gives a negative result, so
                // the first sorts above.
                return ox.Index.CompareTo(oy.Index);
            }
        }

        #endregion

        #region ICommandTarget

        /// <summary>
        /// Search and replace commands are run by the helper with the palette expanded. Other
        /// commands go to the last active child when it is a command target, and otherwise report
        /// NotProcessed.
        /// </summary>
        public virtual CommandResult Execute(ICommand cmd)
        {
            if (m_SearchReplace.IsResponsible(cmd))
            {
                var isCollapsed = this.Collapsed;
                this.Collapsed = false;
                var result = m_SearchReplace.Execute(cmd);
                // A successful command leaves a previously collapsed palette expanded, and any
                // other result collapses it again; a palette that was not collapsed stays
                // expanded.
                if (result.ReturnCode == CommandReturnCodes.Ok && isCollapsed)
                    this.Collapsed = false;
                else if (isCollapsed)
                    Collapsed = true;

                return result;
            }

            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild.Instance as ICommandTarget;
                if (commandTarget != null)
                {
                    return commandTarget.Execute(cmd);
                }
            }

            return new CommandResult(CommandReturnCodes.NotProcessed);
        }

        /// <summary>
        /// Null arguments throw, and forwarding to the active child takes priority over this
        /// palette's own checks.
        /// </summary>
        public virtual bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            if (updateUI == null)
                throw new ArgumentNullException("updateUI");

            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild.Instance as ICommandTarget;
                if (commandTarget != null)
                {
                    return commandTarget.UpdateCommandUI(command, updateUI);
                }
            }

            // With no active child, a command this palette does not react to is disabled and
            // reported as handled. For example, Common.Copy with ReactToCopy false sets Enabled to
            // false and returns true.
            if (lastActiveChild == null && !CheckCommandReaction(command.CommandID))
            {
                updateUI.Enabled = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Forwards to the last active child and returns an empty string when there is none or it
        /// is not a command target.
        /// </summary>
        public string CreateMacro(ICommand command)
        {
            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild as ICommandTarget;
                if (commandTarget != null)
                {
                    return commandTarget.CreateMacro(command);
                }
            }
            return string.Empty;
        }

        public TargetUndoBehavior GetUndoBehavior(ICommand command)
        {
            TargetUndoBehavior behavior;
            // The search and replace helper decides the undo behaviour first for its own commands.
            if (m_SearchReplace.CheckUndoBehavior(command, out behavior))
                return behavior;


            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild.Instance as ICommandTarget;
                if (commandTarget != null)
                {
                    return commandTarget.GetUndoBehavior(command);
                }
            }

            return TargetUndoBehavior.None;
        }

        /// <summary>
        /// Matches UpdateCommandUI: with no active child, a command this palette does not react to
        /// is claimed here, and UpdateCommandUI disables it.
        /// </summary>
        public virtual bool IsResponsible(ICommand command)
        {
            if (m_SearchReplace.IsResponsible(command))
                return true;

            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild.Instance as ICommandTarget;
                if (commandTarget != null)
                {
                    return commandTarget.IsResponsible(command);
                }
            }

            if (lastActiveChild == null && !CheckCommandReaction(command.CommandID))
                return true;

            return false;
        }

        public void GetDescription(ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            var lastActiveChild = LastActiveChildUIControl;
            if (lastActiveChild != null)
            {
                var commandTarget = lastActiveChild.Instance as ICommandTarget;
                if (commandTarget != null)
                {
                    commandTarget.GetDescription(command, out simpleDescription, out detailedDescription, out tooltipText);
                    return;
                }
            }

            // When no child provides descriptions, the out parameters receive empty strings
            // converted to MultiLanguageString.
            simpleDescription = string.Empty;
            detailedDescription = string.Empty;
            tooltipText = string.Empty;
        }

        /// <summary>
        /// Returns false when the arguments are null or carry no matched field name string.
        /// </summary>
        protected virtual bool GotoGSR(NameObjectCollection arguments, IScrollHandler scrollHandler)
        {
            var matchedFieldName = arguments?[GlobalSearchNavigationArgumentConstants.MatchedFieldName] as string;

            if (matchedFieldName == null)
                return false;

            // Assign values now
            var selectionStart = arguments[GlobalSearchNavigationArgumentConstants.StringSelectionStart] as int?;
            var selectionLength = arguments[GlobalSearchNavigationArgumentConstants.StringSelectionLength] as int?;
            // Missing selection values become start -1 and length 0, which GotoAndSelectTitle
            // treats as no selection.
            var selStart = selectionStart ?? -1;
            var selLength = selectionLength ?? 0;

            // The comment key is checked before the title key. An empty key never matches, so with
            // both keys left at their defaults the method returns false.
            var commentKey = GSRCommentKey;
            if (!string.IsNullOrEmpty(commentKey) && matchedFieldName.Equals(commentKey))
            {
                return GotoAndSelectComment(selStart, selLength, scrollHandler);
            }

            var titleKey = GSRTitleKey;
            if (!string.IsNullOrEmpty(titleKey) && matchedFieldName.Equals(titleKey))
            {
                return GotoAndSelectTitle(selStart, selLength, scrollHandler);
            }

            return false;

        }

        protected virtual bool GotoAndSelectComment(int selectionStart, int selectionLength, IScrollHandler scrollHandler)
        {
            return false;
        }

        protected virtual bool GotoAndSelectTitle(int selectionStart, int selectionLength, IScrollHandler scrollHandler)
        {
            // Returns false when no title box exists, for example when HasTitle is off.
            var titleBox = TitleBox;
            if (titleBox == null)
                return false;

            var elementLocation = titleBox.Location;
            // Looks silly, but is correct for title gsr,
            // because location of TitleBox is where it will be
            // drawn (not where it's located to the palette)
            elementLocation.Offset(this.Location);
            // Apply possibly given offset function.
            elementLocation = CalculateEditorLocationFunc?.Invoke(elementLocation) ?? elementLocation;
            var editRectangle = new Rectangle(elementLocation, titleBox.Size);

            // Focus moves from the palette through the box's parent control to the box itself, and
            // the selection is applied before the final step.
            this.Focus();
            titleBox.ParentUIControl?.Focus();

            // The selection is applied only for a real range; with start -1 or length 0, the box's
            // existing selection is kept.
            if (selectionStart >= 0 && selectionLength > 0)
            {
                titleBox.SelectionStart = selectionStart;
                titleBox.SelectionLength = selectionLength;
            }

            titleBox.Focus();

            // Caret point is not inside control bounds sometimes, evaluate this by your own:
            var pt = this.CaretPositionProvider.GetCaretPosition();
            // An empty caret point is moved down by half the box height, so for a 20-pixel box it
            // becomes (0, 10).
            if (pt.IsEmpty)
                pt.Offset(0, editRectangle.Height / 2);

            // Scrolls to a zero-sized rectangle at the caret, shifted by the edit rectangle
            // position, and centres it in the view.
            scrollHandler.InvokeScrollTo(new ScrollToRequestArgs(ScrollType.Selected,
                                                                 new Rectangle(new Point(pt.X + editRectangle.X, pt.Y + editRectangle.Y), Size.Empty),
                                                                 ScrollAnchorType.Center,
                                                                 false,
                                                                 false,
                                                                 true));

            return true;
        }

        /// <summary>
        /// Both delete IDs share ReactToDelete, and any other ID returns true, so only these five
        /// IDs can ever be disabled by this palette.
        /// </summary>
        private bool CheckCommandReaction(string commandID)
        {
            switch (commandID)
            {
                case "Common.Delete":
                case "Application.Delete":
                    return this.ReactToDelete;

                case "Common.Copy":
                    return this.ReactToCopy;

                case "Common.Cut":
                    return this.ReactToCut;

                case "Common.Paste":
                    return this.ReactToPaste;

                default:
                    return true;
            }
        }

        #endregion

        private void PaletteHeader_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A header mouse-down records the palette itself as last active child before the event
            // is raised.
            LastActiveChildUIControl = this;

            if (HeaderMouseDown != null)
            {
                HeaderMouseDown.Invoke(this, e);
            }
        }

        private void PaletteHeader_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (HeaderMouseUp != null)
            {
                HeaderMouseUp.Invoke(this, e);
            }
        }

        private void PaletteHeader_Click(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (HeaderMouseClicked != null)
            {
                HeaderMouseClicked.Invoke(this, e);
            }
        }

        private void PaletteHeader_BeginDrag(object sender, System.Drawing.Point position)
        {
            OnBeginDrag(position);
        }

        private void LanguagePaletteBaseElement_DragOver(object sender, DragEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // The coordinates are passed from the drag arguments unchanged to the drag-scroll
            // check, whose result is ignored here.
            var position = new Point(e.X, e.Y);

            CheckDragScrolling(position);
        }

        private void HeaderElement_GotFocus(object sender, EventArgs e)
        {
            LastActiveChildUIControl = this;
        }

        private void TitleGotFocus(object sender, EventArgs e)
        {
            // White while editing; TitleLostFocus restores the theme header colour.
            m_TitleElement.BackColor = Color.White;
            LastActiveChildUIControl = m_TitleElement;
        }

        private void TitleLostFocus(object sender, EventArgs e)
        {
            // Guards against the event arriving after the box has been cleared.
            if (m_TitleElement != null)
            {
                m_TitleElement.BackColor = ThemeManager.Instance.DefaultTheme.Color.PaletteHeader;
            }
        }

        /// <summary>
        /// Virtual so subclasses can extend validation; the base only commits the title.
        /// </summary>
        protected virtual void TitleElement_Validating(object sender, CancelEventArgs e)
        {
            ValidateTitle();
        }

        /// <summary>
        /// Commits an edited title when the text differs from OldTitle and the box is editable.
        /// TitleChanging may cancel and restore OldTitle; otherwise the palette is repainted, the
        /// box is reinstalled as extra element, and TitleChanged is raised.
        /// </summary>
        private void ValidateTitle()
        {
            // don't throw away edited text on disposed
            if (this.IsDisposed)
                return;

            // nothing to validate without a title
            if (!m_HasTitle || m_TitleElement == null)
                return;

            // exit if we are already within the validation process
            if (m_IsValidating.IsSet)
                return;

            // The flag is cleared when the using block ends, including on the early return after a
            // cancel.
            using (m_IsValidating.Set())
            {
                var newTitle = Title;

                // For example, OldTitle "Motor" with box text "Pump" proceeds, while equal texts
                // or a read-only box leave everything unchanged.
                if (m_TitleElement != null && OldTitle != newTitle && !m_TitleElement.ReadOnly)
                {
                    if (!OnTitleChanging())
                    {
                        // A null OldTitle, meaning the title was never set, is restored as empty
                        // text.
                        m_TitleElement.Text = OldTitle ?? string.Empty;
                        return;
                    }

                    Invalidate();
                    this.ExtraElement = m_TitleElement as UIElement;
                    OnTitleChanged();
                    // Stored only now, as TitleChanged handlers read OldTitle as the title before the edit.
                    OldTitle = newTitle;
                }
            }
        }

        #region IServiceProvider Members

        /// <summary>
        /// Returns null unless the last active child implements the command-target service provider
        /// interface.
        /// </summary>
        public T GetService<T>(ICommand command = null) where T : class
        {
            var lastActiveChild = LastActiveChildUIControl;
            var cmdTargetProvider = lastActiveChild?.Instance as ICommandTargetServiceProvider;
            if (cmdTargetProvider == null)
                return null;

            return cmdTargetProvider.GetService<T>(command);
        }

        #endregion

        /// <summary>
        /// Returns true when nobody listens; otherwise it returns the inverse of Cancel as left
        /// after all handlers have run.
        /// </summary>
        protected virtual bool OnTitleChanging()
        {
            if (TitleChanging != null)
            {
                var args = new System.ComponentModel.CancelEventArgs();
                TitleChanging(this, args);
                return !args.Cancel;
            }

            return true;
        }

        protected virtual void OnHasTitleChanged()
        {
            HasTitleChanged?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnTitleChanged()
        {
            TitleChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The base never scrolls; overrides return true when they handled the drag position by
        /// scrolling.
        /// </summary>
        protected virtual bool CheckDragScrolling(Point position)
        {
            return false;
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            // Base drag-over handling runs only when no drag scrolling took place.
            if (!CheckDragScrolling(new Point(drgevent.X, drgevent.Y)))
            {
                base.OnDragOver(drgevent);
            }
        }

        protected virtual void OnBeginDrag(Point position)
        {
            // Reports the drag start as a left-button mouse event at the given position, with zero
            // clicks and zero wheel delta.
            DragDropStarted?.Invoke(this, new MouseEventArgs(MouseButtons.Left, 0, position.X, position.Y, 0));
        }

        public override Font Font
        {
            get { return base.Font; }
            set
            {
                // The font is pushed to the header and the title box, so both follow the palette
                // font.
                base.Font = value;
                if (HeaderElement != null)
                {
                    HeaderElement.Font = value;
                }

                if (TitleBox != null)
                {
                    TitleBox.Font = value;
                }
            }
        }

        /// <summary>
        /// Only the header element positions are recomputed; the title text is not touched.
        /// </summary>
        public virtual void OnCurrentGUILanguageChange()
        {
            HeaderElement.SetElementsLocation();
        }

        /// <summary>
        /// Override to supply another box type; it is called each time HasTitle is switched on.
        /// </summary>
        protected virtual ICommandTextBox CreateTitleTextBox()
        {
            return new CommandTextBoxElement();
        }

        /// <summary>
        /// Collapsing or expanding is reported to listeners, and also as a content-size change with
        /// empty arguments.
        /// </summary>
        protected virtual void OnCollapsedChanged(object sender, System.EventArgs e)
        {
            if (PaletteCollapsedChanged != null)
            {
                PaletteCollapsedChanged(sender, e);
            }

            OnContentSizeChanged(ControlResizeEventArgs.EmptyArgs);
        }

        protected virtual void OnCollapsedChanging(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The arguments are built only when there are subscribers.
        /// </summary>
        protected virtual void OnLastActiveChildUIControlChanged(IUIControl oldControl, IUIControl newControl)
        {
            if (LastActiveChildUIControlChanged != null)
            {
                var args = new LastActiveUIControlChangedArgs(oldControl, newControl);
                this.LastActiveChildUIControlChanged(this, args);
            }
        }

        public override IPaletteHeaderElementLayouter PaletteHeaderLayouter => LanguagePaletteHeaderLayouter.GetInstance();

        protected virtual void OnContentSizeChanged(ControlResizeEventArgs args)
        {
            ContentSizeChanged?.Invoke(this, args);
        }

        /// <summary>
        /// All four defaults react; an override returning false disables that command when no child
        /// is active.
        /// </summary>
        protected virtual bool ReactToDelete => true;

        protected virtual bool ReactToCut => true;

        protected virtual bool ReactToCopy => true;

        protected virtual bool ReactToPaste => true;

        /// <summary>
        /// Ignored when no title box exists; the values are passed to the box unchecked.
        /// </summary>
        public void SetTitleSelection(int selectionStart, int selectionLength)
        {
            if (m_TitleElement != null)
            {
                m_TitleElement.SelectionStart = selectionStart;
                m_TitleElement.SelectionLength = selectionLength;
            }
        }
    }
}
