/*
 * Classifies trace signal type codes and adapts numeric values for display. Two extension methods
 * report whether a code is an integer type and how many bits it has, and IsSigned and IsUnsigned
 * split the numeric codes by sign. ConvertSignedUnsignedDoubleValues reinterprets a sample across
 * the signed and unsigned readings of its bit width, and GetDefaultDisplayFormat picks the format
 * a signal starts with. None of the methods keeps state; each works only on its arguments.
 */
using System;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Editor.Interfaces.Presentation;

namespace Siemens.TechTrace.Editor.Common.DisplayFormatter
{
    public static class Utils
    {

        /// <summary>
        /// Returns true for the four signed and the four unsigned integer codes; Real, LReal, Bool
        /// and Undefined give false.
        /// </summary>
        public static bool IsInteger(this TraceConfigurationSignalTypeCode typeCode)
        {
            return typeCode == TraceConfigurationSignalTypeCode.Byte
                || typeCode == TraceConfigurationSignalTypeCode.Char
                || typeCode == TraceConfigurationSignalTypeCode.Int16
                || typeCode == TraceConfigurationSignalTypeCode.Word
                || typeCode == TraceConfigurationSignalTypeCode.Int32
                || typeCode == TraceConfigurationSignalTypeCode.Dword
                || typeCode == TraceConfigurationSignalTypeCode.Int64
                || typeCode == TraceConfigurationSignalTypeCode.Lword;
        }

        /// <summary>
        /// Char counts as 8 bits, like Byte, while Real and LReal give 32 and 64. Any other code,
        /// such as Bool or Undefined, throws NotSupportedException, so callers must filter those
        /// codes out first.
        /// </summary>
        public static UInt32 GetTypeBitsCount(this TraceConfigurationSignalTypeCode typeCode)
        {
            if (typeCode == TraceConfigurationSignalTypeCode.Byte
                || typeCode == TraceConfigurationSignalTypeCode.Char)
            {
                return 8;
            }

            if (typeCode == TraceConfigurationSignalTypeCode.Int16
                || typeCode == TraceConfigurationSignalTypeCode.Word)
            {
                return 16;
            }

            if (typeCode == TraceConfigurationSignalTypeCode.Int32
                || typeCode == TraceConfigurationSignalTypeCode.Dword)
            {
                return 32;
            }

            if (typeCode == TraceConfigurationSignalTypeCode.Int64
                || typeCode == TraceConfigurationSignalTypeCode.Lword)
            {
                return 64;
            }

            if (typeCode == TraceConfigurationSignalTypeCode.Real)
            {
                return 32;
            }

            if (typeCode == TraceConfigurationSignalTypeCode.LReal)
            {
                return 64;
            }

            throw new NotSupportedException();
        }

        /// <summary>
        /// Treats val as the raw value of an n-bit two's-complement field and shifts it by 2^n when
        /// the requested display reading differs from the type's own sign. In Decimal display,
        /// unsigned types above the signed maximum drop by 2^n, so a Byte of 200 shows as -56 and a
        /// Word of 65535 as -1. Signed types, Real and LReal pass through unchanged.
        /// </summary>
        public static double ConvertSignedUnsignedDoubleValues(double val, TraceConfigurationSignalTypeCode dataTypeCode, TraceDisplayFormat traceDisplayFormat)
        {
            if (traceDisplayFormat == TraceDisplayFormat.Decimal)
            {
                switch (dataTypeCode)
                {
                    case TraceConfigurationSignalTypeCode.Byte:
                        if (val > System.SByte.MaxValue)
                        {
                            val -= 256;
                        }
                        break;
                    case TraceConfigurationSignalTypeCode.Word:
                        if (val > System.Int16.MaxValue)
                        {
                            val -= 65536;
                        }
                        break;
                    case TraceConfigurationSignalTypeCode.Dword:
                        if (val > System.Int32.MaxValue)
                        {
                            val -= 4294967296;
                        }
                        break;
                    case TraceConfigurationSignalTypeCode.Lword:
                        // Int64.MaxValue is compared as the double 2^63, so only values above 2^63
                        // are shifted, and the shift is 2^64 written as a double literal.
                        if (val > System.Int64.MaxValue)
                        {
                            val -= 18446744073709551616d;
                        }
                        break;
                }
            }
            else if (traceDisplayFormat == TraceDisplayFormat.UnsignedDecimal)
            {
                // In UnsignedDecimal display, negative values of the signed types rise by 2^n, so
                // a Char of -1 shows as 255 and an Int16 of -32768 as 32768. Unsigned types pass
                // through unchanged.
                switch (dataTypeCode)
                {
                    case TraceConfigurationSignalTypeCode.Char:
                        if (val < 0)
                            val += 256;
                        break;
                    case TraceConfigurationSignalTypeCode.Int16:
                        if (val < 0)
                            val += 65536;
                        break;
                    case TraceConfigurationSignalTypeCode.Int32:
                        if (val < 0)
                            val += 4294967296;
                        break;
                    case TraceConfigurationSignalTypeCode.Int64:
                        if (val < 0)
                            val += 18446744073709551616d;
                        break;
                }
            }

            // Any other display format returns val unchanged.
            return val;
        }


