/*
 * Maps between an axis range and a value range given as fractions of that axis.
 * ConvertAxisValuesReverse expresses the value minimum and maximum as fractions of the axis range,
 * and ConvertAxisValues solves the axis begin and end back from those fractions. Both accept boxed
 * numeric values of the same runtime type and convert them to Double. GetMaxValue and GetMinValue
 * give the boxed limits of numeric types, and two small classes carry per-signal minimum and
 * maximum values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.Basics;
using Siemens.TechTrace.Editor.Common.Cursor.Service;
using Siemens.TechTrace.Editor.Common.Extensions;

namespace Siemens.TechTrace.Editor.Common.ViewModel {
    internal class SignalAxisConversion {
        /// <summary>
        /// convert a value of given range to value between 0 and 1;
        /// </summary>
        /// <param name="v13Min">Axis/ValueRange begin</param>
        /// <param name="v13Max">Axis/ValueRange end</param>
        /// <param name="valueMin">Szene Min-Value</param>
        /// <param name="valueMax">szene Max-Value</param>
        /// <param name="minPer">percentage of v13Min from valueMin-valuemax range</param>
        /// <param name="maxPer">percentage of v13max from valueMin-valuemax range</param>
        /// <remarks>by definition: if (v13Max - v13Min) == 0 then treat conversion as from range [v13Min, v13Max (+1)] to  [0 , 1]</remarks>
        internal static void ConvertAxisValuesReverse(Double v13Min, Double v13Max, ValueType valueMin, ValueType valueMax, ref Double minPer, ref Double maxPer) {
            // Only the axis bounds are checked for NaN and infinity; the value bounds are checked
            // only for null and for the same runtime type.
            if (Double.IsNaN(v13Min))
                throw new ArgumentException("Cannot be NaN", "v13Min");
            if (Double.IsNaN(v13Max))
                throw new ArgumentException("Cannot be NaN", "v13Max");
            if (Double.IsInfinity(v13Min))
                throw new ArgumentException("Cannot be infinite", "v13Min");
            if (Double.IsInfinity(v13Max))
                throw new ArgumentException("Cannot be infinite", "v13Max");
            ExceptionHelper.ThrowIfNull(valueMin, "valueMin");
            ExceptionHelper.ThrowIfNull(valueMax, "valueMax");
            // Int32 and Double values are rejected together even though both would convert to
            // Double.
            if (valueMin.GetType() != valueMax.GetType()) {
                throw new ArgumentException(
                    string.Format("Type of '{0}' doesn't match the Type of '{1}'", "valueMin", "valueMax"));
            }

            Double _valueMin = (Double)Convert.ChangeType(valueMin, typeof(Double));
            // Example: axis 0..100 with values 20..80 gives minPer 0.2 and maxPer 0.8.
            minPer = (_valueMin - v13Min) / (v13Max - v13Min);
            Double _valueMax = (Double)Convert.ChangeType(valueMax, typeof(Double));
            maxPer = (_valueMax - v13Min) / (v13Max - v13Min);
            // Equal bounds divide by zero above, which in Double gives infinity or NaN instead of
            // throwing. The result is then replaced by the fixed 0 and 1.
            if (DoubleExtensions.SignificantDifference(v13Max, v13Min) == false) {
                minPer = 0;
                maxPer = 1;
            }
        }

        /// <summary>
        /// convert percentages of a given range back to the axis/value range begin and end;
        /// </summary>
        /// <param name="valueMin">szene Min-Value</param>
        /// <param name="valueMax">szene Max-Value</param>
        /// <param name="minPer">percentage of v13Min from valueMin-valuemax range</param>
        /// <param name="maxPer">percentage of v13max from valueMin-valuemax range</param>
        /// <param name="v13Min">Axis/ValueRange begin</param>
        /// <param name="v13Max">Axis/ValueRange end</param>
        internal static void ConvertAxisValues(ValueType valueMin, ValueType valueMax, Double minPer, Double maxPer, ref Double v13Min, ref Double v13Max) {
            if (Double.IsNaN(minPer))
                throw new ArgumentException("Cannot be NaN", "minPer");
            if (Double.IsNaN(maxPer))
                throw new ArgumentException("Cannot be NaN", "maxPer");
            if (Double.IsInfinity(minPer))
                throw new ArgumentException("Cannot be infinite", "minPer");
            if (Double.IsInfinity(maxPer))
                throw new ArgumentException("Cannot be infinite", "maxPer");
            ExceptionHelper.ThrowIfNull(valueMin, "valueMin");
            ExceptionHelper.ThrowIfNull(valueMax, "valueMax");


            if (valueMin.GetType() != valueMax.GetType()) {
                throw new ArgumentException(
                        string.Format("Type of '{0}' doesn't match the Type of '{1}'",
                                      "valueMin", "valueMax"));
            }
            Double value_Min = (Double)Convert.ChangeType(valueMin, typeof(Double));
            Double value_Max = (Double)Convert.ChangeType(valueMax, typeof(Double));
            // Solves valueMin = v13Min + minPer*(v13Max - v13Min) and the matching equation for
            // valueMax. With values 20 and 80 and fractions 0.2 and 0.8 this gives (16 - 16) /
            // -0.6 = 0.
            v13Min = (((value_Max * minPer) - (value_Min * maxPer))) / (minPer - maxPer);
            // From valueMax = v13Min + maxPer*(v13Max - v13Min). The example gives (80 + -0.2*0) /
            // 0.8 = 100. Equal fractions above, or a maxPer of zero here, divide by zero.
            v13Max = (value_Max + (maxPer - 1) * v13Min) / maxPer;
        }

        /// <summary>
        /// Numeric TypeCodes only; Boolean, Char, DateTime, String and the others return null.
        /// </summary>
        internal static ValueType GetMaxValue(TypeCode typeCode) {
            switch (typeCode) {
                case TypeCode.SByte:
                    return SByte.MaxValue;
                case TypeCode.Int16:
                    return Int16.MaxValue;
                case TypeCode.Int32:
                    return Int32.MaxValue;
                case TypeCode.Int64:
                    return Int64.MaxValue;
                case TypeCode.Byte:
                    return byte.MaxValue;
                case TypeCode.UInt16:
                    return UInt16.MaxValue;
                case TypeCode.UInt32:
                    return UInt32.MaxValue;
                case TypeCode.UInt64:
                    return UInt64.MaxValue;
                case TypeCode.Single:
                    return Single.MaxValue;
                case TypeCode.Double:
                    return Double.MaxValue;
                case TypeCode.Decimal:
                    return Decimal.MaxValue;
                default:
                    return null;
            }
        }

        internal static ValueType GetMinValue(TypeCode typeCode) {
            switch (typeCode) {
                case TypeCode.SByte:
                    return SByte.MinValue;
                case TypeCode.Int16:
                    return Int16.MinValue;
                case TypeCode.Int32:
                    return Int32.MinValue;
                case TypeCode.Int64:
                    return Int64.MinValue;
                case TypeCode.Byte:
                    return byte.MinValue;
                case TypeCode.UInt16:
                    return UInt16.MinValue;
                case TypeCode.UInt32:
                    return UInt32.MinValue;
                case TypeCode.UInt64:
                    return UInt64.MinValue;
                case TypeCode.Single:
                    return Single.MinValue;
                case TypeCode.Double:
                    // Single.MinValue and Double.MinValue are the most negative values, not the
                    // smallest positive ones.
                    return Double.MinValue;
                case TypeCode.Decimal:
                    return Decimal.MinValue;
                default:
                    return null;
            }
        }
    }

     internal class SignalMinMax
    {
        /// <summary>
        /// Boxed values; nothing here requires Min not to exceed Max or both to share a type.
        /// </summary>
        public ValueType Min { get; set; }
        public ValueType Max { get; set; }
    }
    
    
    internal class SignalsAxisMinMax {
        /// <summary>
        /// Holds a minimum and maximum per integer key, together with the first and last relative
        /// sample indexes and timestamps.
        /// </summary>
        public IDictionary<int, SignalMinMax> SignalsMinMax { get; set; }
        public long FirstRelativeSampleIndex { get; set; }
        public long LastRelativeSampleIndex { get; set; }
        public double FirstRelativeTimestamp { get; set; }
        public double LastRelativeTimestamp { get; set; }

    }
}
