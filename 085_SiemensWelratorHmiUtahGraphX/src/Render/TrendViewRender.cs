/*
 * Paints a trend view into a given rectangle with GDI+. It fills the background, computes a layout
 * of the curve area and the axis strips, draws the left and right value axes with their optional
 * help lines, then draws the time axis with an optional ruler. When the value table is shown, it
 * also draws a frame, the table and the scroll bar buttons. CalculateDimensions must run before
 * any axis is drawn, because each axis method reads the geometry field it fills. DrawValueTable
 * can also be called on its own: it collects header and cell texts through GetTableProperties,
 * records per-column auto widths and lays rows out from the render column widths.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo;
using Siemens.Welrator.Hmi.Utah.ScreenItemRTModules;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render;

public class TrendViewRender
{
    /// <summary>
    /// Source of every color, font, bounds, text and axis setting used below.
    /// </summary>
    private TrendView trendView;
    /// <summary>
    /// Taken by a cast from the screen item's Device at the start of each DrawTrendView and
    /// DrawValueTable call, and handed to every axis.
    /// </summary>
    private Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo.IDeviceFontInfo fontInfo;
    /// <summary>
    /// Filled by CalculateDimensions and read by all three axis methods and by the help lines; it
    /// holds the previous layout until the next DrawTrendView call reaches CalculateDimensions.
    /// </summary>
    private ViewGeometry geometry;
    /// <summary>
    /// Maps a column index to the rounded-up measured width of that column's first data-row text;
    /// it is emptied and rebuilt on every DrawValueTable call, so outside readers see the last
    /// table drawn.
    /// </summary>
    internal System.Collections.Generic.Dictionary<int, int> autoColumnWidth = new System.Collections.Generic.Dictionary<int, int>();

    public TrendViewRender(TrendView trendView)
    {
        this.trendView = trendView;
    }

    public void DrawTrendView(Graphics g, Rectangle rectangle)
    {
        // Refreshed before CalculateDimensions so the axis initializers below hand the current
        // device's font info to their axes.
        fontInfo = (IDeviceFontInfo)trendView.HmiScreenItem.Device;
        using (Brush brush = new SolidBrush(trendView.BackColor))
        {
            g.FillRectangle(brush, rectangle);
        }
        // Has to come before the axis calls, since they place themselves from the geometry set
        // here.
        CalculateDimensions(g, rectangle);
        DrawLeftAxis(g);
        DrawRightAxis(g);
        DrawXAxis(g);
        if (trendView.ShowValueTable)
        {
            using (Pen pen = new Pen(Color.Black))
            {
                Rectangle curveViewBounds = geometry.CurveViewBounds;
                // The copy is narrowed by one pixel because DrawRectangle puts the right edge at X
                // + Width; for a 200-wide area the right line then lands at offset 199 instead of
                // 200.
                curveViewBounds.Width--;
                g.DrawRectangle(pen, curveViewBounds);
            }
            // The table uses the view's own TableBounds, not the computed geometry;
            // CalculateDimensions only subtracts its height from the curve area.
            DrawValueTable(g, trendView.TableBounds);
            DrawScrollBar(g);
        }
    }

    public void DrawValueTable(Graphics g, Rectangle tableBounds)
    {
        fontInfo = (IDeviceFontInfo)trendView.HmiScreenItem.Device;
        int[] columnWidths = null;
        string[,] tableTexts = null;
        GetTableProperties(out columnWidths, out tableTexts);
        // Measures widths with g from the texts just collected, so it must follow
        // GetTableProperties.
        SetAutoColumnWidth(g, tableTexts);
        Color tableBackColor = trendView.TableBackColor;
        Font tableHeaderFont = trendView.TableHeaderFont;
        Font tableFont = trendView.TableFont;
        bool showTableGridlines = trendView.ShowTableGridlines;
        Color tableHeaderBackColor = trendView.TableHeaderBackColor;
        Color tableHeaderForeColor = trendView.TableHeaderForeColor;
        Color tableForeColor = trendView.TableHeaderForeColor;
        Color tableGridLineColor = trendView.TableGridlineColor;
        using (Brush brush = new SolidBrush(tableBackColor))
        {
            g.FillRectangle(brush, trendView.TableBounds);
        }
        // Saved so that the clip region set below is dropped again by Restore, which lets the
        // outer frame be drawn without clipping.
        GraphicsState gstate = g.Save();
        using (Region clipRegion = new Region(tableBounds))
        {
            g.Clip = clipRegion;
            // Header row height is the measured header-font text height plus 4 + 4 pixels; a
            // 13-pixel font gives 21.
            int num = GdiHelper.MeasureStringGdi(null, "Mp", tableHeaderFont).Height + 4 + 4;
            // Data row height is the measured text height plus 2 + 2, plus one pixel when
            // gridlines are shown; a 13-pixel font gives 17 with gridlines and 16 without.
            int num2 = GdiHelper.MeasureStringGdi(null, "Mp", tableFont).Height + 2 + 2 + (showTableGridlines ? 1 : 0);
            if (tableTexts != null && tableTexts.GetLength(0) > 0)
            {
                // Total width of all columns, compared with the table width to decide whether a
                // filler cell is needed at the right.
                int num3 = columnWidths.Sum();
                int num4;
                for (int i = 0; i < columnWidths.Length; i++)
                {
                    // A column's left edge is the sum of all widths before it; widths 50, 80 and
                    // 60 put column 2 at Left + 130.
                    Rectangle rectangle = new Rectangle(tableBounds.Left + columnWidths.Take(i).Sum(), tableBounds.Top, columnWidths[i], num);
                    rectangle.Width = columnWidths[i];
                    // Columns are placed left to right, so header drawing stops at the first
                    // column that starts at or beyond the right edge.
                    if (rectangle.Left >= tableBounds.Right)
                    {
                        break;
                    }
                    DrawCellText(g, rectangle, tableHeaderBackColor, tableHeaderFont, tableHeaderForeColor, tableTexts[0, i], isHeader: true);
                }
                // When the columns are narrower than the table, an empty header cell covers the
                // rest; a 240-wide table with widths summing to 190 gets a 50-wide filler starting
                // at Right - 50.
                if (tableBounds.Width > num3)
                {
                    int width = tableBounds.Width - num3;
                    Rectangle bounds = new Rectangle(tableBounds.Right - width, tableBounds.Top, width, num);
                    DrawCellText(g, bounds, tableHeaderBackColor, tableHeaderFont, tableHeaderForeColor, string.Empty, isHeader: true);
                }
                num4 = tableTexts.GetLength(0);
                int j;
                // Row j of tableTexts is drawn as data row j - 1 below the header, at Top + header
                // height + (j - 1) * row height; with heights 21 and 17, row 3 starts at Top + 55.
                for (j = 1; j < num4; j++)
                {
                    for (int k = 0; k < columnWidths.Length; k++)
                    {
                        Rectangle bounds2 = new Rectangle(tableBounds.Left + columnWidths.Take(k).Sum(), tableBounds.Top + num + num2 * (j - 1), columnWidths[k], num2);
                        Color textColor = tableForeColor;
                        // The text color comes from the curve at index j - 1. When its object
                        // resolves to an IHmiObject, its ForeColor property is read by name
                        // through TypeDescriptor, ignoring case; otherwise the table color stays.
                        if (trendView.Curves.ElementAtOrDefault(j - 1).GetHmiObject(trendView.Host) is IHmiObject hmiObject)
                        {
                            textColor = (Color)TypeDescriptor.GetProperties(hmiObject).Find("ForeColor", ignoreCase: true).GetValue(hmiObject);
                        }
                        // Outside edit mode, a cell that starts below the table is skipped. The
                        // break only leaves the column loop, so the filler cell and the later rows
                        // are still processed and cut away by the clip region.
                        if (!trendView.EditMode && bounds2.Top >= tableBounds.Bottom)
                        {
                            break;
                        }
                        // Data cells use tableBackColor, so they keep the table background, while
                        // header cells take tableHeaderBackColor.
                        DrawCellText(g, bounds2, tableBackColor, tableFont, textColor, tableTexts[j, k], isHeader: false);
                    }
                    if (tableBounds.Width > num3)
                    {
                        int width2 = tableBounds.Width - num3;
                        Rectangle bounds3 = new Rectangle(tableBounds.Right - width2, tableBounds.Top + num + num2 * (j - 1), width2, num2);
                        // The filler's text is empty, so DrawCellText only fills its background
                        // and the isHeader value has no visible effect.
                        DrawCellText(g, bounds3, tableBackColor, tableFont, tableForeColor, string.Empty, isHeader: true);
                    }
                }
            }
            if (showTableGridlines)
            {
                // Drawn after all cells, so the lines lie on top of the cell backgrounds while
                // still clipped to the table.
                DrawGridLines(g, tableBounds, tableGridLineColor, columnWidths, num, num2);
            }
        }
        g.Restore(gstate);
        using (Pen pen2 = new Pen(Color.Black))
        {
            // Drawn after Restore, so the frame is not clipped; DrawRectangle puts its right and
            // bottom lines on tableBounds.Right and Bottom, just outside the former clip.
            g.DrawRectangle(pen2, tableBounds);
        }
    }

    private void SetAutoColumnWidth(Graphics g, string[,] tableTexts)
    {
        autoColumnWidth.Clear();
        for (int i = 0; tableTexts.GetLength(0) > 1 && i < tableTexts.GetLength(1); i++)
        {
            // Each column's auto width is measured from the first data row only, so nothing is
            // measured when tableTexts has just the header row.
            string text = tableTexts[1, i];
            SizeF sizeF = g.MeasureString(text, trendView.TableFont);
            // Rounded up so that fractional text fits; a measured 72.3 is stored as 73. Each index
            // is added once per call because the dictionary was cleared first.
            autoColumnWidth.Add(i, (int)Math.Ceiling(sizeF.Width));
        }
    }

    private void DrawScrollBar(Graphics g)
    {
        // Button rectangles are shifted by the view's Bounds location into the coordinates of g,
        // while the two bar rectangles are filled and framed at their unshifted positions.
        TransferLocation(trendView.VerticalScrollbarRectangle, trendView.Bounds);
        TransferLocation(trendView.HorizontalScrollbarRectangle, trendView.Bounds);
        Rectangle rec = TransferLocation(trendView.PageUpRectangle, trendView.Bounds);
        Rectangle rec2 = TransferLocation(trendView.PageDownRectangle, trendView.Bounds);
        Rectangle rec3 = TransferLocation(trendView.PageLeftRectangle, trendView.Bounds);
        Rectangle rec4 = TransferLocation(trendView.PageRightRectangle, trendView.Bounds);
        using (Brush brush = new SolidBrush(Color.White))
        {
            g.FillRectangle(brush, trendView.VerticalScrollbarRectangle);
            g.FillRectangle(brush, trendView.HorizontalScrollbarRectangle);
        }
        using (Pen pen = new Pen(Color.Black))
        {
            g.DrawRectangle(pen, trendView.VerticalScrollbarRectangle);
            g.DrawRectangle(pen, trendView.HorizontalScrollbarRectangle);
        }
        // Each pair of buttons appears only when its bar is shown; the white fill and black frame
        // of both bars are drawn regardless.
        if (trendView.ShowVerticalScrollbar)
        {
            DrawScrollBarButton(g, rec, ButtonIconTypes.BUP);
            DrawScrollBarButton(g, rec2, ButtonIconTypes.BDOWN);
        }
        if (trendView.ShowHorizontalScrollBar)
        {
            DrawScrollBarButton(g, rec3, ButtonIconTypes.BLEFT);
            DrawScrollBarButton(g, rec4, ButtonIconTypes.BRIGHT);
        }
    }

    private Rectangle TransferLocation(Rectangle rec, Rectangle bounds)
    {
        // Rectangle is a struct, so this changes a copy and rec stays as it was; (5, 10) with
        // bounds at (100, 40) returns (105, 50).
        Rectangle result = rec;
        result.X += bounds.Location.X;
        result.Y += bounds.Location.Y;
        return result;
    }

    private void DrawScrollBarButton(Graphics g, Rectangle buttonRect, ButtonIconTypes buttonIconType)
    {
        // Size.IsEmpty holds only when both width and height are zero, so a 0x10 button still gets
        // drawn.
        if (!buttonRect.Size.IsEmpty)
        {
            // Left and right buttons use the horizontal button size; all others use the vertical
            // one.
            Size sourceImageSize = trendView.VerticalScrollButtonSize;
            if (buttonIconType == ButtonIconTypes.BLEFT || buttonIconType == ButtonIconTypes.BRIGHT)
            {
                sourceImageSize = trendView.HorizontalScrollButtonSize;
            }
            DrawZoomIconButton(g, buttonRect, buttonIconType, sourceImageSize);
        }
    }

    private void DrawZoomIconButton(Graphics g, Rectangle buttonRect, ButtonIconTypes buttonIconType, Size sourceImageSize)
    {
        // Both the requested bitmap size and the inner button area are 4 pixels smaller in each
        // direction; a 20x20 button with a 20x20 source size asks for 16x16 and needs no zoom.
        sourceImageSize.Width -= 4;
        sourceImageSize.Height -= 4;
        Bitmap buttonBitmap = (trendView.HmiScreenItem as HmiScreenItemComplexBase).GetButtonBitmap(buttonIconType, sourceImageSize);
        Size size = buttonRect.Size;
        size.Width -= 4;
        size.Height -= 4;
        // Resampled only when the inner button area differs from the requested size; ZoomImage
        // disposes the bitmap it replaces.
        if (size != sourceImageSize)
        {
            buttonBitmap = ZoomImage(buttonBitmap, size);
        }
        trendView.DrawRTIconButton(g, buttonRect, buttonBitmap);
    }

    private Bitmap ZoomImage(Image sourceImage, Size size)
    {
        // Bitmap rejects non-positive dimensions, so if either one is zero or negative both become
        // 1; a 0x12 request yields a 1x1 bitmap.
        if (size.Width <= 0 || size.Height <= 0)
        {
            size.Width = 1;
            size.Height = 1;
        }
        Bitmap bitmap = new Bitmap(size.Width, size.Height);
        using Graphics graphics = Graphics.FromImage(bitmap);
        graphics.Clear(Color.White);
        // The source is stretched over the whole new bitmap on a white background, so its aspect
        // ratio is not kept.
        graphics.DrawImage(sourceImage, 0, 0, size.Width, size.Height);
        // The source image is disposed here, so a caller must not use it after passing it in and
        // should keep only the returned bitmap.
        sourceImage.Dispose();
        return bitmap;
    }

    private void DrawGridLines(Graphics g, Rectangle bounds, Color tableGridLineColor, int[] columnWidths, int headerCellHeight, int tableCellHeight)
    {
        if (bounds.Height > 0)
        {
            using (Pen pen = new Pen(Color.Black))
            {
                // Header separators are always black and span only the header row; starting at
                // index 1 leaves the table's left edge without a separator.
                for (int i = 1; i < columnWidths.Length; i++)
                {
                    int num = columnWidths.Take(i).Sum();
                    Point point = new Point(bounds.Left + num, bounds.Top + headerCellHeight);
                    Point point2 = new Point(bounds.Left + num, bounds.Top);
                    g.DrawLine(pen, point, point2);
                }
            }
            using (Pen pen2 = new Pen(tableGridLineColor))
            {
                // Body column lines use the gridline color and run from the header's bottom to the
                // table bottom; the last pass, j equal to the column count, draws a line at the
                // right end of the last column.
                for (int j = 1; j <= columnWidths.Length; j++)
                {
                    int num2 = columnWidths.Take(j).Sum();
                    Point point3 = new Point(bounds.Left + num2, bounds.Top + headerCellHeight);
                    Point point4 = new Point(bounds.Left + num2, bounds.Bottom);
                    g.DrawLine(pen2, point3, point4);
                }
                // One horizontal line per curve, the first on the header's bottom edge; with a
                // 21-pixel header and 17-pixel rows the lines fall at Top + 21, 38, 55 and so on.
                for (int k = 1; k <= trendView.GetMaxNrOfCurvesInternal(); k++)
                {
                    int num3 = bounds.Top + headerCellHeight + (k - 1) * tableCellHeight;
                    Point point5 = new Point(bounds.Left, num3);
                    Point point6 = new Point(bounds.Right, num3);
                    g.DrawLine(pen2, point5, point6);
                }
            }
        }
    }

    private void DrawCellText(Graphics g, Rectangle bounds, Color backColor, Font font, Color textColor, string text, bool isHeader)
    {
        using Brush brush = new SolidBrush(backColor);
        // The background is filled first in every case, so null, empty or whitespace text leaves a
        // plain cell.
        g.FillRectangle(brush, bounds);
        if (!string.IsNullOrWhiteSpace(text))
        {
            // The text area is moved down one pixel, then inset 4 on the left and 2 on the right;
            // headers move 4 further down and lose 6 in height, data cells 2 and 2. A 50x21 header
            // cell gives a 44x14 text area at X + 4, Y + 5.
            bounds.Y++;
            bounds.Height--;
            Rectangle rectangle = bounds;
            rectangle.Width -= 6;
            rectangle.Height -= (isHeader ? 6 : 2);
            rectangle.Y += (isHeader ? 4 : 2);
            rectangle.X += 4;
            Rectangle bounds2 = rectangle;
            // The second rectangle handed to DrawTextGdi is the text area cut to the current clip,
            // rounded to whole pixels.
            bounds2.Intersect(Rectangle.Round(g.ClipBounds));
            GdiHelper.DrawTextGdi(g, text, font, textColor, rectangle, bounds2, AlignmentHorizontal.LEFT, AlignmentVertical.TOP, TextOrientation.Horizontal, isRGBColor: true, (IDeviceFontInfo)trendView.HmiScreenItem.Device);
        }
    }

    private void GetTableProperties(out int[] columnWidths, out string[,] tableTexts)
    {
        // The column count comes from the render widths; the column orders are read by the same
        // index, so there must be at least that many of them.
        columnWidths = trendView.GetRenderColumnWidths();
        int num = columnWidths.Length;
        int[] columnOrders = trendView.GetColumnOrders();
        // One header row plus one row per curve. GetMaxNrOfCurvesInternal is called again for the
        // loop bound, so both calls must return the same count.
        tableTexts = new string[trendView.GetMaxNrOfCurvesInternal() + 1, num];
        for (int i = 0; i < num; i++)
        {
            int columnOrder = columnOrders[i];
            // Headers go through the column order, but the cell texts below are asked for by the
            // raw column index k and the 1-based row j.
            tableTexts[0, i] = trendView.GetHeaderText(columnOrder);
        }
        for (int j = 1; j <= trendView.GetMaxNrOfCurvesInternal(); j++)
        {
            for (int k = 0; k < num; k++)
            {
                tableTexts[j, k] = trendView.GetCellText(j, k);
            }
        }
    }

    private void DrawXAxis(Graphics g)
    {
        HorizontalAxis axis = new HorizontalAxis();
        InitializeXAxis(axis);
        // The time axis strip starts at the bottom-left corner of the curve axis area, with that
        // area's width and the height reserved by CalculateDimensions.
        Rectangle rectangle = new Rectangle(new Point(geometry.CurveAxisBounds.Left, geometry.CurveAxisBounds.Bottom), geometry.SizeTimeAxis);
        axis.Draw(g, rectangle);
        if (trendView.ShowRuler)
        {
            DrawRule(g);
        }
    }

    private void DrawRule(Graphics g)
    {
        using SolidBrush brush = new SolidBrush(trendView.RulerColor);
        using Pen pen = new Pen(brush);
        Rectangle curveAxisBounds = geometry.CurveAxisBounds;
        // The ruler is a vertical line at the horizontal middle of the curve axis area over its
        // full height; Left 40 and width 300 put it at X 190.
        Point pt = new Point(curveAxisBounds.Left + curveAxisBounds.Size.Width / 2, curveAxisBounds.Top);
        Point pt2 = new Point(pt.X, curveAxisBounds.Bottom);
        g.DrawLine(pen, pt, pt2);
    }

    private void InitializeXAxis(HorizontalAxis axis)
    {
        AxisStyle axisStyle = AxisStyle.FW_AXIS_LEFT;
        if (trendView.ShowTimeAxis)
        {
            axisStyle |= AxisStyle.FW_AXIS_DISPLAY;
        }
        if (trendView.ShowTimeAxisLabeling)
        {
            axisStyle |= AxisStyle.FW_AXIS_TEXT;
        }
        if (trendView.TimeAxisSide == TrendViewAxisPosition.Inverse)
        {
            axisStyle |= AxisStyle.FW_AXIS_INVERSE;
        }
        TrendViewTimeAxisMode timeAxisMode = trendView.TimeAxisMode;
        // FixPoint and FixedTimeBased set the same style flag; they differ only in the value range
        // given to the axis further down.
        if (timeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAxis_AnyPoint)
        {
            axisStyle |= AxisStyle.FW_AXIS_TIME;
        }
        else if (timeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAxis_FixPoint)
        {
            axisStyle |= AxisStyle.FW_AXIS_POINT_WITH_VALUE;
        }
        else if (timeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAXis_FixedTimeBased)
        {
            axisStyle |= AxisStyle.FW_AXIS_POINT_WITH_VALUE;
        }
        axis.Style(axisStyle);
        // The start time is the current clock time, so the time labels change from one paint to
        // the next.
        axis.StartTime(DateTime.Now);
        // TimeAxisRange is multiplied by 10 and truncated toward zero by the cast; 6.57 becomes
        // 65.
        axis.BaseTimeLength((int)(trendView.TimeAxisRange * 10m));
        axis.m_bShowBunchValues = trendView.AxisXShowBunchValues;
        axis.m_MarkCount = trendView.AxisXMarkCount;
        axis.m_BunchCount = (short)trendView.AxisXBunchCount;
        axis.m_NumberOfDigits = trendView.AxisXNoOfDigits;
        // Only fixed-time and fix-point modes set a value range; AnyPoint leaves the axis with its
        // own minimum and maximum.
        if (timeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAXis_FixedTimeBased)
        {
            axis.MinValue(trendView.TimeAxisBegin);
            axis.MaxValue(trendView.TimeAxisEnd);
        }
        else if (timeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAxis_FixPoint)
        {
            axis.MinValue(0.0);
            axis.MaxValue(trendView.TimeAxisCountPoints);
        }
        axis.m_lcid = trendView.GetCultureForDateTimeFormat();
        axis.m_pFont = trendView.Font;
        axis.m_clrForeColor = trendView.ScaleColor;
        axis.m_textRenderingQuality = GdiTextRenderingQuality.CLEARTYPE_QUALITY;
        axis.m_fontInfo = fontInfo;
    }

    private void DrawRightAxis(Graphics g)
    {
        VerticalAxis axis = new VerticalAxis();
        InitializeRightValueAxis(axis);
        Rectangle rectangle = geometry.CurveViewBounds;
        int right = rectangle.Right;
        Size sizeRightYAxis = geometry.SizeRightYAxis;
        // The right strip ends flush with the curve view's right edge; with Right 400 and a strip
        // width of 38 it starts at X 362.
        int x = right - sizeRightYAxis.Width;
        rectangle = geometry.CurveViewBounds;
        Rectangle rectangle2 = new Rectangle(new Point(x, rectangle.Y), geometry.SizeRightYAxis);
        axis.Draw(g, rectangle2);
        AxisHlpLine hlpLine = new AxisHlpLine
        {
            Show = trendView.ShowY2HlpLine,
            Value = trendView.ValueY2HlpLine
        };
        // The Y2 help line is placed with this axis's scale, so it follows the ValueAxis2 range.
        DrawHlpLine(g, axis, hlpLine, geometry.CurveAxisBounds);
    }

    private void InitializeRightValueAxis(VerticalAxis axis)
    {
        AxisStyle axisStyle = AxisStyle.FW_AXIS_VALUE | AxisStyle.FW_AXIS_LEFT;
        if (trendView.ShowValueAxis2)
        {
            axisStyle |= AxisStyle.FW_AXIS_DISPLAY;
        }
        if (trendView.ShowValueAxis2Label)
        {
            axisStyle |= AxisStyle.FW_AXIS_TEXT;
        }
        axis.Style(axisStyle);
        // Set from the ValueAxis2 range, which GetPixelFromValue uses when DrawHlpLine places the
        // Y2 help line.
        axis.MinValue(trendView.ValueAxis2Begin);
        axis.MaxValue(trendView.ValueAxis2End);
        axis.m_NumberOfDigits = trendView.ValueAxis2LabelPrecision;
        axis.m_MarkCount = trendView.AxisY2MarkCount;
        axis.m_BunchCount = (short)trendView.AxisY2BunchCount;
        axis.m_bShowBunchValues = trendView.AxisY2ShowBunchValues;
        axis.m_lcid = trendView.GetCultureForDateTimeFormat();
        axis.m_pFont = trendView.Font;
        axis.m_clrForeColor = trendView.ScaleColor;
        axis.m_textRenderingQuality = GdiTextRenderingQuality.CLEARTYPE_QUALITY;
        axis.m_fontInfo = fontInfo;
    }

    private void DrawLeftAxis(Graphics g)
    {
        VerticalAxis axis = new VerticalAxis();
        InitializeLeftValueAxis(axis);
        Rectangle rectangle = geometry.CurveViewBounds;
        // The left strip starts at the curve view's top-left corner, with the left margin from
        // CalculateDimensions as its width.
        Rectangle rectangle2 = new Rectangle(rectangle.Location, geometry.SizeLeftYAxis);
        axis.Draw(g, rectangle2);
        AxisHlpLine hlpLine = new AxisHlpLine
        {
            Show = trendView.ShowY1HlpLine,
            Value = trendView.ValueY1HlpLine
        };
        DrawHlpLine(g, axis, hlpLine, geometry.CurveAxisBounds);
    }

    private void DrawHlpLine(Graphics hdc, Axis? axis, AxisHlpLine axisHlpLine, Rectangle rc)
    {
        Point[] array = new Point[2];
        if (!axisHlpLine.Show)
        {
            return;
        }
        array[0].X = rc.Left;
        array[1].X = rc.Right;
        if (axis != null)
        {
            int pY = 0;
            // The axis turns the value into a pixel offset; with a null axis the offset stays 0.
            axis.GetPixelFromValue(axisHlpLine.Value, ref pY);
            array[0].Y = pY;
        }
        // The offset counts upward from rc.Bottom - 1, so 0 lands on the last row of rc and 50
        // lands 50 pixels above it.
        array[0].Y = rc.Bottom - 1 - array[0].Y;
        array[1].Y = array[0].Y;
        // A line above the top or below the bottom of the curve axis area is not drawn; a line
        // exactly on either edge still is.
        if (array[1].Y > geometry.CurveAxisBounds.Bottom || array[1].Y < geometry.CurveAxisBounds.Top)
        {
            return;
        }
        using Pen pen = new Pen(trendView.ScaleColor);
        hdc.DrawLines(pen, array);
    }

    private void InitializeLeftValueAxis(VerticalAxis axis)
    {
        AxisStyle axisStyle = AxisStyle.FW_AXIS_VALUE | AxisStyle.FW_AXIS_RIGHT;
        if (trendView.ShowValueAxis1)
        {
            axisStyle |= AxisStyle.FW_AXIS_DISPLAY;
        }
        if (trendView.ShowValueAxis1Label)
        {
            axisStyle |= AxisStyle.FW_AXIS_TEXT;
        }
        axis.Style(axisStyle);
        // The ValueAxis1 range sets the scale that DrawHlpLine uses to place the Y1 help line.
        axis.MinValue(trendView.ValueAxis1Begin);
        axis.MaxValue(trendView.ValueAxis1End);
        axis.m_NumberOfDigits = trendView.ValueAxis1LabelPrecision;
        axis.m_MarkCount = trendView.AxisY1MarkCount;
        axis.m_BunchCount = (short)trendView.AxisY1BunchCount;
        axis.m_bShowBunchValues = trendView.AxisY1ShowBunchValues;
        axis.m_lcid = trendView.GetCultureForDateTimeFormat();
        axis.m_pFont = trendView.Font;
        axis.m_clrForeColor = trendView.ScaleColor;
        axis.m_textRenderingQuality = GdiTextRenderingQuality.CLEARTYPE_QUALITY;
        axis.m_fontInfo = fontInfo;
    }

    private void CalculateDimensions(Graphics g, Rectangle rectangle)
    {
        // The width and height of a single "0" in the view font size all the label margins below.
        Size textExtent = GdiHelper.GetTextExtent(g, trendView.Font, "0");
        Rectangle rectangle2 = rectangle;
        // The curve view gets the full rectangle minus the table height, the horizontal scroll bar
        // height, curveMargin and 3 more pixels; 300 total, table 80, bar 16 and margin 5 leave
        // 196.
        rectangle2.Height = rectangle.Height - trendView.TableBounds.Height - trendView.HorizontalScrollbarRectangle.Height - trendView.curveMargin - 3;
        // The left margin is 6 when the axis is shown, plus digit width times precision when
        // labels are shown; a 7-wide "0" with precision 4 gives 34.
        int num = 0;
        if (trendView.ShowValueAxis1)
        {
            num += 6;
        }
        if (trendView.ShowValueAxis1Label)
        {
            num += textExtent.Width * trendView.ValueAxis1LabelPrecision;
        }
        int num2 = 0;
        if (trendView.ShowValueAxis2)
        {
            num2 += 6;
        }
        if (trendView.ShowValueAxis2Label)
        {
            // The right margin adds 2 more pixels for labels than the left one does, so the same
            // inputs give 36.
            num2 += textExtent.Width * trendView.ValueAxis2LabelPrecision + 2;
        }
        int num3 = 0;
        if (trendView.ShowTimeAxis)
        {
            num3 += 6;
        }
        // The time axis height gets two text lines in AnyPoint mode and one otherwise; with a
        // 13-pixel "0" and the axis shown that makes 32 or 19.
        if (trendView.ShowTimeAxisLabeling)
        {
            if (trendView.TimeAxisMode == TrendViewTimeAxisMode.TrendViewTimeAxis_AnyPoint)
            {
                num3 += textExtent.Height * 2;
            }
            else
            {
                num3 += textExtent.Height;
            }
        }
        geometry.CurveViewSize = rectangle2.Size;
        geometry.CurveViewBounds = new Rectangle(rectangle2.Location, rectangle2.Size);
        // The curve axis area is the view minus both side margins and the time axis height,
        // shifted right by the left margin; the axis strips take their lengths from it.
        geometry.CurveAxisSize = new Size(rectangle2.Size.Width - num - num2, rectangle2.Size.Height - num3);
        geometry.CurveAxisBounds = new Rectangle(new Point(rectangle2.Location.X + num, rectangle2.Location.Y), geometry.CurveAxisSize);
        geometry.SizeLeftYAxis = new Size(num, geometry.CurveAxisSize.Height);
        geometry.SizeRightYAxis = new Size(num2, geometry.CurveAxisSize.Height);
        geometry.SizeTimeAxis = new Size(geometry.CurveAxisSize.Width, num3);
    }
}
