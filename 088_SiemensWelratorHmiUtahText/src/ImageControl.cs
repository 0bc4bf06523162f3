/*
 * Scrollable view that draws an image centred when it is smaller than the control, with a framed
 * white backdrop unless the image is marked neutral. The scroll area is the larger of image and
 * control in each dimension, recomputed on resize and image change. For the panning overview it
 * builds a second ImageControl holding the image scaled so the longer side of the scroll area
 * becomes 100 pixels and records that scale. When the overview reports a point, this view scrolls
 * to centre on it, clamped at the edges.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl;

namespace Siemens.Welrator.Hmi.Utah.Text;

public class ImageControl : ScrollControl
{
    #region Fields

    private System.ComponentModel.Container components = null;
    /// <summary>
    /// Scroll-area pixels per overview pixel, set by InitPanningControl and used to map points in
    /// both directions.
    /// </summary>
    private double controlScaleDif = 0;
    private Image image = null;
    private int maxWidth;
    private int maxHeight;
    /// <summary>
    /// True skips the frame and white backdrop in OnPaint.
    /// </summary>
    private bool isNeutralImage = false;
    #endregion

    #region Constructor

    public ImageControl()
    {
        AutoScroll = true;
        ShowPanning = true;
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.DoubleBuffer, true);
        SetStyle(ControlStyles.AllPaintingInWmPaint, true);
        // With no image yet, the scroll area takes the control's current size.
        SetSize();
    }

    public ImageControl(Image image)
        : this()
    {
        this.Image = image;
    }
    #endregion

    #region Properties

    public Image Image
    {
        get
        {
            return this.image;
        }
        set
        {
            this.image = value;
            this.SetSize();
            // Repaints at once so the new image shows without waiting for invalidation.
            this.Refresh();
        }
    }

    public bool IsNeutralImage
    {
        get
        {
            return this.isNeutralImage;
        }
        set
        {
            this.isNeutralImage = value;
        }
    }
    #endregion

    #region Private methods

    private void SetSize()
    {
        if (this.image != null)
        {
            // Example: an 800x600 image in a 500x700 control gives a 800x700 scroll area.
            maxWidth = Math.Max(this.image.Width, Width);
            maxHeight = Math.Max(this.image.Height, Height);
        }
        else
        {
            maxWidth = Width;
            maxHeight = Height;
        }

        base.AutoScrollMinSize = new Size(maxWidth, maxHeight - 12);
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
        // Called after the base handler so Width and Height already hold the new size.
        SetSize();
    }
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (components != null)
            {
                components.Dispose();
            }
        }
        base.Dispose(disposing);
    }

    protected override void InitPanningControl()
    {
        // Recomputed first so the ratios below use current sizes.
        SetSize();
        int iWidth, iHeight = 0;

        // The longer side maps to 100 pixels, and integer division sizes the other: 800x600 gives
        // 100x75. Equal sides take the else branch and give 100x100.
        if (maxWidth > maxHeight)
        {
            iWidth = 100;
            iHeight = (maxHeight * 100) / maxWidth;
        }
        else
        {
            iHeight = 100;
            iWidth = (maxWidth * 100) / maxHeight;
        }

        // With no image set, the overview is shown without an image.
        int panningImageWidth = this.image == null ? 0 : (int)(this.image.Width * ((float)iWidth / (float)maxWidth));
        // Example: an 800x600 image in an 800x600 area scales by 100/800 and 75/600, giving a
        // 100x75 bitmap.
        int panningImageHeight = this.image == null ? 0 : (int)(this.image.Height * ((float)iHeight / (float)maxHeight));

        (panningControl = new ImageControl(this.image == null ? null : new Bitmap(image, panningImageWidth, panningImageHeight))).AutoScroll = false;
        panningControl.ShowPanning = false;
        panningControl.LetMouse = false;
        // Equal minimum and maximum sizes fix the overview form at this size.
        Size tmpSize = new Size(iWidth, iHeight);
        panningForm.Size = tmpSize;
        panningForm.MaximumSize = tmpSize;
        panningForm.MinimumSize = tmpSize;
        panningControl.Size = tmpSize;
        panningControl.BackColor = Color.White;

        // Scroll reports from the overview drive this control's position.
        panningControl.DoScroll += new DoScrollEventHandler(DoPanScrollEventHandler);

        // Floating-point division: 800 / 100 gives 8, and 750 / 100 gives 7.5.
        controlScaleDif = (double)maxWidth / iWidth;

        ((ImageControl)panningControl).panningBox = new Size((int)((float)this.Width / controlScaleDif), (int)((float)this.Height / controlScaleDif));
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        Graphics g = e.Graphics;
        Graphics gShadow = null;
        Bitmap shadow = null;

        // Zero-size or missing images skip straight to the base paint.
        if (image != null && image.Width > 0 && image.Height > 0)
        {
            Point pt = new Point(AutoScrollPosition.X, AutoScrollPosition.Y);
            // Centres on an axis where the image is smaller: width 500 and image 300 give x = 100.
            // Otherwise the scroll offset is used.
            if (image.Width < Width)
                pt.X = (Width - image.Width) / 2;
            if (image.Height < Height)
                pt.Y = (Height - image.Height) / 2;
            SolidBrush bg = new SolidBrush(System.Drawing.SystemColors.Control);
            SolidBrush b = new SolidBrush(System.Drawing.Color.White);
            if (!IsNeutralImage)
            {
                // The bitmap is filled with the control colour and drawn 2 pixels larger on each
                // side, forming a frame. It is then refilled white and drawn at image size as a
                // backdrop behind transparent parts.
                shadow = new Bitmap(1000, 1000);
                if (shadow != null)
                {
                    gShadow = Graphics.FromImage(shadow);
                    gShadow.FillRectangle(bg, 0, 0, shadow.Width, shadow.Height);
                    g.DrawImage(shadow, pt.X - 2, pt.Y - 2, image.Width + 4, image.Height + 4);
                    gShadow.FillRectangle(b, 0, 0, shadow.Width, shadow.Height);
                    g.DrawImage(shadow, pt.X, pt.Y, image.Width, image.Height);
                }
            }
            // Drawn last so the image sits on top of frame and backdrop.
            g.DrawImage(image, pt.X, pt.Y, image.Width, image.Height);

            if (gShadow != null)
                gShadow.Dispose();

            if (shadow != null)
                shadow.Dispose();

            if (bg != null)
                bg.Dispose(); ;

            if (b != null)
                b.Dispose(); ;

        }

        // Base paint runs after the image so its drawing lies on top.
        base.OnPaint(e);
    }

    private Point GetMousePosition(Siemens.Welrator.Hmi.Utah.Common.UI.ScrollControl.ScrollControl internalPanningControl)
    {
        // Maps the centre of the visible area to overview coordinates: scroll X -400, width 500
        // and scale 8 give (400 + 250) / 8 = 81.
        int x = (int)((-AutoScrollPosition.X + Width / 2) / controlScaleDif);
        int y = (int)((-AutoScrollPosition.Y + Height / 2) / controlScaleDif);
        return new Point(x, y);
    }
    #endregion

    #region Events
    private void DoPanScrollEventHandler(Point newPoint)
    {
        try
        {
            float halfHeight = Height / 2;
            float halfWidth = Width / 2;

            Point ptScroll = new Point(AutoScrollPosition.X, AutoScrollPosition.Y);
            // Overview point to scroll-area point: (50, 30) at scale 8 gives (400, 240).
            Point ptPoint = new Point((int)(controlScaleDif * newPoint.X), (int)(controlScaleDif * newPoint.Y));

            // Adjusts horizontally only when the scroll area is wider than the control.
            if (Width < AutoScrollMinSize.Width)
            {
                //Left
                if (ptPoint.X >= halfWidth && ptPoint.X <= (AutoScrollMinSize.Width - halfWidth))
                {
                    // Centres on the point: 400 minus half width 250 gives an offset of 150.
                    ptScroll.X = (int)(ptPoint.X - halfWidth);
                }
                else
                {
                    // Near the left edge the offset is clamped to 0, near the right to the maximum
                    // offset plus ScrollBarSize.
                    if (ptPoint.X < halfWidth)
                        ptScroll.X = 0;
                    else
                        ptScroll.X = AutoScrollMinSize.Width - Width + ScrollBarSize;
                }
            }

            // Same clamping vertically, only when the scroll area is taller than the control.
            if (Height < AutoScrollMinSize.Height)
            {
                //Top
                if (ptPoint.Y >= halfHeight && ptPoint.Y <= (AutoScrollMinSize.Height - halfHeight))
                {
                    ptScroll.Y = (int)(ptPoint.Y - halfHeight);
                }
                else
                {
                    if (ptPoint.Y < halfHeight)
                        ptScroll.Y = 0;
                    else
                        ptScroll.Y = AutoScrollMinSize.Height - Height + ScrollBarSize;
                }
            }

            if (ptScroll != AutoScrollPosition)
            {
                // Math.Abs covers both the negative values kept from AutoScrollPosition on
                // unchanged axes and the positive offsets computed above; the position is written
                // back negated.
                Point ptDraw = new Point(Math.Abs(ptScroll.X), Math.Abs(ptScroll.Y));
                AutoScrollPosition = new Point(-ptDraw.X, -ptDraw.Y);
                Refresh();
            }
        }
        catch (Exception ex)
        {
            string.Format("error in ScreenNavView.DoPanScrollEventHandler() {0}", ex.Message);
        }
    }
    #endregion
}
