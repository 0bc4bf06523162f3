/*
 * Draws a vertical value axis beside a curve area. It places tick marks every m_MarkCount units,
 * with a longer bunch tick every m_BunchCount marks, and adds labels, the axis line and optional
 * horizontal gridlines with alternating fill bands. While ticks are drawn, DrawAxis stores the y
 * pixel and the value of each bunch tick, and the gridline pass reuses them. AxisPinPos turns
 * values into y coordinates through the base GetPixelFromValue, counting upward from the bottom
 * row. The FW_AXIS_RIGHT flag chooses which edge the ticks hang from and which way labels are
 * aligned.
 */
using Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    internal class VerticalAxis : Axis
    {
        /// <summary>
        /// Gridlines start disabled with empty colours and no curve width, so callers must set
        /// CurveAreaWidth before gridlines or fill bands can span the plot.
        /// </summary>
        public VerticalAxis()
        {
            GridlineEnabled = false;
            GridlineColor = Color.Empty;
            GridlineFillColor = Color.Empty;
            CurveAreaWidth = 0;
        }

        public bool GridlineEnabled { get; set; }

        public Color GridlineColor { get; set; }

        public Color GridlineFillColor { get; set; }

        /// <summary>
        /// Width in pixels of the plot area covered by gridlines and fill bands; each rectangle and
        /// line covers CurveAreaWidth - 1 pixels.
        /// </summary>
        public int CurveAreaWidth { get;set; }


        /// <summary>
        /// Font metadata passed to every GdiHelper.DrawTextGdi call for the labels.
        /// </summary>
        internal IDeviceFontInfo m_fontInfo;

        protected override int AxisLength(Rectangle rc)
        {
            return rc.Height;
        }

        /// <summary>
        /// Height always becomes the axis length, and the method always returns true. Width is set
        /// only when FW_AXIS_DISPLAY is on, as bunch tick length plus label room: 10.5 characters
        /// for time labels, else digits plus half a character. For example, 5 digits at 8 pixels
        /// give (int)(5.5 * 8) = 44 plus BunchLength.
        /// </summary>
        protected override bool SizeExtent(Graphics hdcHic, Size pCharSize, int length, ref Size size)
        {
            size.Height = length;
            if ((AxisStyle & AxisStyle.FW_AXIS_DISPLAY) == 0)
                return true;
            size.Width = TickMark.BunchLength;
            if ((this.AxisStyle & AxisStyle.FW_AXIS_TIME) != 0)
            {
                size.Width += (int)(10.5 * pCharSize.Width);
            }
            else
            {
                size.Width += (int)((double)(m_NumberOfDigits + 0.5) * pCharSize.Width);
            }
            return true;
        }

        protected override void DrawAxis(Graphics hDC, Rectangle rc)
        {
            if (hDC == null)
            {
                return;
            }
            // ptPinLineLeft is the long bunch tick and ptPinLine the short tick; both start on the
            // axis line and point left from rc.Right - 1 for a right axis, or right from rc.Left
            // otherwise.
            Point[] ptPinLineLeft = { Point.Empty, Point.Empty };
            Point[] ptPinLine = { Point.Empty, Point.Empty };
            if ((this.AxisStyle & AxisStyle.FW_AXIS_RIGHT) != 0)
            {
                ptPinLineLeft[0].X = rc.Right - 1;
                ptPinLineLeft[1].X = ptPinLineLeft[0].X - TickMark.BunchLength;
                ptPinLine[0].X = ptPinLineLeft[0].X;
                ptPinLine[1].X = ptPinLine[0].X - TickMark.TickLength;
            }
            else
            {
                ptPinLineLeft[0].X = rc.Left;
                ptPinLineLeft[1].X = ptPinLineLeft[0].X + TickMark.BunchLength;
                ptPinLine[0].X = ptPinLineLeft[0].X;
                ptPinLine[1].X = ptPinLine[0].X + TickMark.TickLength;
            }

            // Y pixels and values of the bunch ticks, kept for the gridline pass; the sets drop
            // duplicates.
            HashSet<int> yAxisTexts = new HashSet<int>();
            HashSet<double> xAxisTexts = new HashSet<double>();

            bool found = false;
            bool paintAll = false;
            // Normalises an inverted range so that the loop below always steps upward from the
            // smaller value.
            double dblmin = (AxisDblMinValue < AxisDblMaxValue) ? AxisDblMinValue : AxisDblMaxValue;
            double dblmax = (AxisDblMinValue < AxisDblMaxValue) ? AxisDblMaxValue : AxisDblMinValue;
            double dbldiff = dblmax - dblmin;
            // Ticks are drawn only when there are fewer marks than half the height in pixels and
            // the font can be measured. For example, a range of 100 with a step of 5 gives 20
            // marks, which fits a 200-pixel axis because 20 < 100.
            if (m_MarkCount > 0)
            {
                int markTotal = (int)(dbldiff / m_MarkCount);
                int halfHeight = rc.Height / 2;
                if (halfHeight > 0 && markTotal > 0 && markTotal < halfHeight && m_BunchCount > 0)
                {
                    string str = "0123456789,.+-#";
                    Size szs = Size.Empty;
                    if (GdiHelper.GetTextExtentPoint32(hDC, str, m_pFont, ref szs))
                    {
                        found = true;
                        // Every bunch is labelled only if all labels plus two spare heights fit.
                        // For example, 12-pixel text with 20 marks in bunches of 5 gives 12 * 4 +
                        // 24 = 72, which is less than 200.
                        if (((szs.Height * (markTotal / m_BunchCount)) + (szs.Height * 2)) < rc.Height)
                        {
                            if (m_bShowBunchValues)
                            {
                                paintAll = true;
                            }
                        }
                    }
                }
            }

            if (found)
            {
                // Starts at the first multiple of m_MarkCount that is not below dblmin. The cast
                // truncates toward zero, so for dblmin 7 with a step of 5 the index goes 1 to 2
                // and the value is 10, while -7 gives index -1 and value -5, which is already in
                // range.
                double markValue = dblmin;
                double lastTextValue = markValue;
                long markIndex = ((long)(dblmin / m_MarkCount));
                bool drawText = true;
                int textCount = 0;
                markValue = m_MarkCount * markIndex;
                if (markValue < dblmin)
                {
                    markIndex++;
                    markValue = m_MarkCount * markIndex;
                }
                while (markValue <= dblmax)
                {
                    // Bunches are counted by absolute mark index, so long ticks fall on multiples
                    // of m_MarkCount * m_BunchCount whatever dblmin is.
                    if (m_BunchCount == 0 || markIndex % m_BunchCount == 0)
                    {
                        yAxisTexts.Add(AxisPinPos(ptPinLineLeft[0], rc, markValue).Y);
                        xAxisTexts.Add(markValue);
                        DrawAxisPin(hDC, ptPinLineLeft, rc, markValue);
                        // drawText starts true, so the first bunch is labelled, and is set again
                        // for the last bunch within range. Without paintAll, only those two
                        // bunches get labels.
                        if ((markValue + (m_MarkCount * m_BunchCount)) > dblmax)
                        {
                            drawText = true;
                        }
                        if (drawText || paintAll)
                        {
                            lastTextValue = markValue;
                            DrawAxisText(hDC, ptPinLineLeft, rc, markValue);
                            drawText = false;
                            textCount++;
                        }
                    }
                    else
                    {
                        DrawAxisPin(hDC, ptPinLine, rc, markValue);
                    }
                    markIndex++;
                    markValue = m_MarkCount * markIndex;
                }
                // With no label drawn, both ends are labelled; with one, the end farther from it
                // is. For example, in 0..100 a label at 20 leads to a label at 100. These end
                // labels get no tick and are placed from the short tick's tip.
                if (textCount == 0)
                {
                    DrawAxisText(hDC, ptPinLine, rc, dblmin);
                    DrawAxisText(hDC, ptPinLine, rc, dblmax);
                }
                else if (textCount <= 1)
                {
                    if ((lastTextValue - dblmin) >= (dblmax - lastTextValue))
                    {
                        DrawAxisText(hDC, ptPinLine, rc, dblmin);
                    }
                    else
                    {
                        DrawAxisText(hDC, ptPinLine, rc, dblmax);
                    }
                }
            }
            else
            {
                // When ticks cannot be spaced or measured, only the two range ends get a tick and
                // a label.
                DrawAxisPin(hDC, ptPinLineLeft, rc, dblmin);
                DrawAxisText(hDC, ptPinLineLeft, rc, dblmin);
                DrawAxisPin(hDC, ptPinLineLeft, rc, dblmax);
                DrawAxisText(hDC, ptPinLineLeft, rc, dblmax);
            }
            // The axis line runs the full height of rc at the x where the ticks start.
            Point[] pts = { Point.Empty, Point.Empty };
            pts[0] = ptPinLineLeft[0];
            pts[1] = ptPinLineLeft[0];
            pts[0].Y = rc.Top;
            pts[1].Y = rc.Bottom;

            using (Pen pen = new Pen(m_clrForeColor, 1))
            {
                hDC.DrawLines(pen, pts);
            }

            if (GridlineEnabled)
            {
                // horizontal gridline
                yAxisTexts.Add(rc.Top);
                // Adding both edges and both range ends makes the outermost bands close at the
                // rectangle borders; rc.Bottom - 1 is the row that AxisPinPos uses for pixel 0.
                yAxisTexts.Add(rc.Bottom - 1);
                xAxisTexts.Add(dblmin);
                xAxisTexts.Add(dblmax);

                // Y positions sorted descending go from bottom to top, and the values are sorted
                // in the same visual order, so xAxisList[0] and xAxisList[1] bound the bottom
                // band.
                List<int> yAxisList = yAxisTexts.OrderByDescending(value => value).ToList();
                List<double> xAxisList = AxisDblMinValue < AxisDblMaxValue ? xAxisTexts.OrderBy(value => value).ToList() : xAxisTexts.OrderByDescending(value => value).ToList();

                // draw fill color gridline
                double blockHeightMax = m_MarkCount * m_BunchCount;
                // The parity of the bottom band's midpoint, divided by one bunch span, decides
                // whether that band is filled, so shading stays tied to value positions. For
                // example, with a span of 25, a band from 10 to 25 gives floor(17.5 / 25) = 0 and
                // is filled, while a band from 25 to 50 gives 1 and is not.
                int pos = ((int)Math.Floor(((xAxisList.Count >= 2 ? ((xAxisList[0] + xAxisList[1]) / 2) : (blockHeightMax / 2)) / blockHeightMax)));
                int lastAxis = yAxisList.First();
                bool isFillRequired = ((pos % 2) == 0);
                int startX = 0;
                // Gridlines begin at rc.Right for a right axis and end just before rc.Left for a
                // left axis; with neither flag they start at x 0.
                if ((this.AxisStyle & AxisStyle.FW_AXIS_RIGHT) != 0)
                {
                    startX = rc.Right;
                }
                else if ((this.AxisStyle & AxisStyle.FW_AXIS_LEFT) != 0)
                {
                    startX = rc.Left - CurveAreaWidth;
                }
                // Each neighbouring pair of y positions bounds one band, from value down to
                // lastAxis, and fill alternates from one band to the next.
                foreach (int value in yAxisList.Skip(1))
                {
                    if (isFillRequired)
                    {
                        using (Brush backBrush = new SolidBrush(GridlineFillColor))
                        {
                            hDC.FillRectangle(backBrush, startX, value, CurveAreaWidth - 1, lastAxis - value);
                        }
                    }
                    lastAxis = value;
                    isFillRequired = !isFillRequired;
                }

                // draw gridline
                foreach (int value in yAxisTexts)
                {
                    // A line is drawn at every recorded y, so the set's unsorted order does not
                    // matter.
                    using (Pen pen = new Pen(GridlineColor))
                    {
                        hDC.DrawLine(pen, startX, value, startX + CurveAreaWidth - 1, value);
                    }
                }
            }

        }

        /// <summary>
        /// Labels appear only when FW_AXIS_TEXT is set. The text comes from GenerateText, is
        /// measured in m_pFont and is centred on the tick tip's y. It is right-aligned against the
        /// tip for a right axis, or left-aligned from it with 2 extra pixels of width otherwise.
        /// </summary>
        private void DrawAxisText(Graphics hDC, Point[] ptPinLine, Rectangle rc, double curValue)
        {
            if ((this.AxisStyle & AxisStyle.FW_AXIS_TEXT) == 0)
                return;
            object value = curValue;
            string str = string.Empty;
            Size tmpSize;
            Size(hDC, rc.Height, out tmpSize);
            if (GenerateText(value, ref str))
            {
                Size size = Size.Empty;
                if (str != null && GdiHelper.GetTextExtentPoint32(hDC, str, m_pFont, ref size))
                {
                    // ptPinLine[1] is the tip of the tick passed in, so the label sits just past
                    // the tick.
                    Point pos = AxisPinPos(ptPinLine[1], rc, curValue);
                    int y = pos.Y - (size.Height / 2);
                    // A label that would run past an edge is moved inside it, using the font's
                    // ascent at the bottom and its internal leading at the top.
                    if (y > (rc.Bottom - size.Height))
                    {
                        y = rc.Bottom - TickMark.tmAscent;
                    }
                    else if (y < rc.Top)
                    {
                        y = rc.Top - TickMark.tmInternalLeading;
                    }
                    if ((this.AxisStyle & AxisStyle.FW_AXIS_RIGHT) != 0)
                    {
                        Rectangle rcClip = new Rectangle(pos.X - size.Width, y, size.Width, size.Height);
                        GdiHelper.DrawTextGdi(hDC, str, m_pFont, m_clrForeColor, rcClip, 0, 0, 0, false, m_fontInfo);
                    }
                    else
                    {
                        Rectangle rc2 = new Rectangle(pos.X, y, size.Width + 2, size.Height);
                        GdiHelper.DrawTextGdi(hDC, str, m_pFont, m_clrForeColor, rc2, AlignmentHorizontal.Left, 0, 0, false, m_fontInfo);
                    }
                }
            }
        }

        /// <summary>
        /// X is kept from ptPin, and Y is the value's pixel offset counted up from the bottom row.
        /// For example, with rc.Bottom 200 an offset of 50 gives y = 199 - 50 = 149.
        /// </summary>
        protected override Point AxisPinPos(Point ptPin, Rectangle rc, double curValue)
        {
            Point point;
            point = Point.Empty;
            point.X = ptPin.X;
            int pixel = 0;
            GetPixelFromValue(curValue, ref pixel);
            point.Y = pixel;
            point.Y = (rc.Bottom - 1) - point.Y;
            return point;
        }
    }
}
