using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    /// <summary>
    /// Calculates and draws auto scrolling area and direction buttons.
    /// Automatically calculate new autoscrolling region after FontChange event.
    /// </summary>
    public class AutoScrollingManager : IDisposable
    {
        /// <summary>
        /// Edge band thickness in pixels; also the size of both arrow bitmaps.
        /// </summary>
        private const int autoScrollAreaSize = 22;// Size of auto scroll area.
        private const int triangleBaseWidth = 12; // Size of triangle in buttons
        private const int triangleHeight = 8;     // Size of triangle in buttons
        private SelectionManager selectionManager; // Associated selection manager.
        private Rectangle topArea = new Rectangle(0, 0, 0, 0);
        private Rectangle bottomArea = new Rectangle(0, 0, 0, 0);
        private Rectangle leftArea = new Rectangle(0, 0, 0, 0);
        private Rectangle rightArea = new Rectangle(0, 0, 0, 0);
        private Rectangle rightTopArea = new Rectangle(0, 0, 0, 0);
        private Rectangle rightBottomArea = new Rectangle(0, 0, 0, 0);
        private Rectangle leftTopArea = new Rectangle(0, 0, 0, 0);
        private Rectangle leftBottomArea = new Rectangle(0, 0, 0, 0);
        private Rectangle autoScrollRegion;        // Current auto scroll region.
        private SelectionManager.MovingDirections currentDirection;
        /// <summary>
        /// Alpha 30 darkens the band slightly while the cells beneath remain visible.
        /// </summary>
        private readonly Color autoScrollAreaBackColor = Color.FromArgb(30, 0, 0, 0);
        private readonly Color autoScrollArrowColor = Color.FromArgb(100, 255, 0, 0);
        private Rectangle previousAutoScrollArea = Rectangle.Empty;
        private Font autoScrollAreaFont;
        private Image oneArrowImage;
        private Image twoArrowImage;


        /// <summary>
        /// Throws GridException when selectionManager is null. The font is set before the areas are
        /// built, and the FontChanged hook is added last.
        /// </summary>
        public AutoScrollingManager(SelectionManager selectionManager)
        {
            this.selectionManager = selectionManager;

            if (this.selectionManager == null)
            {
                throw new GridException("Associated selectionManager may not be null", GridException.ReasonID.MissingData);
            }

            AutoScrollAreaFont = CloneFontAndBold(this.selectionManager.grid.Font);
            InitializeInternal();
            InitializeAutoScrollArea();
            HookEvents();
        }
        #region Properties
        /// <summary>
        /// The setter disposes the font it replaces, so a font assigned here is owned by this
        /// manager and must not be shared.
        /// </summary>
        private System.Drawing.Font AutoScrollAreaFont
        {
            set
            {
                if (autoScrollAreaFont != value)
                {
                    if (autoScrollAreaFont != null)
                    {
                        autoScrollAreaFont.Dispose();
                        autoScrollAreaFont = null;
                    }
                    autoScrollAreaFont = value;
                }
            }
            get
            {
                return autoScrollAreaFont;
            }
        }
        public Rectangle ScrollArea
        {
            get
            {
                return autoScrollRegion;
            }
        }
        public SelectionManager.MovingDirections ScrollAreaDirection
        {
            get
            {
                return currentDirection;
            }
        }
        #endregion //Properties

        #region Event Handling
        private void HookEvents()
        {
            if (this.selectionManager != null && this.selectionManager.grid != null)
            {
                this.selectionManager.grid.FontChanged += new EventHandler(OnGridFontChanged);
            }
        }

        private void UnHookEvents()
        {
            if (this.selectionManager != null && this.selectionManager.grid != null)
            {
                this.selectionManager.grid.FontChanged -= new EventHandler(OnGridFontChanged);
            }
        }

        private void OnGridFontChanged(object sender, EventArgs args)
        {
            if (this.selectionManager != null && this.selectionManager.grid != null)
            {
                // The grid font is cloned rather than referenced, so disposing the old bold font
                // never touches the grid's font.
                AutoScrollAreaFont = CloneFontAndBold(this.selectionManager.grid.Font);
            }
        }
        #endregion EventHandling
        /// <summary>
        /// Clone the given font and return clone with bold option
        /// </summary>
        /// <param name="fontToClone">Font that will be cloned.</param>
        /// <returns>Cloned and modified font</returns>
        private Font CloneFontAndBold(Font fontToClone)
        {
            // A null font is returned as it is, so the area font can stay null.
            Font modifiedFont = fontToClone;

            if (fontToClone != null)
            {
                try
                {
                    // Some font families have no bold face; the constructor then throws
                    // ArgumentException and a plain clone is used instead.
                    modifiedFont = new Font(fontToClone, fontToClone.Style | FontStyle.Bold);
                }
                catch (ArgumentException)
                {
                    // The bold is not supported for the given font
                    modifiedFont = (Font)fontToClone.Clone();
                }
            }

            return modifiedFont;
        }

        /// <summary>
        /// Gets height of the auto scroll area horizontal part.
        /// </summary>
        /// <returns>Height of the auto scroll area horizontal part.</returns>
        public int GetHorizontalAreaHeight()
        {
            int retValue = 0;
            if (((currentDirection & SelectionManager.MovingDirections.Top) != 0) || ((currentDirection & SelectionManager.MovingDirections.Bottom) != 0))
            {
                retValue = autoScrollRegion.Height;
            }
            return retValue;
        }
        /// <summary>
        /// Gets width of the left auto scroll area.
        /// </summary>
        /// <returns>Width of the left auto scroll area.</returns>
        public int GetLeftAreaWidth()
        {
            int retValue = 0;
            if ((currentDirection & SelectionManager.MovingDirections.Left) != 0)
            {
                retValue = autoScrollRegion.Width;
            }
            return retValue;
        }
        /// <summary>
        /// Gets height of the top auto scroll area.
        /// </summary>
        /// <returns>Height of the top auto scroll area.</returns>
        public int GetTopAreaHeight()
        {
            int retValue = 0;
            if ((currentDirection & SelectionManager.MovingDirections.Top) != 0)
            {
                retValue = autoScrollRegion.Height;
            }
            return retValue;
        }
        /// <summary>
        /// Gets width of the vertical part of the auto scroll area.
        /// </summary>
        /// <returns>Width of the vertical part of the auto scroll area.</returns>
        public int GetVerticalAreaWidth()
        {
            int retValue = 0;
            if (((currentDirection & SelectionManager.MovingDirections.Right) != 0) || ((currentDirection & SelectionManager.MovingDirections.Left) != 0))
            {
                retValue = autoScrollRegion.Width;
            }
            return retValue;
        }

        /// <summary>
        /// Initialize internals
        /// </summary>
        private void InitializeInternal()
        {
            autoScrollRegion = Rectangle.Empty;
            GetBoxImage1();
            GetBoxImage2();
        }

        #region Image
        /// <summary>
        /// Creates new image in size of auto scroll area(autoScrollAreaSize).
        /// Bitmap contains one arrow(a triangle) drawn to the middle of top area(vertical dimension).
        /// </summary>
        private void GetBoxImage1()
        {
            if (oneArrowImage != null)
            {
                oneArrowImage.Dispose();
            }

            oneArrowImage = new Bitmap(autoScrollAreaSize, autoScrollAreaSize);
            //Set selection color to arrow
            Point param = new Point(11, 7);
            using (Graphics g = Graphics.FromImage(oneArrowImage))
            {
                GridImages.DrawTriangle(g, param, triangleBaseWidth, triangleHeight, autoScrollArrowColor);
            }
        }

        /// <summary>
        /// Creates new image in size of auto scroll area(autoScrollAreaSize).
        /// Bitmap contains two arrows(two triangles). This image is used in corner areas of the
        /// selected area.
        /// </summary>
        private void GetBoxImage2()
        {
            if (twoArrowImage != null)
            {
                twoArrowImage.Dispose();
            }
            twoArrowImage = new Bitmap(autoScrollAreaSize, autoScrollAreaSize);
            using (Graphics g = Graphics.FromImage(twoArrowImage))
            {
                // A 2 pixel offset keeps the 20 by 20 triangle inside the 22 pixel bitmap.
                g.TranslateTransform(2, 2);
                GridImages.DrawTriangle(g, new Size(20, 20), autoScrollArrowColor);
            }
        }
        #endregion //Image

        /// <summary>
        /// Initialize AutoscrollAreas after size changing and font changing
        /// </summary>
        public void InitializeAutoScrollArea()
        {
            InitAutoScrollAreas();
        }
        // Initializes autoscroll areas depending surrounding rectangle
        private void InitAutoScrollAreas()
        {
            Rectangle rect = selectionManager.grid.ClientRectangle;
            topArea.Location = rect.Location;
            topArea.Width = rect.Width;
            topArea.Height = autoScrollAreaSize; // set default size        

            bottomArea.X = rect.X;
            // Uses rect.Height rather than rect.Bottom, so the band sits at the bottom edge only
            // while the client rectangle starts at y 0; the same holds for the right band with
            // rect.Width.
            bottomArea.Y = rect.Height - autoScrollAreaSize;
            bottomArea.Width = rect.Width;
            bottomArea.Height = autoScrollAreaSize; // set default size        

            leftArea.Location = rect.Location;
            leftArea.Width = autoScrollAreaSize;// set default size 
            leftArea.Height = rect.Height;

            rightArea.X = rect.Width - autoScrollAreaSize;
            rightArea.Y = rect.Y;
            rightArea.Width = autoScrollAreaSize; // set default size        
            rightArea.Height = rect.Height;

            rightTopArea = Rectangle.Intersect(rightArea, topArea);
            rightBottomArea = Rectangle.Intersect(rightArea, bottomArea);
            leftTopArea = Rectangle.Intersect(leftArea, topArea);
            leftBottomArea = Rectangle.Intersect(leftArea, bottomArea);
        }

        #region Autoscroll Initialization
        /// <summary>
        /// Initializes autoscroll for autofillout
        /// </summary>
        /// <param name="e">MouseEventArgs that includes all needed parameters.</param>
        /// <returns>true if autoscroll is made.</returns>
        public bool InitializeAutoScrollForAutoFillOut(MouseEventArgs e)
        {
            bool retValue = false;
            // Get the direction where the mouse cursor has moved.
            SelectionManager.MovingDirections direction = GetScrollDirection(e);

            // if there is no valid direction, but VirtualScrollType == Asynchronously and there are items to be inserted
            // move the cursor to the bottom destination
            if (direction == SelectionManager.MovingDirections.None && selectionManager.CanVirtualScroll && selectionManager.NumberOfRowsToBeInsertedForAutoFillOut > 0)
            {
                direction = SelectionManager.MovingDirections.Bottom;
            }

            // Checks if the destination has changed. The mouse can be moved from one autoscroll region to another.
            if (direction != ScrollAreaDirection)
            {
                // If at the moment the mouse moves it
                if (direction != SelectionManager.MovingDirections.None)
                {
                    retValue = SetScrollAreaForAutoFillOut(ImproveScrollDirection(direction));
                }

                // Set bottom region in case the default one was not created 
                if (!retValue)
                {
                    if (selectionManager.CanVirtualScroll && (direction == SelectionManager.MovingDirections.Bottom))
                    {
                        retValue = SetBottomScrollAreaForAutoFillOut(SelectionManager.MovingDirections.Bottom);
                    }
                    else
                    {
                        RemoveAutoScrollArea();
                    }
                }
            }
            else if (ScrollAreaDirection != SelectionManager.MovingDirections.None)
            {
                retValue = true;
            }

            return retValue;
        }

        /// <summary>
        /// Initializes autoscroll.
        /// </summary>
        /// <param name="e">MouseEventArgs that includes all needed parameters.</param>
        /// <returns>true if autoscroll is made.</returns>
        public bool InitAutoScroll(MouseEventArgs e)
        {
            bool retValue = false;
            // Gets the direction where the mouse cursor has moved.
            SelectionManager.MovingDirections direction = GetScrollDirection(e);

            // Checks if the destination has changed. The mouse ca be moved from to one autoscroll region to another.
            if (direction != ScrollAreaDirection)
            {
                // If at the moment the mouse is moved somewhere
                if (direction != SelectionManager.MovingDirections.None)
                {
                    retValue = SetScrollArea(ImproveScrollDirection(direction));
                }
                // if the mouse if not on the area.
                if (!retValue)
                {
                    // if scroll region is not empty
                    if (!ScrollArea.IsEmpty)
                    {
                        // Remove ScrollArea
                        RemoveAutoScrollArea();
                    }
                }
            }
            else if (ScrollAreaDirection != SelectionManager.MovingDirections.None)
            {
                retValue = true;
            }
            return retValue;
        }

        // Gets the direction where mouse cursor has moved..
        private SelectionManager.MovingDirections GetScrollDirection(MouseEventArgs e)
        {
            SelectionManager.MovingDirections direction = SelectionManager.MovingDirections.None;
            // Top takes priority over Bottom and Left over Right, so on a very small grid where
            // bands overlap only one of each pair is reported.
            if (topArea.Contains(e.X, e.Y))
            {
                direction |= SelectionManager.MovingDirections.Top;
            }
            else
            {
                if (bottomArea.Contains(e.X, e.Y))
                {
                    direction |= SelectionManager.MovingDirections.Bottom;
                }
            }
            if (leftArea.Contains(e.X, e.Y))
            {
                direction |= SelectionManager.MovingDirections.Left;
            }
            else
            {
                if (rightArea.Contains(e.X, e.Y))
                {
                    direction |= SelectionManager.MovingDirections.Right;
                }
            }

            return direction;
        }

        /// <summary>
        /// Removes every part of the direction in which the scrollbar is already at its limit, so a
        /// corner can become a single side or None. Top also stays while a virtual scroll is
        /// running.
        /// </summary>
        private SelectionManager.MovingDirections ImproveScrollDirection(SelectionManager.MovingDirections direction)
        {
            SelectionManager.MovingDirections retDirection = SelectionManager.MovingDirections.None;
            if ((direction & SelectionManager.MovingDirections.Top) != 0)
            {


                // The vertical limits come from the master grid's scroll manager, the horizontal
                // ones from this grid's.
                if (selectionManager.grid.MasterGrid.scrollManager.VerticalScrollbarValue > 0 || selectionManager.InVirtualScroll)
                {
                    retDirection |= SelectionManager.MovingDirections.Top;
                }
            }
            if ((direction & SelectionManager.MovingDirections.Bottom) != 0)
            {
                if (selectionManager.grid.MasterGrid.scrollManager.VerticalScrollbarValue < selectionManager.grid.MasterGrid.scrollManager.VerticalScrollbarMaxValue)
                {
                    retDirection |= SelectionManager.MovingDirections.Bottom;
                }
            }

            if ((direction & SelectionManager.MovingDirections.Left) != 0)
            {
                if (selectionManager.grid.scrollManager.HorizontalScrollbarValue > 0)
                {
                    retDirection |= SelectionManager.MovingDirections.Left;
                }
            }
            if ((direction & SelectionManager.MovingDirections.Right) != 0)
            {
                if (selectionManager.grid.scrollManager.HorizontalScrollbarValue < selectionManager.grid.scrollManager.HorizontalScrollbarMaxValue)
                {
                    retDirection |= SelectionManager.MovingDirections.Right;
                }
            }

            return retDirection;
        }

        private bool SetScrollAreaForAutoFillOut(SelectionManager.MovingDirections direction)
        {

            bool retValue = false;
            Rectangle rectToBeScrolled = GetAutoScrollArea(direction);

            // if rectToBeScrolled is not empty
            if (rectToBeScrolled != Rectangle.Empty)
            {
                // set region and direction for scroll if the scroll is possible
                if (selectionManager.CanScroll(direction) || (selectionManager.InVirtualScroll && (((int)direction & 1) > 0)))
                {

                    currentDirection = direction;
                    InitAutoScrollRegion(rectToBeScrolled);
                    retValue = true;
                }
            }


            return retValue;
        }

        /// <summary>
        /// Unlike SetScrollAreaForAutoFillOut, CanScroll is not checked here.
        /// </summary>
        private bool SetBottomScrollAreaForAutoFillOut(SelectionManager.MovingDirections direction)
        {
            bool retValue = false;
            Rectangle rectToBeScrolled = GetAutoScrollArea(direction);

            // if rectToBeScrolled is not empty
            if (rectToBeScrolled != Rectangle.Empty)
            {

                currentDirection = direction;
                InitAutoScrollRegion(rectToBeScrolled);
                retValue = true;
            }

            return retValue;
        }

        /// Initializes autoscroll region and area direction variables.
        private bool SetScrollArea(SelectionManager.MovingDirections direction)
        {
            bool retValue = false;
            Rectangle rectToBeScrolled = GetAutoScrollArea(direction);

            // if rectToBeScrolled is not empty
            if (rectToBeScrolled != Rectangle.Empty)
            {
                // set region and direction for scroll if the scroll is possible
                if (selectionManager.CanScroll(direction))
                {
                    currentDirection = direction;
                    InitAutoScrollRegion(rectToBeScrolled);
                    retValue = true;
                }
            }

            return retValue;
        }

        /// <summary>
        /// Returns autoscroll region depending of passed direction
        /// </summary>
        /// <param name="direction">Direction of the autoscrolling</param>
        /// <returns>Autoscroll rectangle</returns>
        private Rectangle GetAutoScrollArea(SelectionManager.MovingDirections direction)
        {
            Rectangle retRectangle = Rectangle.Empty;
            switch (direction)
            {
                case SelectionManager.MovingDirections.Top:
                    {
                        retRectangle = topArea;
                        break;
                    }
                case SelectionManager.MovingDirections.Bottom:
                    {
                        retRectangle = bottomArea;
                        break;
                    }
                case SelectionManager.MovingDirections.Left:
                    {
                        retRectangle = leftArea;
                        break;
                    }
                case SelectionManager.MovingDirections.Right:
                    {
                        retRectangle = rightArea;
                        break;
                    }
                case SelectionManager.MovingDirections.TopLeft:
                    {
                        retRectangle = leftTopArea;
                        break;
                    }
                case SelectionManager.MovingDirections.TopRight:
                    {
                        retRectangle = rightTopArea;
                        break;
                    }
                case SelectionManager.MovingDirections.BottomLeft:
                    {
                        retRectangle = leftBottomArea;
                        break;
                    }
                case SelectionManager.MovingDirections.BottomRight:
                    {
                        retRectangle = rightBottomArea;
                        break;
                    }
            }
            return retRectangle;
        }

        /// <summary>
        /// Clones the arrow bitmap for each paint so rotating it leaves the cached copy unchanged.
        /// The corner images are rotations of the bottom-right one.
        /// </summary>
        private Image GetImageForPaint(Image refreshImage)
        {
            Image retImg = null;

            switch (currentDirection)
            {
                case SelectionManager.MovingDirections.Top:
                    retImg = (Image)oneArrowImage.Clone();
                    break;
                case SelectionManager.MovingDirections.Bottom:
                    {
                        retImg = (Image)oneArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.Left:
                    {
                        retImg = (Image)oneArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.Right:
                    {
                        retImg = (Image)oneArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.TopLeft:
                    {
                        retImg = (Image)twoArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate180FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.TopRight:
                    {
                        retImg = (Image)twoArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate270FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.BottomLeft:
                    {
                        retImg = (Image)twoArrowImage.Clone();
                        retImg.RotateFlip(RotateFlipType.Rotate90FlipNone);
                        break;
                    }
                case SelectionManager.MovingDirections.BottomRight:
                    {
                        retImg = (Image)twoArrowImage.Clone();
                        break;
                    }
            }
            Image spreadImage = SpreadImageToScrollArea(retImg, currentDirection, refreshImage);
            // The clone is disposed only when SpreadImageToScrollArea returned a new bitmap; if it
            // returned the clone itself, the caller disposes it.
            if (retImg != null && spreadImage != retImg)
            {
                retImg.Dispose();
            }
            return spreadImage;
        }

        // Dublicates the image in the ScrollArea
        private Image SpreadImageToScrollArea(Image image, SelectionManager.MovingDirections direction, Image refreshImage)
        {
            Image retImg = image;

            if (!autoScrollRegion.IsEmpty && image != null)
            {
                retImg = new Bitmap(autoScrollRegion.Width, autoScrollRegion.Height);
                using (Graphics g = Graphics.FromImage(retImg))
                {
                    if (refreshImage != null)
                    {
                        // The grid's pixels under the band are copied in first, so the translucent
                        // fill and arrows blend over the current cells.
                        g.DrawImage(refreshImage, 0, 0, autoScrollRegion, GraphicsUnit.Pixel);
                    }
                    // paint auto scrolling region background area color
                    using (Brush brush = new SolidBrush(autoScrollAreaBackColor))
                    {
                        g.FillRectangle(brush, 0, 0, retImg.Width, retImg.Height);
                    }

                    // repeat image vertically or horizontally
                    if (((direction & SelectionManager.MovingDirections.Top) != 0) || ((direction & SelectionManager.MovingDirections.Bottom) != 0))
                    {
                        DrawSpreadedImages(g, image, retImg.Width, image.Width, true);
                    }
                    else if (((direction & SelectionManager.MovingDirections.Left) != 0) || ((direction & SelectionManager.MovingDirections.Right) != 0))
                    {
                        DrawSpreadedImages(g, image, retImg.Height, image.Height, false);
                    }
                }
            }
            return retImg;
        }

        // Draws spreded images to scroll area.
        // g - graphics to draw
        // image - image to draw
        // wholeImageDimension - length of the scroll area.
        // imageDimension - length of the image
        // horisontal - indicates a way of the drawing(vertical or horizontal).
        private void DrawSpreadedImages(Graphics g, Image image, int wholeImageDimension, int imageDimension, bool horisontal)
        {
            // check parameters that must be nonzero
            if (wholeImageDimension > 0 && imageDimension > 0 && image != null)
            {
                int factor = 1;
                if (wholeImageDimension > 25 * imageDimension)
                {
                    factor = 3;
                }
                if (wholeImageDimension > 35 * imageDimension)
                {
                    factor = 5;
                }
                if (wholeImageDimension > 50 * imageDimension)
                {
                    factor = 7;
                }

                int singseWholeImageDimension = imageDimension * factor;
                // number of images must be bigger 0
                int numberOfImages = wholeImageDimension / singseWholeImageDimension > 0 ? wholeImageDimension / singseWholeImageDimension : 1;

                int dimensionForSpread = numberOfImages * singseWholeImageDimension;
                int startPosition = (wholeImageDimension - dimensionForSpread) / 2;
                startPosition = startPosition > 0 ? startPosition : 0;
                int counter = 0;
                
                // The loop runs to dimensionForSpread, not startPosition plus dimensionForSpread,
                // so with a nonzero start the last slots are not drawn.
                for (int i = startPosition; i < dimensionForSpread; i += imageDimension)
                {
                    if (factor / 2 == counter)
                    {
                        if (horisontal)
                        {
                            // The drawn size is capped at the band length when the image is longer
                            // than the band.
                            g.DrawImage(image, i, 0, imageDimension > wholeImageDimension ? wholeImageDimension : imageDimension, imageDimension);
                        }
                        else
                        {
                            g.DrawImage(image, 0, i, imageDimension > wholeImageDimension ? wholeImageDimension : imageDimension, imageDimension);
                        }
                    }
                    if (++counter == factor)
                    {
                        counter = 0;
                    }
                }
            }
        }

        // Draws background image transparent. g - graphics to draw
        private void DrawTransparentImage(Graphics g, Image refreshImage)
        {
            if (autoScrollRegion != Rectangle.Empty)
            {
                using (Image imgForPaint = GetImageForPaint(refreshImage))
                {
                    if (imgForPaint != null)
                    {
                        // The inserted row count is drawn onto the temporary image, never onto the
                        // cached arrows.
                        if (selectionManager.Mode == SelectionManagerMode.AutoFillout && selectionManager.NumberOfRowsToBeInsertedForAutoFillOut > 0)
                        {
                            using (Graphics tempG = Graphics.FromImage(imgForPaint))
                            {
                                DrawNewInsertedObjectsText(tempG, autoScrollRegion, selectionManager.GetNumberOfRowsToBeInsertedForAutoFillOut);
                            }
                        }
                        g.DrawImage(imgForPaint, autoScrollRegion);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes autoscroll region variable.
        /// </summary>
        /// <param name="scrollArea">New autoscroll region.</param>
        private void InitAutoScrollRegion(Rectangle scrollArea)
        {
            // An empty rectangle leaves the previous region unchanged.
            if (!scrollArea.IsEmpty)
            {
                autoScrollRegion.Location = scrollArea.Location;
                autoScrollRegion.Size = scrollArea.Size;
            }
        }

        /// <summary>
        /// Removes autoscroll area
        /// </summary>
        public void RemoveAutoScrollArea()
        {
            ClearScrollArea();
            InvalidateGrid(previousAutoScrollArea);
        }

        // Clears autoscrolling region
        private void ClearScrollArea()
        {
            // Set autoscroll area as empty.
            previousAutoScrollArea = autoScrollRegion;
            autoScrollRegion = Rectangle.Empty;
            currentDirection = SelectionManager.MovingDirections.None;
        }

        // invalidate respective area of the grid
        private void InvalidateGrid(Rectangle clipArea)
        {
            if (!clipArea.IsEmpty)
            {
                selectionManager.grid.Invalidate(clipArea);
            }
        }
        #endregion //Autoscroll initialization

        #region Drawing
        /// <summary>
        /// Initiates autoscroll area redrawing (called from OnPaint)
        /// </summary>
        /// <param name="g">Graphics Context</param>
        /// <param name="clipRect">Refresh area</param>
        public void Refresh(Graphics g, Image refreshImage, Rectangle clipRect)
        {
            // Check if autoscroll area is not empty. 
            if (autoScrollRegion != Rectangle.Empty)
            {
                DrawTransparentImage(g, refreshImage);
            }
        }

        /// <summary>
        /// Draws string about count of the new rows.
        /// </summary>
        /// <param name="g">Graphics to draw.</param>
        /// <param name="rectangle">Area to draw.</param>
        /// <param name="numberOfObjects">Value which must be drawn.</param>
        private void DrawNewInsertedObjectsText(Graphics g, Rectangle rectangle, int numberOfObjects)
        {
            // Nothing is drawn for zero or negative counts. The rectangle is moved to the origin
            // because the text goes onto an image of the band's size.
            if (numberOfObjects > 0)
            {
                rectangle.X = 0; //draw in upper left corner
                rectangle.Y = 0;

                StringFormat format = new StringFormat();
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                using (Brush textBrush = new SolidBrush(selectionManager.grid.ForeColor))
                {
                    g.DrawString(numberOfObjects.ToString() + " " + selectionManager.grid.autoFillOutInsertObjectCounterText, AutoScrollAreaFont, textBrush, rectangle, format);
                }
            }
        }
        #endregion //Drawing

        #region Dispose

        /// <summary>
        /// The font goes through the property setter, which disposes it again before setting null.
        /// The FontChanged handler is removed last.
        /// </summary>
        public void Dispose()
        {
            if (oneArrowImage != null)
            {
                oneArrowImage.Dispose();
                oneArrowImage = null;
            }
            if (twoArrowImage != null)
            {
                twoArrowImage.Dispose();
                twoArrowImage = null;
            }
            if (AutoScrollAreaFont != null)
            {
                AutoScrollAreaFont.Dispose();
                AutoScrollAreaFont = null;
            }

            UnHookEvents();
        }
        #endregion dispose
    }
}
