/*
 * A fixed 200-by-200 WinForms control shows a honeycomb palette of 127 hexagonal color cells and
 * lets the user pick one with a left click. The constructor first fixes the size. It then builds
 * the cell outlines and paints them, with colors computed from HSL values, into a bitmap that
 * becomes BackgroundImage. sixGunPoints and sixGunColors share one index per cell. A click is
 * hit-tested by Contain6, the cell's color is pushed through the Color property, and
 * ColorHasChanged is raised. OnPaint only outlines the cell at selColorIdx, which the Color setter
 * keeps in step by matching RGB against the palette.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
  public class ColorSixGun : Control, INotifyPropertyChanged
  {
    #region fields

    /// <summary>
    /// Color of each cell at the same index as its outline in sixGunPoints. It is filled by
    /// InitializeSixGunImage, so it is null until the constructor has built the image.
    /// </summary>
    private IList<Color> sixGunColors;
    private IList<Point[]> sixGunPoints;
    private Color color;
    /// <summary>
    /// Cell geometry: HALF_X and HALF_Y are the horizontal and vertical offsets of the slanted
    /// edges and SIDE is the length of the vertical sides, so each cell is 2*7 = 14 pixels wide and
    /// 8 + 2*4 = 16 high.
    /// </summary>
    private const int SIDE = 8;
    private const int HALF_X = SIDE - 1;
    private const int HALF_Y = SIDE / 2;
    /// <summary>
    /// Upper end of the scale used for hue, saturation and lightness before HslRangeToRgb converts
    /// them.
    /// </summary>
    private const int HSL_RANGE = 240;
    /// <summary>
    /// Index of the outlined cell, or -1 when nothing is outlined.
    /// </summary>
    private int selColorIdx = -1;
    /// <summary>
    /// The palette bitmap owned by this control and shown as BackgroundImage.
    /// </summary>
    private Bitmap? sixGunImage;

    #endregion fields

    #region properties

    /// <summary>
    /// Read while the palette bitmap is built in the constructor, which only sees the initializer
    /// value High, and again on every paint, so a later change affects only the outline.
    /// </summary>
    [Category("Appearance")]
    [Description("The graphics quantity type")]
    public GraphicsQuantityType GraphicsQuantityType { get; set; } = GraphicsQuantityType.High;

    /// <summary>
    /// The color of pallete
    /// </summary>
    [Category("Appearance")]
    [Description("The color of pallete")]
    public Color Color
    {
      get { return color; }
      set
      {
        // SetField raises PropertyChanged named Color. The index is then looked up by RGB alone,
        // so a color not in the palette clears the outline, and the repaint moves it.
        if (SetField(ref color, value))
        {
          selColorIdx = -1;
          if (sixGunColors != null)
            selColorIdx = GetPaletteIndex(sixGunColors, color);
          Invalidate();
        }
      }
    }

    [Category("Appearance")]
    public bool ActiveSelect { get; set; }

    #endregion properties

    #region events

    /// <summary>
    /// This event is raised when the color has changed.
    /// </summary>
    [Category("Property Changed")]
    [Description("This event is raised when the color has changed.")]
    public event ColorChangedEventHandler? ColorHasChanged;

    /// <summary>
    /// This event is raised when the propery has changed
    /// </summary>
    [Description("This event is raised when the property has changed")]
    [Category("Property Changed")]
    public event PropertyChangedEventHandler? PropertyChanged;

    #endregion events

    #region constructors

    public ColorSixGun()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
      // Order matters: the image uses the Width and Height set by InitializeComponent and needs
      // the outlines built here first.
      this.InitializeSixGunCellsPoints(HALF_X, HALF_Y, SIDE);
      this.InitializeSixGunImage();
    }

    #endregion constructors

    #region methods

    /// <summary>
    /// Designer generated code
    /// </summary>
    private void InitializeComponent()
    {
      MaximumSize = new Size(200, 200);
      MinimumSize = new Size(200, 200);
      Name = "ColorSixGun";
      Size = new Size(200, 200);
    }

    private void InitializeSixGunImage()
    {
      // The bitmap is 10 pixels shorter than the control. It is kept in sixGunImage and released
      // in Dispose.
      Bitmap img = new (Width, Height - 10, PixelFormat.Format32bppPArgb);
      using (Graphics gfx = Graphics.FromImage(img))
      {
        GraphicsUtils.SetGraphicsQuantity(gfx, GraphicsQuantityType);
        gfx.FillRectangle(SystemBrushes.Control, 0, 0, Width, Height);

        // i is the 1-based cell number. The switch fires where each later block built by
        // InitializeSixGunCellsPoints begins (cells 29, 50, 71, 92, 113), resetting lightness and
        // moving hue 40 steps on, so the six blocks get hues 0, 40, 80, 120, 160 and 200.
        this.sixGunColors = new Color[sixGunPoints.Count];
        var light = 0.0f;
        var hue = 0.0f;
        var i = 0;
        for (var j = 0; j < sixGunPoints.Count; j++)
        {
          Point[] pp = sixGunPoints[j];
          i++;
          switch (i)
          {
            case 29:
            case 50:
            case 71:
            case 92:
            case 113:
              {
                light = 20.0f;
                hue += 40.0f;
                break;
              }
          }

          Color c;
          // The second and third blocks (cells 29 to 70) get rising lightness 20, 30, ... 220 over
          // their 21 cells each.
          if ((i >= 29) && (i < 50))
          {
            c = HslRangeToRgb(hue, 240, light);
            light += 10;
            using (var brush = new SolidBrush(c))
              gfx.FillPolygon(brush, pp);
            this.sixGunColors[j] = c;
          }
          else if ((i >= 50) && (i < 71))
          {
            c = HslRangeToRgb(hue, 240, light);
            light += 10;
            using (var brush = new SolidBrush(c))
              gfx.FillPolygon(brush, pp);
            this.sixGunColors[j] = c;
          }
          else
          {
            // The other blocks get falling lightness. The first runs 240, 232, ... 24 over 28
            // cells, so its first cell has full lightness, and the blocks from cell 71 start at
            // 220 and step down by 8.
            c = HslRangeToRgb(hue, 240, 240 - light);

            light += 8;
            using (Brush brush = new SolidBrush(c))
              gfx.FillPolygon(brush, pp);
            this.sixGunColors[j] = c;
          }
        }
      }

      sixGunImage = img;
      BackgroundImage = img;
    }

    /// <summary>
    /// Builds 127 outlines in six blocks of 28, 21, 21, 21, 21 and 15 cells. Cells in a row are 14
    /// pixels apart, and each row is one cell shorter, starts 7 pixels further along and lies 12
    /// pixels (HALF_Y + SIDE) lower or higher, so the rows interlock. Each block starts from the x
    /// and y left by the one before.
    /// </summary>
    private void InitializeSixGunCellsPoints(int halfX, int halfY, int side)
    {
      var pointList = new List<Point[]>();
      var a = 7;
      var x = 0;
      var y = 0 + 1;
      for (var i = 0; i < 7; i++)
      {
        // Example: row 0 places its 7 cells at x = 56, 70, ... 140 with y = 13, and row 1 starts
        // its first cell at x = 63, y = 25.
        x = (HALF_X * 6) + (halfX * i);
        y = y + halfY + side;
        for (var j = 0; j < a; j++)
        {
          x = x + (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      var shiftX = x;
      var shiftY = y;
      a = 6;
      for (var i = 0; i < 6; i++)
      {
        x = shiftX + (halfX * i);
        y = shiftY - ((halfY + side) * i);
        for (var j = a; j > 0; j--)
        {
          x = x + (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      // Moves 42 pixels right and 72 pixels (six row steps) down from where the previous block
      // ended. The signs in each loop decide whether its rows go up or down and whether its cells
      // run right or left.
      shiftX = x + (3 * (2 * halfX));
      shiftY = y + (3 * (side + (2 * halfY))) + (3 * side);
      a = 6;
      for (var i = 0; i < 6; i++)
      {
        x = shiftX - (halfX * i);
        y = shiftY + ((halfY + side) * i);
        for (var j = 0; j < a; j++)
        {
          x = x - (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      shiftX = x;
      shiftY = y;
      a = 6;
      for (var i = 0; i < 6; i++)
      {
        x = shiftX - (halfX * i);
        y = shiftY - ((halfY + side) * i);
        for (var j = 0; j < a; j++)
        {
          x = x - (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      shiftX = x + halfX;
      shiftY = y - (halfY + side);
      a = 6;
      for (var i = 0; i < 6; i++)
      {
        x = shiftX - (halfX * i);
        y = shiftY + ((halfY + side) * i);
        for (var j = 0; j < a; j++)
        {
          x = x - (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      // Same jump as before the third block, but upward. This last block has five rows, from 5
      // cells down to 1.
      shiftX = x + (3 * (2 * halfX));
      shiftY = y - ((3 * (side + (2 * halfY))) + (3 * side));
      a = 5;
      for (var i = 0; i < 5; i++)
      {
        x = shiftX - (halfX * i);
        y = shiftY - ((halfY + side) * i);
        for (var j = 0; j < a; j++)
        {
          x = x - (halfX * 2);
          pointList.AddRange(GetSingleSixGunPoints(x, y, halfX, halfY, side));
        }

        a--;
      }

      this.sixGunPoints = pointList;
    }

    /// <summary>
    /// Returns one hexagon with its point at the top at (x, y). The vertices run top, upper right,
    /// lower right, bottom, lower left, upper left, and Contain6 relies on that order by index.
    /// Example with x = 56, y = 13: (56,13), (63,17), (63,25), (56,29), (49,25), (49,17).
    /// </summary>
    private static IEnumerable<Point[]> GetSingleSixGunPoints(int x, int y, int halfX, int halfY, int side)
    {
      var points = new List<Point[]>();
      Point up = new (x, y),
            ru = new (x + halfX, y + halfY),
            rd = new (x + halfX, y + side + halfY),
            dw = new (x, y + side + (2 * halfY)),
            ld = new (x - halfX, y + side + halfY),
            lu = new (x - halfX, y + halfY);

      points.Add(new[] { up, ru, rd, dw, ld, lu });
      return points;
    }

    private Color HslRangeToRgb(float h, float s, float l)
    {
      // Hue is divided by 239 and saturation and lightness by 240, so hue 40 becomes about 60.25
      // degrees and lightness 120 becomes 50 percent. The alpha argument is always 255.
      return ColorUtils.HslToRgb(new Hsl(h / (HSL_RANGE - 1) * 360f, s / HSL_RANGE * 100f, l / HSL_RANGE * 100f), 255);
    }

    /// <summary>
    /// First throws when no entry matches the RGB, and the catch turns that into -1. On a match,
    /// alpha is ignored and the position of the first matching entry is returned.
    /// </summary>
    private static int GetPaletteIndex(IList<Color> colorPalette, Color color)
    {
      try
      {
        var colorObj = colorPalette.Where(c => (c.R == color.R) &&
                                               (c.G == color.G) &&
                                               (c.B == color.B)).First();
        return colorPalette.IndexOf(colorObj);
      }
      catch (Exception ex)
      {
        _ = ex;
        return -1;
      }
    }

    // преобразуем координаты x,y в координаты соебцетвующего полигона, если попали в него курсором мыши
    private int Contain6(int x, int y)
    {
      // Returns the index of the first cell containing (x, y), or -1. r1 is the bounding box and
      // r6 the middle band between the side vertices, which counts as inside at once. r2 to r5
      // cover the four slanted corners, where the point must lie on the inner side of the edge.
      for (var k = 0; k < sixGunPoints.Count; k++)
      {
        var l = 0;

        var p = sixGunPoints[k];

        var r1 = new Rectangle(p[5].X, p[0].Y, p[1].X - p[5].X, p[3].Y - p[0].Y);
        var r2 = new Rectangle(p[5].X, p[0].Y, p[0].X - p[5].X, p[5].Y - p[0].Y);
        var r3 = new Rectangle(p[0].X, p[0].Y, p[1].X - p[0].X, p[1].Y - p[0].Y);
        var r4 = new Rectangle(p[3].X, p[2].Y, p[2].X - p[3].X, p[3].Y - p[2].Y);
        var r5 = new Rectangle(p[4].X, p[4].Y, p[3].X - p[4].X, p[3].Y - p[4].Y);
        var r6 = new Rectangle(p[5].X, p[5].Y, p[1].X - p[5].X, p[4].Y - p[5].Y);

        if (r1.Contains(x, y))
        {
          if (r2.Contains(x, y))
          {
            for (var i = p[5].X; i < p[0].X; i++)
            {
              l++;
              // The edge slope 4/7 is approximated as 0.57 per pixel column, with l counting
              // columns from the corner's left. With lu = (49,17) and up = (56,13), point (54,15)
              // has l = 6 and 17 - 3.42 = 13.58 <= 15, so it is inside. Point (50,15) gives 15.86
              // > 15, so the search goes on to the next cell, whose box may overlap.
              if ((i == x) && (p[5].Y - (l * 0.57) <= y))
                return k;
            }
          }

          if (r3.Contains(x, y))
          {
            for (var i = p[0].X; i < p[1].X; i++)
            {
              l++;
              if (i == x)
              {
                var n = Math.Round(l * 0.57);
                if ((p[0].Y + n) <= y)
                  return k;
              }
            }
          }

          if (r4.Contains(x, y))
          {
            for (var i = p[3].X; i < p[2].X; i++)
            {
              l++;
              if (i == x)
              {
                var n = l * 0.57;
                if ((p[3].Y - n) >= y)
                  return k;
              }
            }
          }

          if (r5.Contains(x, y))
          {
            for (var i = p[4].X; i < p[3].X; i++)
            {
              l++;
              if (i == x)
              {
                var n = l * 0.57;
                if ((p[4].Y + n) >= y)
                  return k;
              }
            }
          }

          if (r6.Contains(x, y))
            return k;
        }
      }
      return -1;
    }

    #endregion methods

    #region overrides

    /// <summary>
    /// Paints the control
    /// </summary>
    /// <param name="e">Paint event</param>
    protected override void OnPaint(PaintEventArgs e)
    {
      // The palette itself is the BackgroundImage, so only the outline is drawn here. A black
      // 3-pixel pen under a white 2-pixel pen leaves a white outline with a dark rim.
      if (selColorIdx > -1)
      {
        var selSixGunPoints = sixGunPoints[selColorIdx];
        
        Graphics graphics = e.Graphics;
        GraphicsUtils.SetGraphicsQuantity(graphics, GraphicsQuantityType);
        using (var pen = new Pen(Color.Black, 3.0f))
        using (var whitePen = new Pen(Color.White, 2.0f))
        {
          graphics.DrawPolygon(pen, selSixGunPoints);
          graphics.DrawPolygon(whitePen, selSixGunPoints);
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The bitmap is disposed only on explicit disposal, when disposing is true.
        sixGunImage?.Dispose();
        sixGunImage = null;
      }

      base.Dispose(disposing);
    }

    #endregion overrides

    #region eventhandlers

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button.HasFlag(MouseButtons.Left))
      {
        // A click outside every cell sets the index to -1 and raises nothing.
        selColorIdx = Contain6(e.X, e.Y);
        if (selColorIdx > -1)
        {
          // Setting Color raises PropertyChanged only if the color differs, and it recomputes
          // selColorIdx by RGB. ColorHasChanged is raised on every hit, even when the same cell is
          // clicked again.
          Color = sixGunColors[selColorIdx];
          ColorChanged(this, new ColorChangedEventArgs(Color));
          Invalidate();
        }
      }

      base.OnMouseDown(e);
    }

    private void ColorChanged(object sender, ColorChangedEventArgs? e)
    {
      ColorHasChanged?.Invoke(this, e);
    }

    protected virtual void OnPropertyChanged([CallerMemberName] string? propertyName = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
      // Returns false and raises nothing when the default comparer finds the values equal. The
      // caller's member name becomes the event's property name.
      if (EqualityComparer<T>.Default.Equals(field, value)) return false;
      field = value;
      OnPropertyChanged(propertyName);
      return true;
    }

    #endregion eventhandlers

    /// <summary>
    /// Clears the outline and repaints without changing Color or raising any event.
    /// </summary>
    public void Inactive()
    {
      this.selColorIdx = -1;
      this.Invalidate();
    }
  }
}
