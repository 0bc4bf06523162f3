using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Windows.Forms;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.TextEditor;
using Siemens.Automation.CommonServices.TextEditor.View;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Resources;
using System.Linq;


namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor.Overlay
{
    /// <summary>
    /// class InfoOverlayBase, comment and absolute mode of LAD text editor, base class for comment and absolut overlay
    /// </summary>
    internal abstract class InfoOverlayBase
      : OverlayBase
    {
        #region public properties

        /// <summary>
        /// Returns the text editor IECPLTextEditor (base class: <see cref="Siemens.Automation.CommonServices.TextEditor.View.OverlayBase"/>)
        /// </summary>
        public IIECPLTextEditor IECPLTextViewCtrl { get { return (IIECPLTextEditor)base.TextViewCtrl; } }

        /// <summary>
        /// Returns character size of comment and absolut overlay
        /// </summary>
        protected int ColumnMinSizePX
        {
            // The minimum width of a single column is six characters.
            get { return 6 * this.TextViewCtrl.CharSizePX.Width; }
        }


        /// <summary>
        /// Returns the DetailsOverlay
        /// </summary>
        public InfoDetailsOverlayBase DetailsOverlay
        {
            get
            {
                return this.m_DetailsOverlay;
            }
            protected set
            {
                this.m_DetailsOverlay = value;
            }
        }

        /// <summary>
        /// Returns the minimum size of the domain between comment overlay and view port 
        /// </summary>
        public override int MinRightBorder
        {
            get
            {
                // The right border must leave room for the first splitter plus one minimum-width
                // column.
                return base.MinRightBorder + GetSplitterPX(0) + ColumnMinSizePX;
            }
        }

        /// <summary>
        /// Return font
        /// </summary>
        protected Font Font { get { return this.m_Font; } }

        /// <summary>
        /// Returns tree object
        /// </summary>
        protected IPLITree TreeObject { get { return this.m_TreeObject; } }

        /// <summary>
        /// Defines the column settings of the comment overlay
        /// </summary>
        public virtual ColumnWidth CommentColumnWidths
        {
            get
            {
                return this.m_CommentColumnWidths;
            }
            set
            {
                this.m_CommentColumnWidths = value;
            }
        }

        /// <summary>
        /// Defines the column settings of the absolut overlay
        /// </summary>
        public virtual ColumnWidth AbsolutColumnWidths
        {
            get
            {
                return this.m_AbsolutColumnWidths;
            }
            set
            {
                this.m_AbsolutColumnWidths = value;
            }
        }

        // overview:
        // +-----------------------------------+
        // |left overlay padding             r |  r = left 
        // |                                 i |
        // |                                 g |
        // |<-- resizable splitter          h |
        // |                                 t |
        // |                                   |
        // |<-- resizable splitter             | 
        // |right overlay padding              |
        // +-----------------------------------+

        /// <summary>
        /// positions of the resizable splitters
        /// </summary>
        private int[] m_SplitterPX;

        /// <summary>
        /// minimum positions of the resizable splitters
        /// </summary>
        private int[] m_MinSplitterPX;

        /// <summary>
        /// positions of the resizable splitters at 100% zoom
        /// </summary>
        private int[] m_SplitterPX100Percent;

        /// <summary>
        /// which splitter is moved
        /// </summary>
        private bool[] m_FlagResizeSplitter;

        /// <summary>
        /// column settings of the comment overlay
        /// </summary>
        private ColumnWidth m_CommentColumnWidths;

        /// <summary>
        /// column settings of the absolut overlay
        /// </summary>
        private ColumnWidth m_AbsolutColumnWidths;

        /// <summary>
        /// left overlay position at 100% zoom
        /// </summary>
        private int m_LeftPX100Percent;

        /// <summary>
        /// with overlay at 100% zoom
        /// </summary>
        private int m_WidthPX100Percent;

        /// <summary>
        /// collapsed/arrow right icon
        /// </summary>
        private readonly ImageResource m_ImageResourceRight;

        /// <summary>
        /// expanded/arrow down icon
        /// </summary>
        private readonly ImageResource m_ImageResourceDown;

        /// <summary>
        /// forced icon for whole variable
        /// </summary>
        private readonly ImageResource m_ImageResourceForceFully;

        /// <summary>
        /// forced icon as partly for structs
        /// </summary>
        private readonly ImageResource m_ImageResourceForcePartly;

        /// <summary>
        /// forced icon as self at struct element
        /// </summary>
        private readonly ImageResource m_ImageResourceForceSelf;

        /// <summary>
        /// forced icon for wrong force value
        /// </summary>
        private readonly ImageResource m_ImageResourceForceFailed;

        #endregion public properties

        #region member variables

        /// <summary>
        /// details overlay for multiple comment/absolute lines
        /// </summary>
        private InfoDetailsOverlayBase m_DetailsOverlay;

        /// <summary>
        /// interface to the tree data contents
        /// </summary>
        private readonly IPLITree m_TreeObject;

        /// <summary>
        /// Defines the font of the comment and absolut overlay
        /// </summary>
        private Font m_Font;

        /// <summary>
        /// true, while the bounds are being updated
        /// </summary>
        private bool m_DuringBoundsUpdate;

        /// <summary>
        /// true, if the mouse was pressed while the overlay bounds changed
        /// </summary>
        private bool m_MouseInUse;
        #endregion


        #region construction/initialization

        /// <summary>
        /// Initializes a new instance of the InfoOverlayBase class
        /// </summary>
        /// <param name="textEditor">belonging text editor</param>
        protected InfoOverlayBase(IPLITextView textEditor)
          : base(textEditor)
        {
            if (textEditor == null)
            {
                throw new ArgumentNullException("textEditor");
            }

            this.m_TreeObject = textEditor.ViewLogic.PLTree;

            var type = typeof(IECPLTextEditorResources);

            this.m_ImageResourceDown = new ImageResource(type, "ICO_PE_Arrow11down");
            this.m_ImageResourceRight = new ImageResource(type, "ICO_PE_Arrow11right");
            this.m_ImageResourceForceFully = new ImageResource(type, "ICO_IECPL_Forced");
            this.m_ImageResourceForcePartly = new ImageResource(type, "ICO_IECPL_ForcedPartly");
            this.m_ImageResourceForceSelf = new ImageResource(type, "ICO_IECPL_Forced");
            this.m_ImageResourceForceFailed = new ImageResource(typeof(Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources.GeneralResources), "value_forced_not_ok");

            IECPLTextViewCtrl.AbsolutInfoModeChanged += HandleAbsoluteInfoModeChanged;
            IECPLTextViewCtrl.CommentModeChanged += HandleCommentModeChanged;

            this.TextViewCtrl.OverlayManager.PostDrawOverlayBoundsChanged += PostDrawOverlayBoundsChanged;
            this.TextViewCtrl.OverlayManager.PostDrawOverlayBoundsChanging += PostDrawOverlayBoundsChanging;
        }

        /// <summary>
        /// handles overlays post draw change event to determine, if mouse was pressed while change
        /// </summary>
        /// <param name="sender">source of the event, here: the overlay manager</param>
        /// <param name="e">event parameters</param>
        private void PostDrawOverlayBoundsChanging(object sender, OverlayEventArgs e)
        {
            if (e?.ChangedOverlay == null)
            {
                return;
            }

            // The mouse state at the start of an overlay bounds change is remembered, so the
            // change-finished handler knows a user drag caused it.
            this.m_MouseInUse = e.MouseIsPressed;
        }

        /// <summary>
        /// updates comment header columns
        /// </summary>
        protected virtual void UpdateColumns()
        {
            IECPLTextViewCtrl.InfoLeft = this.LeftPX;
            IECPLTextViewCtrl.UpdateDisplaySettings();
        }

        /// <summary>
        /// handles overlays post draw change event to determine, if mouse was released
        /// </summary>
        /// <param name="sender">source of the event, here: the overlay manager</param>
        /// <param name="e">event parameters</param>
        private void PostDrawOverlayBoundsChanged(object sender, OverlayEventArgs e)
        {
            if (e?.ChangedOverlay == null)
            {
                return;
            }

            // Columns are republished only for bounds changes made with the mouse, and the flag is
            // cleared after one use.
            if (this.m_MouseInUse)
            {
                UpdateColumns();
                this.m_MouseInUse = false;
            }
        }

        /// <summary>
        /// Initializes overlay settings
        /// </summary>
        /// <param name="splitterCount">number of splitter for absolute or comment overlay</param>
        public virtual void Init(int splitterCount)
        {
            // All four splitter arrays share splitterCount as their length, and every index must
            // be below it. SetSplitterPX and SetMinSplitterPX do not check the index.
            this.m_SplitterPX = new int[splitterCount];
            this.m_MinSplitterPX = new int[splitterCount];
            this.m_SplitterPX100Percent = new int[splitterCount];
            this.m_FlagResizeSplitter = new bool[splitterCount];

            const int absInfoSplitterIndex = 0;

            for (int i = 0; i < splitterCount; i++)
            {
                this.m_SplitterPX[i] = 0;
                this.m_MinSplitterPX[i] = -1;
                this.m_SplitterPX100Percent[i] = 0;
                this.m_FlagResizeSplitter[i] = false;
            }

            this.m_AbsolutColumnWidths.Width = 0;
            this.m_AbsolutColumnWidths.MinWidth = 0;
            this.m_AbsolutColumnWidths.MaxWidth = 0;

            this.m_CommentColumnWidths.Width = 0;
            this.m_CommentColumnWidths.MinWidth = 0;
            this.m_CommentColumnWidths.MaxWidth = 0;

            // The details overlay is created before the splitters are set, so SetSplitterPX can
            // mirror positions into it.
            CreateDetailsOverlay();

            InitDrawSettings();

            // Init borders
            base.BorderRight = new Borderline(Borderline.Linestyles.NormalSolid, this.m_BorderColor);
            base.BorderLeft = new Borderline(Borderline.Linestyles.NormalSolid, this.m_BorderColor);

            if (IECPLTextViewCtrl.IsNetwork)
            {
                base.BorderTop = new Borderline(Borderline.Linestyles.NormalSolid, this.m_BorderColor);
                base.BorderBottom = new Borderline(Borderline.Linestyles.NormalSolid, this.m_BorderColor);
            }
            // Init padding
            base.PaddingLeftPX = 3;
            base.PaddingRightPX = 3;

            // Init bounds
            base.MinLeftPX = 0;
            // Setting the width before the splitters makes the width setter compute MaxWidthPX and
            // the 100% width first.
            this.WidthPX = InitWidthPX;

            // Init splitter
            int collapsedHeaderPX = 2 * TextViewCtrl.LineHeightPX;
            // The initial splitter position adds two line heights, two interline gaps and the
            // column name width plus one gap, e.g. 2*16 + 2*2 + (60+2) = 98.
            int interlineSpace = 2 * (TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX);
            int singleWidthPX = IECPLTextViewCtrl.ColumnNameWidth + TextViewCtrl.LineHeightTotalPX - TextViewCtrl.LineHeightPX;
            int initWithPX = collapsedHeaderPX + interlineSpace + singleWidthPX;

            SetSplitterPX(absInfoSplitterIndex, initWithPX);

            // Label column(s) use same size
            InitSplitters(initWithPX);
            base.AdjustHeightTo = AdjustTo.ContentHeight;
            base.Docked = DockedFlags.None;
            base.IsMoveable = true;
            base.IsResizeable = true;
            // A stored InfoLeft below the minimum counts as none. The overlay is then placed at
            // the right edge of the visible text, less its width, one line height and 4 pixels.
            if (IECPLTextViewCtrl.InfoLeft < base.MinLeftPX)
            {
                this.LeftPX = base.TextViewCtrl.OverlayManager.BorderLeftPX + base.TextViewCtrl.VisibleSizeRC.Width
                                                                            * base.TextViewCtrl.CharSizePX.Width
                                                                            - this.WidthPX
                                                                            - TextViewCtrl.LineHeightPX - 4;
            }
            else
            {
                this.LeftPX = IECPLTextViewCtrl.InfoLeft;
            }
        }
        #endregion construction/initialization


        #region IDisposable member
        /// <summary>
        /// Frees all resources by this instance
        /// </summary>
        /// <param name="disposing">true, if resources were freed</param>
        protected override void Dispose(bool disposing)
        {
            try
            {
                // free managed resources here

                IECPLTextViewCtrl.AbsolutInfoModeChanged -= HandleAbsoluteInfoModeChanged;
                IECPLTextViewCtrl.CommentModeChanged -= HandleCommentModeChanged;

                var overlayManager = IECPLTextViewCtrl.OverlayManager;

                if (overlayManager != null)
                {
                    overlayManager.PostDrawOverlayBoundsChanged -= PostDrawOverlayBoundsChanged;
                    overlayManager.PostDrawOverlayBoundsChanging -= PostDrawOverlayBoundsChanging;
                }

                if (this.DetailsOverlay != null)
                {
                    this.DetailsOverlay.Dispose();
                    this.DetailsOverlay = null;
                }

                if (this.m_Font != null)
                {
                    this.m_Font.Dispose();
                    this.m_Font = null;
                }
            }
            finally
            {
                // release unmanaged resources here and call base class
                base.Dispose(disposing);
            }
        }
        #endregion IDisposable member

        #region overrides
        /// <summary>
        /// Defines the x positions in pixel to the left <see cref="Siemens.Automation.CommonServices.TextEditor.LayoutingOutput.IDrawOutput"/>
        /// </summary>
        public override int LeftPX
        {
            get
            {
                return base.LeftPX;
            }
            set
            {
                int changed = base.LeftPX;
                base.LeftPX = value < this.TextViewCtrl.OverlayManager.BorderLeftPX
                              ? this.TextViewCtrl.OverlayManager.BorderLeftPX
                              : value;

                // Base LeftPX clamps the value to the overlay manager's left border, so the 100%
                // value stored here is derived from the clamped position. Dividing by the scale
                // factor keeps it zoom independent, e.g. LeftPX 300 at a factor of 1.5 stores 200.
                // The zero check keeps the division from ever running with a factor of zero.
                if (this.TextViewCtrl.ScaleFactor != 00)
                {
                    this.m_LeftPX100Percent = Convert.ToInt32(base.LeftPX / this.TextViewCtrl.ScaleFactor);
                }

                // InfoLeft is written back only when the position really moved, or when it is
                // zero. The zero case still publishes a left edge of zero, so InfoLeft does not
                // keep a stale value.
                if (changed != this.LeftPX || this.LeftPX == 0)
                {
                    IECPLTextViewCtrl.InfoLeft = base.LeftPX;
                }
            }
        }

        /// <summary>
        /// Defines the overlay widths
        /// </summary>
        public override int WidthPX
        {
            get
            {
                return base.WidthPX;
            }
            set
            {
                int changed = base.WidthPX;
                base.WidthPX = value;

                if (base.WidthPX != changed)
                {
                    // The maximum width is the smaller of 250 characters and the view width less
                    // 80 pixels, e.g. min(7*250, 900-80) = 820. It is recomputed only while the
                    // view has a real width and only when the value differs.
                    if (this.TextViewCtrl.Width > 0 &&
                        base.MaxWidthPX != Math.Min(m_CharWidth * 250, TextViewCtrl.Width - 80))
                    {
                        base.MaxWidthPX = Math.Min(m_CharWidth * 250, TextViewCtrl.Width - 80);
                    }

                    // override maximum size with custom width
                    if (base.WidthPX > base.MaxWidthPX)
                    {
                        base.MaxWidthPX = base.WidthPX;
                    }

                    // The width is stored at 100% zoom, so a later zoom change can rebuild it.
                    // AdjustOverlayBoundsZoom multiplies it by the new factor.
                    if (this.TextViewCtrl.ScaleFactor != 00)
                    {
                        this.m_WidthPX100Percent = Convert.ToInt32(base.WidthPX / this.TextViewCtrl.ScaleFactor);
                    }

                    CalculateColumns();
                }
            }
        }

        /// <summary>
        /// Defines the flag, if the splitter has changed because of MouseMove ans 'suppresses' CalculateColumns() flag is as true
        /// </summary>
        protected bool SuppressCalcColumns { get; private set; }

        /// <summary>
        /// Defines the flag, if min splitter values have beend changed in any case (changed by user or because of drawin issues)
        /// </summary>
        protected bool IgnoreMinValues { get; private set; }

        /// <summary>
        /// Returns initial width of the overlay 
        /// </summary>
        protected abstract int InitWidthPX { get; }

        /// <summary>
        /// Calculates the columns of the overlay
        /// </summary>
        protected abstract void CalculateColumns();

        /// <summary>
        /// Creates the details overlay
        /// </summary>
        protected abstract void CreateDetailsOverlay();

        /// <summary>
        /// Returns the number of lines of the details overlay
        /// </summary>
        /// <param name="visibleLineNo">visible line number</param>
        /// <returns>number of lines</returns>
        protected abstract int DetailsOverlayLinesCount(int visibleLineNo);

        /// <summary>
        /// Returns the number of all lines of the details overlay
        /// </summary>
        /// <param name="lineNo">line number</param>
        /// <returns>number of lines</returns>
        protected abstract int DetailsOverlayLinesCountAll(int lineNo);

        /// <summary>
        /// Fills the background rectangles of a line
        /// </summary>
        /// <param name="top">top position of the line in pixel</param>
        protected abstract void FillBackgroundRectangles(int top);

        /// <summary>
        /// Returns the position of a resizable splitter
        /// </summary>
        /// <param name="index">splitter index</param>
        /// <returns>Returns position of the splitter</returns>
        public virtual int GetSplitterPX(int index)
        {
            if (index >= 0 && index < m_SplitterPX.Length)
            {
                return this.m_SplitterPX[index];
            }
            return 0;
        }

        /// <summary>
        /// Sets the position of a resizable splitter
        /// </summary>
        /// <param name="index">splitter index</param>
        /// <param name="value">new position value</param>
        public virtual void SetSplitterPX(int index, int value)
        {
            var changed = this.m_SplitterPX[index];
            this.m_SplitterPX[index] = value;

            // The stored minimum is enforced only when one is set (-1 means none) and
            // IgnoreMinValues is false. During a drag in OnMouseMoveHandled the minimum is
            // bypassed on purpose.
            if (this.m_MinSplitterPX[index] != -1 && this.m_SplitterPX[index] < this.m_MinSplitterPX[index] && !IgnoreMinValues)
            {
                this.m_SplitterPX[index] = this.m_MinSplitterPX[index];
            }
            // This early return skips the 100% bookkeeping, the details overlay sync, the column
            // recalculation and the bounds notification when the clamped value is unchanged.
            if (changed == this.m_SplitterPX[index])
            {
                return;
            }

            if (this.TextViewCtrl.ScaleFactor != 00)
            {
                this.m_SplitterPX100Percent[index] = Convert.ToInt32(this.m_SplitterPX[index] / this.TextViewCtrl.ScaleFactor);
            }

            // This repeats the check on the early return above and is always true at this point.
            if (this.m_SplitterPX[index] != changed)
            {
                if (DetailsOverlay != null)
                {
                    // Splitter positions are mirrored into the details overlay, so the expanded
                    // lines line up with the main columns.
                    DetailsOverlay.SetSplitterPX(index, this.m_SplitterPX[index]);
                }

                CalculateColumns();
                // While bounds are being updated, the bounds-changed notification is suppressed so
                // the update does not trigger itself again.
                if (!this.m_DuringBoundsUpdate)
                {
                    this.BoundsHasChanged = true;
                }
            }

        }

        /// <summary>
        /// resets the splitter position so that they are hold back to a min position after change
        /// </summary>
        protected void ResetSplitter(int index)
        {
            // After a reset the splitter has no minimum and a position of 0. A splitter at 0 is
            // skipped when hovering for resize, scaled on zoom or font change, and shifted along
            // when an earlier splitter is dragged.
            m_MinSplitterPX[index] = -1;                        // no minimum value for splitter needed at the moment
            m_SplitterPX[index] = 0;                            // reset splitter

            if (DetailsOverlay != null)
            {
                DetailsOverlay.ResetSplitter(index);
            }
        }

        /// <summary>
        /// Initializes splitter posistions by a value, only need if absolte data is used
        /// </summary>
        /// <param name="offset">position offset for initialization</param>
        public virtual void InitSplitters(int offset)
        {
        }

        /// <summary>
        /// Returns the minimum position of a resizable splitter
        /// </summary>
        /// <param name="index">splitter index</param>
        /// <returns>minimum position of the splitter</returns>
        public virtual int GetMinSplitterPX(int index)
        {
            if (index >= 0 && index < m_MinSplitterPX.Length)
            {
                return this.m_MinSplitterPX[index];
            }
            return -1;
        }

        /// <summary>
        /// Sets the minimum position of a resizable splitter
        /// </summary>
        /// <param name="index">splitter index</param>
        /// <param name="value">new minimum splitter position</param>
        public virtual void SetMinSplitterPX(int index, int value)
        {
            var changed = this.m_MinSplitterPX[index];
            this.m_MinSplitterPX[index] = value;

            if (DetailsOverlay != null &&
                value != changed)
            {
                DetailsOverlay.SetMinSplitterPX(index, this.m_MinSplitterPX[index]);
            }
        }

        /// <summary>
        /// Determines whether a splitter is being moved
        /// </summary>
        /// <returns>true, if a splitter is currently moved</returns>
        public virtual bool IsAnyFlagResizeSplitter()
        {
            var result = false;

            foreach (bool isResizing in this.m_FlagResizeSplitter)
            {
                result |= isResizing;
            }

            return result;
        }

        /// <summary>
        /// Defines the color of the overlay border
        /// </summary>
        private Color m_BorderColor = Color.Black;

        #endregion overrides

        #region drawing
        private int m_CharWidth = 7;
        private float m_OldScaleFactor = 1.0f;

        /// <summary>
        /// Init draw settings and 'this.m_font'
        /// </summary>
        public override void InitDrawSettings()
        {
            base.InitDrawSettings();

            // The old font is disposed before rebuilding. If the draw settings are not IEC
            // settings, m_Font stays null afterwards.
            if (this.m_Font != null)
            {
                this.m_Font.Dispose();
                this.m_Font = null;
            }
            var iecPlDrawSettings = this.TextViewCtrl.DrawSettings as IECPLTextEditorDrawSettings;

            if (iecPlDrawSettings == null)
            {
                return;
            }

            // The previous character width and scale factor are captured before they are
            // overwritten. AdjustOverlayBounds needs the old values to work out what changed.
            var oldCharWidth = this.m_CharWidth;
            this.m_CharWidth = this.TextViewCtrl.CharSizePX.Width;

            var oldScaleFactor = m_OldScaleFactor;
            m_OldScaleFactor = TextViewCtrl.ScaleFactor;

            // minimum width is character width * 10
            base.MinWidthPX = this.m_CharWidth * 10;

            if (this.TextViewCtrl.Width > 0)
            {
                // While the view has no width yet, the maximum width is limited to 250 characters
                // only.
                base.MaxWidthPX = Math.Min(this.m_CharWidth * 250, this.TextViewCtrl.Width - 80);
            }
            else
            {// initilalization is to early, we don't know the text view command width
                base.MaxWidthPX = this.m_CharWidth * 250;
            }

            AdjustOverlayBounds(oldScaleFactor, oldCharWidth);
            base.BackColor = iecPlDrawSettings.BackColor;
            this.m_BorderColor = iecPlDrawSettings.InfoBorderColor;

            this.m_Font = new Font(this.TextViewCtrl.DrawSettings.FontFamily, (float)TextViewCtrl.DrawSettings.FontSize);
        }

        /// <summary>
        /// Draw the overlay and details overlay if exists
        /// </summary>
        /// <param name="grfx">graphics object used for drawing</param>
        public override void Draw(Graphics grfx)
        {
            // Negative clip origins are clamped to 0. A negative Y is subtracted from the height,
            // so only the part inside the control is counted.
            int x = (int)grfx.VisibleClipBounds.X < 0 ? 0 : (int)grfx.VisibleClipBounds.X;
            int y = (int)grfx.VisibleClipBounds.Y < 0 ? 0 : (int)grfx.VisibleClipBounds.Y;
            int height = (int)grfx.VisibleClipBounds.Height + ((int)grfx.VisibleClipBounds.Y < 0 ? (int)grfx.VisibleClipBounds.Y : 0);
            // Two lines are added to cover lines that are cut at the top and at the bottom, e.g. a
            // height of 100 at 16 px lines redraws floor(6.25)+2 = 8 lines.
            int countRedraw = (int)Math.Floor((double)height / this.TextViewCtrl.LineHeightTotalPX) + 2;

            // The start is snapped down to a character column and to a line boundary, so the line
            // index below lines up with the line grid.
            x = x - (x > 0 ? x % this.TextViewCtrl.CharSizePX.Width : 0);
            y = y - (y > 0 ? y % this.TextViewCtrl.LineHeightTotalPX : 0);

            Point beginPx = new Point(x, y);

            // draw background color
            Point redrawPosPX = new Point(beginPx.X, beginPx.Y);

            // position of rectangle object
            Point linesOffsetRect = new Point((redrawPosPX.X + (this.TextViewCtrl.CharSizePX.Width / 2)) / this.TextViewCtrl.CharSizePX.Width, redrawPosPX.Y / this.TextViewCtrl.LineHeightTotalPX);

            for (int line = 0; line < countRedraw; line++)
            {
                int lineNo = this.TreeObject.GetLogicalLineNo(linesOffsetRect.Y);

                // Background rectangles are filled for every row where GetLogicalLineNo returns -1
                // or more. Values below -1 leave the row unfilled.
                if (lineNo > -2)
                {
                    // rectangle object
                    FillBackgroundRectangles(redrawPosPX.Y);
                }

                redrawPosPX.Y += this.TextViewCtrl.LineHeightTotalPX;
                linesOffsetRect.Y++;
            }

            // Draw only the visible lines of the caret nodes
            redrawPosPX = new Point(beginPx.X, beginPx.Y);
            linesOffsetRect = new Point((redrawPosPX.X + (this.TextViewCtrl.CharSizePX.Width / 2)) / this.TextViewCtrl.CharSizePX.Width, redrawPosPX.Y / this.TextViewCtrl.LineHeightTotalPX);
           
            DrawOverlay(grfx, countRedraw, linesOffsetRect.Y, redrawPosPX);

            // show DetailsOverlay only if caret is on a node with more than one line
            bool detailsVisible = false;
            int height2 = DetailsOverlay.HeightPX;

            // The details overlay is considered only when the caret line is at or below the first
            // visible row.
            if (this.TextViewCtrl.CaretPositionRC.Y >= this.TextViewCtrl.VisibleLocationRC.Y)
            {
                int caretLine = this.TextViewCtrl.CaretPositionRC.Y;
                int linesCount = DetailsOverlayLinesCount(caretLine);

                // The details overlay shows the extra entries of a collapsed multi-entry line.
                // Expanded lines (HasGap) already show them inline.
                if (linesCount > 1 && !m_TreeObject.FirstVisibleNodeOfLine(caretLine).HasGap)
                {
                    // The height is one row per entry plus the top and bottom border widths, e.g.
                    // 3 entries at 16 px with 1 px borders give 50.
                    height2 = linesCount * this.TextViewCtrl.LineHeightTotalPX + DetailsOverlay.BorderTop.LineWidthPX + DetailsOverlay.BorderBottom.LineWidthPX;
                    detailsVisible = true;
                }
            }
            var changed = DetailsOverlay.IsVisible;
            DetailsOverlay.IsVisible = detailsVisible;

            Point position = this.TextViewCtrl.CaretHandler.VirtualRCToPX(new Point(0, this.TextViewCtrl.CaretHandler.CaretPositionRC.Y));

            // The details overlay starts after the left padding and the chevron column, whose
            // width is one LineHeightPX. This matches the range in IsMouseUnderChevron.
            if (DetailsOverlay.LeftPX != this.LeftPX + base.PaddingLeftPX + TextViewCtrl.LineHeightPX)
            {
                DetailsOverlay.LeftPX = this.LeftPX + base.PaddingLeftPX + TextViewCtrl.LineHeightPX;
            }

            if (DetailsOverlay.WidthPX != this.WidthPX)
            {
                DetailsOverlay.WidthPX = this.WidthPX - TextViewCtrl.LineHeightPX;
            }
            if (DetailsOverlay.HeightPX != height2)
            {
                DetailsOverlay.HeightPX = height2;
            }
            if (DetailsOverlay.TopPX != (position.Y - 1))
            {
                DetailsOverlay.TopPX = position.Y - 1;
            }

            // A resize pass is triggered only when the visibility of the details overlay actually
            // toggled.
            if (changed != detailsVisible)
            {
                TextViewCtrl.HandleResizeMode(true);
            }
        }

        /// <summary>
        /// draw overlay using data of redraw area
        /// </summary>
        /// <param name="grfx">graphics object used for drawing</param>
        /// <param name="linesToDraw">number of lines to draw</param>
        /// <param name="visibleLineNumber">first number of line to draw</param>
        /// <param name="absolutePos">absolute position of the overlay in pixel</param>
        protected abstract void DrawOverlay(Graphics grfx, int linesToDraw, int visibleLineNumber, Point absolutePos);

        /// <summary>
        /// Draws the background of the overlay
        /// </summary>
        /// <param name="grfx">graphics object used for drawing</param>
        public override void DrawBackground(Graphics grfx)
        {
            if (grfx == null)
            {
                throw new ArgumentNullException("grfx");
            }

            Renderer.FillRectangle(grfx, BackColor, new Rectangle((int)grfx.ClipBounds.X, (int)grfx.ClipBounds.Y, (int)grfx.ClipBounds.Width, (int)grfx.ClipBounds.Height));
            base.DrawBackground(grfx);
        }
        #endregion

        #region mouse events
        /// <summary>
        /// Handle double click event
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>bool true, if event was handled by the info overlay</returns>
        public override bool OnDoubleClickHandled(MouseEventArgs e)
        {
            return base.IsOverlayUnderMouse(e);
        }

        /// <summary>
        /// Handle mouse down event
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>bool true, if event was handled by the info overlay</returns>
        public override bool OnMouseDownHandled(MouseEventArgs e)
        {
            // Non-left buttons are consumed over the overlay even when HandleOtherMouseButtons
            // does nothing, so they never reach the base handling.
            if (IsOverlayUnderMouse(e) && e.Button != MouseButtons.Left)
            {
                HandleOtherMouseButtons(e);
                return true;
            }

            if (IsMouseUnderChevron(e.Location))
            {
                int visibleLineNo = GetVisibleLineNo(e);

                if (DetailsOverlayLinesCount(visibleLineNo) > 1)
                {
                    if (ExpandCollapseCaret(visibleLineNo))
                    {
                        return true;
                    }
                }
            }

            return base.OnMouseDownHandled(e);
        }

        /// <summary>
        /// Get visible line no related to the mouse position
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>visible line no of the selected node</returns>
        private int GetVisibleLineNo(MouseEventArgs e)
        {
            // Subtracting the top border converts the mouse Y into a visible line index.
            return (e.Y - TextViewCtrl.OverlayManager.BorderTopPX) / TextViewCtrl.LineHeightTotalPX;
        }

        /// <summary>
        /// Handle mouse down event for mouse button other than left
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>bool true, if mouse handled</returns>
        protected bool HandleOtherMouseButtons(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                int visibleLineNo = GetVisibleLineNo(e);

                if (visibleLineNo != TextViewCtrl.CaretHandler.CaretPositionRC.Y)
                {
                    TextViewCtrl.CaretHandler.SetCaretToLine(visibleLineNo);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handle overlay lost focus event
        /// </summary>
        /// <param name="e">event arguments</param>
        /// <returns>bool true, if event was handled by the info overlay</returns>
        public override bool OnLostFocusHandled(EventArgs e)
        {
            if (IsMouseInUse)
            {
                TextViewCtrl.HandleResizeMode(true);
            }
            return base.OnLostFocusHandled(e);
        }

        /// <summary>
        /// Handle mouse up event
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>bool true, if event was handled by the info overlay</returns>
        public override bool OnMouseUpHandled(MouseEventArgs e)
        {
            if (IsMouseInUse)
            {
                TextViewCtrl.HandleResizeMode(true);
            }
            return base.OnMouseUpHandled(e);
        }

        /// <summary>
        /// Handle mouse element move over overlay
        /// </summary>
        /// <param name="e">mouse event parameter</param>
        /// <returns>bool true, if event was handled by the info overlay</returns>
        public override bool OnMouseMoveHandled(MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException("e");
            }

            // Over the chevron of a multi-entry line the default cursor is shown and the move is
            // consumed, so no splitter hover state is set there.
            if (!IsMouseInUse && !TextViewCtrl.OverlayManager.DragDropPaint && IsMouseUnderChevron(e.Location))
            {
                int visibleLineNo = (e.Y - TextViewCtrl.OverlayManager.BorderTopPX) / TextViewCtrl.LineHeightTotalPX;
                int linesCount = DetailsOverlayLinesCount(visibleLineNo);

                if (linesCount > 1)
                {
                    TextViewCtrl.Cursor = Cursors.Default;
                    return true;
                }
            }

            if (!IsResizeable)
            {
                //resize not allowed
                return false;
            }

            var resultHandled = false;

            if (this.IsMouseInUse)
            {
                if (this.IsAnyFlagResizeSplitter())
                {
                    for (int i = 0; i < this.m_FlagResizeSplitter.Length; i++)
                    {
                        if (this.m_FlagResizeSplitter[i])
                        {
                            // The splitter moves by the mouse delta since the last handled move.
                            // MouseDown_XPX is advanced below, so each event applies only its own
                            // increment.
                            var oldSplitter = this.m_SplitterPX[i];
                            var newSplitter = this.m_SplitterPX[i] + (e.X - this.MouseDown_XPX);

                            // A move is applied only when it stays strictly above the splitter's
                            // minimum. A drag that would reach the minimum is ignored instead of
                            // being clamped.
                            if (this.m_MinSplitterPX[i] == -1 || newSplitter > this.m_MinSplitterPX[i])
                            {
                                if (oldSplitter != newSplitter)
                                {
                                    // Both flags are raised around the compound update. The width
                                    // change and the cascaded splitter moves must not each enforce
                                    // minimums. CalculateColumns runs once after the flags are
                                    // cleared.
                                    this.SuppressCalcColumns = true;
                                    this.IgnoreMinValues = true;

                                    // The overlay widens or narrows by the same delta, so the
                                    // columns to the right of the dragged splitter keep their
                                    // width. For example, dragging by +10 grows WidthPX by 10.
                                    WidthPX = this.WidthPX + (newSplitter - oldSplitter);

                                    SetSplitterPX(i, newSplitter);

                                    // Every later splitter that is in use (non-zero) is shifted by
                                    // the same delta, so it keeps its distance to the dragged one.
                                    for (int index = i + 1; index < this.m_FlagResizeSplitter.Length; index++)
                                    {
                                        if (this.m_SplitterPX[index] != 0)
                                        {
                                            SetSplitterPX(index, this.m_SplitterPX[index] + (newSplitter - oldSplitter));
                                        }
                                    }

                                    this.IgnoreMinValues = false;
                                    this.SuppressCalcColumns = false;

                                    CalculateColumns();
                                    this.MouseDown_XPX = e.X;
                                }
                            }

                        }
                    }

                    TextViewCtrl.Invalidate();
                    resultHandled = true;
                }
                else // unchanged flags -> only mouse is moving
                {
                    resultHandled = base.OnMouseMoveHandled(e);
                }
            }
            else if (this.IsOverlayUnderMouse(e))
            {
                resultHandled = base.OnMouseMoveHandled(e);

                for (int i = 0; i < this.m_SplitterPX.Length; i++)
                {
                    // This is a hit zone of 6 pixels on each side of a splitter, measured from the
                    // overlay's left edge. Only splitters at a position above 0 can be grabbed.
                    if (this.m_SplitterPX[i] > 0 &&
                        e.Location.X >= LeftPX + m_SplitterPX[i] - 6 &&
                        e.Location.X <= LeftPX + m_SplitterPX[i] + 6)
                    {// resize resize splitter
                        if (TextViewCtrl != null)
                        {
                            TextViewCtrl.Cursor = Cursors.SizeWE;
                        }
                        this.m_FlagResizeSplitter[i] = true;
                    }
                    else
                    {// do NOT resize splitter
                        this.m_FlagResizeSplitter[i] = false;
                    }
                }

                resultHandled = true;
            }
            else
            {
                // reset all flags
                for (int i = 0; i < this.m_FlagResizeSplitter.Length; i++)
                {
                    this.m_FlagResizeSplitter[i] = false;
                }
            }

            return resultHandled;
        }
        #endregion

        #region info mode change events
        /// <summary>
        /// Handle absolute info mode change event 
        /// </summary>
        /// <param name="sender">event source parameter</param>
        /// <param name="e">event arguments</param>
        protected virtual void HandleAbsoluteInfoModeChanged(object sender, EventArgs e) { }


        /// <summary>
        /// Handle comment info mode change event
        /// </summary>
        /// <param name="sender">event source parameter</param>
        /// <param name="e">event arguments</param>
        protected virtual void HandleCommentModeChanged(object sender, EventArgs e) { }
        #endregion

        #region MemberFuncs
        /// <summary>
        /// Returns Info overlay column information
        /// </summary>
        /// <returns>
        /// Info overlay column information: StartMargin, Splitter1, Splitter2, MinWidth, Width, MaxWidth
        /// </returns>
        internal virtual string GetInfoColumnInformation()
        {
            return string.Empty;
        }
        #endregion

        #region node events
        /// <summary>
        /// Handle expand or collapse of the node
        /// </summary>
        /// <param name="visibleLineNo">visible line number of the node</param>
        /// <returns>true, if command processor has executed command</returns>
        public bool ExpandCollapseCaret(int visibleLineNo)
        {
            int nLines = DetailsOverlayLinesCountAll(visibleLineNo);

            if (nLines <= 1)
            {
                return false;
            }

            // A node with a gap is currently expanded. Gaps.Lines 0 collapses it, and nLines - 1
            // opens one extra line for each entry after the first, e.g. 3 entries give 2 gap
            // lines.
            bool expand = m_TreeObject.FirstVisibleNodeOfLine(visibleLineNo).HasGap;
            var plINode = m_TreeObject.FirstVisibleNodeOfLine(visibleLineNo);
            ICommand gapsCommand = TextViewCtrl.CommandProcessor.CreateCommand("Application.TextEditor.Gaps");

            gapsCommand.Arguments = new NameObjectCollection();
            gapsCommand.Arguments.Add("Application.TextEditor.Gaps", "Gaps.Set");
            gapsCommand.Arguments.Add("Gaps.IPLINode", plINode);
            gapsCommand.Arguments.Add("Gaps.Lines", expand ? 0 : nLines - 1);
            gapsCommand.CommandTarget = TextViewCtrl.CommandTarget;

            TextViewCtrl.CommandProcessor.Execute(gapsCommand);

            // The details overlay is shown only in the collapsed state. After expanding, every
            // entry has its own line, so the overlay is hidden.
            if (DetailsOverlay != null)
            {
                DetailsOverlay.IsVisible = expand;
            }

            TextViewCtrl.HandleResizeMode(true);

            // Once the number of lines changes, the selection ends or the caret are re-adjusted so
            // they do not point into lines that were shifted or removed.
            if (TextViewCtrl.SelectionHandler.HasSelection)
            {
                TextViewCtrl.SelectionHandler.AdjustStartSelection();
                TextViewCtrl.SelectionHandler.AdjustEndSelection();
            }
            else
            {
                TextViewCtrl.CaretHandler.AdjustCaret();
            }

            TextViewCtrl.Invalidate();
            return true;
        }

        /// <summary>
        /// Handle expand or collapse of the node
        /// </summary>
        /// <param name="node">node to expand/collapse</param>
        /// <returns>false, if node has no comment</returns>
        public bool ExpandCollapseCaret(IPLINode node)
        {
            return ExpandCollapseCaret(node.VisibleLineNumber);
        }

        /// <summary>
        /// Handle expanding of any node
        /// </summary>
        /// <returns>true, if command processor has executed command</returns>
        public bool ExpandAllCarets()
        {
            int maxVisibleLines = m_TreeObject.MaxVisibleLines;

            // Lines are walked from bottom to top, so expanding a line, which inserts gap lines
            // below it, does not shift the numbers of lines that are still to be visited.
            for (int line = maxVisibleLines - 1; line >= 0; --line)
            {
                // The walk stops at the first line that fails to expand and returns false. Lines
                // that were already expanded stay expanded.
                if (CanExpandCaret(line) && !ExpandCollapseCaret(line))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Handle collaps of any node
        /// </summary>
        /// <returns>true, if command processor has executed command</returns>
        public bool CollapseAllCarets()
        {
            int maxVisibleLines = m_TreeObject.MaxVisibleLines;

            // Collapsing walks top down. Visible line numbers are read fresh from the tree on each
            // iteration.
            for (int line = 0; line < maxVisibleLines; ++line)
            {
                if (CanCollapseCaret(line) && !ExpandCollapseCaret(line))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Determines whether the caret can expand 
        /// </summary>
        /// <param name="visibleLineNo">visible line number</param>
        /// <returns>true, if node is collapsed</returns>
        public bool CanExpandCaret(int visibleLineNo)
        {
            var firstNode = m_TreeObject.FirstVisibleNodeOfLine(visibleLineNo);

            return DetailsOverlayLinesCountAll(visibleLineNo) > 1 && !firstNode.HasGap;
        }

        /// <summary>
        /// Determines whether the caret can expand 
        /// </summary>
        /// <param name="node">node which can be expanded</param>
        /// <returns>true, if node is collapsed</returns>
        public bool CanExpandCaret(IPLINode node)
        {
            return CanExpandCaret(node.VisibleLineNumber);
        }

        /// <summary>
        /// Determines whether the any caret can expand 
        /// </summary>
        /// <returns>true, if the document can expanded</returns>
        public bool CanExpandAllCarets()
        {
            int maxVisibleLines = m_TreeObject.MaxVisibleLines;

            for (int line = maxVisibleLines - 1; line >= 0; --line)
            {
                if (CanExpandCaret(line))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the node can collapse 
        /// </summary>
        /// <param name="visibleLineNo">visible line number</param>
        /// <returns>true, if node is expanded</returns>
        public bool CanCollapseCaret(int visibleLineNo)
        {
            var firstNode = m_TreeObject.FirstVisibleNodeOfLine(visibleLineNo);

            return DetailsOverlayLinesCountAll(visibleLineNo) > 1 && firstNode.HasGap;
        }

        /// <summary>
        /// Determines whether the node can collapse 
        /// </summary>
        /// <param name="node">node to expand/collapse</param>
        /// <returns>true, if node is expanded</returns>
        public bool CanCollapseCaret(IPLINode node)
        {
            return CanCollapseCaret(node.VisibleLineNumber);
        }

        /// <summary>
        /// Determines whether any node can collapse 
        /// </summary>
        /// <returns>true, if the document can collapsed</returns>
        public bool CanCollapseAllCarets()
        {
            int maxVisibleLines = m_TreeObject.MaxVisibleLines;

            for (int line = 0; line < maxVisibleLines; ++line)
            {
                if (CanCollapseCaret(line))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion node events

        #region overlay colomns
        /// <summary>
        /// Returns the icon of the overlay
        /// </summary>
        internal Icon OverlayIcon(OverlayIcons overlayIcon)
        {
            switch (overlayIcon)
            {
                case OverlayIcons.IconRight:
                    return this.m_ImageResourceRight.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                case OverlayIcons.IconDown:
                    return this.m_ImageResourceDown.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                case OverlayIcons.IconForceFully:
                    return this.m_ImageResourceForceFully.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                case OverlayIcons.IconForcePartly:
                    return this.m_ImageResourceForcePartly.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                case OverlayIcons.IconForceSelf:
                    return this.m_ImageResourceForceSelf.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                case OverlayIcons.IconForceFailed:
                    return this.m_ImageResourceForceFailed.Icon(DpiAwarenessHelper.LogicalToDeviceSize(new Size(16, 16)));
                default:
                    return null;
            }
        }

        /// <summary>
        /// Structure of the columns
        /// </summary>
        internal struct ColumnWidth
        {
            /// <summary>
            /// Defines the width
            /// </summary>
            public int Width;
            /// <summary>
            /// Defines the minimum width
            /// </summary>
            public int MinWidth;
            /// <summary>
            /// Defines the maximum width
            /// </summary>
            public int MaxWidth;
        }

        /// <summary>
        /// Update overlay bounds 
        /// </summary>
        internal void UpdateOverlayBounds()
        {
            this.WidthPX = InitWidthPX;

            // Init splitter
            int collapsedHeaderPX = 2 * this.TextViewCtrl.LineHeightPX;
            int interlineSpace = 2 * (this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX);
            int singleWidthPX = IECPLTextViewCtrl.ColumnNameWidth + this.TextViewCtrl.LineHeightTotalPX - this.TextViewCtrl.LineHeightPX;
            int initWithPX = collapsedHeaderPX + interlineSpace + singleWidthPX;

            SetSplitterPX(0, initWithPX);

            // Label column(s) use same size
            InitSplitters(initWithPX);
            // This is the same placement rule as Init, but with a fixed 30 pixel inset from the
            // right edge.
            if (IECPLTextViewCtrl.InfoLeft < base.MinLeftPX)
            {
                this.LeftPX = base.TextViewCtrl.OverlayManager.BorderLeftPX + base.TextViewCtrl.VisibleSizeRC.Width
                                                                            * base.TextViewCtrl.CharSizePX.Width
                                                                            - this.WidthPX
                                                                            - 30;
            }
            else
            {
                this.LeftPX = IECPLTextViewCtrl.InfoLeft;
            }
        }
        #endregion overlay colomns

        #region private column implementation

        /// <summary>
        /// Determines whether the mouse position is on the expand icon
        /// </summary>
        /// <param name="location">mouse location</param>
        /// <returns>true, the mouse is on the expand icon</returns>
        private bool IsMouseUnderChevron(Point location)
        {
            return location.X < LeftPX + PaddingLeftPX + TextViewCtrl.LineHeightPX &&
                   location.X > LeftPX + PaddingLeftPX;
        }

        /// <summary>
        /// Adjust overlay bounds
        /// </summary>
        /// <param name="oldScaleFactor">old zoom factor</param>
        /// <param name="charWidthOld">old character width</param>
        private void AdjustOverlayBounds(float oldScaleFactor, int charWidthOld)
        {
            // A zoom rebuilds the bounds from the stored 100% values. Any other settings change is
            // treated as a font change and scales the current values by the ratio of the character
            // widths.
            if (oldScaleFactor != TextViewCtrl.ScaleFactor)
            {
                AdjustOverlayBoundsZoom();
                return;
            }

            // For example, a character width going from 7 to 8 gives a factor of 8/7 ≈ 1.14. A
            // zero result means the new width is 0, and then only the columns are recalculated.
            var factor = ((double)this.m_CharWidth / charWidthOld);
            AdjustOverlayBoundsFontChange(factor);
        }

        /// <summary>
        /// Adjust overlay bounds due to zoom
        /// </summary>
        private void AdjustOverlayBoundsZoom()
        {
            // Values of 0 or less mean nothing has been recorded yet, so they are left as they are
            // instead of being scaled to 0.
            if (this.m_LeftPX100Percent > 00)
            {
                this.LeftPX = (int)Math.Round(this.m_LeftPX100Percent * this.TextViewCtrl.ScaleFactor);
            }

            for (int i = 0; i < this.m_SplitterPX100Percent.Length; i++)
            {
                if (this.m_SplitterPX100Percent[i] > 00)
                {
                    var value = (int)Math.Round(this.m_SplitterPX100Percent[i] * this.TextViewCtrl.ScaleFactor);
                    this.m_SplitterPX[i] = value;
                    this.DetailsOverlay.SetSplitterPX(i, value);
                }
            }
            // When no 100% width is recorded yet, it is derived from the current width before
            // rescaling, so the width keeps its size.
            if (this.m_WidthPX100Percent <= 00 && this.TextViewCtrl.ScaleFactor != 00)
            {
                this.m_WidthPX100Percent = (int)Math.Round(WidthPX / TextViewCtrl.ScaleFactor);
            }
            if (this.m_WidthPX100Percent > 00)
            {
                WidthPX = (int)Math.Round(this.m_WidthPX100Percent * TextViewCtrl.ScaleFactor);
            }
        }

        /// <summary>
        /// Adjust overlay bounds due to font change
        /// </summary>
        /// <param name="factor">factor of change</param>
        private void AdjustOverlayBoundsFontChange(double factor)
        {
            if (Math.Abs(factor - 0) < double.Epsilon)
            {
                CalculateColumns();
                return;
            }

            if (this.m_LeftPX100Percent > 00)
            {
                this.LeftPX = (int)Math.Round(LeftPX * factor);
            }

            for (int i = 0; i < this.m_SplitterPX.Length; i++)
            {
                if (this.m_SplitterPX[i] > 00)
                {
                    var value = (int)Math.Round(this.m_SplitterPX[i] * factor);
                    this.m_SplitterPX[i] = value;
                    this.DetailsOverlay.SetSplitterPX(i, value);
                }
            }
            // The width is truncated here, unlike the left edge and splitters, which are rounded.
            if (this.WidthPX > 00)
            {
                this.WidthPX = (int)(factor * this.WidthPX);
                CalculateColumns();
            }
        }
        #endregion
    }
}
