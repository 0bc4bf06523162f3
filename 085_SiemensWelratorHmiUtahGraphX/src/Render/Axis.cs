namespace Siemens.Welrator.Hmi.Utah.GraphX.Render
{
    using System;
    using System.Drawing;
    using System.Globalization;

    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

    /// <summary>
    /// Axis
    /// </summary>
    internal abstract class Axis
    {
        #region Variables

        internal GdiTextRenderingQuality m_textRenderingQuality = 0;

        internal Color m_clrForeColor = Color.Empty;

        // standard axis variables
        private int m_AxisLength = 0;                   // calculated axis length (value pane pixels)

        internal CultureInfo m_lcid;                    // textual value language
        /// <summary>
        /// Stored as a double although it counts markers.
        /// </summary>
        internal double m_MarkCount = 5; 		        // amount of value markers (plus/minus 1)
        internal short m_BunchCount = 4; 		        // amount of bunch displays
        internal Font m_pFont = null; 			        // axis font
        internal int m_NumberOfDigits = FW_TEXT_DEFAULT_DIGITS; // max amount of numerical axis-text digits
        internal bool m_bShowBunchValues = true;		// flag for display of bunch values
        private const int FW_TEXT_DEFAULT_DIGITS = 4;
        /// <summary>
        /// Not used by the code in this class.
        /// </summary>
        private const int FW_PIN_MIN_PIXEL_DISTANCE = 40;	//minimum pixel width between pin and possible neighbour(s)



        #endregion

        #region Methods

        #region internal Abstracts
        /// <summary>
        /// Length
        /// </summary>
        /// <param name="rc"></param>
        /// <returns></returns>
        protected abstract int AxisLength(Rectangle rc);

        /// <summary>
        /// SizeExtent
        /// </summary>
        /// <param
        ///  name="hdcHic"></param>
        /// <param
        ///  name="pCharSize"></param>
        /// <param
        ///  name="length"></param>
        /// <param
        ///  name="size"></param>
        /// <returns></returns>
        protected abstract bool SizeExtent(Graphics hdcHic, Size pCharSize, int length, ref Size size);

        /// <summary>
        /// DrawAxis
        /// </summary>
        /// <param name="hDC"></param>
        /// <param name="rc"></param>
        protected abstract void DrawAxis(Graphics hDC, Rectangle rc);

        /// <summary>
        /// AxisPosPinPos
        /// </summary>
        /// <param name="ptPin"></param>
        /// <param name="rc"></param>
        /// <param name="curValue"></param>
        /// <returns></returns>
        protected abstract Point AxisPinPos(Point ptPin, Rectangle rc, double curValue);
        #endregion //internal Abstracts

        /// <summary>
        /// TickMark
        /// </summary>
        protected TickMarkDesc TickMark { get; set; }


        /// <summary>
        /// AxisStyle
        /// </summary>
        protected AxisStyle AxisStyle { get; set; }

        /// <summary>
        /// AxisDblMinValue
        /// </summary>
        protected double AxisDblMinValue { get; set; }

        /// <summary>
        /// AxisDblMaxValue
        /// </summary>
        protected double AxisDblMaxValue { get; set; }

        /// <summary>
        /// DblDiffBaseValue
        /// </summary>
        protected double DblDiffBaseValue { get; set; }

        /// <summary>
        /// DblDiffValue
        /// </summary>
        protected double DblDiffValue { get; set; }

        /// <summary>
        /// MinValue64
        /// </summary>
        protected long MinValue64 { get; set; }

        /// <summary>
        /// MaxValue64
        /// </summary>
        protected long MaxValue64 { get; set; }

        /// <summary>
        /// DiffValue64
        /// </summary>
        protected long DiffValue64 { get; set; }

        /// <summary>
        /// AxisPoints
        /// </summary>
        protected int AxisPoints { get; set; }

        /// <summary>
        /// AxisStartPoint
        /// </summary>
        protected int AxisStartPoint { get; set; }

        /// <summary>
        /// AxisAutorange
        /// </summary>
        protected bool AxisAutorange { get; set; }

        /// <summary>
        /// AxisStartTime
        /// </summary>
        protected DATE AxisStartTime { get; set; }

        /// <summary>
        /// AxisEndTime
        /// </summary>
        protected DATE AxisEndTime { get; set; }

        /// <summary>
        /// DblDiffTime
        /// </summary>
        protected DATE DblDiffTime { get; set; }

        /// <summary>
        /// m_Zoom
        /// </summary>
        private int m_Zoom;

        /// <summary>
        /// m_ZoomFactorIsMax
        /// </summary>
        private bool m_ZoomFactorIsMax;

        /// <summary>
        /// DATE m_TimeLength
        /// </summary>
        private DATE m_TimeLength;

        /// <summary>
        /// DATE m_BaseTimeLength
        /// </summary>
        private DATE m_BaseTimeLength;

        /// <summary>
        /// AxisPoints
        /// </summary>
        private int m_BasePoints;

        #endregion

        #region Constructor

        /// <summary>
        /// Axis
        /// </summary>
        protected Axis()
        {
            m_clrForeColor = System.Drawing.Color.Empty;
            AxisStyle = AxisStyle.FW_AXIS_TIME | AxisStyle.FW_AXIS_RIGHT;

            TickMark = new TickMarkDesc();
            TickMark.BunchLength = 6;
            // The minor tick is always half the bunch tick; Size recomputes both but keeps this
            // ratio.
            TickMark.TickLength = TickMark.BunchLength / 2;
            m_Zoom = 0;
            m_NumberOfDigits = FW_TEXT_DEFAULT_DIGITS;
            AxisDblMinValue = 0;
            AxisDblMaxValue = 100;
            // The diff base keeps the unzoomed range; ZoomFactor divides or multiplies it to get
            // the visible range.
            DblDiffBaseValue = DblDiffValue = AxisDblMaxValue - AxisDblMinValue;
            MinValue64 = 0;
            MaxValue64 = 100;
            DiffValue64 = MaxValue64 - MinValue64;
            m_AxisLength = 0;
            AxisStartPoint = 0;
            m_BasePoints = 100;
            m_BaseTimeLength = (DATE)(3000.0);
            // The last point index is one less than the point count, so 100 base points span
            // indexes 0 to 99.
            AxisPoints = m_BasePoints - 1;

            m_ZoomFactorIsMax = false;

            //Trend View Axis Property Para
            m_MarkCount = 5; 		        // amount of value markers (plus/minus 1)
            m_BunchCount = 4; 		        // amount of bunch displays
            m_bShowBunchValues = true;		// flag for display of bunch values
            AxisAutorange = false;
            m_lcid = CultureInfo.InvariantCulture;
            AxisStartTime = DATE.Now;
            AxisEndTime = AxisStartTime;
            m_TimeLength = (DATE)(100.00);
            // Must run after the start time and length are set, or the end time and time
            // difference stay stale.
            UpdateTimeValues();
        }

        #endregion

        #region internal

        /// <summary>
        /// UpdateTimeValues
        /// </summary>
        private void UpdateTimeValues()
        {
            // The end time lies before the start time: the length is divided by 864000 (tenths of
            // a second per day) and subtracted as an OLE day fraction. The default length of 100
            // gives 100/864000 ≈ 0.000116 days, about 10 seconds.
            AxisEndTime = (DATE)((double)AxisStartTime - (double)m_TimeLength / (double)((DATE)(864000.0)));
            DblDiffTime = (DATE)((double)AxisStartTime - (double)AxisEndTime);
        }

        /// <summary>
        /// Style
        /// </summary>
        /// <param
        ///  name="style"></param>
        /// <returns></returns>
        public bool Style(AxisStyle style)
        {
            // check if axis style is valid?
            AxisStyle dwTemp = AxisStyle.None;
            // Bits outside this set, such as FW_AXIS_INVERSE, are ignored by the checks but still
            // stored with the style.
            dwTemp = style & (AxisStyle.FW_AXIS_DISPLAY | AxisStyle.FW_AXIS_TEXT | AxisStyle.FW_AXIS_POINT
                        | AxisStyle.FW_AXIS_VALUE | AxisStyle.FW_AXIS_TIME | AxisStyle.FW_AXIS_POINT_WITH_VALUE
                        | AxisStyle.FW_AXIS_LEFT | AxisStyle.FW_AXIS_RIGHT);

            // only set left or right style
            if ((dwTemp & AxisStyle.FW_AXIS_LEFT) != 0 && (dwTemp & AxisStyle.FW_AXIS_RIGHT) != 0)
                return false;

            // only set the value or time style
            int nDspCount = 0;
            nDspCount += (((dwTemp & AxisStyle.FW_AXIS_TIME) != 0) ? 1 : 0);
            nDspCount += (((dwTemp & AxisStyle.FW_AXIS_VALUE) != 0) ? 1 : 0);
            nDspCount += (((dwTemp & AxisStyle.FW_AXIS_POINT) != 0) ? 1 : 0);
            nDspCount += (((dwTemp & AxisStyle.FW_AXIS_POINT_WITH_VALUE) != 0) ? 1 : 0);
            // Exactly one of time, value, point or point-with-value must be set; zero or two makes
            // the style invalid and leaves the old style in place.
            if (nDspCount != 1)
                return false;
            m_Zoom = 0;	// reset zoom
            this.AxisStyle = style;	// save new axis style
            return true;
        }

        /// <summary>
        /// BaseTimeLength
        /// </summary>
        /// <param
        ///  name="tLength"></param>
        /// <returns></returns>
        public bool BaseTimeLength(int tLength)
        {
            // Lengths under 10 are raised to 10, so zooming in by 8 still yields a time length of
            // at least 1.
            if (tLength > 9)
                m_BaseTimeLength = (DATE)(double)tLength;
            else
                m_BaseTimeLength = (DATE)(10.0);

            m_TimeLength = m_BaseTimeLength;
            m_Zoom = 0;	// reset zoom
            UpdateTimeValues();
            return true;
        }

        /// <summary>
        /// MinValue
        /// </summary>
        /// <param
        ///  name="newVal"></param>
        /// <returns></returns>
        public bool MinValue(double newVal)
        {
            // reset zoom
            int i = StartPoint();
            int j = ZoomFactor();
            StartPoint(0);
            ZoomFactor(1);

            AxisDblMinValue = newVal;
            DblDiffBaseValue = DblDiffValue = AxisDblMaxValue - AxisDblMinValue;
            // The 64-bit copies truncate toward zero, so a minimum of -2.7 is stored as -2.
            MinValue64 = (long)(newVal);
            DiffValue64 = MaxValue64 - MinValue64;
            StartPoint(i);
            ZoomFactor(j);
            return true;
        }

        /// <summary>
        /// MinValue
        /// </summary>
        /// <returns></returns>
        public double MinValue()
        {
            return AxisDblMinValue;
        }

        /// <summary>
        /// MaxValue
        /// </summary>
        /// <param
        ///  name="newVal"></param>
        /// <returns></returns>
        public bool MaxValue(double newVal)
        {
            // reset zoom
            int i = StartPoint();
            int j = ZoomFactor();
            StartPoint(0);
            ZoomFactor(1);

            AxisDblMaxValue = newVal;
            DblDiffBaseValue = DblDiffValue = AxisDblMaxValue - AxisDblMinValue;
            MaxValue64 = (long)(newVal);
            DiffValue64 = MaxValue64 - MinValue64;
            StartPoint(i);
            ZoomFactor(j);
            return true;
        }

        /// <summary>
        /// MaxValue
        /// </summary>
        /// <returns></returns>
        public double MaxValue()
        {
            return AxisDblMaxValue;
        }

        /// <summary>
        /// StartPoint
        /// </summary>
        /// <param
        ///  name="newVal"></param>
        /// <returns></returns>
        public bool StartPoint(int newVal)
        {
            bool fOk = false;
            // A negative start point is rejected and nothing changes.
            if (newVal >= 0)
            {
                // recalculate axis values?
                if (m_BasePoints != 0)
                {
                    // Scrolls the range by the change in start point, scaled by the base range per
                    // base point: with range 100 over 100 points, moving from 0 to 10 shifts min
                    // and max by 10.
                    double dbl = (double)((double)((newVal - AxisStartPoint) * (DblDiffBaseValue / m_BasePoints)));
                    AxisDblMinValue += dbl;
                    AxisDblMaxValue += dbl;
                    MaxValue64 = (long)(AxisDblMaxValue);
                    MinValue64 = (long)(AxisDblMinValue);
                }

                AxisStartPoint = newVal;
                fOk = true;
            }
            return fOk;
        }

        /// <summary>
        /// StartPoint
        /// </summary>
        /// <returns></returns>
        private int StartPoint()
        {
            return AxisStartPoint;
        }

        /// <summary>
        /// ZoomFactor
        /// </summary>
        /// <param
        ///  name="zoom"></param>
        /// <returns></returns>
        public bool ZoomFactor(int zoom)
        {
            bool fOk = false;
            // Only -8 to 8 is accepted. Values above 1 zoom in by that divisor, values below -1
            // zoom out by that multiplier, and -1, 0 and 1 all mean no zoom.
            if (zoom <= 8 && zoom >= -8)
                fOk = true;
            else
                return false;	// zoom factor is invalid

            // point axis?
            if (IsPointAxis())
            {
                // With 100 base points, zoom 8 gives 12 points and -8 gives 800; fewer than 3
                // points is refused and marks the limit as reached.
                int newPtsVal = (zoom < -1) ? m_BasePoints * (-1 * zoom) : (zoom > 1) ? m_BasePoints / zoom : m_BasePoints;
                if (newPtsVal < 3)
                {
                    // exceeded minimal zoom factor
                    m_ZoomFactorIsMax = true;
                    return false;
                }
                AxisPoints = newPtsVal - 1; // number of pixels between 0 and Max is 
                // alway Pixels-1
                DblDiffValue = (zoom < -1) ? DblDiffBaseValue * (-1 * zoom) : (zoom > 1) ? DblDiffBaseValue / zoom : DblDiffBaseValue;

                // Zooming keeps the minimum fixed and moves only the maximum.
                AxisDblMaxValue = AxisDblMinValue + DblDiffValue;
                MaxValue64 = (long)(AxisDblMaxValue);
                MinValue64 = (long)(AxisDblMinValue);
                DiffValue64 = MaxValue64 - MinValue64;
            }

            // time axis?
            if (IsTimeAxis())
            {
                // With the minimum base length of 10, zoom 8 gives 10/8 truncated to 1; anything
                // below 1 is refused.
                int newTimeVal = (zoom < -1) ? (int)((double)m_BaseTimeLength * (-1 * zoom)) : (zoom > 1) ? (int)((double)m_BaseTimeLength / zoom) : (int)(double)(double)m_BaseTimeLength;
                if (newTimeVal < 1)
                {
                    // exceeded minimal zoom factor
                    m_ZoomFactorIsMax = true;
                    return false;
                }
                // The new length takes effect in the end time only at the next UpdateTimeValues
                // call, from StartTime or BaseTimeLength.
                m_TimeLength = (DATE)(double)newTimeVal;
            }

            m_Zoom = zoom;
            // check if max or min zoom factor
            if (zoom == 8 || zoom == -8)
                m_ZoomFactorIsMax = true;
            else
                m_ZoomFactorIsMax = false;
            return fOk;
        }

        /// <summary>
        /// ZoomFactor
        /// </summary>
        /// <returns></returns>
        public int ZoomFactor() { return m_Zoom; }

        /// <summary>
        /// ZoomFactorIsMax
        /// </summary>
        /// <returns></returns>
        public bool ZoomFactorIsMax() { return m_ZoomFactorIsMax; }

        /// <summary>
        /// IsTimeAxis
        /// </summary>
        /// <returns></returns>
        public bool IsTimeAxis()
        {
            return ((this.AxisStyle & AxisStyle.FW_AXIS_TIME) != 0);
        }


        /// <summary>
        /// IsPointAxis
        /// </summary>
        /// <returns></returns>
        public bool IsPointAxis()
        {
            return (((this.AxisStyle & AxisStyle.FW_AXIS_POINT) != 0) || ((this.AxisStyle & AxisStyle.FW_AXIS_POINT_WITH_VALUE) != 0));
        }

        /// <summary>
        /// Autorange
        /// </summary>
        /// <returns></returns>
        public bool Autorange()
        {
            return AxisAutorange;
        }

        /// <summary>
        /// StartTime
        /// </summary>
        /// <param
        ///  name="TimeStamp"></param>
        /// <returns></returns>
        public bool StartTime(DATE TimeStamp)
        {
            // invalid time stamp?
            if (TimeStamp < (DATE)(1E-7))
                return false;

            AxisStartTime = TimeStamp;
            UpdateTimeValues();
            return true;
        }

        /// <summary>
        /// Draw
        /// </summary>
        /// <param
        ///  name="hdcHdc"></param>
        /// <param
        ///  name="rc"></param>
        /// <returns></returns>
        public bool Draw(Graphics hdcHdc, Rectangle rc)
        {
            m_AxisLength = AxisLength(rc);

            // Nothing is drawn unless the display bit is set and the axis is at least one pixel
            // long, but true is still returned.
            if ((this.AxisStyle & AxisStyle.FW_AXIS_DISPLAY) != 0
            && m_AxisLength >= 1)
            {
                DrawAxis(hdcHdc, rc);
            }
            return true;
        }

        /// <summary>
        /// IsInverseAxis
        /// </summary>
        /// <returns></returns>
        public bool IsInverseAxis()
        {
            return ((this.AxisStyle & AxisStyle.FW_AXIS_INVERSE) != 0);
        }

        /// <summary>
        /// Size
        /// </summary>
        /// <param
        ///  name="hdcHic"></param>
        /// <param
        ///  name="length"></param>
        /// <param
        ///  name="pSize"></param>
        /// <returns></returns>
        public bool Size(Graphics hdcHic, int length, out Size pSize)
        {
            bool fOk = false;
            pSize = System.Drawing.Size.Empty;

            // Negative lengths are clamped to 0.
            m_AxisLength = (length > 0) ? length : 0;

            if ((this.AxisStyle & AxisStyle.FW_AXIS_DISPLAY) != 0)
            {
                //check for digit width
                int[] pWidth = new int[16];
                // Measures the digits and separators used in axis text, so the widest single
                // character sets the text cell width.
                if (GdiHelper.GetTextExtentExPoint(hdcHic, "-0.,:123456789", m_pFont, 0, ref pWidth, ref TickMark.CharSize))
                {
                    Gdi32.TEXTMETRIC pTM = GdiHelper.GetTextMetrics(hdcHic, m_pFont);
                    if (pTM != null)
                    {
                        TickMark.CharSize.Width = 0;
                        TickMark.tmAscent = (int)pTM.tmAscent;
                        TickMark.tmInternalLeading = (int)pTM.tmInternalLeading;
                        int i = 0, j = 0;
                        // The extents are cumulative, so each character's width is its extent
                        // minus the previous one; the widest of the 14 characters is kept.
                        for (; i < 14; i++)
                        {
                            if ((pWidth[i] - j) > TickMark.CharSize.Width)
                                TickMark.CharSize.Width = pWidth[i] - j;
                            j = pWidth[i];
                        }
                        // estimate length of bunch tick marks
                        TickMark.BunchLength = (int)(0.7 * TickMark.CharSize.Width);
                        if (TickMark.BunchLength < 6)
                            TickMark.BunchLength = 6;
                        if (TickMark.BunchLength > 12)
                            TickMark.BunchLength = 12;
                        TickMark.TickLength = TickMark.BunchLength / 2;

                        // pretest width
                        if ((AxisStyle & AxisStyle.FW_AXIS_TEXT) != 0)
                        {
                            fOk = SizeExtent(hdcHic, TickMark.CharSize, m_AxisLength, ref pSize);
                        }
                        else
                        {
                            fOk = SizeExtent(hdcHic, System.Drawing.Size.Empty, m_AxisLength, ref pSize);
                        }
                    }
                }
            }
            else
            {
                fOk = SizeExtent(hdcHic, System.Drawing.Size.Empty, m_AxisLength, ref pSize);
            }
            return fOk;
        }

        /// <summary>
        /// DrawAxisPin
        /// </summary>
        /// <param
        ///  name="hDC"></param>
        /// <param
        ///  name="ptPinLine"></param>
        /// <param
        ///  name="rc"></param>
        /// <param
        ///  name="curValue"></param>
        protected void DrawAxisPin(Graphics hDC, Point[] ptPinLine, Rectangle rc, double curValue)
        {
            if (hDC == null)
                return;

            // Exactly two pin points are used, so the array must hold at least two.
            if (ptPinLine == null)
                return;

            Point[] ptVertexes = new Point[2] { Point.Empty, Point.Empty };
            ptVertexes[0] = AxisPinPos(ptPinLine[0], rc, curValue);
            ptVertexes[1] = AxisPinPos(ptPinLine[1], rc, curValue);

            using (Pen pDotPen = new Pen(m_clrForeColor, 1.0f))
            {
                hDC.DrawLines(pDotPen, ptVertexes);
            }
        }

        /// <summary>
        /// GetPixelFromValue
        /// </summary>
        /// <param name="Value"></param>
        /// <param name="ValPos"></param>
        /// <returns></returns>
        public bool GetPixelFromValue(double Value, ref int ValPos)
        {
            bool fOk = true;
            long lPos = 0;

            // check for time axis
            //
            switch (this.AxisStyle & (AxisStyle.FW_AXIS_VALUE | AxisStyle.FW_AXIS_TIME | AxisStyle.FW_AXIS_POINT_WITH_VALUE))
            {
                case AxisStyle.FW_AXIS_VALUE:
                case AxisStyle.FW_AXIS_POINT_WITH_VALUE:
                    // calculate pixel by value
                    lPos = (long)((Value - AxisDblMinValue) * (m_AxisLength - 1) / DblDiffValue);
                    break;
                case AxisStyle.FW_AXIS_TIME:
                    // calculate time value
                    lPos = (long)(((double)AxisStartTime - Value) * (m_AxisLength - 1) / ((double)AxisStartTime - (double)AxisEndTime));
                    break;
                default:
                    fOk = false;
                    break;
            }

            // inverse axis?
            if (IsInverseAxis())
            {
                // inverse yes
                lPos = m_AxisLength - 1 - lPos; // reflect pixel value
            }
            else
            {
                //if outside of visible area, don't adopt value -> prevent over/underflow
                if (lPos != 0 && lPos != m_AxisLength - 1)
                    lPos += (lPos % 2) != 0 ? 1 : 0;// check for point align
            }

            // cap return value to some reasonable value
            if (lPos > 5000 || lPos < -5000)
                ValPos = (lPos > 5000) ? 5000 : -5000;
            else
                ValPos = (int)lPos;

            return fOk;
        }

        /// <summary>
        /// GenerateText
        /// </summary>
        /// <param
        ///  name="VarSource"></param>
        /// <param
        ///  name="BSTRTarget"></param>
        /// <returns></returns>
        protected virtual bool GenerateText(object VarSource, ref string BSTRTarget)
        {
            if (VarSource == null)
                return false;

            String str = new String('#', m_NumberOfDigits);

            //first convert value to the correct number of digits
            // get the coresponding variant
            if (VarSource is double)
            {
                double value = (double)VarSource;
                // The integer part is measured with the axis culture, so its sign counts as a
                // digit; "-12" uses three.
                int preDecimalDigits = (int)value;
                int numberOfPreDecimalDigits = preDecimalDigits.ToString(m_lcid).Length;
                // A value whose integer part does not fit the digit budget is shown as a row of
                // '#' of that budget's length.
                if (numberOfPreDecimalDigits > m_NumberOfDigits)
                {
                    BSTRTarget = str;
                    return true;
                }

                // Decimals left over after the integer part and separator: 4 digits with 12.345
                // give 4-2-1 = 1 decimal, so it shows as 12.3.
                int numberOfDigits = m_NumberOfDigits - numberOfPreDecimalDigits - m_lcid.NumberFormat.NumberDecimalSeparator.Length;
                numberOfDigits = Math.Max(0, numberOfDigits);

                // round number to fit number to a certain number of digits
                value = Math.Round(value, numberOfDigits, MidpointRounding.AwayFromZero);
                BSTRTarget = value.ToString(m_lcid);

            }
            else
            {
                // Values other than doubles are formatted with the current culture, not the axis
                // culture.
                BSTRTarget = VarSource.ToString();
            }
            return true;

        }



        /// <summary>
        /// IsOnlyPointAxis
        /// </summary>
        /// <returns></returns>
        protected bool IsOnlyPointAxis()
        {
            return ((AxisStyle & AxisStyle.FW_AXIS_POINT) != 0);
        }

        #endregion
    }

    /// <summary>
    /// Double datatype used instead of DateTime to avoid conflicts with GraphX
    /// </summary>
    internal struct DATE
    {
        /// <summary>
        /// member Double
        /// </summary>
        private readonly double s_Date;

        /// <summary>
        /// DATE
        /// </summary>
        /// <param name="value"></param>
        public DATE(double value) { s_Date = value; }

        /// <summary>
        /// DATE
        /// </summary>
        /// <param name="value"></param>
        public DATE(DateTime value) { s_Date = value.ToOADate(); }

        /// <summary>
        /// Now
        /// </summary>
        public static DATE Now { get { return new DATE(DateTimeHelper.s_DisplayDateTime.ToOADate()); } }

        /// <summary>
        /// operator
        /// </summary>
        /// <param
        ///  name="value"></param>
        /// <returns></returns>
        public static implicit operator DATE(double value) { return new DATE(value); }

        /// <summary>
        /// operator
        /// </summary>
        /// <param
        ///  name="value"></param>
        /// <returns></returns>
        public static implicit operator DATE(DateTime value) { return new DATE(value); }

        /// <summary>
        /// operator
        /// </summary>
        /// <param
        ///  name="value"></param>
        /// <returns></returns>
        public static implicit operator double(DATE value) { return value.s_Date; }

        /// <summary>
        /// operator
        /// </summary>
        /// <param
        ///  name="firstValue"></param>
        /// <param
        ///  name="secondValue"></param>
        /// <returns></returns>
        public static bool operator <(DATE firstValue, DATE secondValue)
        { return firstValue.s_Date < secondValue.s_Date; }

        /// <summary>
        /// operator
        /// </summary>
        /// <param
        ///  name="firstValue"></param>
        /// <param
        ///  name="secondValue"></param>
        /// <returns></returns>
        public static bool operator >(DATE firstValue, DATE secondValue)
        { return firstValue.s_Date > secondValue.s_Date; }

        /// <summary>
        /// ToString
        /// </summary>
        /// <param
        ///  name="format"></param>
        /// <param
        ///  name="cultureInfo"></param>
        /// <returns></returns>
        internal string ToString(string format, CultureInfo cultureInfo)
        {
            // Formatting goes back through DateTime, so a value outside the OLE date range throws
            // here.
            return DateTime.FromOADate(s_Date).ToString(format, cultureInfo);
        }
    }

}
