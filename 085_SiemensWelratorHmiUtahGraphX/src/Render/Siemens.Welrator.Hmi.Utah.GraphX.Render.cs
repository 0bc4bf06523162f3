/*
 * Draws a horizontal chart axis with System.Drawing: tick marks, a baseline and value labels, for
 * either a time axis or a numeric/point axis, alongside small helpers for local times and OA-date
 * values. DrawAxis picks the tick y-coordinates from the axis style, hands off to DrawTimeAxis or
 * DrawPointWithValueAxis, then reuses the bunch-tick array to draw the baseline. A time axis first
 * labels its start and end times; the widest label measured there lets CheckAuxiliaryTime fill
 * m_TimeDisplay with up to four intermediate times, which are then pinned and labeled. PaintText
 * formats and measures each label, places it with AxisPinPos and grows a caller-owned maximum
 * label size.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using Siemens.Welrator.Hmi.Utah.Common.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Globalization.FontFileInfo;

namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    /// <summary>
    /// Returns local times offset from the current UTC moment, with the kind forced to Unspecified
    /// so callers get bare clock values.
    /// </summary>
    internal static class DateTimeHelper
    {
        /// <summary>
        /// A fake display DateTime to let it be the same using Gdi and GraphWalker (at least irrelevant which display version)
        /// </summary>
        public static readonly DateTime s_DisplayDateTime = new DateTime(2000, 12, 31, 10, 59, 39);

        /// <summary>
        /// The span is subtracted on the UTC timeline before conversion to local, and SpecifyKind
        /// then drops the Local kind while keeping the clock values. Example: a one-hour span at
        /// 12:00 UTC in a UTC+2 zone gives 13:00, Unspecified.
        /// </summary>
        public static DateTime GetTimeBeforeNowAsUnspecified(TimeSpan differenceUntilNow)
        {
            return DateTime.SpecifyKind((DateTime.UtcNow - differenceUntilNow).ToLocalTime(), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// Same as GetTimeBeforeNowAsUnspecified but adds the span, so a one-hour span at 12:00 UTC
        /// in UTC+2 gives 15:00, Unspecified.
        /// </summary>
        public static DateTime GetTimeAfterNowAsUnspecified(TimeSpan differenceFromNow)
        {
            return DateTime.SpecifyKind((DateTime.UtcNow + differenceFromNow).ToLocalTime(), DateTimeKind.Unspecified);
        }

        /// <summary>
        /// A zero span makes this the current local time with Unspecified kind.
        /// </summary>
        public static DateTime CurrentTimeAsUnspecified =>
            GetTimeBeforeNowAsUnspecified(TimeSpan.Zero);
    }

    /// <summary>
    /// Sequential layout with a Unicode charset, matching the Win32 TEXTMETRICW field order, so
    /// each one-character string field marshals as a single UTF-16 slot; reordering or retyping
    /// fields would break the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal class GdiTextMetrics
    {
        internal int tmHeight;
        internal int tmAscent;
        internal int tmDescent;
        internal int tmInternalLeading;
        internal int tmExternalLeading;
        internal int tmAveCharWidth;
        internal int tmMaxCharWidth;
        internal int tmWeight;
        internal int tmOverhang;
        internal int tmDigitizedAspectX;
        internal int tmDigitizedAspectY;

        /// <summary>
        /// Each of these four character fields takes exactly one character slot in the marshaled
        /// struct.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        internal string tmFirstChar;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        internal string tmLastChar;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        internal string tmDefaultChar;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1)]
        internal string tmBreakChar;

        internal byte tmItalic;
        internal byte tmUnderlined;
        internal byte tmStruckOut;
        internal byte tmPitchAndFamily;
        internal byte tmCharSet;

        /// <summary>
        /// Sets every field explicitly; the string fields start as empty strings, not null.
        /// </summary>
        public GdiTextMetrics()
        {
            tmHeight = 0;
            tmAscent = 0;
            tmDescent = 0;
            tmInternalLeading = 0;
            tmExternalLeading = 0;
            tmAveCharWidth = 0;
            tmMaxCharWidth = 0;
            tmWeight = 0;
            tmOverhang = 0;
            tmDigitizedAspectX = 0;
            tmDigitizedAspectY = 0;
            tmFirstChar = string.Empty;
            tmLastChar = string.Empty;
            tmDefaultChar = string.Empty;
            tmBreakChar = string.Empty;
            tmItalic = 0;
            tmUnderlined = 0;
            tmStruckOut = 0;
            tmPitchAndFamily = 0;
            tmCharSet = 0;
        }
    }

    /// <summary>
    /// Wraps a time stored as an OLE Automation date (days as a double), with implicit conversions
    /// to and from double and to DATE.
    /// </summary>
    internal struct HighResTime
    {
        /// <summary>
        /// containes in OA time format
        /// </summary>
        private readonly double s_Time;

        /// <summary>
        /// Builds January 1 of the current UTC year at 00:00:seconds; seconds outside 0 to 59 make
        /// the DateTime constructor throw. The result is a whole day number plus seconds/86400, so
        /// FromSeconds(1) carries a one-second fraction that DrawTimeAxis extracts.
        /// </summary>
        public static HighResTime FromSeconds(int seconds)
        {
            // A year may vary of course but need a base to count the seconds from.
            var newYear = new DateTime(DateTime.UtcNow.Year, 1, 1, 0, 0, seconds);
            return new HighResTime(newYear.ToOADate());
        }

        public HighResTime(double value)
        {
            s_Time = value;
        }

        public static implicit operator HighResTime(double value)
        {
            return new HighResTime(value);
        }

        public static implicit operator double(HighResTime value)
        {
            return value.s_Time;
        }

        /// <summary>
        /// Constructs a DATE from the stored OA double.
        /// </summary>
        public static implicit operator DATE(HighResTime value)
        {
            return new DATE(value.s_Time);
        }
    }

    /// <summary>
    /// Horizontal axis that lays values out along the rectangle width; m_TimeDisplay is written by
    /// CheckAuxiliaryTime and read by DrawTimeAxis within the same draw.
    /// </summary>
    internal class HorizontalAxis : Axis
    {
        /// <summary>
        /// Upper limit on auxiliary time labels; also divides the width in the per-mark density
        /// test of DrawPointWithValueAxis.
        /// </summary>
        private const int FW_AXIS_TIMEDISPLAYAUXELEMENTS = 4;
        /// <summary>
        /// Auxiliary label times in OA days; a zero entry means unused, and DrawTimeAxis skips
        /// entries not above 0.0001.
        /// </summary>
        private DATE[] m_TimeDisplay;
        /// <summary>
        /// font info interface only used in drawing GDI texts to determine line boundaries by using the native font metrics.
        /// </summary>
        internal IDeviceFontInfo m_fontInfo;

        /// <summary>
        /// Starts with every auxiliary slot empty.
        /// </summary>
        public HorizontalAxis()
        {
            m_TimeDisplay = new DATE[FW_AXIS_TIMEDISPLAYAUXELEMENTS];
            for (int i = 0; i < m_TimeDisplay.Length; i++)
            {
                m_TimeDisplay[i] = 0;
            }
        }


        /// <summary>
        /// Pixel length along x is the rectangle width.
        /// </summary>
        protected override int AxisLength(System.Drawing.Rectangle rc)
        {
            return rc.Width;
        }

        /// <summary>
        /// Returns without drawing when no Graphics is given.
        /// </summary>
        protected override void DrawAxis(System.Drawing.Graphics hDC, System.Drawing.Rectangle rc)
        {
            if (hDC == null)
            {
                return;
            }
            var ptBunchTick = new System.Drawing.Point[] { System.Drawing.Point.Empty, System.Drawing.Point.Empty };
            var ptNormalTick = new System.Drawing.Point[] { System.Drawing.Point.Empty, System.Drawing.Point.Empty };
            // With FW_AXIS_LEFT the ticks hang down from the top edge; otherwise they rise from
            // rc.Bottom - 1, the last pixel row inside the rectangle.
            if ((AxisStyle & AxisStyle.FW_AXIS_LEFT) != 0)
            {
                ptBunchTick[0].Y = rc.Top;
                ptBunchTick[1].Y = ptBunchTick[0].Y + TickMark.BunchLength;
                ptNormalTick[0].Y = ptBunchTick[0].Y;
                ptNormalTick[1].Y = ptNormalTick[0].Y + TickMark.TickLength;
            }
            else
            {
                ptBunchTick[0].Y = rc.Bottom - 1;
                ptBunchTick[1].Y = ptBunchTick[0].Y - TickMark.BunchLength;
                ptNormalTick[0].Y = ptBunchTick[0].Y;
                ptNormalTick[1].Y = ptNormalTick[0].Y - TickMark.TickLength;
            }
            if (IsTimeAxis())
            {
                DrawTimeAxis(hDC, rc, ptBunchTick, ptNormalTick);
            }
            else if (IsPointAxis())
            {
                DrawPointWithValueAxis(hDC, rc, ptBunchTick, ptNormalTick);
            }
            // Runs after the dispatch because both helpers read the tick Y values; the bunch array
            // is then turned into the baseline from rc.Left to rc.Right at the tick base.
            ptBunchTick[1].Y = ptBunchTick[0].Y;
            ptBunchTick[0].X = rc.Left;
            ptBunchTick[1].X = rc.Right;
            using (var pen = new System.Drawing.Pen(m_clrForeColor, 1.0f))
            {
                hDC.DrawLines(pen, ptBunchTick);
            }
        }

        /// <summary>
        /// Returns without drawing when no Graphics is given.
        /// </summary>
        private void DrawTimeAxis(System.Drawing.Graphics hDC, System.Drawing.Rectangle rc, System.Drawing.Point[] ptBunchTick, System.Drawing.Point[] ptNormalTick)
        {
            if (hDC == null)
            {
                return;
            }
            System.Drawing.Size pMaxTextSize = System.Drawing.Size.Empty;

            // Start and end labels are painted first because PaintText records their size, which
            // CheckAuxiliaryTime needs as the label width.
            DrawAxisPin(hDC, ptBunchTick, rc, AxisStartTime);
            PaintText(hDC, ptBunchTick, rc, (DATE)AxisStartTime, ref pMaxTextSize, false);
            DrawAxisPin(hDC, ptBunchTick, rc, AxisEndTime);
            PaintText(hDC, ptBunchTick, rc, (DATE)AxisEndTime, ref pMaxTextSize, false);
            if (m_bShowBunchValues && CheckAuxiliaryTime(rc.Width, pMaxTextSize.Width))
            {
                if (m_MarkCount > 0)
                {
                    // Dropping the whole-day part of FromSeconds(1) leaves one second in days
                    // (1/86400), and multiplying by m_MarkCount gives the minor tick interval.
                    // Example: m_MarkCount 60 gives 60/86400 days, one minute.
                    DATE lTime = (DATE)HighResTime.FromSeconds(1);
                    int intPart = (int)(double)lTime;
                    lTime -= intPart;
                    lTime *= m_MarkCount;
                    int axisLength = Math.Abs(AxisLength(rc) - 1);
                    if (axisLength > 0)
                    {
                        // The interval is raised to at least one pixel's worth of time so ticks
                        // never outnumber pixels. Example: a one-day span on a 1001-pixel rect
                        // gives axisLength 1000 and a minimum step of 0.001 days, about 86
                        // seconds.
                        lTime = Math.Max(Math.Abs((double)AxisStartTime - AxisEndTime) / axisLength, (double)lTime);
                    }
                    // Minor ticks start one step after AxisEndTime and walk up to AxisStartTime,
                    // so this loop only runs when AxisEndTime is the earlier value.
                    DATE lCurValue = (DATE)AxisEndTime + lTime;
                    while (lCurValue < AxisStartTime)
                    {
                        DrawAxisPin(hDC, ptNormalTick, rc, lCurValue);
                        lCurValue += lTime;
                    }
                }
                // Pins and labels each auxiliary time left in m_TimeDisplay by CheckAuxiliaryTime.
                for (int i = 0; i < FW_AXIS_TIMEDISPLAYAUXELEMENTS; i++)
                {
                    if (m_TimeDisplay[i] > (DATE)0.0001)
                    {
                        DrawAxisPin(hDC, ptBunchTick, rc, m_TimeDisplay[i]);
                        PaintText(hDC, ptBunchTick, rc, (DATE)m_TimeDisplay[i], ref pMaxTextSize, false);
                    }
                }
            }
        }

        /// <summary>
        /// Needs labels wider than 1 pixel, an axis longer than three labels and a positive
        /// DblDiffTime; nrOfTexts counts the labels that fit after reserving room for the two end
        /// labels. Example: axis 600, label 100 gives (600 - 200) / 100 = 4 and a spacing of
        /// DblDiffTime / 4.
        /// </summary>
        private bool CheckAuxiliaryTime(int lengthAxis, int lengthText)
        {
            bool ret = false;
            if ((lengthText > 1) && ((lengthAxis) > (3 * lengthText)) && (DblDiffTime > 0))
            {
                int nrOfTexts = (lengthAxis - (2 * lengthText)) / lengthText;
                if (nrOfTexts > 0)
                {
                    DATE tmpTime = (DATE)(DblDiffTime / nrOfTexts);
                    // restrict to maximum of 4 additional day times
                    if ((tmpTime * FW_AXIS_TIMEDISPLAYAUXELEMENTS) < DblDiffTime)
                    {
                        // Reached when more than four labels would fit; spacing widens to a
                        // quarter of the span. Example: axis 1000, label 100 gives 8 labels, and
                        // diff/8 * 4 < diff, so spacing becomes diff/4.
                        tmpTime = (DATE)(DblDiffTime / FW_AXIS_TIMEDISPLAYAUXELEMENTS);
                    }
                    // Clears results from an earlier call so stale times are never drawn.
                    for (int i = 0; i < FW_AXIS_TIMEDISPLAYAUXELEMENTS; i++)
                    {
                        m_TimeDisplay[i] = 0;
                    }
                    ret = true;
                    for (int i = 0; i < FW_AXIS_TIMEDISPLAYAUXELEMENTS; i++)
                    {
                        if (i == 0)
                        {
                            // The first slot sits one step after AxisEndTime and is kept only if a
                            // full step remains before AxisStartTime; otherwise the method returns
                            // false with all slots zero.
                            if ((AxisEndTime + tmpTime) <= (AxisStartTime - tmpTime))
                            {
                                m_TimeDisplay[i] = AxisEndTime + tmpTime;
                            }
                            else
                            {
                                ret = false;
                                break;
                            }
                        }
                        else if ((m_TimeDisplay[i - 1] > 0) &&
                              ((m_TimeDisplay[i - 1] + tmpTime) < (AxisStartTime - (tmpTime / 2))))
                        {
                            // Each later slot follows the previous by one step and is kept only if
                            // it lands more than half a step before AxisStartTime; once a slot
                            // stays zero, every later slot stays zero because it requires a
                            // positive predecessor.
                            m_TimeDisplay[i] = m_TimeDisplay[i - 1] + tmpTime;
                        }
                    }
                }
            }
            return ret;
        }

        private void DrawPointWithValueAxis(System.Drawing.Graphics hDC, System.Drawing.Rectangle rc, System.Drawing.Point[] ptBunchTick, System.Drawing.Point[] ptNormalTick)
        {
            double markCount = m_MarkCount;
            bool bShowEvery = false;
            double startValue, endValue;
            System.Drawing.Size pMaxTextSize = System.Drawing.Size.Empty;

            // A point-only axis spans AxisStartPoint to AxisStartPoint + AxisPoints + 1; otherwise
            // the min and max values are ordered so startValue is the smaller.
            if (IsOnlyPointAxis())
            {
                startValue = AxisStartPoint;
                endValue = AxisStartPoint + AxisPoints + 1;
            }
            else
            {
                startValue = ((AxisDblMinValue < AxisDblMaxValue) ? AxisDblMinValue : AxisDblMaxValue);
                endValue = ((AxisDblMinValue < AxisDblMaxValue) ? AxisDblMaxValue : AxisDblMinValue);
            }
            var axisLength = endValue - startValue;
            if (markCount > 0)
            {
                // A positive zoom factor divides the mark interval, truncated to an integer with 0
                // raised to 1; a negative one multiplies by its magnitude. Example: interval 10
                // with zoom 3 gives 3, zoom 20 gives 1, zoom -2 gives 20.
                if (ZoomFactor() > 0)
                {
                    markCount = (int)(markCount / ZoomFactor());
                    if (Equals(markCount, 0.0))
                    {
                        markCount = 1;
                    }
                }
                else if (ZoomFactor() < 0)
                {
                    markCount *= (-1) * ZoomFactor();
                }
                // Marks are counted across the range, capped at 5000, and every mark is drawn only
                // if the width divided by four exceeds that count. Example: width 400 and 50 marks
                // gives 100 > 50, so marks are shown.
                var multiplyValue = axisLength / markCount;
                var numberToDisplay = (multiplyValue < 5000) ? ((int)multiplyValue) : 5000;
                bShowEvery = ((numberToDisplay > 0) && ((rc.Width / FW_AXIS_TIMEDISPLAYAUXELEMENTS) > numberToDisplay));
            }
            if (bShowEvery)
            {
                var curValue = startValue;
                var lastLowerValue = curValue;
                // Starts at the smallest multiple of markCount not below startValue. Example:
                // start 23, interval 10 gives 2 steps, 20 < 23, so 3 steps and a first mark at 30.
                long nunmberOfSteps = (long)(startValue / markCount);
                bool bIsMinimum = true;
                int textCount = 0;
                var multiplyValue = markCount * nunmberOfSteps;
                if (multiplyValue < startValue)
                {
                    nunmberOfSteps++;
                    multiplyValue = markCount * nunmberOfSteps;
                }
                while (multiplyValue <= endValue)
                {
                    // Every m_BunchCount-th multiple, or every mark when m_BunchCount is 0, gets a
                    // long pin; the others get short ticks.
                    if ((m_BunchCount == 0) || ((nunmberOfSteps % m_BunchCount) == 0))
                    {
                        DrawAxisPin(hDC, ptBunchTick, rc, multiplyValue);
                        // bIsMinimum starts true and is set again when the next bunch would pass
                        // endValue, so the first and last bunch are labeled even when bunch values
                        // are hidden. Those edge labels pass false to PaintText and are shifted
                        // inside the rect, while inner labels that would cross an edge are
                        // skipped.
                        if (((multiplyValue + (markCount * m_BunchCount)) > endValue))
                        {
                            bIsMinimum = true;
                        }
                        if ((bIsMinimum || m_bShowBunchValues))
                        {
                            lastLowerValue = multiplyValue;
                            PaintText(hDC, ptBunchTick, rc, multiplyValue, ref pMaxTextSize, !bIsMinimum);
                            bIsMinimum = false;
                            ++textCount;
                        }
                    }
                    else
                    {
                        DrawAxisPin(hDC, ptNormalTick, rc, multiplyValue);
                    }
                    ++nunmberOfSteps;
                    multiplyValue = markCount * nunmberOfSteps;
                }
                // With no labels both endpoints are labeled; with one, only the endpoint farther
                // from it. Example: range 0 to 100 with a label at 30 gives 30 < 70, so the end
                // value is labeled.
                if (textCount == 0)
                {
                    PaintText(hDC, ptNormalTick, rc, startValue, ref pMaxTextSize, false);
                    PaintText(hDC, ptNormalTick, rc, endValue, ref pMaxTextSize, false);
                }
                else if (textCount == 1)
                {
                    if ((lastLowerValue - startValue) >= (endValue - lastLowerValue))
                    {
                        PaintText(hDC, ptNormalTick, rc, startValue, ref pMaxTextSize, false);
                    }
                    else
                    {
                        PaintText(hDC, ptNormalTick, rc, endValue, ref pMaxTextSize, false);
                    }
                }
            }
            else
            {
                // Too dense for per-mark ticks: only the two endpoints get a pin and a label.
                DrawAxisPin(hDC, ptBunchTick, rc, startValue);
                PaintText(hDC, ptBunchTick, rc, startValue, ref pMaxTextSize, false);
                DrawAxisPin(hDC, ptBunchTick, rc, endValue);
                PaintText(hDC, ptBunchTick, rc, endValue, ref pMaxTextSize, false);
            }
        }

        /// <summary>
        /// Returns false for null; doubles are rounded so integer digits, the decimal separator and
        /// decimals fit m_NumberOfDigits, and other values use ToString. Example: 6 digits,
        /// 123.4567 and "." gives 6 - 3 - 1 = 2 decimals, so 123.46.
        /// </summary>
        protected override bool GenerateText(object varSource, ref string BSTRTarget)
        {
            if (varSource == null)
            {
                return false;
            }
            if (varSource is Double)
            {
                var dbl = (double)varSource;
                var intpart = (int)dbl;
                var lenght = intpart.ToString(m_lcid).Length;
                var numbDigits = m_NumberOfDigits - lenght - m_lcid.NumberFormat.NumberDecimalSeparator.Length;
                numbDigits = Math.Max(0, numbDigits);
                dbl = Math.Round(dbl, numbDigits, MidpointRounding.AwayFromZero);
                BSTRTarget = dbl.ToString(m_lcid);
            }
            else
            {
                BSTRTarget = varSource.ToString();
            }
            return true;
        }

        private bool PaintText(System.Drawing.Graphics hDC, System.Drawing.Point[] ptPinLine, System.Drawing.Rectangle rc, object curValue, ref System.Drawing.Size pMaxTextSize, bool bForceCenteredPaint)
        {
            // Nothing is drawn or measured unless the axis style has FW_AXIS_TEXT.
            if ((AxisStyle & AxisStyle.FW_AXIS_TEXT) == 0)
            {
                return false;
            }
            var strText = new string[] { string.Empty, string.Empty };
            if (IsTimeAxis())
            {
                DATE dblTemp = (DATE)curValue;
                // Time axes get two lines, the long time and the short date, both in the axis
                // culture.
                strText[0] = dblTemp.ToString("T", m_lcid);
                strText[1] = dblTemp.ToString("d", m_lcid);
            }
            else
            {
                GenerateText(curValue, ref strText[0]);
            }
            var size = System.Drawing.Size.Empty;
            // The label size is the larger width and height of the two measured lines.
            if ((strText[0] != null) && GdiHelper.GetTextExtentPoint32(hDC, strText[0], m_pFont, ref size))
            {
                bool fNoPaint = true;
                if (strText[1] != null)
                {
                    var size2 = System.Drawing.Size.Empty;
                    GdiHelper.GetTextExtentPoint32(hDC, strText[1], m_pFont, ref size2);
                    if (size2.Width > size.Width)
                    {
                        size.Width = size2.Width;
                    }
                    if (size2.Height > size.Height)
                    {
                        size.Height = size2.Height;
                    }
                }
                double curPaintValue;
                // Only double or DATE values can be positioned; any other type returns false
                // without drawing or recording a size.
                if (curValue is Double)
                {
                    curPaintValue = (double)curValue;
                }
                else if (curValue is DATE)
                {
                    curPaintValue = (DATE)curValue;
                }
                else
                {
                    return false;
                }
                var ptLine = AxisPinPos(ptPinLine[1], rc, curPaintValue);
                // The label is centered on the pin; if it would cross an edge it is clamped
                // inside, and bForceCenteredPaint set to true then suppresses painting instead.
                int left = ptLine.X - (size.Width / 2);
                if (left < rc.Left)
                {
                    fNoPaint = !bForceCenteredPaint;
                    left = rc.Left;
                }
                else if ((left + size.Width) > rc.Right)
                {
                    fNoPaint = !bForceCenteredPaint;
                    left = rc.Right - size.Width;
                }
                if (fNoPaint)
                {
                    // Left-style axes put the first line at the pin end and the date line one text
                    // height below it.
                    if ((AxisStyle & AxisStyle.FW_AXIS_LEFT) != 0)
                    {
                        var rcText = new System.Drawing.Rectangle(left, ptLine.Y, size.Width, size.Height);
                        GdiHelper.DrawTextGdi(hDC, strText[0], m_pFont, m_clrForeColor, rcText, AlignmentHorizontal.Left, AlignmentVertical.Top, TextOrientation.Horizontal, true, m_fontInfo);
                        if (!string.IsNullOrEmpty(strText[1]))
                        {
                            rcText = new System.Drawing.Rectangle(left, ptLine.Y + size.Height, size.Width, size.Height);
                            GdiHelper.DrawTextGdi(hDC, strText[1], m_pFont, m_clrForeColor, rcText, AlignmentHorizontal.Left, AlignmentVertical.Top, TextOrientation.Horizontal, true, m_fontInfo);
                        }
                    }
                    else
                    {
                        var rcText = new System.Drawing.Rectangle(left, ptLine.Y, size.Width, size.Height);
                        if (!string.IsNullOrEmpty(strText[1]))
                        {
                            rcText = new System.Drawing.Rectangle(left, ptLine.Y - size.Height, size.Width, size.Height);
                            GdiHelper.DrawTextGdi(hDC, strText[1], m_pFont, m_clrForeColor, rcText, AlignmentHorizontal.Left, AlignmentVertical.Top, TextOrientation.Horizontal, true, m_fontInfo);
                        }
                    }
                }
                // The size is recorded whether or not the label was painted, so clamped or skipped
                // labels still widen pMaxTextSize.
                if (size.Width > pMaxTextSize.Width)
                {
                    pMaxTextSize.Width = size.Width;
                }
                if (size.Height > pMaxTextSize.Height)
                {
                    pMaxTextSize.Height = size.Height;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Width equals the given length; with FW_AXIS_DISPLAY the height is the bunch tick plus
        /// one character height, or two for time axes that show a time and a date line; otherwise
        /// the height is left unchanged.
        /// </summary>
        protected override bool SizeExtent(System.Drawing.Graphics hdcHic, System.Drawing.Size pCharSize, int length, ref System.Drawing.Size size)
        {
            size.Width = length;
            if ((AxisStyle & AxisStyle.FW_AXIS_DISPLAY) != 0)
            {
                size.Height = TickMark.BunchLength;
                if ((AxisStyle & AxisStyle.FW_AXIS_TIME) != 0)
                {
                    size.Height += (2 * pCharSize.Height);
                }
                else
                {
                    size.Height += pCharSize.Height;
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the pin's Y and gets X from GetPixelFromValue, truncating to long for point-only
        /// axes, then offsets it by rc.Left.
        /// </summary>
        protected override System.Drawing.Point AxisPinPos(System.Drawing.Point ptPin, System.Drawing.Rectangle rc, double curValue)
        {
            var ptTemp = System.Drawing.Point.Empty;
            ptTemp.Y = ptPin.Y;
            if (IsOnlyPointAxis())
            {
                int pos = 0;
                GetPixelFromValue((long)curValue, ref pos);
                ptTemp.X = pos;
            }
            else
            {
                int pos = 0;
                GetPixelFromValue(curValue, ref pos);
                ptTemp.X = pos;
            }
            ptTemp.X += rc.Left;
            return ptTemp;
        }
    }


    /// <summary>
    /// Plain holder of tick lengths and character metrics; the empty constructor leaves every field
    /// at its default.
    /// </summary>
    internal class TickMarkDesc
    {
        internal int TickLength;
        internal int BunchLength;
        internal System.Drawing.Size CharSize;
        internal int tmAscent;
        internal int tmInternalLeading;

        public TickMarkDesc()
        {
        }
    }
}