        /// <summary>
        /// Provides default display format based on input parameters
        /// </summary>
        /// <param name="typeCode">non-datetime type</param>
        /// <param name="dateTimeTypeCode">dateTime type</param>
        public static TraceDisplayFormat GetDefaultDisplayFormat(TraceConfigurationSignalTypeCode typeCode = TraceConfigurationSignalTypeCode.Undefined,
                                                                 DateTimeSignalTypeCode dateTimeTypeCode = DateTimeSignalTypeCode.None)
        {
            // Float is the starting value, so any type code or date-time code without a case below
            // comes back as Float.
            TraceDisplayFormat displayFormat = TraceDisplayFormat.Float;

            // A date-time code takes precedence: when it is not None, typeCode is ignored. For
            // example, (Word, Dt) gives DateAndTime, while Word alone gives UnsignedDecimal.
            if (dateTimeTypeCode == DateTimeSignalTypeCode.None)
            {
                switch (typeCode)
                {
                    // Signed integer types, Char included, default to Decimal and unsigned ones to
                    // UnsignedDecimal. With these defaults ConvertSignedUnsignedDoubleValues
                    // leaves a value unchanged until the user picks the other reading.
                    case TraceConfigurationSignalTypeCode.Char:
                    case TraceConfigurationSignalTypeCode.Int16:
                    case TraceConfigurationSignalTypeCode.Int32:
                    case TraceConfigurationSignalTypeCode.Int64:
                        displayFormat = TraceDisplayFormat.Decimal;
                        break;
                    case TraceConfigurationSignalTypeCode.Byte:
                    case TraceConfigurationSignalTypeCode.Word:
                    case TraceConfigurationSignalTypeCode.Dword:
                    case TraceConfigurationSignalTypeCode.Lword:
                        displayFormat = TraceDisplayFormat.UnsignedDecimal;
                        break;
                    case TraceConfigurationSignalTypeCode.Real:
                    case TraceConfigurationSignalTypeCode.LReal:
                        displayFormat = TraceDisplayFormat.Float;
                        break;
                    case TraceConfigurationSignalTypeCode.Bool:
                        displayFormat = TraceDisplayFormat.Bool;
                        break;
                    // When both parameters keep their defaults, the result is Auto.
                    case TraceConfigurationSignalTypeCode.Undefined:
                        displayFormat = TraceDisplayFormat.Auto;
                        break;
                }
            }
            else
            {
                switch (dateTimeTypeCode)
                {
                    case DateTimeSignalTypeCode.Dt:
                        displayFormat = TraceDisplayFormat.DateAndTime;
                        break;
                    case DateTimeSignalTypeCode.Dtl:
                        displayFormat = TraceDisplayFormat.DateAndTimeLong;
                        break;
                    case DateTimeSignalTypeCode.Dtls:
                        displayFormat = TraceDisplayFormat.DateAndTimeLongNano;
                        break;
                    case DateTimeSignalTypeCode.Time:
                        displayFormat = TraceDisplayFormat.Time;
                        break;
                    case DateTimeSignalTypeCode.Tod:
                        displayFormat = TraceDisplayFormat.TimeOfDay;
                        break;
                    case DateTimeSignalTypeCode.Todl:
                        displayFormat = TraceDisplayFormat.TimeOfDayLongNano;
                        break;
                }
            }

            return displayFormat;
        }

        /// <summary>
        /// Real and LReal count as signed, while Bool and Undefined are neither signed nor
        /// unsigned. Unlike IsInteger, these two are plain static methods rather than extension
        /// methods.
        /// </summary>
        public static bool IsSigned(TraceConfigurationSignalTypeCode typeCode)
        {
            return TraceConfigurationSignalTypeCode.Char.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Int16.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Int32.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Int64.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Real.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.LReal.Equals(typeCode);
        }

        /// <summary>
        /// These four unsigned codes are the ones whose Decimal display is shifted in
        /// ConvertSignedUnsignedDoubleValues.
        /// </summary>
        public static bool IsUnsigned(TraceConfigurationSignalTypeCode typeCode)
        {
            return TraceConfigurationSignalTypeCode.Byte.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Word.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Dword.Equals(typeCode)
                || TraceConfigurationSignalTypeCode.Lword.Equals(typeCode);
        }
    }

}
