using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
    /// <summary>
    /// This Control is a windowless palette element with a collapsible header and an optional child container.
    /// </summary>
    public class PaletteElement : AbstractUIControlWindowless, IPaletteRenderer, IControlRenderer
    {
        /// <summary>
        /// The default minimum width of palette element. If the horizontal palette header
        /// is used as the header, the width of the header should be the same as the
        /// width of root element.
        /// When the palette element resizes, the width and height can't be smaller than
        /// default value.
        /// </summary>
        private int DefaultWidth
        {
            get
            {
                // A new PaletteDimensionsScaled is built on each read so the value follows the
                // current host scale factor.
                return new PaletteDimensionsScaled(HostElementScaleFactor).DefaultWidth;
            }
        }

        /// <summary>
        /// The default height is the minimum height when the vertical orientation is used,
        /// The height of the element is stored in local field m_ExpandedSize,so it can be
        /// used to store the height of the root element when it is collapsed.
        /// When the palette element resizes, the height can't be smaller than default height.
        /// </summary>
        private int DefaultVerticalHeight
        {
            get
            {
                return new PaletteDimensionsScaled(HostElementScaleFactor).DefaultVerticalHeight;
            }
        }

        /// <summary>
        /// The default height of palette header when it is horizontal, the height can't be
        /// smaller than it.
        /// </summary>
        internal int DefaultHeaderHeight
        {
            get
            {
                return new PaletteDimensionsScaled(HostElementScaleFactor).DefaultHeaderHeight;
            }
        }

        /// <summary>
        /// The width of the header when it is vertical, the width can't be smaller than
        /// this value.
        /// </summary>
        internal int DefaultVerticalHeaderWidth
        {
            get
            {
                return new PaletteDimensionsScaled(HostElementScaleFactor).DefaultVerticalHeaderWidth;
            }
        }

        // True when Collapsible property has been set to true, false otherwise.
        private bool m_Collapsible;

        // True when child elements are hidden by the user, false otherwise.
        private bool m_Collapsed;

        // Height of the palette element which has a child element as child container.
        // The field is only to let AccessibleObject.Bounds has the similar setting
        // with PaletteElement.Size property. Either this field or ChildContainer.Height is set,
        // it also results in both values are the same
        private int m_ContainerHeight;

        /// <summary>
        /// Global style-ID for this instance.
        /// </summary>
        private RendererStyles m_RendererStyle = RendererStyles.EnabledStyle;

        /// <summary>
        /// Contains a set of PropertyHint properties for this instance.
        /// </summary>
        private readonly PalettePropertyHint m_PropertyHint = new PalettePropertyHint();

        /// <summary>
        /// The object that stores short form of theme elements.
        /// </summary>
        private Theme m_Theme = ThemeManager.Instance.GetTheme();

        /// <summary>
        /// The child container that contains palette elements which are children of this instance.
        /// </summary>
        private UIElement m_ChildContainer;

        /// <summary>
        /// The header element of the root element.
        /// </summary>
        private readonly PaletteHeaderElement m_PaletteHeaderElement;

        /// <summary>
        /// the accessible object of the palette element.
        /// </summary>
        private PaletteElementAccessibleObject m_PalAccObj;

        /// <summary>
        /// Hidden helper element to give palette focus cue when using keyboard.
        /// </summary>
        private CaptionHelperElement m_CaptionHelperElement;

        /// <summary>
        /// The element's size when it is expanded. Because the user can hide its child 
        /// container by clicking the arrow image of palette header, the size is used to store 
        /// its size when it collapses.
        /// </summary>
        private Size m_ExpandedSize;

        /// <summary>
        /// This event is raised when the Collapsible property was changed.
        /// </summary>
        public event EventHandler CollapsibleChanged;

        /// <summary>
        /// This event is raised when the Collapsed property was changed.
        /// </summary>
        public event EventHandler CollapsedChanged;

        /// <summary>
        /// This event is raised when the Collapsed property is going to be changed. Useful if someone
        /// wants to read out UIElement Automation Name for example.
        /// </summary>
        public event EventHandler CollapsedChanging;

        /// <summary>
        /// This event is called when the selection state of the PaletteHeaderElement has changed.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event EventHandler SelectedChanged;

        /// <summary>
        /// The child container that contains palette elements which are children of this instance.
        /// </summary>
        public virtual UIElement ChildContainer
        {
            get
            {
                return m_ChildContainer;
            }

            set
            {
                bool isOk;
                // The assignment is silently ignored while this element is still narrower
                // (vertical header) or shorter (horizontal header) than its header, so the element
                // must be sized before the container is set.
                if (m_PaletteHeaderElement.Orientation == Orientation.Vertical)
                {
                    isOk = Width >= m_PaletteHeaderElement.Width;
                }
                else
                {
                    isOk = Height >= m_PaletteHeaderElement.Height;
                }

                if (isOk)
                {
                    // The previous container is removed from the children first, so at most one
                    // container is hosted; assigning null only removes the old one.
                    if (m_ChildContainer != null)
                    {
                        if (this.ChildUIElements.Contains(m_ChildContainer))
                        {
                            this.ChildUIElements.Remove(m_ChildContainer);
                        }

                        m_ChildContainer = null;
                    }

                    m_ChildContainer = value;
                    if (m_ChildContainer != null)
                    {
                        // Layout is suspended while the container is added and sized, so the
                        // intermediate changes from ContainerHeight and Width do not each trigger
                        // a layout pass.
                        this.SuspendLayout();
                        this.ChildUIElements.Add(m_ChildContainer);

                        // While collapsed the container keeps its own size; only its position is
                        // updated below, and it stays hidden.
                        if (!Collapsed)
                        {
                            if (m_PaletteHeaderElement.Orientation == Orientation.Vertical)
                            {
                                // Vertically the header sits beside the container, so the
                                // container takes the full height and the width left over by a
                                // visible header, e.g. Width 200 with a 24 wide header gives a
                                // container 176 wide.
                                ContainerHeight = Height;
                                int tempWidth = Width;
                                if (m_PaletteHeaderElement.Visible)
                                {
                                    tempWidth -= m_PaletteHeaderElement.Width;
                                }

                                m_ChildContainer.Width = tempWidth;
                            }
                            else
                            {
                                // Horizontally the header sits above the container, e.g. Height
                                // 150 with a visible 22 high header gives a ContainerHeight of
                                // 128.
                                int containerHeight = Height;
                                if (m_PaletteHeaderElement.Visible)
                                {
                                    containerHeight -= m_PaletteHeaderElement.Height;
                                }

                                ContainerHeight = containerHeight;
                                m_ChildContainer.Width = Width;
                            }
                        }

                        PositionElements();
                        this.ResumeLayout();
                    }

                    if (m_ChildContainer != null)
                    {
                        // Visibility always follows the collapsed state, also for a container
                        // assigned while collapsed.
                        m_ChildContainer.Visible = !Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the background color of the parent.
        /// </summary>
        Color IControlRenderer.ParentBackColor
        {
            // Requires Parent to be set when read.
            get { return Parent.BackColor; }
        }

        /// <summary>
        /// Container height is stored locally because the ChildContainer of PaletteElement may
        /// be null. But the height of PaletteElement should be assigned to Host Element,
        /// so it can reset the size of HostElement correctly.
        /// </summary>
        public int ContainerHeight
        {
            get { return m_ContainerHeight; }

            set
            {
                // The value is kept even without a container, so it stays readable and can be
                // applied later; only with a container does it resize the container and this
                // element.
                m_ContainerHeight = value;
                if (ChildContainer != null)
                {
                    ChildContainer.Height = m_ContainerHeight;
                    // Vertically the element is as high as the container; horizontally the header
                    // height is added, e.g. 128 + 22 gives Height 150.
                    Height = HeaderElement.Orientation == Orientation.Vertical ?
                        m_ContainerHeight : m_ContainerHeight + HeaderHeight;
                }
            }
        }

        /// <summary>
        /// The multi-language status text of this instance.
        /// </summary>
        public MultiLanguageString MultiLanguageStatusText
        {
            get { return m_PaletteHeaderElement.MultiLanguageStatusText; }
            set { m_PaletteHeaderElement.MultiLanguageStatusText = value; }
        }

        /// <summary>
        /// The selectable state of the PaletteHeaderElement.
        /// </summary>
        public bool Selectable
        {
            get { return m_PaletteHeaderElement.Selectable; }
            set { m_PaletteHeaderElement.Selectable = value; }
        }

        /// <summary>
        /// The selection state of the PaletteHeaderElement.
        /// </summary>
        public virtual bool Selected
        {
            get { return m_PaletteHeaderElement.Selected; }

            set
            {
                m_PaletteHeaderElement.Selected = value;
                // Raised on every assignment, even when the selection did not change.
                if (SelectedChanged != null)
                {
                    SelectedChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the style of this instance. In case of PaletteElement or if it is derived from it,
        /// it is just a forward of PaletteHeaderElement.RendererStyle property.
        /// </summary>
        public RendererStyles RendererStyle
        {
            get
            {
                return m_RendererStyle;
            }

            set
            {
                // The style is stored here and forwarded to the header so both report the same
                // value.
                m_PaletteHeaderElement.RendererStyle = m_RendererStyle = value;
            }
        }

        /// <summary>
        /// Overridable to return a specific IPaletteHeaderElementLayouter instance.
        /// If this returns null, the default instance of PaletteHeaderElementLayouter
        /// will be used for layouting.
        /// </summary>
        public virtual IPaletteHeaderElementLayouter PaletteHeaderLayouter
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The header element that hosts all PaletteHeaderElement data and logic.
        /// </summary>
        public PaletteHeaderElement HeaderElement
        {
            get { return m_PaletteHeaderElement; }
        }

        /// <summary>
        /// Always returns false; this instance is never in design mode.
        /// </summary>
        public bool IsDesignMode { get { return false; } }

        /// <summary>
        /// Gets the location of the text caption.
        /// </summary>
        public Point TextLocation
        {
            get { return new Point(LocationToHost.X, LocationToHost.Y); }
        }

        /// <summary>
        /// Gets or sets a UIElement to be floated on top of the palette header element.
        /// </summary>
        public UIElement FloatElement
        {
            get { return m_PaletteHeaderElement.FloatElement; }
            set { m_PaletteHeaderElement.FloatElement = value; }
        }


        /// <summary>
        /// Gets or sets an extra UIElement of the palette header element.
        /// </summary>
        public UIElement ExtraElement
        {
            get { return m_PaletteHeaderElement.ExtraElement; }
            set { m_PaletteHeaderElement.ExtraElement = value; }
        }

        /// <summary>
        /// This Property returns the Property Hint object. This maybe needed by any
        /// interface methods which might be called before the m_PropertyHint was instantiated.
        /// </summary>
        PalettePropertyHint IPaletteRenderer.PropertyHint
        {
            get { return m_PropertyHint; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user can hide the element's child container by clicking
        /// the arrow.
        /// </summary>
        /// <sharky Title="Collapsible" />
        public bool Collapsible
        {
            get
            {
                return m_Collapsible;
            }

            set
            {
                if (m_Collapsible != value)
                {
                    m_Collapsible = value;

                    // Raised only on an actual change.
                    if (CollapsibleChanged != null)
                    {
                        CollapsibleChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the user has collapsed the element by clicking
        /// the arrow of the palette header element. If true, the element is collapsed;
        /// if false, the element is not collapsed, child elements are shown.
        /// </summary>
        public bool Collapsed
        {
            get
            {
                return m_Collapsed;
            }

            set
            {
                // Requests are ignored when the state is unchanged or while Collapsible is false,
                // so turning Collapsible off freezes the current state, collapsed or expanded.
                if (value != m_Collapsed && Collapsible)
                {
                    // Raised before anything changes, so handlers still see the old state and the
                    // old size.
                    if (CollapsedChanging != null)
                    {
                        CollapsedChanging(this, EventArgs.Empty);
                    }

                    if (m_ChildContainer != null)
                    {
                        m_ChildContainer.Visible = !value;
                    }

                    if (value)
                    {
                        if (Parent != null)
                        {
                            // The old, larger bounds are invalidated before shrinking so the area
                            // this element no longer covers is repainted.
                            Parent.Invalidate(Bounds, true);
                        }

                        // Store expanded bounds
                        m_ExpandedSize = Size;

                        // Only Header element is shown
                        if (m_PaletteHeaderElement.Orientation == Orientation.Vertical)
                        {
                            // Collapsing shrinks only the dimension across the header; the other
                            // dimension keeps its value.
                            Width = m_PaletteHeaderElement.Width;
                        }
                        else
                        {
                            Height = m_PaletteHeaderElement.Height;
                        }
                    }
                    else
                    {
                        // The stored size is restored only if it was captured with positive width
                        // and height; otherwise the element stays at header size after expanding.
                        if (m_ExpandedSize.Width > 0 && m_ExpandedSize.Height > 0)
                        {
                            Size = m_ExpandedSize;
                        }
                    }

                    // The field changes only after resizing, so size-change handlers run while
                    // Collapsed still reports the old value, and CollapsedChanged then sees the
                    // new one.
                    m_Collapsed = value;
                    if (CollapsedChanged != null)
                    {
                        CollapsedChanged(this, EventArgs.Empty);
                    }

                    m_PaletteHeaderElement.Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of the palette header element.
        /// </summary>
        public int HeaderHeight
        {
            get
            {
                return m_PaletteHeaderElement.Height;
            }
            set
            {
                // The header is only written when the height actually changes.
                if (value != m_PaletteHeaderElement.Height)
                {
                    m_PaletteHeaderElement.Height = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the font of the text caption.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }

            set
            {
                // A null font switches the caption back to the theme font, and the flag makes
                // later theme changes reapply it; any other font stays fixed.
                m_PropertyHint.UseThemeFont = (value == null);
                if (m_PropertyHint.UseThemeFont)
                {
                    SetFontBasedOnState();
                }
                else
                {
                    base.Font = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of this instance.
        /// </summary>
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }

            set
            {
                // Color.Empty means follow the theme; either way the resulting color is also
                // pushed to the header.
                m_PropertyHint.UseThemeForeColor = (Color.Empty == value);

                if (m_PropertyHint.UseThemeForeColor)
                {
                    SetForeColorBasedOnState();
                }
                else
                {
                    base.ForeColor = value;
                }

                m_PaletteHeaderElement.ForeColor = base.ForeColor;
            }
        }

        /// <summary>
        /// Gets or sets the highlight color of caption selection.
        /// </summary>
        public Color HoverColor
        {
            get { return m_PaletteHeaderElement.HoverColor; }

            set
            {
                // Color.Empty means follow the theme; an explicit color is stored on the header
                // only.
                m_PropertyHint.UseThemeHoverColor = (Color.Empty == value);

                if (m_PropertyHint.UseThemeHoverColor)
                {
                    SetThemeHoverColor();
                }
                else
                {
                    m_PaletteHeaderElement.HoverColor = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the text caption that is displayed in the palette header element.
        /// </summary>
        /// <sharky Title="Caption" vstw="Resources.%\text" />
        public string Caption
        {
            get
            {
                return m_PaletteHeaderElement.Caption;
            }
            set
            {
                m_PaletteHeaderElement.Caption = value;
            }
        }

        /// <summary>
        /// Gets or sets the MultiLanguageString that is displayed in the palette header element
        /// caption.
        /// </summary>
        public MultiLanguageString MultiLanguageCaption
        {
            get { return m_PaletteHeaderElement.MultiLanguageCaption; }
            set { m_PaletteHeaderElement.MultiLanguageCaption = value; }
        }

        /// <summary>
        /// Gets or sets the status icon displayed in the palette header element.
        /// </summary>
        public virtual AccessibleIcon AccessibleStatusIcon
        {
            get
            {
                return m_PaletteHeaderElement.AccessibleStatusIcon;
            }
            set
            {
                m_PaletteHeaderElement.AccessibleStatusIcon = value;
            }
        }

        /// <summary>
        /// Gets or sets the status text that is displayed in the palette header element.
        /// </summary>
        public string StatusText
        {
            get
            {
                return m_PaletteHeaderElement.StatusText;
            }
            set
            {
                m_PaletteHeaderElement.StatusText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the caption of the element has a border.
        /// </summary>
        public bool CaptionFrame
        {
            get
            {
                return m_PaletteHeaderElement.CaptionFrame;
            }
            set
            {
                m_PaletteHeaderElement.CaptionFrame = value;
            }
        }

        /// <summary>
        /// Gets the rectangle that represents the bounds of the palette element caption.
        /// </summary>
        public Rectangle CaptionRect
        {
            get { return m_PaletteHeaderElement.CaptionRect; }
        }

        /// <summary>
        /// Gets the caption width.
        /// </summary>
        public int CaptionWidth
        {
            get { return m_PaletteHeaderElement.CaptionWidth; }
        }

        /// <summary>
        /// Gets or sets the Theme object that this instance uses for rendering. If no value was assigned
        /// yet, the global ThemeManager.Theme will be used.
        /// </summary>
        public Theme Theme
        {
            get
            {
                // Also refetches the global theme after Theme was set to null.
                if (m_Theme == null)
                {
                    m_Theme = ThemeManager.Instance.GetTheme();
                }

                return m_Theme;
            }
            set
            {
                // Only properties still flagged as theme-driven are updated, so explicitly set
                // values survive a theme change; after setting null they read the global theme
                // again through the getter.
                if (m_Theme != value)
                {
                    m_Theme = value;
                    InitPropertiesFromTheme();
                }
            }
        }

        /// <summary>
        /// Gets the current background color of the palette element.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                // Color.Empty means follow the theme, which here copies the parent's back color.
                m_PropertyHint.UseThemeBackColor = (Color.Empty == value);

                if (m_PropertyHint.UseThemeBackColor)
                {
                    SetBackColorBasedOnState();
                }
                else
                {
                    base.BackColor = value;
                }
            }
        }

        /// <summary>
        /// Gets the AccessibleObject assigned to the control.
        /// </summary>
        public override AccessibleObject AccessibilityObject
        {
            get
            {
                // Created on first access and reused for the lifetime of this element.
                return m_PalAccObj ?? (m_PalAccObj = new PaletteElementAccessibleObject(this));
            }
        }

        /// <summary>
        /// Gets a value indicating whether a contained error is the cause of changing the accessibility status.
        /// </summary>
        protected internal virtual bool AccessibilityHasError
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets or sets a PaletteElement instance's bounds.
        /// </summary>
        protected Size OriginalBounds
        {
            get
            {
                // Store expanded bounds
                return m_ExpandedSize;
            }

            set
            {
                // Writing this changes the size restored the next time the element is expanded.
                if (m_ExpandedSize.Equals(value))
                {
                    return;
                }

                m_ExpandedSize = value;
            }
        }

        /// <summary>
        /// Falls back to 1.0 while no host element is found, so the default sizes are then
        /// unscaled.
        /// </summary>
        private float HostElementScaleFactor
        {
            get
            {
                var hostElement = FindHostElement();
                if (hostElement == null)
                {
                    return 1.0f;
                }

                return hostElement.ScaleTransform;
            }
        }

        /// <summary>
        /// Initializes a new instance of the PaletteElement class.
        /// </summary>
        protected PaletteElement(PaletteHeaderElement header, bool useCaptionHelper)
        {
            if (null == header)
            {
                throw new ArgumentNullException("header");
            }

            // The header orientation decides which dimension gets a default here; the other
            // dimension keeps its starting value.
            if (header.Orientation == Orientation.Vertical)
            {
                // Setting Height here already raises OnSizeChanged while the header field is still
                // null, which is why OnSizeChanged checks it.
                Height = DefaultVerticalHeight;
                m_PaletteHeaderElement = header;
                m_PaletteHeaderElement.SetPaletteHeaderParent(this);
                // The helper's constructor reads HeaderElement, so it can only be created after
                // m_PaletteHeaderElement is assigned.
                m_CaptionHelperElement = useCaptionHelper ? new CaptionHelperElement(this) : null;
                // The field is set directly so no CollapsibleChanged event is raised during
                // construction.
                m_Collapsible = true;
                m_PaletteHeaderElement.ArrowSelected += OnPaletteHeaderArrowSelected;
                m_PaletteHeaderElement.SetHeaderBounds(new Rectangle(0, 0, DefaultVerticalHeaderWidth, Height));
                // The vertical header stretches with the element's height and stays at the left
                // edge.
                m_PaletteHeaderElement.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            }
            else
            {
                Width = DefaultWidth;
                m_PaletteHeaderElement = header;
                m_PaletteHeaderElement.SetPaletteHeaderParent(this);
                m_CaptionHelperElement = useCaptionHelper ? new CaptionHelperElement(this) : null;
                m_Collapsible = true;
                m_PaletteHeaderElement.ArrowSelected += OnPaletteHeaderArrowSelected;
                // The horizontal header stretches with the element's width and stays at the top.
                m_PaletteHeaderElement.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                m_PaletteHeaderElement.SetHeaderBounds(new Rectangle(0, 0, Width, DefaultHeaderHeight));
            }

            AccessibleRole = AccessibleRole.Grouping;
            ChildUIElements.Add(m_PaletteHeaderElement);
        }

        /// <summary>
        /// Initializes a new instance of the PaletteElement class.
        /// </summary>
        public PaletteElement()
            : this(new PaletteHeaderElement(Orientation.Horizontal), false)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PaletteElement class. Creates a default PaletteHeaderElement.
        /// </summary>
        public PaletteElement(bool useCaptionHelper)
            : this(new PaletteHeaderElement(Orientation.Horizontal), useCaptionHelper)
        {
        }

        /// <summary>
        /// Initializes a new instance of the PaletteElement class with the given header element
        /// and without the caption helper.
        /// </summary>
        public PaletteElement(PaletteHeaderElement header)
            : this(header, false)
        {
        }

        /// <summary>
        /// Called when the caption of this instance got the focus.
        /// </summary>
        protected virtual void OnCaptionGotFocus()
        {
            // By default focus moves to the header, which in turn detaches the caption helper
            // until the header loses focus.
            HeaderElement.Focus();
        }

        /// <summary>
        /// Raises the SizeChanged event.
        /// </summary>
        /// <param name="e">
        /// An EventArgs that contains the event data.
        /// </param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // Done before base.OnSizeChanged so SizeChanged handlers see the updated child layout.
            if (ChildContainer != null)
            {
                int containerWidth = Width;
                if (m_PaletteHeaderElement.Orientation == Orientation.Vertical && m_PaletteHeaderElement.Visible)
                {
                    containerWidth -= m_PaletteHeaderElement.Width;
                }

                ChildContainer.Width = containerWidth;
            }

            // The header field is still null when the size is first set in the constructor.
            if (m_PaletteHeaderElement != null)
            {
                // A header height of 0 is replaced by the default so the header does not vanish
                // after a resize.
                if (m_PaletteHeaderElement.Height == 0)
                {
                    m_PaletteHeaderElement.Height = DefaultHeaderHeight;
                }

                m_PaletteHeaderElement.SetElementsLocation();
            }

            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Repositions the header's elements after the parent has changed.
        /// </summary>
        protected override void OnParentChanged(EventArgs eventArgs)
        {
            // Base first so the header lays out against the new parent.
            base.OnParentChanged(eventArgs);
            m_PaletteHeaderElement.SetElementsLocation();
        }

        /// <summary>
        /// Realigns the float element after the location of the palette element has changed.
        /// </summary>
        protected override void OnLocationChanged(EventArgs e)
        {
            base.OnLocationChanged(e);
            // The float element is realigned after every move of this element.
            m_PaletteHeaderElement.AlignFloatElement();
        }

        /// <summary>
        /// Paints nothing itself; the header and child elements paint themselves.
        /// </summary>
        ///<returns>
        ///The bounds that are covered by this element.
        ///</returns>
        protected override Rectangle PaintElement(Rectangle targetBounds, Graphics g, PaintEventArgs p)
        {
            // Reports the full target bounds as covered although nothing is drawn here.
            return targetBounds;
        }

        /// <summary>
        /// Cleans up any internal resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The helper is disposed once and removes itself from the header's children during its
            // own disposal.
            if (disposing && !IsDisposed)
            {
                if (m_CaptionHelperElement != null)
                {
                    m_CaptionHelperElement.Dispose();
                    m_CaptionHelperElement = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions the header element and the child container according to the orientation
        /// and adapts the size of this instance to the collapsed state.
        /// </summary>
        private void PositionElements()
        {
            if (m_PaletteHeaderElement.Orientation == Orientation.Vertical)
            {
                // Vertically the header spans the full height and the container is placed right of
                // a visible header; a hidden header leaves the container's Left unchanged.
                m_PaletteHeaderElement.Height = Height;
                if (m_ChildContainer != null)
                {
                    m_ChildContainer.Height = Height;
                    m_ChildContainer.Left = m_PaletteHeaderElement.Visible ? m_PaletteHeaderElement.Right : m_ChildContainer.Left;
                    m_ChildContainer.Top = m_PaletteHeaderElement.Top;
                    if (Collapsed)
                    {
                        m_ChildContainer.Dock = DockStyle.None;
                        // Collapsed, the element shrinks to the header width; expanded it is
                        // header plus container, e.g. 24 + 176 = 200.
                        Width = m_PaletteHeaderElement.Width;
                    }
                    else
                    {
                        Width = m_PaletteHeaderElement.Width + m_ChildContainer.Width;
                    }
                }
            }
            else
            {
                // Horizontally header and container take the full width and the container sits
                // below a visible header; a hidden header leaves its Top unchanged.
                m_PaletteHeaderElement.Width = Width;
                if (m_ChildContainer != null)
                {
                    m_ChildContainer.Width = Width;
                    m_ChildContainer.Left = m_PaletteHeaderElement.Left;
                    m_ChildContainer.Top = m_PaletteHeaderElement.Visible ? m_PaletteHeaderElement.Bottom : m_ChildContainer.Top;
                    if (Collapsed)
                    {
                        m_ChildContainer.Dock = DockStyle.None;
                        // Collapsed, only the header height remains; expanded it is header plus
                        // container, e.g. 22 + 128 = 150.
                        Height = m_PaletteHeaderElement.Height;
                    }
                    else
                    {
                        Height = m_PaletteHeaderElement.Height + m_ChildContainer.Height;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the theme values to all properties that use the theme.
        /// </summary>
        private void InitPropertiesFromTheme()
        {
            if (m_PropertyHint.UseThemeBackColor)
            {
                SetBackColorBasedOnState();
            }

            if (m_PropertyHint.UseThemeFont)
            {
                SetFontBasedOnState();
            }

            if (m_PropertyHint.UseThemeForeColor)
            {
                SetForeColorBasedOnState();
            }

            if (m_PropertyHint.UseThemeHoverColor)
            {
                SetThemeHoverColor();
            }

            if (m_PropertyHint.UseThemeHeaderColor)
            {
                SetThemeHeaderColor();
            }
        }

        private void SetThemeHoverColor()
        {
            m_PaletteHeaderElement.HoverColor = Theme.Color.PaletteTitleOver;
        }

        private void SetThemeHeaderColor()
        {
            m_PaletteHeaderElement.BackColor = Theme.Color.PaletteHeader;
        }

        private void SetForeColorBasedOnState()
        {
            base.ForeColor = Theme.Color.PaletteTitle;
        }

        private void SetBackColorBasedOnState()
        {
            // Without a parent the current color is kept, so the theme back color only takes
            // effect once a parent exists and it is applied again.
            if (Parent != null)
            {
                base.BackColor = Parent.BackColor;
            }
        }

        private void SetFontBasedOnState()
        {
            base.Font = Theme.Font.PaletteTitle;
        }

        /// <summary>
        /// Toggles the collapsed state when the arrow of the header was selected.
        /// </summary>
        private void OnPaletteHeaderArrowSelected(object sender, EventArgs e)
        {
            // Collapsed checks Collapsible again, so this guard only avoids a needless call.
            if (m_Collapsible)
            {
                Collapsed = !Collapsed;
            }
        }

        /// <summary>
        /// This helper element exists solely to give visual focus cues 
        /// (palette display) and keyboard support (tab to next control).
        /// This is a highly specialized helper class for the palette element
        /// and is only instantiated once, along with its parent, and cleaned
        /// up when its parent returns to the free pool.
        /// </summary>
        private sealed class CaptionHelperElement : UIElement
        {
            /// <summary>
            /// The palette element that owns the caption.
            /// </summary>
            private readonly PaletteElement m_PaletteElement;

            /// <summary>
            /// Flag to indicate if the caption helper is attached to the header element.
            /// </summary>
            private bool m_IsAttached;

            /// <summary>
            /// Initializes a new instance of the CaptionHelperElement class.
            /// </summary>
            public CaptionHelperElement(PaletteElement paletteElement)
            {
                m_PaletteElement = paletteElement;
                // Attaching makes the helper a tab stop among the header's children and waits for
                // the header's GotFocus.
                AttachToHeaderElement();
                TabStop = true;
            }

            public override AccessibleObject AccessibilityObject
            {
                // The helper provides no accessible object of its own.
                get { return null; }
            }

            /// <summary>
            /// Delegates the GotFocus notification to the parent's method.
            /// </summary>
            protected override void OnGotFocus(EventArgs eventArgs)
            {
                base.OnGotFocus(eventArgs);
                // Focusing the header raises its GotFocus, which detaches this helper, so tabbing
                // onto the helper lands on the header.
                m_PaletteElement.OnCaptionGotFocus();
            }

            /// <summary>
            /// Clean up any internal resources.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                // Only an attached helper is removed; a detached one is no longer among the
                // header's children.
                if (disposing && m_IsAttached)
                {
                    m_PaletteElement.HeaderElement.ChildUIElements.Remove(this);
                    m_IsAttached = false;
                }

                base.Dispose(disposing);
            }

            /// <summary>
            /// Adds this helper element to the header element's children and installs
            /// an EventHandler on the header's GotFocus event. This condition is cleared
            /// with DetachFromHeaderElement.
            /// </summary>
            private void AttachToHeaderElement()
            {
                // The LostFocus handler is removed first so attaching and detaching never leave
                // both focus handlers subscribed at once.
                m_PaletteElement.HeaderElement.LostFocus -= HeaderElement_LostFocus;

                if (m_PaletteElement.HeaderElement.IsDisposed == false)
                {
                    m_PaletteElement.HeaderElement.GotFocus += HeaderElement_GotFocus;
                    m_PaletteElement.HeaderElement.ChildUIElements.Add(this);
                    m_IsAttached = true;
                }
            }

            /// <summary>
            /// Removes this helper element from the header element's children and installs
            /// an EventHandler on the header's LostFocus event to attach it again.
            /// </summary>
            private void DetachFromHeaderElement()
            {
                // Mirrors AttachToHeaderElement: the GotFocus handler goes first, and re-attaching
                // waits for the header's LostFocus.
                m_PaletteElement.HeaderElement.GotFocus -= HeaderElement_GotFocus;

                // With the header already disposed no handler is added and the helper is not
                // re-attached.
                if (m_PaletteElement.HeaderElement.IsDisposed == false)
                {
                    m_PaletteElement.HeaderElement.LostFocus += HeaderElement_LostFocus;
                    m_PaletteElement.HeaderElement.ChildUIElements.Remove(this);
                    m_IsAttached = false;
                }
            }

            /// <summary>
            /// Activates this element when its parent has lost its focus.
            /// </summary>
            private void HeaderElement_LostFocus(object sender, EventArgs e)
            {
                AttachToHeaderElement();
            }

            /// <summary>
            /// If the parent control has gotten the focus, detaches this
            /// element from the header element.
            /// </summary>
            private void HeaderElement_GotFocus(object sender, EventArgs e)
            {
                DetachFromHeaderElement();
            }
        }
    }
}
