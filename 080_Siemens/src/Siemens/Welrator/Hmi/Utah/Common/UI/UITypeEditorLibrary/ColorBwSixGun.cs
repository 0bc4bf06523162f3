/*
 * A WinForms control that shows a fixed grayscale palette as hexagons and lets the user pick one.
 * The constructor builds the polygon outlines and then paints them once, in palette order, into a
 * background bitmap. Mouse clicks are hit-tested against those outlines, and the matching gray is
 * pushed through the Color property. That property raises PropertyChanged, after which
 * ColorHasChanged is raised. The selected index, selColorIdx, is shared by the Color setter,
 * OnMouseDown, OnPaint and Inactive, and OnPaint outlines the hexagon at that index.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

/// <summary>
/// Gun with the shades of gray
/// </summary>
public class ColorBwSixGun : Control, INotifyPropertyChanged
{
    /// <summary>
    /// Backing field for Color; it is written only through SetField so that PropertyChanged is
    /// raised.
    /// </summary>
    private Color color;
    /// <summary>
    /// Palette parallel to points: sixGunColorsBw[i] is the fill of polygon points[i]. It stays
    /// null until the constructor draws the image.
    /// </summary>
    private Color[] sixGunColorsBw;
    /// <summary>
    /// Each outline has six vertices in the order top, upper right, lower right, bottom, lower
    /// left, upper left; the hit test reads vertices by these positions.
    /// </summary>
    private IList<Point[]> points;

    // HSL properties of color black and white
    private const int Side = 8;
    /// <summary>
    /// HalfX and HalfY offset the side vertices from the top vertex, and Side is the vertical edge
    /// length, so a small hexagon is 14 wide and 16 tall.
    /// </summary>
    private const int HalfX = 7;
    private const int HalfY = 4;
    /// <summary>
    /// Index i gets lightness i * 15 / HslRange * 100 percent.
    /// </summary>
    private const int HslRange = 240;
    /// <summary>
    /// Index into points and sixGunColorsBw of the outlined hexagon; -1 means none.
    /// </summary>
    private int selColorIdx = -1;

    /// <summary>
    /// Initializes the component.
    /// </summary>
    private void InitializeComponent()
    {
        this.SuspendLayout();
        this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
        this.MaximumSize = new System.Drawing.Size(215, 60);
        this.MinimumSize = new System.Drawing.Size(215, 60);
        this.Name = "ColorBwSixGun";
        this.Size = new System.Drawing.Size(215, 60);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    /// <value>
    /// The color.
    /// </value>
    [Category("Appearance")]
    [Description("The color of grayscale")]
    public Color Color
    {
        get => this.color;
        set
        {
            // Attention, don't set the color directly, always use the property "SetField" (ref _color, value). 
            if (!this.SetField(ref this.color, value))
            {
                return;
            }

            this.selColorIdx = -1;
            if (this.sixGunColorsBw != null)
            {
                this.selColorIdx = this.GetPaletteIndex(this.sixGunColorsBw, this.color);
            }

            this.Invalidate();
        }
    }

    /// <summary>
    /// Gets or sets the type of the graphics quantity.
    /// </summary>
    [Category("Appearance")]
    [Description("The graphics quantity type")]
    public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

    public ColorBwSixGun()
    {
        // This must run first, because the bitmap is sized from Width and Height, which it sets to
        // 215 by 60.
        this.InitializeComponent();

        this.InitializeBlackAndWhite(HalfX, HalfY, Side);
        // This needs points already filled, since it allocates one palette entry per polygon. The
        // bitmap is drawn only here, so it uses the initial High quality; later
        // GraphicsQuantityType changes affect only OnPaint.
        this.InitializeSixGunBwImage();
    }

    /// <summary>
    /// Builds 17 polygons: a row of 8 small hexagons, an interlocking row of 7, and two double-size
    /// hexagons, one inserted at index 0 and one appended at index 16.
    /// </summary>
    private void InitializeBlackAndWhite(int halfX, int halfY, int side)
    {
        var points = new List<Point[]>();

        int column = 8;
        int x = 0, y = 0;

        for (int n = 0; n < 2; n++)
        {
            // Row 0 starts at x 45 and row 1 at 52, so the second row is shifted by half a
            // hexagon. y grows by 12 per row (tops at 12 and 24), so the rows nest at their
            // slanted edges.
            x = 45 + (halfX * n);
            y = y + (halfY + side);

            for (int m = 0; m < column; m++)
            {
                // First hexagon
                x = x + (halfX * 2);
                points.AddRange(new[]
                {
                    new[]
                    {
                        new Point(x, y),
                        new Point(x + halfX, y + halfY),
                        new Point(x + halfX, y + side + halfY),
                        new Point(x, y + side + halfY * 2),
                        new Point(x - halfX, y + side + halfY),
                        new Point(x - halfX, y + halfY),
                    },
                });
            }

            // The second row has one hexagon fewer, so it stays within the span of the first.
            column--;
        }

        x = -5;
        y = 10;

        for (int n = 0; n < 2; n++)
        {
            // n = 0 gives x = 23, and n = 1 gives 23 + 28 + 140 = 191: the top vertices of the
            // large hexagons left and right of the rows.
            x = (x + 2 * halfX * 2) + (n * 140);

            if (n == 0)
            {
                // Putting it at index 0 gives the left large hexagon lightness 0.
                points.InsertRange(
                    0,
                    new[]
                    {
                        new[]
                        {
                            new Point(x, y),
                            new Point(x + (2 * halfX), y + (2 * halfY)),
                            new Point(x + (2 * halfX), y + (2 * side) + (2 * halfY)),
                            new Point(x, y + (2 * side) + (2 * halfY * 2)),
                            new Point(x - (2 * halfX), y + (2 * side) + (2 * halfY)),
                            new Point(x - (2 * halfX), y + (2 * halfY)),
                        },
                    });
            }
            else
            {
                // Appended last at index 16, this hexagon gets lightness 16 * 15 / 240 * 100 =
                // 100.
                points.AddRange(
                    new[]
                    {
                        new[]
                        {
                            new Point(x, y),
                            new Point(x + (2 * halfX), y + (2 * halfY)),
                            new Point(x + (2 * halfX), y + (2 * side) + (2 * halfY)),
                            new Point(x, y + (2 * side) + (2 * halfY * 2)),
                            new Point(x - (2 * halfX), y + (2 * side) + (2 * halfY)),
                            new Point(x - (2 * halfX), y + (2 * halfY)),
                        },
                    });
            }
        }

        this.points = points;
    }

    private void InitializeSixGunBwImage()
    {
        var bitmap = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
        using (Graphics canvas = Graphics.FromImage(bitmap))
        {
            GraphicsUtils.SetGraphicsQuantity(canvas, this.GraphicsQuantityType);
            // Areas outside the hexagons get the standard control background.
            canvas.FillRectangle(SystemBrushes.Control, 0, 0, this.Width, this.Height);

            // Improve Image Quality
            canvas.SmoothingMode = SmoothingMode.HighQuality;
            canvas.InterpolationMode = InterpolationMode.HighQualityBicubic;
            canvas.CompositingQuality = CompositingQuality.HighQuality;
            this.sixGunColorsBw = new Color[this.points.Count];
            for (int i = 0; i < this.points.Count; i++)
            {
                var point = this.points[i];
                // Hue and saturation 0 give a gray, and lightness rises 6.25 per index: i = 0
                // gives 0, i = 8 gives 50, i = 16 gives 100.
                var color = ColorUtils.HslToRgb(
                    new Hsl(0, 0, (Convert.ToSingle(i * 15) / HslRange) * 100),
                    255);

                using (SolidBrush solidBrush = new SolidBrush(color))
                {
                    canvas.FillPolygon(solidBrush, point);
                }

                // Stored at the polygon's index, so a hit-test result selects its color directly.
                this.sixGunColorsBw[i] = color;
            }
        }

        // The hexagons live in BackgroundImage; OnPaint only adds the selection outline on top.
        this.BackgroundImage = bitmap;
    }

    /// <summary>
    /// Returns the first polygon index containing (x, y), or -1. A bounding box is tested first,
    /// then four corner boxes checked against the slanted edges, then the middle band. The slope
    /// 0.57 approximates HalfY / HalfX = 4 / 7.
    /// </summary>
    private int IndexOfClickedInRectangle(int x, int y)
    {
        for (int n = 0; n < this.points.Count; n++)
        {
            int mStep = 0;
            var point = this.points[n];

            Rectangle colorRectangle = new Rectangle(point[5].X, point[0].Y, point[1].X - point[5].X, point[3].Y - point[0].Y);
            // Rectangle.Contains excludes the right and bottom edges, so the corner boxes and the
            // middle band do not overlap, and mStep counts columns within a single box.
            Rectangle mRectangle = new Rectangle(point[5].X, point[0].Y, point[0].X - point[5].X, point[5].Y - point[0].Y);
            Rectangle nRectangle = new Rectangle(point[0].X, point[0].Y, point[1].X - point[0].X, point[1].Y - point[0].Y);
            Rectangle qRectangle = new Rectangle(point[3].X, point[2].Y, point[2].X - point[3].X, point[3].Y - point[2].Y);
            Rectangle rRectangle = new Rectangle(point[4].X, point[4].Y, point[3].X - point[4].X, point[3].Y - point[4].Y);
            Rectangle eRectangle = new Rectangle(point[5].X, point[5].Y, point[1].X - point[5].X, point[4].Y - point[5].Y);

            if (colorRectangle.Contains(x, y))
            {
                // Calculate the color using the hexagon
                if (mRectangle.Contains(x, y))
                {
                    // Example, hexagon with top (59,12) and upper left (52,16): for click (55,14),
                    // mStep reaches 4 at i = 55, and 16 - 2.28 = 13.72 <= 14 returns n. Click
                    // (55,13) fails and moves on to the next polygon.
                    for (int i = point[5].X; i < point[0].X; i++)
                    {
                        mStep++;
                        if (i == x && point[5].Y - (mStep * 0.57) <= y)
                        {
                            return n;
                        }
                    }
                }

                if (nRectangle.Contains(x, y))
                {
                    for (int i = point[0].X; i < point[1].X; i++)
                    {
                        mStep++;

                        if (i == x)
                        {
                            // Only this upper-right test rounds the rise to whole pixels.
                            double edgeRise = Math.Round(mStep * 0.57);
                            if (point[0].Y + edgeRise <= y)
                            {
                                return n;
                            }
                        }
                    }
                }

                if (qRectangle.Contains(x, y))
                {
                    for (int i = point[3].X; i < point[2].X; i++)
                    {
                        mStep++;

                        if (i == x)
                        {
                            double edgeRise = mStep * 0.57;
                            // The point must lie above the edge rising from the bottom vertex to
                            // the lower-right vertex.
                            if (point[3].Y - edgeRise >= y)
                            {
                                return n;
                            }
                        }
                    }
                }

                if (rRectangle.Contains(x, y))
                {
                    for (int i = point[4].X; i < point[3].X; i++)
                    {
                        mStep++;

                        if (i == x)
                        {
                            double edgeRise = mStep * 0.57;
                            // The point must lie above the edge falling from the lower-left vertex
                            // to the bottom vertex.
                            if (point[4].Y + edgeRise >= y)
                            {
                                return n;
                            }
                        }
                    }
                }

                // Select the middle rectangle
                if (eRectangle.Contains(x, y))
                {
                    // The band between the two vertical sides is entirely inside the hexagon.
                    return n;
                }
            }
        }

        // Reached for points outside every polygon, or in corner areas beyond a slanted edge.
        return -1;
    }

    /// <summary>
    /// Gets the index of the selected color
    /// </summary>
    /// <param name="colorPalette"> The palette of color </param>
    /// <param name="selectColor"> The selected color </param>
    /// <returns>This method returns the index of the selected color</returns>
    private int GetPaletteIndex(IList<Color> colorPalette, Color selectColor)
    {
        try
        {
            // Only R, G and B are compared, so alpha is ignored. First throws when no gray
            // matches, for example when Color is set to red.
            var fColor = colorPalette.Where(c => (c.R == selectColor.R) && (c.G == selectColor.G) && (c.B == selectColor.B)).First();
            return colorPalette.IndexOf(fColor);
        }
        catch (Exception ex)
        {
            // A color that is not in the palette is logged and yields -1, so the Color setter
            // clears the outline.
            ErrorService.AddMessageToLogFile(this, ex);
            return -1;
        }
    }

    /// <summary>
    /// This event is raised when the color has changed.
    /// </summary>
    [Category("Property Changed")]
    [Description("This event is raised when the color has changed.")]
    public event ColorChangedEventHandler ColorHasChanged;

    /// <summary>
    /// This event occurs, when any property is changed on this object.
    /// </summary>
    [Category("Property Changed")]
    [Description("This event is raised when the gradient color has changed")]
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// On mouse down event.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
        if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
        {
            // A miss leaves selColorIdx at -1 and skips the block below.
            this.selColorIdx = this.IndexOfClickedInRectangle(e.X, e.Y);
            if (this.selColorIdx > -1 && this.selColorIdx < this.sixGunColorsBw.Length)
            {
                // The setter raises PropertyChanged and recomputes selColorIdx. If the color is
                // unchanged, it returns early, but ColorHasChanged is still raised on the next
                // line.
                this.Color = this.sixGunColorsBw[this.selColorIdx];
                this.ColorChanged(this.Color);
                this.Invalidate();
            }
        }

        base.OnMouseDown(e);
    }

    /// <summary>
    /// On paint event.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        // With -1, only the background image shows.
        if (this.selColorIdx > -1)
        {
            var point = this.points[this.selColorIdx];

            Graphics canvas = e.Graphics;
            GraphicsUtils.SetGraphicsQuantity(canvas, this.GraphicsQuantityType);

            using (var pen = new Pen(System.Drawing.Color.Black, 3f))
            {
                using (var pen2 = new Pen(System.Drawing.Color.White, 2f))
                {
                    // A 3-pixel black pen followed by a 2-pixel white pen on the same path leaves
                    // a white outline with a thin black rim, visible on both dark and light grays.
                    canvas.DrawPolygon(pen, point);
                    canvas.DrawPolygon(pen2, point);
                }
            }
        }
    }

    private void ColorChanged(Color changedColor)
    {
        this.ColorHasChanged?.Invoke(this, new ColorChangedEventArgs(changedColor));
    }

    // Create the OnPropertyChanged method to raise the event
    // The calleMemberName attribute that is applied to the optional propertyName
    // parameter causes the property name of the caller to be substituted as an argument.
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// A little helper
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
    {
        // Equal values skip the assignment and notification, and the false result tells the Color
        // setter to skip re-indexing and repainting.
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }

        field = value;
        this.OnPropertyChanged(propertyName);
        return true;
    }

    /// <summary>
    /// Removes the outline without changing Color or raising any event.
    /// </summary>
    public void Inactive()
    {
        this.selColorIdx = -1;
        this.Invalidate();
    }
}
