/*
 * Computes border thicknesses and paints border frames for each DecoratorStyle with
 * System.Drawing. Each public paint method comes as a Point/Size overload that forwards to an
 * x/y/width/height overload, which picks a private painter by style. Inner painters draw inside
 * the given area, while outer painters draw just outside it. Each painter creates its own pens and
 * disposes them before returning, so no drawing state is shared between calls.
 */
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.UI.Theme;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Decorator;

public static class DecoratorPaint
{
    /// <summary>
    /// Returns the per-side thickness a style adds: Default gives top 1, left 1, bottom 2, right 2,
    /// and ItemSeparator gives 1 on every side.
    /// </summary>
    public static DecoratorDimension GetDecoratorDimension(DecoratorStyle style)
    {
        DecoratorDimension result = new();
        // Styles other than Default and ItemSeparator fall through with no side set here, so the
        // caller gets the object exactly as newly constructed.
        switch (style)
        {
            case DecoratorStyle.Default:
                result.Top = 1;
                result.Bottom = 2;
                result.Left = 1;
                result.Right = 2;
                break;
            case DecoratorStyle.ItemSeparator:
                result.Top = 1;
                result.Bottom = 1;
                result.Left = 1;
                result.Right = 1;
                break;
        }
        return result;
    }

    public static void PaintInnerDecorator(Graphics graphics, DecoratorStyle style, Point pt, Size sz)
    {
        PaintInnerDecorator(graphics, style, pt.X, pt.Y, sz.Width, sz.Height);
    }
    /// <summary>
    /// Paints inside the area, so a caller that reserves GetDecoratorDimension space can place
    /// content within the painted frame.
    /// </summary>
    public static void PaintInnerDecorator(Graphics graphics, DecoratorStyle style, int xPos, int yPos, int width, int height)
    {
        switch (style)
        {
            case DecoratorStyle.Default:
                PaintInnerDefaultDecorator(graphics, xPos, yPos, width, height);
                break;
            case DecoratorStyle.ItemSeparator:
                PaintInnerItemSeparator(graphics, xPos, yPos, width, height);
                break;
            // Any style without its own case, including values added to the enum later, gets the
            // plain one-pixel dark gray frame.
            default:
                PaintInnerFlatDecorator(graphics, xPos, yPos, width, height);
                break;
        }
    }

    public static void PaintOuterDecorator(Graphics graphics, DecoratorStyle style, Point pt, Size sz)
    {
        PaintOuterDecorator(graphics, style, pt.X, pt.Y, sz.Width, sz.Height);
    }
    /// <summary>
    /// Paints a frame one pixel outside the area, so it can be combined with the inner frame
    /// without overlap.
    /// </summary>
    public static void PaintOuterDecorator(Graphics graphics, DecoratorStyle style, int xPos, int yPos, int width, int height)
    {
        switch (style)
        {
            case DecoratorStyle.Default:
                PaintOuterDefaultDecorator(graphics, xPos, yPos, width, height);
                break;
            case DecoratorStyle.ItemSeparator:
                PaintOuterItemSeparator(graphics, xPos, yPos, width, height);
                break;
            default:
                PaintOuterFlatDecorator(graphics, xPos, yPos, width, height);
                break;
        }
    }

    #region Paint decorators

    private static void PaintOuterItemSeparator(Graphics g, int xPos, int yPos, int width, int height)
    {
        using Pen pen = new Pen(Color.DarkGray);
        // With xPos=10 and width=20, the rectangle spans columns 9 to 30, the column before and
        // the column after the area's 10 to 29.
        g.DrawRectangle(pen, xPos - 1, yPos - 1, width + 1, height + 1);
    }

    private static void PaintOuterDefaultDecorator(Graphics g, int xPos, int yPos, int width, int height)
    {
        // The following lines are the outer borders, starting at the upper edge and then going clockwise.
        using Pen pen = new Pen(Color.FromArgb(204, 206, 219));
        // With xPos=10 and width=20, the top line runs from column 9 to 31, so the right edge sits
        // at column 31, two past the area's last column 29, while the bottom edge is only one row
        // below the area.
        g.DrawLine(pen, xPos - 1, yPos - 1, xPos + width + 1, yPos - 1);
        g.DrawLine(pen, xPos - 1, yPos, xPos - 1, yPos + height);
        g.DrawLine(pen, xPos - 1, yPos + height, xPos + width + 1, yPos + height);
        g.DrawLine(pen, xPos + width + 1, yPos, xPos + width + 1, yPos + height);
    }

    private static void PaintOuterFlatDecorator(Graphics g, int xPos, int yPos, int width, int height)
    {
        using Pen pen = new Pen(Color.DarkGray, 1);
        g.DrawRectangle(pen, xPos - 1, yPos - 1, width + 1, height + 1);
    }

    private static void PaintInnerItemSeparator(Graphics g, int xPos, int yPos, int width, int height)
    {
        using Pen pen = new Pen(Color.DarkGray, 1);
        // Drawing width - 1 by height - 1 keeps the one-pixel outline on the area's own first and
        // last pixels, because DrawRectangle covers one pixel more than the size it is given.
        g.DrawRectangle(pen, xPos, yPos, width - 1, height - 1);
    }

    private static void PaintInnerDefaultDecorator(Graphics g, int xPos, int yPos, int width, int height)
    {
        // The following lines are the inner borders, starting at the upper edge and then going clockwise.
        using Pen pDarkGrayShadow = new Pen(Colors.DialogBackgroundDark, 1);
        using Pen pLightGrayShadow = new Pen(Colors.DialogBackgroundLight, 1);
        using Pen pLighter = new Pen(Colors.DialogBackgroundLightLight, 1);
        // Dark edges on the top and left and light edges on the bottom and right, plus a second
        // light line one pixel further in; for x=0, y=0, width=10, height=5, the dark top runs
        // along row 0 and the dark left along column 0, the lighter right lies on column 9 and the
        // lighter bottom on row 4, and the inner light lines lie on row 3 (columns 1–8) and column
        // 8 (rows 1–2).
        g.DrawLine(pDarkGrayShadow, xPos, yPos, xPos + width, yPos);                                           //  _
        g.DrawLine(pDarkGrayShadow, xPos, yPos, xPos, yPos + (height - 2));                                    //  |
        g.DrawLine(pLighter, xPos + width - 1, yPos + 0, xPos + width - 1, yPos + height);                   //   ..|  
        g.DrawLine(pLighter, xPos, yPos + (height - 1), xPos + width - 1, yPos + (height - 1));              //   ..
        g.DrawLine(pLightGrayShadow, xPos + 1, yPos + (height - 2), xPos + (width - 2), yPos + (height - 2));  //    :
        g.DrawLine(pLightGrayShadow, xPos + (width - 2), yPos + 1, xPos + (width - 2), yPos + (height - 3));  //     :|
    }

    /// <summary>
    /// Used through the default case for styles without their own inner painter; it draws the same
    /// outline as the item separator.
    /// </summary>
    private static void PaintInnerFlatDecorator(Graphics g, int xPos, int yPos, int width, int height)
    {
        using Pen pen = new Pen(Color.DarkGray, 1);
        g.DrawRectangle(pen, xPos, yPos, width - 1, height - 1);
    }

    #endregion
}
