/*
 * Paints one grid cell into the grid's shared bitmap and answers hit tests against the areas it
 * painted. OnPaint drives the work in a fixed order. It computes the client, in-border and usable
 * rectangles in cell-local coordinates and builds the drag-drop strips and auto-fill corners. It
 * opens a Graphics on e.GridImage shifted to the cell origin, applies restriction colors, then
 * paints background, borders, light bars, indentation, side images, content, selection and
 * overlays, each step shrinking usableRectangle for the next. The Graphics returned is clipped and
 * shifted to the usable area. The rectangles stay as fields, so HitTest and GetCellString see the
 * state of the most recent paint.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;
using System;
using System.ComponentModel;
using System.Drawing;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// Paints the content and borders of a grid cell.
    /// </summary>
    public class CellPainter : ICloneable, IDisposable
    {
        #region Fields
        // Border properties
        private BorderAttribute upperBorder = new BorderAttribute();
        private BorderAttribute lowerBorder = new BorderAttribute();
        private BorderAttribute leftBorder = new BorderAttribute();
        private BorderAttribute rightBorder = new BorderAttribute();

        // Brush and pen stuff.
        protected const int gapInPixelForNonclosed = 4;
        /// <summary>
        /// Used for the scale factor that sizes indentation and the expand/collapse symbol, and as
        /// the source of default colors and font; InitializeRectangles and the hierarchy drawing
        /// read it, so it must be set before painting.
        /// </summary>
        protected Grid associatedGrid; //only because of associated.FontHeight and ScaleFactore
        private Cell associatedCell;

        // Text properties.
        protected Color foreColor;
        /// <summary>
        /// Saved copy of the configured fore color; HandleCellRestrictions restores foreColor from
        /// it at the start of each paint, so a read-only gray from an earlier paint does not stick.
        /// </summary>
        private Color foreColorSav;
        private Font font;
        protected Color backColor;
        /// <summary>
        /// Saved copy of the configured back color, restored each paint so an invalid-input red
        /// does not persist once the restriction is cleared.
        /// </summary>
        private Color backColorSav;
        protected Color finishedSelectionColor = Colors.GridSelectMaskDark;
        /// <summary>
        /// Created lazily by the StringFormat getter, so the constructor's flag changes apply to
        /// this instance's own copy.
        /// </summary>
        private StringFormat stringFormat;

        // Internal stock objects.
        private SolidBrush stockSolidBrush;
        /// <summary>
        /// The brush and pen are shared by every drawing step; each step sets Color (and Width for
        /// the pen) before use, because they are recreated black after DisposeStockObjects.
        /// </summary>
        private Pen stockPen;

        // DragDrop properties.
        private Color dragDropFrameColor = Colors.GridSelectMaskDark;
        /// <summary>
        /// Thickness in pixels of each drag-drop strip laid along a cell edge.
        /// </summary>
        private int dragDropFrameWidth = 2;
        private Rectangle topDragDropFrameArea;
        private Rectangle bottomDragDropFrameArea;
        private Rectangle leftDragDropFrameArea;
        private Rectangle rightDragDropFrameArea;

        // AutoFillout properties
        private Color autoFilloutAreaColor = Color.FromArgb(150, 0, 0, 0);
        /// <summary>
        /// Side length in pixels of each square auto-fill handle; unlike indentation, it is not
        /// scaled by the grid's scale factor.
        /// </summary>
        protected const int autoFilloutWidth = 5;
        protected Rectangle autoFilloutTopLeftArea;
        protected Rectangle autoFilloutBottomLeftArea;
        protected Rectangle autoFilloutTopRightArea;
        protected Rectangle autoFilloutBottomRightArea;

        // Rectangle where the content is drawn.
        protected Rectangle inBorderRectangle;

        // Rectangle of the whole cell.
        protected Rectangle clientRectangle;
        public enum CellAreas { AutoFilloutArea, DragDropFrame, EditButton, ExpandCollapse, Indentation, String, None, Nothing };

        /// <summary>
        /// Callback that draws a symbol inside rect with pen; DrawHierarchyAreas passes true for
        /// the bool when the row is not expanded.
        /// </summary>
        public delegate void DrawMethodBool(Graphics g, Rectangle rect, Pen pen, bool state);

        // Rectangle for the usable part, not including indentation.
        protected Rectangle usableRectangle;

        // Rectangle for the expand/collapse bitmap.
        private Rectangle expandCollapseRect;

        // Graphics component of current cell.
        protected Graphics graphics;

        // Invalid Input Color
        protected Color invalidBackColor = Color.Red;

        // Read Only Input Color
        protected Color readOnlyColorForeColor = Color.Gray;

        // LightBars
        protected bool topLightBar;
        /// <summary>
        /// When set, a one-pixel line in lightColor is drawn just inside the left border and the
        /// content rectangles move right by one pixel.
        /// </summary>
        protected bool leftLightBar;
        protected Color lightColor = Color.White;

        // Indentation properties.
        private const int indentationWidth = 12;
        /// <summary>
        /// Unscaled side length of the expand/collapse symbol; scaled the same way as the
        /// indentation width.
        /// </summary>
        private const int expandCollapseSymbolWidth = 8;
        private const int indentLineWidth = 1;
        protected int indentationCount = 0;
        protected DrawMethodBool expandCollapseDrawMethod = new DrawMethodBool(GridImages.ExpandCollapseImage);
        /// <summary>
        /// Empty means "not configured"; InitializeProperties fills this and the two indent colors
        /// below from the painter's fore and back colors.
        /// </summary>
        private Color expandCollapseImageColor = Color.Empty;
        private Color indentRectColor = Color.Empty;
        private Color indentLineColor = Color.Empty;
        protected bool showExpandCollapseSymbol = false;

        // Left area properties.
        protected Image leftSideImage;
        protected bool showLeftArea = false;

        // Right area properties.
        protected Image rightSideImage;
        protected bool showRightArea = false;

        // Center area properties
        protected bool showCenterArea = true;

        // Overrun string
        protected const string OverrunString = "...";
        #endregion Fields

        #region Border

        public BorderAttribute UpperBorder
        {
            get { return this.upperBorder; }
            set { this.upperBorder = value; }
        }


        public BorderAttribute LowerBorder
        {
            get { return this.lowerBorder; }
            set { this.lowerBorder = value; }
        }


        public BorderAttribute LeftBorder
        {
            get { return this.leftBorder; }
            set { this.leftBorder = value; }
        }

        public BorderAttribute RightBorder
        {
            get { return this.rightBorder; }
            set { this.rightBorder = value; }
        }
        #endregion Border

        #region Colors

        public virtual Color ForeColor
        {
            get { return foreColor; }
            // Sets both the live and the saved value, so a configured color survives the reset in
            // HandleCellRestrictions.
            set { this.foreColor = this.foreColorSav = value; }
        }

        public virtual Color BackColor
        {
            get { return backColor; }
            // Same pairing as ForeColor: the saved copy is what each paint restores before
            // applying an invalid-input color.
            set { this.backColor = this.backColorSav = value; }
        }

        public Color FinishedSelectionColor
        {
            get { return finishedSelectionColor; }
            set { finishedSelectionColor = value; }
        }
        #endregion Colors

        #region Font
        public Font Font
        {
            get { return this.font; }
            set { this.font = value; }
        }

        public StringFormat StringFormat
        {
            get
            {
                if (this.stringFormat == null)
                {
                    // Copies GenericDefault instead of sharing it, so changing flags or trimming
                    // alters only this painter's format.
                    this.stringFormat = new StringFormat(StringFormat.GenericDefault);
                }

                return this.stringFormat;
            }
            set { this.stringFormat = value; }
        }
        #endregion Font

        #region Stock Object Hooks

        protected SolidBrush StockSolidBrush
        {
            get
            {
                // Recreated on first use after each DisposeStockObjects call, which OnPaint makes
                // at the end of every paint.
                if (this.stockSolidBrush == null)
                {
                    this.stockSolidBrush = new SolidBrush(Color.Black);
                }

                return this.stockSolidBrush;
            }
        }

        protected Pen StockPen
        {
            get
            {
                if (this.stockPen == null)
                {
                    this.stockPen = new Pen(Color.Black, 1.0F);
                }

                return this.stockPen;
            }
        }

        /// <summary>
        /// Disposes and nulls both stock objects so the next access builds fresh ones; called at
        /// the end of OnPaint and from Dispose.
        /// </summary>
        protected void DisposeStockObjects()
        {
            if (this.stockPen != null)
            {
                this.stockPen.Dispose();
                this.stockPen = null;
            }

            if (this.stockSolidBrush != null)
            {
                this.stockSolidBrush.Dispose();
                this.stockSolidBrush = null;
            }
        }

        #endregion Stock Object Hooks

        #region DragDrop Rectangles

        public Color DragDropFrameColor
        {
            get { return this.dragDropFrameColor; }
            set { this.dragDropFrameColor = value; }
        }

        public int DragDropFrameWidth
        {
            get { return this.dragDropFrameWidth; }
            set { this.dragDropFrameWidth = value; }
        }

        /// <summary>
        /// Clears all four strips so a flag removed since the last paint leaves no stale area for
        /// DragDropFrameHitTest.
        /// </summary>
        public void ResetDragDropAreas()
        {
            this.topDragDropFrameArea = Rectangle.Empty;
            this.bottomDragDropFrameArea = Rectangle.Empty;
            this.leftDragDropFrameArea = Rectangle.Empty;
            this.rightDragDropFrameArea = Rectangle.Empty;
        }

        /// <summary>
        /// Builds a strip along each cell edge whose flag is set in the cell's DragDropPainting,
        /// using clientRectangle, so it must run after InitializeRectangles; for example, an 80x20
        /// cell with width 2 gets a bottom strip at (0,18) sized 80x2.
        /// </summary>
        public void SetDragDropFrame()
        {
            this.ResetDragDropAreas();

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Bottom) != 0)
            {
                //Bottom
                Point topLeft = new Point(this.clientRectangle.Left, this.clientRectangle.Bottom - this.dragDropFrameWidth);
                Size size = new Size(this.clientRectangle.Width, this.dragDropFrameWidth);
                this.bottomDragDropFrameArea = new Rectangle(topLeft, size);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Top) != 0)
            {
                //Top
                Point topLeft = new Point(this.clientRectangle.Left, this.clientRectangle.Top);
                Size size = new Size(this.clientRectangle.Width, this.dragDropFrameWidth);
                this.topDragDropFrameArea = new Rectangle(topLeft, size);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Left) != 0)
            {
                //Left
                Point topLeft = new Point(this.clientRectangle.Left, this.clientRectangle.Top);
                Size size = new Size(this.dragDropFrameWidth, this.clientRectangle.Height);
                this.leftDragDropFrameArea = new Rectangle(topLeft, size);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Right) != 0)
            {
                //Right
                Point topLeft = new Point(this.clientRectangle.Right - this.dragDropFrameWidth, this.clientRectangle.Top);
                Size size = new Size(this.dragDropFrameWidth, this.clientRectangle.Height);
                this.rightDragDropFrameArea = new Rectangle(topLeft, size);
            }
        }

        /// <summary>
        /// ORs together every strip that contains the cell-local point, so a corner point can
        /// report two edges, for example (0,0) gives Top|Left when both strips exist.
        /// </summary>
        public Cell.DragDropPaintings DragDropFrameHitTest(Point location)
        {
            Cell.DragDropPaintings hit = Cell.DragDropPaintings.None;

            if (this.bottomDragDropFrameArea.Contains(location))
            {
                hit |= Cell.DragDropPaintings.Bottom;
            }

            if (this.topDragDropFrameArea.Contains(location))
            {
                hit |= Cell.DragDropPaintings.Top;
            }

            if (this.leftDragDropFrameArea.Contains(location))
            {
                hit |= Cell.DragDropPaintings.Left;
            }

            if (this.rightDragDropFrameArea.Contains(location))
            {
                hit |= Cell.DragDropPaintings.Right;
            }

            return hit;
        }

        /// <summary>
        /// Needs the Graphics created in OnPaint; it fills the strips computed by SetDragDropFrame
        /// with the drag-drop frame color.
        /// </summary>
        private void DrawDragAndDropBorders()
        {
            this.StockSolidBrush.Color = dragDropFrameColor;

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Bottom) != 0)
            {
                //Bottom
                this.graphics.FillRectangle(this.StockSolidBrush, bottomDragDropFrameArea);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Top) != 0)
            {
                //Top
                this.graphics.FillRectangle(this.StockSolidBrush, topDragDropFrameArea);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Left) != 0)
            {
                //Left
                this.graphics.FillRectangle(this.StockSolidBrush, leftDragDropFrameArea);
            }

            if ((this.AssociatedCell.DragDropPainting & Cell.DragDropPaintings.Right) != 0)
            {
                //Right
                this.graphics.FillRectangle(this.StockSolidBrush, rightDragDropFrameArea);
            }

        }
        #endregion DragDrop Rectangles

        #region AutoFillout Areas

        public Color AutoFilloutAreaColor
        {
            get { return this.autoFilloutAreaColor; }
            set { this.autoFilloutAreaColor = value; }
        }

        public void ResetAutoFilloutAreas()
        {
            this.autoFilloutTopRightArea = Rectangle.Empty;
            this.autoFilloutTopLeftArea = Rectangle.Empty;
            this.autoFilloutBottomLeftArea = Rectangle.Empty;
            this.autoFilloutBottomRightArea = Rectangle.Empty;
        }

        /// <summary>
        /// Places a 5x5 square in each corner flagged by AutoFilloutPainting; for an 80x20 cell the
        /// bottom-right square starts at (75,15).
        /// </summary>
        public void SetAutoFilloutArea()
        {
            this.ResetAutoFilloutAreas();

            if ((this.associatedCell.AutoFilloutPainting & Cell.AutoFilloutPaintings.BottomLeft) != 0)
            {
                //Bottom left
                Point topLeft = new Point(this.clientRectangle.Left, this.clientRectangle.Bottom - autoFilloutWidth);
                Size size = new Size(autoFilloutWidth, autoFilloutWidth);
                this.autoFilloutBottomLeftArea = new Rectangle(topLeft, size);
            }

            if ((this.associatedCell.AutoFilloutPainting & Cell.AutoFilloutPaintings.TopLeft) != 0)
            {
                //Top left
                Point topLeft = new Point(this.clientRectangle.Left, this.clientRectangle.Top);
                Size size = new Size(autoFilloutWidth, autoFilloutWidth);
                this.autoFilloutTopLeftArea = new Rectangle(topLeft, size);
            }

            if ((this.associatedCell.AutoFilloutPainting & Cell.AutoFilloutPaintings.BottomRight) != 0)
            {
                //Bottom right
                Point topLeft = new Point(this.clientRectangle.Right - autoFilloutWidth, this.clientRectangle.Bottom - autoFilloutWidth);
                Size size = new Size(autoFilloutWidth, autoFilloutWidth);
                this.autoFilloutBottomRightArea = new Rectangle(topLeft, size);
            }

            if ((this.associatedCell.AutoFilloutPainting & Cell.AutoFilloutPaintings.TopRight) != 0)
            {
                //Top right
                Point topLeft = new Point(this.clientRectangle.Right - autoFilloutWidth, this.clientRectangle.Top);
                Size size = new Size(autoFilloutWidth, autoFilloutWidth);
                this.autoFilloutTopRightArea = new Rectangle(topLeft, size);
            }
        }

        /// <summary>
        /// Returns a single corner, checked top-left, top-right, bottom-left, bottom-right; the
        /// order only matters when squares overlap, which happens in cells less than 10 pixels wide
        /// or high.
        /// </summary>
        public Cell.AutoFilloutPaintings AutoFilloutHitTest(Point location)
        {
            Cell.AutoFilloutPaintings hit = Cell.AutoFilloutPaintings.None;

            if (this.autoFilloutTopLeftArea.Contains(location))
            {
                hit = Cell.AutoFilloutPaintings.TopLeft;
            }
            else if (this.autoFilloutTopRightArea.Contains(location))
            {
                hit = Cell.AutoFilloutPaintings.TopRight;
            }
            else if (this.autoFilloutBottomLeftArea.Contains(location))
            {
                hit = Cell.AutoFilloutPaintings.BottomLeft;
            }
            else if (this.autoFilloutBottomRightArea.Contains(location))
            {
                hit = Cell.AutoFilloutPaintings.BottomRight;
            }

            return hit;
        }

        /// <summary>
        /// Only the bottom-right handle is painted, filled with the fill color and outlined in
        /// white; the other corners from SetAutoFilloutArea still take part in AutoFilloutHitTest.
        /// </summary>
        private void DrawAutoFilloutArea()
        {
            this.StockSolidBrush.Color = autoFilloutAreaColor;

            if ((this.AssociatedCell.AutoFilloutPainting & Cell.AutoFilloutPaintings.BottomRight) != 0)
            {
                //Bottom Right
                this.graphics.FillRectangle(this.StockSolidBrush, autoFilloutBottomRightArea);
                this.StockPen.Color = Color.White;
                this.StockPen.Width = 1.0F;
                this.graphics.DrawRectangle(this.StockPen, autoFilloutBottomRightArea);
            }
        }

        #endregion AutoFillout Areas

        #region Accessors

        protected internal Grid AssociatedGrid
        {
            get { return this.associatedGrid; }
            // The setter calls InitializeProperties, which fills only empty colors and a null font
            // from the grid; values set earlier are kept, and values set later override the grid
            // defaults.
            set
            {
                this.associatedGrid = value;
                this.InitializeProperties();
            }
        }

        protected internal Cell AssociatedCell
        {
            get { return this.associatedCell; }
            set { this.associatedCell = value; }
        }

        public Rectangle InBorderRectangle
        {
            get { return this.inBorderRectangle; }
        }

        public Rectangle ClientRectangle
        {
            get { return this.clientRectangle; }
        }

        public Rectangle UsableRectangle
        {
            get { return this.usableRectangle; }
        }

        #endregion Accessors

        #region Helpers

        /// <summary>
        /// Recomputes the rectangles from cellRectangle as a side effect and returns the in-border
        /// area minus indentation, without light bar or side image adjustments; for a 100-wide cell
        /// with 1-pixel borders and two levels at scale 1, the result starts at x=25 with width 73.
        /// </summary>
        public Rectangle GetEditRectangle(Rectangle cellRectangle)
        {
            InitializeRectangles(cellRectangle);
            return new Rectangle(this.inBorderRectangle.Location.X + this.IndentationAreaWidth, this.inBorderRectangle.Location.Y, this.inBorderRectangle.Width - this.IndentationAreaWidth, this.inBorderRectangle.Height);
        }

        public Color InvalidBackColor
        {
            get { return invalidBackColor; }
            set { invalidBackColor = value; }
        }

        public Color ReadOnlyForeColor
        {
            get { return readOnlyColorForeColor; }
            set { readOnlyColorForeColor = value; }
        }

        /// <summary>
        /// Replaces only the live back color; HandleCellRestrictions restores the saved one before
        /// the next paint.
        /// </summary>
        protected virtual void PrepareInvalidDraw()
        {
            this.backColor = InvalidBackColor;
        }

        /// <summary>
        /// Replaces only the live fore color with the read-only gray; restored from the saved copy
        /// on the next paint.
        /// </summary>
        protected virtual void PepareReadOnlyDraw()
        {
            this.foreColor = readOnlyColorForeColor;
        }

        #endregion Helpers

        #region Construction

        /// <summary>
        /// Initializes a new instance of the CellPainter class.
        /// </summary>
        public CellPainter()
        {
            // Text is not clipped or trimmed by GDI+; shortening is left to GetCellString, and the
            // Graphics clip limits the drawing.
            this.StringFormat.FormatFlags |= System.Drawing.StringFormatFlags.NoClip;
            this.StringFormat.Trimming = System.Drawing.StringTrimming.None;
        }

        /// <summary>
        /// Creates a non-deep copy of the current cell painter.
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            // MemberwiseClone shares the font, grid, cell and draw delegate; borders, side images
            // and the string format get own copies, so disposing one painter does not dispose the
            // other's images or format.
            CellPainter result = (CellPainter)MemberwiseClone();

            //Clone the border attributes.
            result.LeftBorder = (BorderAttribute)this.LeftBorder.Clone();
            result.LowerBorder = (BorderAttribute)this.LowerBorder.Clone();
            result.RightBorder = (BorderAttribute)this.RightBorder.Clone();
            result.UpperBorder = (BorderAttribute)this.UpperBorder.Clone();

            //Clone side images.
            if (leftSideImage != null)
            {
                result.leftSideImage = (Image)leftSideImage.Clone();
            }

            if (rightSideImage != null)
            {
                result.rightSideImage = (Image)rightSideImage.Clone();
            }

            //Clone the string format.
            if (this.stringFormat != null)
            {
                result.stringFormat = (StringFormat)stringFormat.Clone();
            }

            //Null move.
            result.graphics = null;
            result.stockPen = null;
            result.stockSolidBrush = null;

            return result;
        }

        /// <summary>
        /// Turns off indentation, symbol and all three areas; OnPaint still recomputes
        /// showRightArea from the cell style on every paint.
        /// </summary>
        public void HideCellAreas()
        {
            this.IndentationCount = 0;
            this.ShowExpandCollapseSymbol = false;
            this.ShowCenterArea = false;
            this.ShowLeftArea = false;
            this.ShowRightArea = false;
        }

        /// <summary>
        /// Copies the base appearance onto the given painter and returns it. Setting AssociatedGrid
        /// runs InitializeProperties on the target before the colors are copied, so the copied
        /// values win. ExpandCollapseImageColor and IndentRectColor are not copied; if empty they
        /// are filled at that step from the target's colors as they stand then. Side images, string
        /// format, indentation and draw method are not copied.
        /// </summary>
        public CellPainter CloneBase(CellPainter cellPainter)
        {
            cellPainter.AssociatedCell = this.AssociatedCell;
            cellPainter.AssociatedGrid = this.AssociatedGrid;
            cellPainter.BackColor = this.BackColor;
            cellPainter.Font = this.Font;
            cellPainter.ForeColor = this.ForeColor;
            cellPainter.TopLightBar = this.TopLightBar;
            cellPainter.LeftLightBar = this.LeftLightBar;
            cellPainter.IndentLineColor = this.IndentLineColor;
            cellPainter.FinishedSelectionColor = this.FinishedSelectionColor;
            cellPainter.LightColor = this.LightColor;
            cellPainter.LeftBorder = this.LeftBorder.Clone() as BorderAttribute;
            cellPainter.LowerBorder = this.LowerBorder.Clone() as BorderAttribute;
            cellPainter.RightBorder = this.RightBorder.Clone() as BorderAttribute;
            cellPainter.UpperBorder = this.UpperBorder.Clone() as BorderAttribute;
            return cellPainter;
        }
        #endregion Construction

        #region Draw nonclosed lines

        /// <summary>
        /// Get horizontal border lines(GridController is in normal mode),adjust x1 and x2
        /// </summary>
        /// <param name="lineStyle">borderAttrib.LineStyle:use to judge where this line is normal or nonclosed</param>
        /// <param name="x1">The coordinates of start point.Remember to send as ref position</param> 
        /// <param name="x2">The coordinates of end point.Remember to send as ref position</param>  
        protected void HorizontalLineTransform(LineStyles lineStyle, ref int x1, ref int x2)
        {
            // Pulls both ends in by 4 pixels for nonclosed lines longer than 8 pixels, for example
            // 0..20 becomes 4..16 while 0..8 is left whole.
            if ((lineStyle == LineStyles.Nonclosed) && (x2 - x1 > gapInPixelForNonclosed * 2))
            {
                x1 = x1 + gapInPixelForNonclosed;
                x2 = x2 - gapInPixelForNonclosed;
            }
        }

        /// <summary>
        /// Get vertical line(GridController is in normal mode),adjust y1 and y2
        /// </summary>
        /// <param name="lineStyle">borderAttrib.LineStyle ,use to judge where this line is normal or nonclosed</param>
        /// <param name="y1">The coordinates of start point.Remember to send as ref position</param> 
        /// <param name="y2">The coordinates of end point.Remember to send as ref position</param> 
        protected void VerticalLineTransform(LineStyles lineStyle, ref int y1, ref int y2)
        {
            // Same rule as the horizontal case applied to y; a 20-pixel-high cell with a nonclosed
            // vertical border draws from 4 to 16.
            if ((lineStyle == LineStyles.Nonclosed) && (y2 - y1 > gapInPixelForNonclosed * 2))
            {
                y1 = y1 + gapInPixelForNonclosed;
                y2 = y2 - gapInPixelForNonclosed;
            }
        }


        /// <summary>
        /// Draws the border line of a specified border.
        /// </summary>
        /// <param name="borderAttrib">The border of which the line
        /// is drawn.</param>
        protected void DrawBorderLine(BorderAttribute borderAttrib, int x1, int y1, int x2, int y2)
        {
            // A border of width zero draws nothing; the stock pen takes the border's color and
            // width before the line is drawn.
            if (borderAttrib.Width > 0)
            {
                // Nonclosed border or not
                this.StockPen.Color = borderAttrib.Color;
                this.StockPen.Width = borderAttrib.Width;

                //Not Nonclosed border
                if (x2 > x1)
                {
                    // Only the axis the line runs along is shortened, since a vertical line has x1
                    // equal to x2 and a horizontal one has y1 equal to y2.
                    HorizontalLineTransform(borderAttrib.LineStyle, ref x1, ref x2);
                }

                if (y2 > y1)
                {
                    VerticalLineTransform(borderAttrib.LineStyle, ref y1, ref y2);
                }

                this.graphics.DrawLine(this.StockPen, x1, y1, x2, y2);
            }
        }

        #endregion Draw Nonclosed lines

        #region Light Bar
        /// <summary>
        /// Gets or sets the light color.
        /// </summary>
        public Color LightColor
        {
            get { return this.lightColor; }
            set { this.lightColor = value; }
        }

        public bool TopLightBar
        {
            get { return this.topLightBar; }
            set { this.topLightBar = value; }
        }

        public bool LeftLightBar
        {
            get { return this.leftLightBar; }
            set { this.leftLightBar = value; }
        }

        /// <summary>
        /// Draws one-pixel highlight lines just inside the left and top borders, then shrinks
        /// inBorderRectangle and usableRectangle by one pixel on each drawn side so later steps do
        /// not paint over them; OnPaint calls it after DrawBorderLines and before the hierarchy and
        /// side areas, which read the adjusted rectangles.
        /// </summary>
        public void DrawLightBar()
        {
            if (leftLightBar || topLightBar)
            {
                this.StockPen.Color = lightColor;
                this.StockPen.Width = 1.0F;

                //Light bar to the left
                if (leftLightBar)
                {
                    // The line sits one pixel left of inBorderRectangle.Left, that is at x equal
                    // to LeftBorder.Width minus 1.
                    int lightBarX = this.inBorderRectangle.Left;
                    int lightBarX2 = lightBarX;
                    int lightBarY1 = clientRectangle.Top;
                    // A closed upper border is skipped; a nonclosed one leaves the corner open, so
                    // the bar starts at the top edge.
                    if (this.upperBorder.LineStyle != LineStyles.Nonclosed)
                    {
                        lightBarY1 = lightBarY1 + this.upperBorder.Width;
                    }

                    int lightBarY2 = clientRectangle.Bottom - 1;//Compensate for a border to the bottom.
                    if (this.lowerBorder.LineStyle != LineStyles.Nonclosed)
                    {
                        lightBarY2 = lightBarY2 - this.lowerBorder.Width;
                    }

                    // When the left border itself is nonclosed, the bar spans the full height and
                    // gets the same 4-pixel end gaps as the border line, so the two line up.
                    if (this.leftBorder.LineStyle == LineStyles.Nonclosed)
                    {
                        lightBarY1 = this.clientRectangle.Top;
                        lightBarY2 = this.clientRectangle.Bottom;
                        this.VerticalLineTransform(this.LeftBorder.LineStyle, ref lightBarY1, ref lightBarY2);
                    }
                    this.graphics.DrawLine(this.StockPen, lightBarX - 1, lightBarY1, lightBarX2 - 1, lightBarY2);
                }

                //Light bar to the top
                if (topLightBar)
                {
                    // Mirrors the left bar: y is one pixel above inBorderRectangle.Y, the ends
                    // avoid closed side borders, and a nonclosed upper border gives full width
                    // with 4-pixel gaps.
                    int topY = this.inBorderRectangle.Y;
                    int topY2 = topY;
                    int topX1 = clientRectangle.Left;
                    if (this.leftBorder.LineStyle != LineStyles.Nonclosed)
                    {
                        topX1 = topX1 + this.leftBorder.Width;
                    }

                    int topX2 = clientRectangle.Right - 1;//Compensate for a border to the right.
                    if (this.rightBorder.LineStyle != LineStyles.Nonclosed)
                    {
                        topX2 = topX2 - this.rightBorder.Width;
                    }

                    if (this.upperBorder.LineStyle == LineStyles.Nonclosed)
                    {
                        topX1 = this.clientRectangle.Left;
                        topX2 = this.clientRectangle.Right;
                        this.HorizontalLineTransform(this.upperBorder.LineStyle, ref topX1, ref topX2);
                    }
                    this.graphics.DrawLine(this.StockPen, topX1, topY - 1, topX2, topY2 - 1);
                }

                //Adjust the rectangles
                if (leftLightBar)
                {
                    // Done after both bars are drawn, so the top bar's coordinates come from the
                    // unshifted rectangle.
                    this.inBorderRectangle.X = this.inBorderRectangle.X + 1;
                    this.inBorderRectangle.Width = this.inBorderRectangle.Width - 1;
                    this.usableRectangle.X = this.usableRectangle.X + 1;
                    this.usableRectangle.Width = this.usableRectangle.Width - 1;
                }

                if (topLightBar)
                {
                    this.inBorderRectangle.Y = this.inBorderRectangle.Y + 1;
                    this.inBorderRectangle.Height = this.inBorderRectangle.Height - 1;
                    this.usableRectangle.Y = this.usableRectangle.Y + 1;
                    this.usableRectangle.Height = this.usableRectangle.Height - 1;
                }
            }
        }
        #endregion Light Bar 

        #region Draw border
        /// <summary>
        /// For a 100x20 cell with all borders 1 and one indentation level at scale 1, this gives
        /// inBorder (1,1,97,18) and usable (13,1,85,18); the width loses one extra pixel beyond the
        /// borders. Reading IndentationAreaWidth requires AssociatedGrid to be set.
        /// </summary>
        protected void InitializeRectangles(Rectangle cellRectangle)
        {
            //Set client rectangle witdth height.
            this.clientRectangle = cellRectangle;
            this.clientRectangle.X = 0;
            this.clientRectangle.Y = 0;

            //Set text rectangle.
            this.inBorderRectangle.X = clientRectangle.X + LeftBorder.Width;
            this.inBorderRectangle.Y = clientRectangle.Y + UpperBorder.Width;

            this.inBorderRectangle.Width = clientRectangle.Width - LeftBorder.Width - RightBorder.Width - 1;
            this.inBorderRectangle.Height = clientRectangle.Height - UpperBorder.Width - LowerBorder.Width;
            this.usableRectangle = inBorderRectangle;
            this.usableRectangle.X = usableRectangle.X + IndentationAreaWidth;
            this.usableRectangle.Width = usableRectangle.Width - IndentationAreaWidth;
        }

        protected void DrawBorderLines()
        {
            //Get borders rectangle.
            int right = this.clientRectangle.Width - (this.RightBorder.Width + 1) / 2;
            int bottom = this.clientRectangle.Height - (this.LowerBorder.Width + 1) / 2;
            int left = this.LeftBorder.Width / 2;
            int top = this.UpperBorder.Width / 2;
            int borderBottom = this.clientRectangle.Height;
            int borderRight = this.clientRectangle.Width;

            //Clear the cell.
            this.StockSolidBrush.Color = this.BackColor;
            this.graphics.FillRectangle(this.StockSolidBrush, this.clientRectangle);

            //Draw border lines
            this.DrawBorderLine(this.LeftBorder, left, 0, left, borderBottom);
            this.DrawBorderLine(this.RightBorder, right, 0, right, borderBottom);
            // Horizontal lines start after closed vertical borders so corners are not drawn twice;
            // a nonclosed vertical border contributes 0, so the horizontal line spans to the edge
            // before its own 4-pixel gaps.
            int dx = this.LeftBorder.LineStyle != LineStyles.Nonclosed ? this.LeftBorder.Width : 0;
            int dx2 = this.RightBorder.LineStyle != LineStyles.Nonclosed ? this.RightBorder.Width : 0;
            this.DrawBorderLine(this.LowerBorder, dx, bottom, borderRight - dx2 - 1, bottom);
            this.DrawBorderLine(this.UpperBorder, dx, top, borderRight - dx2 - 1, top);
        }
        #endregion Draw Border

        #region Draw Hierarchy Area
        public int IndentationCount
        {
            get { return this.indentationCount; }
            set { this.indentationCount = value; }
        }

        /// <summary>
        /// Scaled width of all levels; with scale factor 1.5 and two levels, IndentationWidth is 18
        /// and this returns 36.
        /// </summary>
        public int IndentationAreaWidth
        {
            get { return this.IndentationWidth * this.IndentationCount; }
        }

        protected int IndentationWidth
        {
            // Convert.ToInt32 rounds to the nearest integer, with ties going to the even value, so
            // small scale changes can shift the width by a pixel.
            get { return Convert.ToInt32(CellPainter.indentationWidth * this.AssociatedGrid.scaleFactorDx); }
        }


        public DrawMethodBool ExpandCollapseDrawMethod
        {
            get { return this.expandCollapseDrawMethod; }
            set { this.expandCollapseDrawMethod = value; }
        }

        public bool ShowExpandCollapseSymbol
        {
            get { return this.showExpandCollapseSymbol; }
            set { this.showExpandCollapseSymbol = value; }
        }

        protected int ExpandCollapseSymbolWidth
        {
            get { return Convert.ToInt32(CellPainter.expandCollapseSymbolWidth * this.AssociatedGrid.scaleFactorDx); }
        }

        public Color ExpandCollapseImageColor
        {
            get { return this.expandCollapseImageColor; }
            set { this.expandCollapseImageColor = value; }
        }

        public Color IndentRectColor
        {
            get { return this.indentRectColor; }
            set { this.indentRectColor = value; }
        }

        public Color IndentLineColor
        {
            get { return this.indentLineColor; }
            set { this.indentLineColor = value; }
        }

        /// <summary>
        /// Fills the indentation strip, draws a one-pixel separator at the right end of each level
        /// and, when enabled, the expand/collapse symbol in the last level. It also records
        /// expandCollapseRect for HitTest; every path that draws no symbol resets it to empty.
        /// </summary>
        protected void DrawHierarchyAreas()
        {
            if (this.IndentationCount > 0)
            {
                this.StockSolidBrush.Color = this.IndentRectColor;
                this.graphics.FillRectangle(this.StockSolidBrush, this.InBorderRectangle.X, this.InBorderRectangle.Y,
                    this.IndentationAreaWidth, this.InBorderRectangle.Height);

                // Draw indentation lines
                this.StockPen.Color = this.indentLineColor;
                this.StockPen.Width = 1.0F;
                // Separators fall at inBorder.X + k*IndentationWidth - 1 for k = 1..count; with
                // X=1 and width 12 they are at 12 and 24.
                int indentedLinePositionX = this.InBorderRectangle.X + this.IndentationWidth - 1;
                for (int i = 0; i < this.IndentationCount; i++)
                {

                    this.graphics.DrawLine(this.StockPen,
                        indentedLinePositionX + i * this.IndentationWidth,
                        this.InBorderRectangle.Top,
                        indentedLinePositionX + i * this.IndentationWidth,
                        this.InBorderRectangle.Bottom);
                }

                // Draw expand / collapse symbol
                if (this.ShowExpandCollapseSymbol)
                {
                    if (expandCollapseDrawMethod != null)
                    {
                        Rectangle rect = new Rectangle();
                        // Centers the symbol vertically and inside the last level minus its
                        // separator; with width 12, symbol 8, two levels and inBorder (1,1,..,18)
                        // the symbol is at (14,6) and 8 pixels wide.
                        rect.Y = this.InBorderRectangle.Y + (this.InBorderRectangle.Height - this.ExpandCollapseSymbolWidth) / 2;
                        rect.X = this.InBorderRectangle.X + this.IndentationWidth * (this.IndentationCount - 1) + (this.IndentationWidth - 1 - this.ExpandCollapseSymbolWidth) / 2;
                        rect.Height = rect.Width = this.ExpandCollapseSymbolWidth;

                        // Set pen stuff
                        this.StockPen.Color = this.ExpandCollapseImageColor;
                        this.StockPen.Width = 1;

                        // Reads the row's Expanded state through the cell, so the cell must have
                        // an associated row when a symbol is shown.
                        expandCollapseDrawMethod(this.graphics, rect, this.StockPen, !this.associatedCell.AssociatedRow.Expanded);
                        // The clickable area is the whole last level column minus its separator
                        // and is larger than the symbol itself.
                        this.expandCollapseRect.Y = this.InBorderRectangle.Y;
                        this.expandCollapseRect.Height = this.InBorderRectangle.Height;
                        this.expandCollapseRect.X = this.InBorderRectangle.X + this.IndentationWidth * (this.IndentationCount - 1);
                        this.expandCollapseRect.Width = this.IndentationWidth - 1;
                    }
                    else
                    {
                        this.expandCollapseRect = Rectangle.Empty;
                    }
                }
                else
                {
                    this.expandCollapseRect = Rectangle.Empty;
                }
            }
            else
            {
                this.expandCollapseRect = Rectangle.Empty;
            }
        }

        #endregion

        #region Left Side Area

        public Image LeftSideImage
        {
            get { return this.leftSideImage; }
            set { this.leftSideImage = value; }
        }

        public bool ShowLeftArea
        {
            get { return this.showLeftArea; }
            set { this.showLeftArea = value; }
        }

        /// <summary>
        /// Draws the image at its natural size at the usable top-left, then moves the usable left
        /// edge past it; OnPaint calls this after DrawRightSideArea.
        /// </summary>
        protected virtual void DrawLeftSideArea()
        {
            if (this.showLeftArea && (this.leftSideImage != null))
            {
                this.graphics.DrawImage(this.leftSideImage, this.usableRectangle.X, this.usableRectangle.Y);
                this.usableRectangle.Width = this.usableRectangle.Width - this.leftSideImage.Width;
                this.usableRectangle.X = this.usableRectangle.X + this.leftSideImage.Width;
            }
        }

        #endregion

        #region Right Side Area

        public Image RightSideImage
        {
            get { return this.rightSideImage; }
            set { this.rightSideImage = value; }
        }

        public bool ShowRightArea
        {
            get { return this.showRightArea; }
            set { this.showRightArea = value; }
        }

        /// <summary>
        /// Right-aligns the image in the usable area and shrinks only the width, so the left edge
        /// stays for the left image.
        /// </summary>
        protected virtual void DrawRightSideArea()
        {
            if (this.showRightArea && (this.rightSideImage != null))
            {
                this.graphics.DrawImage(this.rightSideImage, this.usableRectangle.Right - this.rightSideImage.Width, this.usableRectangle.Y);
                this.usableRectangle.Width = this.usableRectangle.Width - this.rightSideImage.Width;
            }
        }

        #endregion

        #region Center Area

        public bool ShowCenterArea
        {
            get { return this.showCenterArea; }
            set { this.showCenterArea = value; }
        }

        /// <summary>
        /// Paints nothing here; derived painters draw the cell content, and HitTest reports the
        /// remaining usable rectangle as String.
        /// </summary>
        protected virtual void DrawCenterArea()
        {
        }
        #endregion

        #region Restriction
        /// <summary>
        /// Restores the saved colors first, then applies read-only and invalid in that order, so a
        /// cell with both gets gray text on the invalid back color; a cell without data keeps the
        /// configured colors.
        /// </summary>
        protected void HandleCellRestrictions()
        {
            this.foreColor = this.foreColorSav;
            this.backColor = this.backColorSav;

            if (this.AssociatedCell.CellData != null)
            {
                // Draw with readonly restriction
                if ((this.AssociatedCell.CellData.CellRestriction & CellDescription.CellRestrictions.ReadOnly) != 0)
                {
                    this.PepareReadOnlyDraw();
                }

                // Draw with invalid restriction
                if ((this.AssociatedCell.CellData.CellRestriction & CellDescription.CellRestrictions.Invalid) != 0)
                {
                    this.PrepareInvalidDraw();
                }
            }
        }

        #endregion

        #region Draw the cell
        /// <summary>
        /// Paints the cell
        /// </summary>
        public virtual Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            // The sender must be a Cell; the rectangles and overlay areas are rebuilt before any
            // drawing, since every later step reads them.
            this.AssociatedCell = (Cell)sender;
            this.InitializeRectangles(e.CellRectangle);
            this.SetDragDropFrame();
            this.SetAutoFilloutArea();

            // Disposing here makes a Graphics returned by an earlier OnPaint on this painter
            // unusable once the next paint begins.
            if (this.graphics != null)
            {
                this.graphics.Dispose();
            }

            this.graphics = Graphics.FromImage(e.GridImage);
            // Translates to the cell location so every step can draw from (0,0) using
            // clientRectangle.
            this.graphics.TranslateTransform(e.CellRectangle.Location.X, e.CellRectangle.Location.Y);

            // Must precede DrawBorderLines, whose background fill uses the restriction-adjusted
            // BackColor.
            this.HandleCellRestrictions();
            this.DrawBorderLines();
            this.DrawLightBar();

            //Prepare the right side, so we know is we need to paint it.
            this.showRightArea = ((this.AssociatedCell.CellStyle & Cell.CellStyles.EditButtonVisible) != 0) &&
                (this.AssociatedCell.CellData == null ||
                ((this.AssociatedCell.CellData.CellRestriction & CellDescription.CellRestrictions.ReadOnly) == 0));

            this.DrawHierarchyAreas();
            this.DrawRightSideArea();
            this.DrawLeftSideArea();
            this.DrawCenterArea();

            // Do the row, if the cell is selected.
            if (this.AssociatedCell != null && (this.AssociatedCell.CellStyle & Cell.CellStyles.Selected) != 0)
            {
                Color selectionColor = this.finishedSelectionColor;
                this.StockSolidBrush.Color = selectionColor;
                this.graphics.FillRectangle(this.StockSolidBrush, this.clientRectangle);
            }

            this.DrawDragAndDropBorders();
            this.DrawAutoFilloutArea();
            // After the clip and translation, a caller drawing at (0,0) lands at the usable
            // top-left and cannot spill into borders, indentation or side images.
            this.graphics.SetClip(this.usableRectangle);
            this.graphics.TranslateTransform(this.usableRectangle.Location.X, this.usableRectangle.Y);

            // Only the pen and brush are released; the returned Graphics stays open for the caller
            // until the next paint or Dispose.
            this.DisposeStockObjects();

            return this.graphics;
        }
        #endregion


        #region Read Attribute

        /// <summary>
        /// Returns the content's attribute value as text, or an empty string when the cell, data,
        /// content or value is null; any exception from reading is swallowed and also yields an
        /// empty string.
        /// </summary>
        public virtual String ReadCellDataToString()
        {
            string readValue = string.Empty;
            try
            {
                if (this.AssociatedCell != null && this.AssociatedCell.CellData != null &&
                    this.AssociatedCell.CellData.Content != null)
                {
                    object readObject = this.AssociatedCell.CellData.Content.ReadAttribute();
                    if (readObject != null)
                    {
                        readValue = readObject.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }

            return readValue;
        }

        #endregion

        #region Initialize Properties

        // Sets the foreColor, font and backColor to the associatedGrid
        // properties if not set.
        private void InitializeProperties()
        {
            if (this.ForeColor.IsEmpty)
            {
                this.ForeColor = this.AssociatedGrid.ForeColor;
            }

            if (this.Font == null)
            {
                this.Font = this.AssociatedGrid.Font;
            }

            if (this.BackColor.IsEmpty)
            {
                this.BackColor = this.AssociatedGrid.BackColor;
            }

            if (this.UpperBorder.Color.IsEmpty)
            {
                this.UpperBorder.Color = this.AssociatedGrid.BorderColor;
            }

            if (this.LowerBorder.Color.IsEmpty)
            {
                this.LowerBorder.Color = this.AssociatedGrid.BorderColor;
            }

            if (this.LeftBorder.Color.IsEmpty)
            {
                this.LeftBorder.Color = this.AssociatedGrid.BorderColor;
            }

            if (this.RightBorder.Color.IsEmpty)
            {
                this.RightBorder.Color = this.AssociatedGrid.BorderColor;
            }

            // These derived colors are filled after fore and back colors, so with nothing
            // configured they follow the grid's defaults.
            if (this.ExpandCollapseImageColor.IsEmpty)
            {
                this.ExpandCollapseImageColor = this.ForeColor;
            }

            if (this.IndentRectColor.IsEmpty)
            {
                this.IndentRectColor = this.BackColor;
            }

            if (this.IndentLineColor.IsEmpty)
            {
                this.IndentLineColor = this.ForeColor;
            }
        }
        #endregion Initialize Properties

        #region Events
        /// <summary>
        /// Empty hook; derived painters override it to react when the cell's data changes.
        /// </summary>
        protected internal virtual void OnCellDataChanged(AttributeChangeEventArgs args)
        {
        }
        #endregion Events

        #region Helper Functions
        /// <summary>
        /// Turns a grid point into cell-local coordinates using the cell origin x,y, then tests the
        /// rectangles from the last paint. Later checks override earlier ones, so an auto-fill
        /// corner beats a drag-drop strip, which beats the area inside the borders. A point on a
        /// border outside any overlay returns None.
        /// </summary>
        protected internal CellAreas HitTest(int x, int y, Point location)
        {
            CellAreas hitArea = CellAreas.None;

            Point hitPoint = new Point(location.X - x, location.Y - y);

            //Check for Indentation, ExpandCollapse and EditButton
            if (this.InBorderRectangle.Contains(hitPoint))
            {
                if (this.UsableRectangle.Contains(hitPoint))
                {
                    hitArea = CellAreas.String;
                }
                else
                {
                    // Any in-border point outside the usable area and not left of the indentation
                    // width, such as the right-side image strip, reports EditButton.
                    if (hitPoint.X < this.IndentationAreaWidth)
                    {
                        if (this.expandCollapseRect.Contains(hitPoint))
                        {
                            hitArea = CellAreas.ExpandCollapse;
                        }
                        else
                        {
                            hitArea = CellAreas.Indentation;
                        }
                    }
                    else
                    {
                        hitArea = CellAreas.EditButton;
                    }
                }
            }

            //Check DragDropFrame
            if (this.DragDropFrameHitTest(hitPoint) != Cell.DragDropPaintings.None)
            {
                hitArea = CellAreas.DragDropFrame;
            }

            //Check AutoFillout-Area
            if (this.AutoFilloutHitTest(hitPoint) != Cell.AutoFilloutPaintings.None)
            {
                hitArea = CellAreas.AutoFilloutArea;
            }

            return hitArea;
        }
        /// <summary>
        /// Measures the character range in a 1000x1000 layout and returns its right edge truncated
        /// to an int, so the leading offset of the bounds counts toward the width; an empty string
        /// returns 0 without measuring.
        /// </summary>
        protected static int MeasureDisplayStringWidth(Graphics graphics, string text,
             Font font)
        {
            int width = 0;

            if (text == string.Empty)
            {
                return width;
            }

            using (StringFormat format = new StringFormat())
            {
                RectangleF rect = new RectangleF(0, 0, 1000, 1000);
                CharacterRange[] ranges = { new CharacterRange(0, text.Length) };

                format.SetMeasurableCharacterRanges(ranges);
                rect = graphics.MeasureCharacterRanges(text, font, rect, format)[0].GetBounds(graphics);
                width = (int)rect.Right;
            }

            return width;
        }

        /// <summary>
        /// Returns the text unchanged if it fits usableRectangle from the last paint; otherwise it
        /// searches for the longest prefix that still fits with OverrunString appended. For 10
        /// characters where 6 fit, it tries 5 (fits), 8 (too wide), 6 (fits), 7 (too wide), then
        /// returns the first 6 plus "...".
        /// </summary>
        public string GetCellString(Graphics g, string cellString)
        {
            {
                if (CellPainter.MeasureDisplayStringWidth(g, cellString, this.Font) > usableRectangle.Width)
                {
                    int high = (cellString.Length + 1) / 2;
                    int low = cellString.Length / 2;
                    int pos = high;
                    int maxpos = 0;
                    bool BolSearchFinished = false;

                    while (!BolSearchFinished)
                    {
                        string testString = cellString.Substring(0, pos) + OverrunString;
                        if (CellPainter.MeasureDisplayStringWidth(g, testString, this.Font) > usableRectangle.Width)
                        {
                            // After a miss, the step halves and pos moves back; a step of 1 is
                            // zeroed so the next miss ends the search.
                            low = ((high + 1) / 2);
                            high = high / 2;
                            pos = pos - low;

                            if (low == 0)
                            {
                                BolSearchFinished = true;
                            }

                            if (low == 1)
                            {
                                low = 0;
                            }
                        }
                        else
                        {
                            // After a fit, pos is kept in maxpos and the step forward halves; a
                            // step of 0 ends the search, and if no prefix fit, maxpos stays 0 and
                            // only OverrunString is returned.
                            high = ((low + 1) / 2);
                            low = low / 2;
                            maxpos = pos;
                            pos = pos + high;

                            if (high == 0)
                            {
                                BolSearchFinished = true;
                            }

                            if (high == 1)
                            {
                                high = 0;
                            }
                        }
                    }
                    return cellString.Substring(0, maxpos) + OverrunString;
                }
                else
                {
                    return cellString;
                }
            }
        }

        /// <summary>
        /// Disposes the string format, both side images, the stock objects and the last Graphics,
        /// and drops the grid and cell references; the font is not disposed. An image assigned
        /// through LeftSideImage or RightSideImage is disposed here, while Clone gives each copy
        /// its own image.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.stringFormat != null)
            {
                this.stringFormat.Dispose();
                this.stringFormat = null;
            }

            if (this.leftSideImage != null)
            {
                this.leftSideImage.Dispose();
                this.leftSideImage = null;
            }

            if (this.rightSideImage != null)
            {
                this.rightSideImage.Dispose();
                this.rightSideImage = null;
            }

            DisposeStockObjects();

            if (this.graphics != null)
            {
                this.graphics.Dispose();
                this.graphics = null;
            }

            this.associatedGrid = null;
            this.associatedCell = null;
        }

        #endregion Helper Functions
    }
}
