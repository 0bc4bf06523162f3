namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    using Siemens.Welrator.Hmi.Utah.Common.Base;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Provides reusable validation helpers for value axis configuration objects.
    /// </summary>
    public static class ValueAxisValidationHelper
    {
        /// <summary>
        /// Default decimal places value of axis.
        /// </summary>
        public const int DEFAULT_AXIS_DECIMAL_PLACES = 10;

        /// <summary>
        /// Default maximum length value of axis.
        /// </summary>
        public const int DEFAULT_AXIS_MAX_LENGTH = 12;

        /// <summary>
        /// Default minimum value of axis.
        /// </summary>
        public static readonly decimal DEFAULT_AXIS_MIN_VALUE = -99999999999m;

        /// <summary>
        /// Default tick interval minimum value of axis.
        /// </summary>
        public static readonly decimal DEFAULT_AXIS_TICK_INTERVAL_MIN_VALUE = 0m;

        /// <summary>
        /// Default maximum value of axis.
        /// </summary>
        public static readonly decimal DEFAULT_AXIS_MAX_VALUE = 999999999999m;

        private const string INVALID_MESSAGE_YAXES_SIDE_DISTRIBUTION = "InvalidMessage_YAxesSideDistribution";
        private const string INVALID_MESSAGE_SAME_VALUES = "InvalidMessage_SameValues";
        private const string INVALID_MESSAGE_START_BIGGER_THAN_END = "InvalidMessage_StartBiggerThanEnd";
        private const string INVALID_MESSAGE_INTERVAL_BIGGER_THAN_ZERO = "InvalidMessage_IntervalBiggerThanZero";
        private const string INVALID_MESSAGE_INTERVAL_OUT_OF_MAXIMUM_RANGE = "InvalidMessage_IntervalOutOfMaximumRange";

        private const double DOUBLE_EQUALITY_TOLERANCE = 1e-10d;

        /// <summary>
        /// Counts the left and right assignments of value axis sides.
        /// </summary>
        /// <param name="axisSides">Candidate axis sides.</param>
        /// <param name="leftCount">Returns the number of left assignments.</param>
        /// <param name="rightCount">Returns the number of right assignments.</param>
        public static void CountSides(IEnumerable<ValueAxisSide> axisSides, out int leftCount, out int rightCount)
        {
            // Both counts are set before the null check so the out parameters are always assigned,
            // and a null sequence yields zero on each side.
            leftCount = 0;
            rightCount = 0;

            if (axisSides == null)
            {
                return;
            }

            foreach (ValueAxisSide axisSide in axisSides)
            {
                switch (axisSide)
                {
                    case ValueAxisSide.Left:
                        leftCount++;
                        break;
                    case ValueAxisSide.Right:
                        rightCount++;
                        break;
                    // Top and Bottom belong to x-axes and are counted on neither side.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Counts the left and right assignments of y-axis configurations.
        /// </summary>
        /// <param name="yAxes">Candidate y-axis configurations.</param>
        /// <param name="leftCount">Returns the number of left assignments.</param>
        /// <param name="rightCount">Returns the number of right assignments.</param>
        public static void CountSides(IEnumerable<IHmiYValueAxis> yAxes, out int leftCount, out int rightCount)
        {
            leftCount = 0;
            rightCount = 0;

            if (yAxes == null)
            {
                return;
            }

            foreach (IHmiYValueAxis yAxis in yAxes)
            {
                // Null entries are skipped instead of failing, so they count toward neither side.
                if (yAxis == null)
                {
                    continue;
                }

                switch (yAxis.AxisSide)
                {
                    case ValueAxisSide.Left:
                        leftCount++;
                        break;
                    case ValueAxisSide.Right:
                        rightCount++;
                        break;
                    // Axes set to Top or Bottom do not count against the left or right limit.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Validates whether the requested y-axis side distribution is balanced.
        /// </summary>
        /// <param name="maxNumOfYAxes">The maximum number of y-axes supported by the control.</param>
        /// <param name="yAxes">Candidate y-axis configurations.</param>
        /// <param name="invalidReason">Returns the user-facing reason when validation fails.</param>
        /// <param name="reason">The validation scenario.</param>
        /// <returns><c>true</c> if the side distribution is valid; otherwise, <c>false</c>.</returns>
        public static bool IsValidDistribution(int maxNumOfYAxes, IEnumerable<IHmiYValueAxis> yAxes, out MultiLanguageStringData? invalidReason, ValidationScenario reason)
        {
            // Counting first lets both overloads share one rule, so a sequence and plain counts
            // are judged the same way.
            CountSides(yAxes, out int leftCount, out int rightCount);
            return IsValidDistribution(maxNumOfYAxes, leftCount, rightCount, out invalidReason, reason);
        }

        /// <summary>
        /// Validates whether the requested y-axis side distribution is balanced.
        /// </summary>
        /// <param name="maxNumOfYAxes">The maximum number of y-axes supported by the control.</param>
        /// <param name="leftCount">The number of y-axes assigned to the left side.</param>
        /// <param name="rightCount">The number of y-axes assigned to the right side.</param>
        /// <param name="invalidReason">Returns the user-facing reason when validation fails.</param>
        /// <param name="reason">The validation scenario.</param>
        /// <returns><c>true</c> if the side distribution is valid; otherwise, <c>false</c>.</returns>
        public static bool IsValidDistribution(int maxNumOfYAxes, int leftCount, int rightCount, out MultiLanguageStringData? invalidReason, ValidationScenario reason)
        {
            invalidReason = null;
            // A limit of zero or below means no limit is known, so any distribution passes without
            // a message.
            if (maxNumOfYAxes <= 0)
            {
                return true;
            }

            // Each side may hold at most half the total, rounded up, and both sides together may
            // not exceed the total: a limit of 5 allows 3 per side, and 1 allows one on either side.
            int maxSideCount = (maxNumOfYAxes + 1) / 2;
            if (leftCount > maxSideCount || rightCount > maxSideCount || leftCount + rightCount > maxNumOfYAxes)
            {
                // The message is built only in the quiet-exception scenario; in any other scenario
                // a failure returns false with invalidReason left null.
                if (reason.HasFlag(ValidationScenario.ExceptionInQuietMode))
                {
                    invalidReason = new MultiLanguageStringData(INVALID_MESSAGE_YAXES_SIDE_DISTRIBUTION, TypeResolver.HmiXYTrendView);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates whether the axis range start and end values are usable.
        /// </summary>
        /// <param name="begin">The axis range start.</param>
        /// <param name="end">The axis range end.</param>
        /// <param name="invalidReason">Returns the user-facing reason when validation fails.</param>
        /// <param name="reason">The validation scenario.</param>
        /// <returns><c>true</c> if the tick range is valid; otherwise, <c>false</c>.</returns>
        public static bool IsValidTickRange(double begin, double end, out MultiLanguageStringData? invalidReason, ValidationScenario reason)
        {
            invalidReason = null;

            // The equality test comes before the ordering test, so two values within the tolerance
            // report "same values" even when begin is slightly larger than end.
            if (AreNearlyEqual(begin, end))
            {
                if (reason.HasFlag(ValidationScenario.ExceptionInQuietMode))
                {
                    invalidReason = new MultiLanguageStringData(INVALID_MESSAGE_SAME_VALUES, TypeResolver.HmiXYTrendView);
                }

                return false;
            }

            if (begin > end)
            {
                if (reason.HasFlag(ValidationScenario.ExceptionInQuietMode))
                {
                    invalidReason = new MultiLanguageStringData(INVALID_MESSAGE_START_BIGGER_THAN_END, TypeResolver.HmiXYTrendView);
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Values differing by up to 1e-10 count as equal, so 1.0 and 1.00000000005 form an empty
        /// range and are rejected.
        /// </summary>
        private static bool AreNearlyEqual(double left, double right)
        {
            return Math.Abs(left - right) <= DOUBLE_EQUALITY_TOLERANCE;
        }

        /// <summary>
        /// Validates whether the axis tick interval is usable.
        /// </summary>
        /// <param name="interval">The axis tick interval.</param>
        /// <param name="begin">The axis range start.</param>
        /// <param name="end">The axis range end.</param>
        /// <param name="invalidReason">Returns the user-facing reason when validation fails.</param>
        /// <param name="reason">The validation scenario.</param>
        /// <returns><c>true</c> if the tick interval is valid; otherwise, <c>false</c>.</returns>
        public static bool IsValidTickInterval(double interval, double begin, double end, out MultiLanguageStringData? invalidReason, ValidationScenario reason)
        {
            invalidReason = null;
            // The length uses the absolute difference, so the interval check works even when the
            // range is reversed; for begin 100 and end 0 the length is 100.
            double axisRangeLength = Math.Abs(end - begin);

            // Zero and negative intervals are rejected first, before the range length is looked
            // at.
            if (interval <= 0)
            {
                if (reason.HasFlag(ValidationScenario.ExceptionInQuietMode))
                {
                    invalidReason = new MultiLanguageStringData(INVALID_MESSAGE_INTERVAL_BIGGER_THAN_ZERO, TypeResolver.HmiXYTrendView);
                }

                return false;
            }
            else if (axisRangeLength > 0 && interval > axisRangeLength)
            {
                if (reason.HasFlag(ValidationScenario.ExceptionInQuietMode))
                {
                    // The message carries the allowed bounds 0 and the range length; for a range
                    // of 0 to 50 an interval of 60 fails and reports 0 to 50.
                    invalidReason = new MultiLanguageStringData(INVALID_MESSAGE_INTERVAL_OUT_OF_MAXIMUM_RANGE, TypeResolver.HmiXYTrendView, 0, axisRangeLength);
                }

                return false;
            }

            return true;
        }
    }
}
