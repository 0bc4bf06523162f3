using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using BlockInterface = Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// class Parserutilities
    /// Class provides methods to evaluate the values of an AWL/KOP/FUP literal constant. It also provide
    /// utility to check if an operand is a constant, reference, offset or global variable.
    /// It provides the services ParseDate, ParseTimeOfDay and  ParseTimeDuration.
    /// It also provides the services to convert WSTRING to String,  WCHAR to Char.
    /// </summary>
    public sealed partial class ParserUtilities : Utilities.Toolbox.DlcBase, IParserUtilitiesInternal, IParserUtilities, IMnemonicSettingProvider, IOperandSupport
    {
        #region hex, octal, byte, word,counter,real,int,string

        /// <summary>
        /// Parse an underlined octal string value
        /// </summary>
        /// <param name="pattern"> Underlined Octal value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="InputType"> This returns the type of Octal Input </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> Octal value after removing '_'.</returns>
        public static UInt64 ParseUnderlinedOctalValue(string pattern, out bool success, out TypeClass InputType, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }
            Match result = s_rx_OctalHash.Match(pattern);
            if (success = result.Success)
            {
                string digits = s_rx_UnderLine.Replace(result.Result("$'"), "");
                string prefix = result.Groups["OctalHash"].Value;
                success = true;
                InputType = TypeClass.Void;
                // The underscore count is inferred from lengths: total minus digits minus the
                // matched prefix. Example: "8#1_7" with prefix "8#" gives 5 - 2 - 2 = 1.
                NumberOfUnderlines = pattern.Length - digits.Length - prefix.Length;
                UInt64 IntegerVar;
                success = ConvertToUInt64(digits, 8, out IntegerVar);
                // Without a type qualifier, the smallest unsigned width that holds the value is
                // chosen. Example: 8#400 (256) becomes UInt16.
                if (IntegerVar <= 0xFF)
                {
                    InputType = TypeClass.UInt8;
                }
                else if (IntegerVar <= 0xFFFF)
                {
                    InputType = TypeClass.UInt16;
                }
                else if (IntegerVar <= 0xFFFFFFFF)
                {
                    InputType = TypeClass.UInt32;
                }
                else
                {
                    InputType = TypeClass.UInt64;
                }
                return IntegerVar;
            }
            else
            {
                InputType = TypeClass.NonscalarType;
                NumberOfUnderlines = 0;
                return 0;
            }
        }

        /// <summary>
        /// Parse an underlined hex string value. This overload calls the actual parsing function with type qualifier diagnostic enabled.
        /// </summary>
        public static UInt64 ParseUnderlinedHexvalue(string pattern, out bool success, out TypeClass InputType, out Int32 NumberOfUnderlines)
        {
            bool dummy;
            return ParseUnderlinedHexvalue(pattern, out success, out InputType, out NumberOfUnderlines, out dummy);
        }

        /// <summary>
        /// Parse an underlined hex string value.
        /// </summary>
        /// <param name="pattern"> Underlined Hex value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="InputType"> This returns the type of Hex Input </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <param name="typeQualifier">output.true if a type qualifier is present, false otherwise</param>
        /// <returns> Hex value after removing '_'.</returns>
        private static UInt64 ParseUnderlinedHexvalue(string pattern, out bool success, out TypeClass InputType, out Int32 NumberOfUnderlines, out bool typeQualifier)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            typeQualifier = false;

            Match result = s_rx_HexPrefix.Match(pattern);
            if (success = result.Success)
            {
                string digits = s_rx_UnderLine.Replace(result.Result("$'"), "");
                string type = result.Groups["HexType"].Value;
                string prefix = result.Groups["SixteenHash"].Value;
                // TryParse overwrites this initial value, leaving 0 on failure.
                UInt64 IntegerVar = 0xffffffff;
                success = true;
                InputType = TypeClass.Void;

                // The underscore count is inferred from the total length minus the digits, the
                // type letter and the 16# prefix.
                NumberOfUnderlines = pattern.Length - digits.Length - type.Length - prefix.Length;

                success = UInt64.TryParse(digits, NumberStyles.AllowHexSpecifier, null, out IntegerVar);
                if (success)
                {
                    // if type is not given, we will try to detect the type by value.
                    if (string.IsNullOrEmpty(type))
                    {
                        // With no type letter the narrowest width is chosen, but never narrower
                        // than a word, so 16#FF is classified as UInt16.
                        if (IntegerVar <= 0xFFFF)
                        {
                            type = "w";
                        }
                        else if (IntegerVar <= 0xFFFFFFFF)
                        {
                            type = "d";
                        }
                        else
                        {
                            type = "l";
                        }
                    }
                    else
                    {
                        typeQualifier = true;
                    }
                    // An explicit type letter sets the type, and the value must fit it. 16#1FF
                    // with 'B' yields UInt8 with success false.
                    switch (type[0])
                    {
                        case 'B':
                        case 'b':
                            InputType = TypeClass.UInt8;
                            success = IntegerVar <= 0xFF;
                            break;
                        case 'W':
                        case 'w':
                            InputType = TypeClass.UInt16;
                            success = IntegerVar <= 0xFFFF;
                            break;
                        case 'D':
                        case 'd':
                            InputType = TypeClass.UInt32;
                            success = IntegerVar <= 0xFFFFFFFF;
                            break;
                        case 'L':
                        case 'l':
                            InputType = TypeClass.UInt64;
                            break;
                        default:
                            break;
                    }
                }

                return IntegerVar;
            }
            else
            {
                InputType = TypeClass.NonscalarType;
                NumberOfUnderlines = 0;

                return 0;
            }
        }

        /// <summary>
        /// Parse an Underlined Counter value
        /// </summary>
        /// <param name="pattern"> underlined counter value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> counter value after removing '_'.</returns>
        public static UInt16 ParseUnderlinedCountervalue(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // The first two characters are the counter prefix and are dropped. The underscore
            // count therefore also includes those two characters.
            string digits = s_rx_UnderLine.Replace(pattern.Remove(0, 2), "");
            UInt16 counterValue = DATE_DAYMAX;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            // The counter digits are read as hexadecimal. A value above COUNTER_LIMIT parses but
            // is reported as unsuccessful.
            success = UInt16.TryParse(digits, NumberStyles.AllowHexSpecifier, null, out counterValue);
            if (success)
            {
                success = counterValue <= COUNTER_LIMIT;
            }
            return counterValue;
        }

        /// <summary>
        /// Parse an underlined binary value
        /// </summary>
        /// <param name="pattern"> underlined binary value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="InputType"> This returns the type of Binary Input </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> binary value after removing '_'.</returns>
        public static UInt64 ParseUnderlinedBinaryvalue(string pattern, out bool success, out TypeClass InputType, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // The first two characters are the binary prefix and are dropped. NumberOfUnderlines
            // therefore also counts those two characters.
            string digits = s_rx_UnderLine.Replace(pattern.Remove(0, 2), "");
            NumberOfUnderlines = pattern.Length - digits.Length;
            InputType = TypeClass.Void;
            UInt64 integerVar;
            success = ConvertToUInt64(digits, 2, out integerVar);
            // Binary values are never classified as UInt8; the smallest width here is UInt16.
            if (integerVar <= 0xFFFF)
            {
                InputType = TypeClass.UInt16;
            }
            else if (integerVar <= 0xFFFFFFFF)
            {
                InputType = TypeClass.UInt32;
            }
            else
            {
                InputType = TypeClass.UInt64;
            }
            return integerVar;
        }

        /// <summary>
        /// Parse an Underlined Int16 value
        /// </summary>
        /// <param name="pattern"> underlined Int16 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> Int16 after removing '_'.</returns>
        public static Int16 ParseUnderlinedInt16value(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            Int16 parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = Int16.TryParse(digits, out parsedValue);
            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined LInt64 value
        /// </summary>
        /// <param name="pattern"> underlined LInt64 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> LInt64 after removing '_'.</returns>
        public static Int64 ParseUnderlinedLInt64value(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            Int64 parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = Int64.TryParse(digits, out parsedValue);
            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined ULInt64 value
        /// </summary>
        /// <param name="pattern"> underlined ULInt64 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> ULInt64 after removing '_'.</returns>
        public static UInt64 ParseUnderlinedULInt64Value(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            UInt64 parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = UInt64.TryParse(digits, out parsedValue);
            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined ULInt64 value
        /// </summary>
        /// <param name="pattern"> underlined ULInt64 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> ULInt64 after removing '_'.</returns>
        public static UInt64 ParseUnderlinedULInt64Value( string pattern, out bool success, out Int32 NumberOfUnderlines, out TypeClass InputType )
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace( pattern, "" );
            Int64 signedValue = 0;
            UInt64 unsignedValue = 0;
            success = true;
            InputType = TypeClass.NonscalarType;
            NumberOfUnderlines = pattern.Length - digits.Length;
            // Try signed first so negative text keeps its sign. Only non-negative text that
            // overflows Int64 falls back to unsigned parsing.
            success = Int64.TryParse( digits, out signedValue );
            // Text that fails Int64 parsing and starts with '-' skips the unsigned branch, so
            // InputType stays NonscalarType and unsignedValue stays 0.
            if (!success && !pattern.StartsWith( "-" ))
            {
                success = UInt64.TryParse( digits, out unsignedValue );
                if (success)
                {
                    // An unsigned result is only reached above Int64.MaxValue, so in practice it
                    // is always ULInt. The narrower branches only matter if that order changes.
                    if (unsignedValue <= Byte.MaxValue && unsignedValue >= Byte.MinValue)
                    {
                        InputType = TypeClass.USInt;
                    }
                    else if (unsignedValue <= UInt16.MaxValue && unsignedValue >= UInt16.MinValue)
                    {
                        InputType = TypeClass.UInt;
                    }
                    else if (unsignedValue <= UInt32.MaxValue && unsignedValue >= UInt32.MinValue)
                    {
                        InputType = TypeClass.UDInt;
                    }
                    else
                    {
                        InputType = TypeClass.ULInt;
                    }
                }
            }
            else
            {
                // Values that fit Int64 are classified as the smallest signed type, except that
                // 2^31 to 2^32-1 is reported as UDInt.
                if (signedValue <= Int16.MaxValue && signedValue >= Int16.MinValue)
                {
                    InputType = TypeClass.Int;
                }
                else if (signedValue <= Int32.MaxValue && signedValue >= Int32.MinValue)
                {
                    InputType = TypeClass.DInt;
                }
                else if (signedValue <= UInt32.MaxValue && signedValue >= UInt32.MinValue)
                {
                    InputType = TypeClass.UDInt;
                }
                else
                {
                    InputType = TypeClass.LInt;
                }

                if (InputType == TypeClass.Int || InputType == TypeClass.DInt)
                {
                    // Int and DInt values are stored as their 32-bit two's-complement pattern.
                    // Example: -1 becomes 0xFFFFFFFF, not 0xFFFFFFFFFFFFFFFF.
                    unsignedValue = (UInt32)signedValue;
                }
                else
                {
                    unsignedValue = (UInt64)signedValue;
                }
            }
            return unsignedValue;
        }

        /// <summary>
        /// Parse an Underlined Int32 value
        /// </summary>
        /// <param name="pattern"> underlined Int32 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> Int32 after removing '_'.</returns>
        public static Int32 ParseUnderlinedDInt32value(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            Int32 parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = Int32.TryParse(digits, out parsedValue);

            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined UDInt32 value
        /// </summary>
        /// <param name="pattern"> underlined UDInt32 value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> UDInt32 after removing '_'.</returns>
        public static UInt32 ParseUnderlinedUDInt32Value(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            UInt32 parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = UInt32.TryParse(digits, out parsedValue);

            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined Float value
        /// </summary>
        /// <param name="pattern"> underlined Float value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> Float after removing '_'.</returns>
        public static float ParseUnderlinedFloatvalue(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            float parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = float.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out parsedValue);
            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined Double value
        /// </summary>
        /// <param name="pattern"> underlined Double value </param>
        /// <param name="success"> True if successful </param>
        /// <param name="NumberOfUnderlines"> This returns the number of underlines in the string </param>
        /// <returns> Double after removing '_'.</returns>
        public static double ParseUnderlinedDoublevalue(string pattern, out bool success, out Int32 NumberOfUnderlines)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            string digits = s_rx_UnderLine.Replace(pattern, "");
            double parsedValue = 0;
            success = true;
            NumberOfUnderlines = pattern.Length - digits.Length;
            success = Double.TryParse(digits, NumberStyles.Float, CultureInfo.InvariantCulture.NumberFormat, out parsedValue);
            if (success)
            {
                double originalValue = parsedValue;
                // The value is reparsed from its 15 significant digits so that the stored double
                // matches what the user typed. Example: 0.1 does not keep a longer binary
                // expansion.
                success = Double.TryParse( parsedValue.ToString( "G15", CultureInfo.InvariantCulture.NumberFormat ),
                    NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedValue );

                // Magnitudes between the two limits lose precision at 15 digits, so they
                // round-trip through "R" instead to keep the value intact.
                if (!success || (Math.Abs( originalValue ) >= s_LRealMinG17 && Math.Abs( originalValue ) < s_LRealMinG15))
                {
                    success = Double.TryParse( originalValue.ToString( "R", CultureInfo.InvariantCulture.NumberFormat ),
                        NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out parsedValue );
                }
            }
            return parsedValue;
        }

        /// <summary>
        /// Parse an Underlined NumDotNum value
        /// If number of dots is more than 1 then return '0'
        /// </summary>
        /// <param name="pattern"> underlined NumDotNum value </param>
        /// <param name="success0"> True if the pattern is number dot number </param>
        /// <param name="success1"> True if number before dot is valid (has no invalid character) </param>
        /// <param name="success2"> True if number after dot is valid (has no invalid character) </param>
        /// <param name="Num2"> Number after dot </param>
        /// <returns> Value before dot. </returns>
        public static UInt16 ParseUnderlinedNumDotNumvalue(string pattern, out bool success0, out bool success1, out bool success2, out UInt16 Num2)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            UInt16 numBeforeDot = 0;
            Num2 = 0;
            success2 = success1 = success0 = true;
            // Only the first match is used. Either half that fails UInt16 parsing clears its own
            // flag and leaves that value at 0.
            Match result = s_rx_NumDotNum.Match(pattern);
            if (result.Success)
            {
                success1 = UInt16.TryParse(result.Groups["UDec1"].Value, out numBeforeDot);
                success2 = UInt16.TryParse(result.Groups["UDec2"].Value, out Num2);
            }
            else
            {
                success0 = false;
            }
            return numBeforeDot;
        }

        /// <summary>
        /// Parse an Underlined single array range. This method does NOT check whether begin <= end.
        /// </summary>
        /// <param name="pattern"> underlined array range, including '..'. </param>
        /// <param name="begin"> if range is valid, it is the begin value; otherwise 0. </param>
        /// <param name="end"> if range is valid, it is the end value; otherwise -1. </param>
        /// <returns> true if the range string is valid (including no invalid character and no range delimiter), otherwise false. </returns>
        public static bool ParseUnderLinedSingleArrayRange(string pattern, out Int32 begin, out Int32 end )
        {
            if (pattern == null)
            {
                throw new ArgumentNullException( nameof( pattern ) );
            }

            begin = 0;
            end = -1;

            Match result = s_rx_SignedDec_dotdot_signedDec.Match( pattern );
            if (!result.Success)
            {
                return false;                                               //range format not match.
            }
            string digits = s_rx_UnderLine.Replace( result.Groups["BeginSignedDec"].Value, "" );
            // On a failed parse TryParse sets begin or end to 0, so the documented 0/-1 defaults
            // hold only for a format mismatch.
            if (!Int32.TryParse( digits, out begin ))
            {
                return false;                                               //invalid number
            }
            digits = s_rx_UnderLine.Replace( result.Groups["EndSignedDec"].Value, "" );
            if (!Int32.TryParse( digits, out end ))
            {
                return false;                                               //invalid number
            }
            return true;
        }

        /// <summary>
        /// Check whether the given literal string is a real constant
        /// </summary>
        /// <param name="pattern"> the literal string to validate </param>
        /// <returns> true iff <c>pattern</c> complies with the syntax of BNF: RealConstant. </returns>
        public static bool IsRealConst( string pattern )
        {
            if (pattern == null)
            {
                throw new ArgumentNullException( nameof( pattern ) );
            }
            return s_rx_Real_Const.IsMatch( pattern );      // test if real
        }

        public static bool IsArrayRange( string pattern )
        {
            if (pattern == null)
            {
                throw new ArgumentNullException( nameof( pattern ) );
            }
            // The first pattern matches a full "a..b" range and the second matches an open "a.."
            // range.
            return s_rx_SignedDec_dotdot_signedDec.IsMatch( pattern ) | s_rx_signedDec_dotdot.IsMatch( pattern );
        }

        public static bool IsWordIndirectAccess( AwlAccess access )
        {
            switch (access)
            {
                case AwlAccess.InstanceMemoryIndirect:
                case AwlAccess.InstanceMemoryIndirectSingle:
                case AwlAccess.LocalMemoryIndirect:
                case AwlAccess.LocalMemoryIndirectSingle:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region time
        /// <summary>
        /// Parse an Underlined TIME in milliseconds (either in IEC_TIME format or in S5T# format)
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> complies with the syntax of either IEC_TIME or S5T# </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <param name="success2"> false if result overflows  </param>
        /// <param name="isS5Time"> true iff pattern is comply with S5T#  </param>
        /// <returns> value, in millisecond. </returns>
        public static Int32 ParseDuration(string pattern, out bool success0, out bool success1, out bool success2, out bool isS5Time)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            success1 = true; // If not set to false some parts of the decnum were parsed at 0 because too mand digits where given
            success0 = true;
            success2 = true;
            isS5Time = false;
            bool isNeg = false;
            int IntegerVar;
            string intdecimalpart;
            string fracDecimalpart;
            UInt64 tmpTotalMS = 0;
            UInt32 wholePartValue = 0;

            pattern = s_rx_UnderLine.Replace(pattern, "");

            Match result = s_rx_Time.Match(pattern);                  // test if it complies with BNF IEC_TIME
            if (result.Success) //
            {
                // if time has s5Time_unit
                int s5TimeUnitLength  = result.Groups["S5Time"].Length;
                IntegerVar = s5TimeUnitLength;
                // An S5Time group length of 3 means a unit is present, and 6 means the S5TIME
                // prefix with no unit; any other length is treated as an IEC TIME.
                isS5Time = s5TimeUnitLength == 3 || IntegerVar == 6; //  three len idents => has unit s5time#...s (2s, 15000s .......)
                                                                     //  six len ident => has s5time# but no unit (2, 2700)
                // determine negative
                isNeg = (result.Groups["Sign"].Value == "-");
                // For S5 times, the first unit in WholePart/FracPart (if any) must be empty. If it
                // is present the literal is rejected outright.
                if (isS5Time && WholePart.Length > 1)
                {
                    if (!(String.IsNullOrEmpty(result.Groups[WholePart[0]].Value) &&
                            String.IsNullOrEmpty(result.Groups[FracPart[0]].Value)))
                    {
                        success0 = false;
                        return 0;
                    }
                }
                for (int i = 0; i < WholePart.Length; i++)
                {
                    intdecimalpart = result.Groups[WholePart[i]].Value;
                    fracDecimalpart = result.Groups[FracPart[i]].Value;

                    if (!String.IsNullOrEmpty(intdecimalpart)) //only integer part!
                    {
                        if (!UInt32.TryParse(intdecimalpart, out wholePartValue))
                        {
                            success2 = false;
                        }
                        tmpTotalMS += wholePartValue * (UInt64)ToMs[i];

                        // For negative values one more unit is allowed, because Int32 reaches
                        // -2147483648 but only +2147483647. The checks run after each addition, so
                        // success2 records any point where the running total left the range.
                        if ((!isNeg && tmpTotalMS > 0x7fffffff) || (isNeg && (tmpTotalMS - 1) > 0x7fffffff))
                        {
                            success2 = false;
                        }
                    }
                    if (!String.IsNullOrEmpty(fracDecimalpart))
                    {
                        UInt32 FracPart;
                        if (!UInt32.TryParse(fracDecimalpart, out FracPart))
                        {
                            success2 = false;
                        }

                        // The fraction is scaled by the unit size. Example: "1.5s" adds 0.5 *
                        // ToMs[s] = 500 ms to the whole part.
                        double doubleval = FracPart / Math.Pow(10, fracDecimalpart.Length);
                        doubleval *= ToMs[i];
                        if (success2)
                        {
                            UInt64 converted = (UInt64)doubleval;
                            // A fractional part that does not land on a whole millisecond is
                            // rejected rather than rounded.
                            if (converted != doubleval)
                            {
                                success2 = false;
                            }
                            tmpTotalMS += converted;
                        }
                        if ((!isNeg && tmpTotalMS > 0x7fffffff) || (isNeg && (tmpTotalMS - 1) > 0x7fffffff))
                        {
                            success2 = false;
                        }
                    }
                }
            }
            else
            {
                success0 = false;
            }
            if (isS5Time & success2)
            {
                if (!isNeg)
                {
                    // S5 times are converted from milliseconds into the S5 encoding, so the return
                    // value is not milliseconds in that case. Negative S5 times are not allowed.
                    tmpTotalMS = (UInt64)MilleSec2S5Time((UInt32)tmpTotalMS, out success2);
                }
                else
                {
                    success0 = false;
                }
            }

            if (!isNeg)
            {
                return (Int32)tmpTotalMS;
            }
            else
            {
                // The magnitude is accumulated unsigned and the sign applied last. The overflow
                // check above permits 2147483648 only when negative.
                return -(Int32)(tmpTotalMS);
            }
        }

        /// <summary>
        /// Parse an Underlined LTIME in nanoseconds
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> complies with the syntax of either "LTIME#" or "LTIME_SIGMA5#" </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <param name="success2"> false if result overflows  </param>
        /// <returns> value, in nanosecond. </returns>
        public static Int64 ParseLTimeDuration(string pattern, out bool success0, out bool success1, out bool success2)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            success1 = true; //If not set to false some parts of the decnum were parsed at 0 because too many digits were given
            success0 = true; //It was not parsable or not in the correct format
            success2 = true; //If not set to false the result over*flew*.
            bool isNeg = false;
            string IntegerPart;
            string FractionalPart;
            UInt64 tmpTotalNS = 0;

            Int64 integerPartValue = 0;

            pattern = s_rx_UnderLine.Replace(pattern, "");

            Match result = s_rx_LTime.Match(pattern);                  // test if it complies with BNF LTIME
            if (result.Success) //
            {
                // determine negative
                isNeg = (result.Groups["Sign"].Value == "-");
                for (int i = 0; i < LWholePart.Length; i++)
                {
                    IntegerPart = result.Groups[LWholePart[i]].Value;
                    FractionalPart = result.Groups[LFracPart[i]].Value;

                    if (!String.IsNullOrEmpty(IntegerPart)) //only integer part!
                    {

                        if (!Int64.TryParse(IntegerPart, out integerPartValue))
                        {
                            success2 = false;
                        }
                        // The product is computed in Int64 before the cast, so the overflow test
                        // below sees the wrapped total rather than the true sum.
                        tmpTotalNS += (UInt64)(integerPartValue * ToNs[i]);

                        // As for TIME, a negative value may reach one unit beyond Int64.MaxValue
                        // in magnitude.
                        if ((!isNeg && tmpTotalNS > Int64.MaxValue) || (isNeg && (tmpTotalNS - 1) > Int64.MaxValue))
                        {
                            success2 = false;
                        }
                    }
                    if (!String.IsNullOrEmpty(FractionalPart))
                    {
                        int FractionalPartvalue;
                        if (!Int32.TryParse(FractionalPart, out FractionalPartvalue))
                        {
                            success2 = false;
                        }

                        // The fraction is scaled by the unit size in nanoseconds. A result that is
                        // not whole fails success2.
                        double nanoSecDouble = FractionalPartvalue / Math.Pow(10, FractionalPart.Length);
                        nanoSecDouble *= ToNs[i];
                        if (success2)
                        {
                            UInt64 ConvertedValue = (UInt64)nanoSecDouble;
                            if (ConvertedValue != nanoSecDouble)
                            {
                                success2 = false;
                            }
                            tmpTotalNS += ConvertedValue;
                        }
                        if ((!isNeg && tmpTotalNS > Int64.MaxValue) || (isNeg && (tmpTotalNS - 1) > Int64.MaxValue))
                        {
                            success2 = false;
                        }
                    }
                }
            }
            else
            {
                success0 = false;
            }

            if (!isNeg)
            {
                return (Int64)tmpTotalNS;
            }
            else
            {
                // For a magnitude of 2^63 the cast wraps to Int64.MinValue, and negating it leaves
                // that same value.
                return -(Int64)(tmpTotalNS);
            }
        }
        #endregion

        #region AccessModifier & IsReference
        /// <summary>
        /// ParseBitAccessModifier
        /// </summary>
        /// <param name="pattern">input string, of the form (X7,X31), bitAccess (2147483623, 2147483647), x_Access (x0,x7), byteAccess (B0,B3)</param>
        /// <param name="noOverflow">if bit is overflowed , it return false.Or it return true</param>
        /// <param name="modifierWidth">return modifier's width</param>
        /// <param name="accessNumber">return the access number satisfying modifierWidth, i.e. the number which is used in XXXX_V{accessNumber}, like EX0_V0</param>
        /// <returns></returns>
        public static bool ParseBitAccessModifier(string pattern, out bool noOverflow, out OperandWidth modifierWidth, out ushort accessNumber)
        {
            return AccessModifierUtils.TryParseBitAccessModifier(pattern, out noOverflow, out modifierWidth, out accessNumber);
        }

        public static AccessModifier GetAccessModifier(OperandWidth accessWidth, ushort accessNumber)
        {
            return AccessModifierUtils.FromOperandWidthAndNumber(accessWidth, accessNumber);
        }

        /// <summary>
        /// Get the access modifier from the given value. If the access is not an access modifier, just return AccessModifier.None
        /// </summary>
        /// <param name="isSKZ"> whether the given ident is a SKZ </param>
        /// <param name="isLastComponent"> whether the given ident is the last ident in a DBWV access string </param>
        /// <param name="pattern"> the source pattern of value </param>
        /// <param name="noOverflow">if bit is overflowed , it return false.Or it return true</param>
        /// <returns> the computed AccessModifier </returns>
        public static AccessModifier GetAccessModifier(bool isSKZ, bool isLastComponent, string pattern, out bool noOverflow)
        {
            noOverflow = true;

            // Only the last component of an access, written with a leading '%', can carry a
            // modifier. A SKZ, an earlier component or a null pattern yields None without parsing.
            if (isSKZ || !isLastComponent || pattern == null || !pattern.StartsWith("%"))
            {
                return AccessModifier.None;
            }

            pattern = pattern.Substring(1);
            OperandWidth width;
            ushort accessNumber;

            if (!ParseBitAccessModifier(pattern, out noOverflow, out width, out accessNumber))
            {
                return AccessModifier.None;
            }

            // An overflowing bit number is reported through noOverflow and yields None rather than
            // a clamped modifier.
            if (!noOverflow)
            {
                return AccessModifier.None;
            }
            else
            {
                return GetAccessModifier(width, accessNumber);
            }
        }

        public static bool IsReference(Ident.IIdent ident)
        {
            var reference = ident as Ident.IInterfaceAccess;
            // A reference is an interface access that is not calibration data and not in a DB
            // section. It must also be indexed or have more than one access object, and be either
            // an FC parameter access or a constant.
            if (reference != null && (reference.IdentState & Ident.IdentStates.Calib) != Ident.IdentStates.Calib && reference.Section != Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.DB)
            {
                if ((reference.HasIndex != Ident.HasIndex.NoIndex || reference.AccessObjects.Length > 1))
                {
                    if (Compiler.Util.Extensions.IdentFactoryExtensions.IsFCParaAccess(reference) || reference.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Constant)
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        #endregion

        #region Dates (D#, LD#, DTL#, DT#, DATE#)
        ///////////////   ParseDate and helper functions /////////////////
        /// <summary>
        /// Parse an Underlined date value
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> starts with "D#" or "LD#" or "DATE#"  </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <param name="success2"> false if result overflows  </param>
        /// <returns> value, in usfint.. </returns>
        public static UInt16 ParseDate(string pattern, out bool success0, out bool success1, out bool success2)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // remove underlines
            pattern = s_rx_DecUnderline.Replace(pattern, "");
            success0 = success1 = success2 = true;
            UInt16 ret = 0;
            Match result = s_rx_Date.Match(pattern);                  // test if it complies with BNF DATE
            if (result.Success)
            {
                UInt16 day;
                UInt16 month;
                UInt16 year;

                if (!(UInt16.TryParse(result.Groups["Year"].Value, out year)
                    && UInt16.TryParse(result.Groups["Month"].Value, out month)
                    && UInt16.TryParse(result.Groups["Day"].Value, out day)))
                {
                    // Placeholder date 1990-01-01 keeps the range checks below from indexing
                    // monthdays with an unparsed month; the failure is already recorded.
                    success1 = false;
                    year = 1990;
                    month = 1;
                    day = 1;
                }

                // map 2-Digit Years to 20xx and 19xx
                if (year < 90)
                {
                    year += 2000;
                }
                else if (year < 100)
                {
                    year += 1900;
                }

                // monthdays[month] is indexed only after month is known to lie between 1 and
                // MONTHMAX, thanks to the short-circuit ||.
                if (year < 1990 || year > YEARMAX || month < 1 || month > MONTHMAX || day < 1 || day > monthdays[month])
                {
                    success1 = false;
                }
                else if (year == YEARMAX &&
                    (month > 6 || (month == 6 && day > 6)))
                {
                    success1 = false;
                }
                else if ((year % 4 != 0 || year == 2100) && // scheltjahr
                         month == 2 && day == 29)
                {
                    success2 = false;
                }
                else
                {
                    DateTime dayOfInput = new DateTime((int)year, (int)month, (int)day);
                    DateTime baseDay = new DateTime(1990, 1, 1);
                    // The result is days since 1990-01-01. Example: 1990-01-31 gives 30.
                    ret = (UInt16)(dayOfInput.Subtract(baseDay)).TotalDays;
                }
            }
            else
            {
                success0 = false;           // not the right regex for D#
            }
            return ret;
        }



        /// <summary>
        /// Parse an Underlined LTIME_OF_DAY in nanoseconds
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> starts with "LTOD#"  </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <returns> value, in ns. </returns>
        public static Int64 ParseLTimeOfDay(string pattern, out bool success0, out bool success1)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            pattern = pattern.ToUpperInvariant().Replace("LTIME_OF_DAY", "LTOD");

            // remove underlines
            pattern = s_rx_UnderLine.Replace(pattern, "").Substring(1);
            success0 = success1 = true;
            Int64 ret = 0;
            Match result = s_rx_Tod.Match(pattern);                  // test if it complies with BNF TIME_OF_DAY
            if (result.Success)
            {
                int hours;
                int minutes;
                int seconds;
                Int64 ns = 0;

                // value date and time
                if (Int32.TryParse(result.Groups["Hour"].Value, out hours)
                    && Int32.TryParse(result.Groups["Minute"].Value, out minutes)
                    && Int32.TryParse(result.Groups["Second"].Value, out seconds))
                {
                    bool parsed = true;
                    Group msecGroup = result.Groups["Millisecond"];
                    if (!String.IsNullOrEmpty(msecGroup.Value))
                    {
                        Int64 msecValue;
                        if ((parsed = Int64.TryParse(msecGroup.Value, out msecValue)) == true)
                        {
                            // The digits are read as a fraction of a second and scaled to
                            // nanoseconds. Example: ".123" becomes 123000000 ns.
                            decimal IntegerVar = (decimal)(msecValue / Math.Pow(10, msecGroup.Length)) * 1000000000;
                            ns = (Int64)IntegerVar;
                            // A fraction finer than one nanosecond leaves a remainder after the
                            // cast and fails the parse.
                            if (IntegerVar != ns)
                            {
                                parsed = false;
                            }
                            else
                            {
                                ns = (Int64)IntegerVar;
                            }
                        }
                    }
                    if (!parsed)
                    {
                        success1 = false;
                    }
                    else
                    {
                        // check ranges
                        if (hours >= 24 || minutes >= 60 || seconds >= 60 || ns >= S_TO_NS)
                        {
                            success1 = false;
                        }
                        // compute nanoseconds
                        ret = hours * H_TO_NS + minutes * MIN_TO_NS + seconds * S_TO_NS + ns;
                    }
                }
                else
                {
                    success1 = false;
                }
            }
            else
            {
                success0 = false;           // not the right regex for ltime_of_day
            }
            return ret;
        }


        /// <summary>
        /// Parse an Underlined TIME_OF_DAY in milliseconds
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> starts with "TOD#"  </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <returns> value, in usfint.. </returns>
        public static Int32 ParseTimeOfDay(string pattern, out bool success0, out bool success1)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // Upper-casing first lets the long TIME_OF_DAY prefix be folded into TOD, so s_rx_Tod
            // only has to recognise one spelling.
            pattern = pattern.ToUpperInvariant().Replace("TIME_OF_DAY", "TOD");

            // remove underlines
            pattern = s_rx_UnderLine.Replace(pattern, "");
            success0 = success1 = true;
            Int32 ret = 0;
            Match result = s_rx_Tod.Match(pattern);                  // test if it complies with BNF TIME_OF_DAY
            if (result.Success)
            {
                TimeSpan tod;
                Int32 msec = 0;
                int hours;
                int minutes;
                int seconds;

                // value date and time
                if (Int32.TryParse(result.Groups["Hour"].Value, out hours)
                    && Int32.TryParse(result.Groups["Minute"].Value, out minutes)
                    && Int32.TryParse(result.Groups["Second"].Value, out seconds))
                {
                    bool parsed = true;
                    Group msecGroup = result.Groups["Millisecond"];
                    if (msecGroup.Length > 0)
                    {
                        int msecValue;
                        if ((parsed = int.TryParse(msecGroup.Value, out msecValue)) == true)
                        {
                            // The digits are read as a fraction of a second. Example: ".25"
                            // becomes 250 ms and ".5" becomes 500 ms.
                            double v = (msecValue / Math.Pow(10, msecGroup.Length)) * 1000;
                            msec = (int)v;
                            // A non-integral result means more precision than one millisecond was
                            // given, which is rejected.
                            if (msec != v)
                            {
                                parsed = false;
                            }
                        }
                    }
                    if (!parsed)
                    {
                        success1 = false;
                    }
                    else
                    {
                        // check ranges
                        if (hours >= 24 || minutes >= 60 || seconds >= 60 || msec >= S_TO_MS)
                        {
                            success1 = false;
                        }
                        // compute milliseconds
                        tod = new TimeSpan(0, hours, minutes, seconds, msec);
                        // Example: 12:30:15.250 gives 45015250 ms.
                        ret = (Int32)tod.TotalMilliseconds;
                    }
                }
                else
                {
                    success1 = false;
                }
            }
            else
            {
                success0 = false;           // not the right regex for tod
            }
            return ret;
        }

        /// <summary>
        /// 从S7DataLTime到LDT
        /// </summary>
        /// <param name="dateLTime"></param>
        /// <returns></returns>
        public static Int64 S7DataLTime2LDT(S7DateLTime dateLTime)
        {
            DateTime dateTime;
            // An all-zero year, month and day is treated as the epoch itself, so only the
            // time-of-day fields contribute to the result.
            if (dateLTime.year == 0 && dateLTime.month == 0 && dateLTime.day == 0)
            {
                dateTime = new DateTime(1970, 1, 1);
            }
            else
            {
                GetDateTime(dateLTime.year, dateLTime.month, dateLTime.day, out dateTime);
            }
            DateTime baseDay = new DateTime(1970, 1, 1);
            TimeSpan dayOfInput = dateTime.Subtract(baseDay);
            // The day count is narrowed to Int32 before widening to Int64, so the whole-day part
            // is truncated toward zero before it is scaled to nanoseconds.
            Int64 dayOfInputInt64 = (Int32)dayOfInput.TotalDays;
            // Result is nanoseconds since 1970-01-01 00:00. Example: 1970-01-02 01:00:00 gives 1 *
            // D_TO_NS + 1 * H_TO_NS.
            return (dayOfInputInt64 * D_TO_NS + dateLTime.hours * H_TO_NS + dateLTime.minutes * MIN_TO_NS + dateLTime.seconds * S_TO_NS + dateLTime.nanoseconds);
        }

        /// <summary>
        /// Parse an Underlined DATE_AND_LTIME
        /// </summary>
        /// <param name="pattern"> string to validate </param>
        /// <param name="success0"> true iff <c>pattern</c> starts with "DT#"  </param>
        /// <param name="success1"> false if some decnum parts are parsed to 0 because of too many digits </param>
        /// <returns> value, in usfint.. as produced by ToS7DateLTime </returns>
        public static S7DateLTime ParseDateAndLTime(string pattern, out bool success0, out bool success1)
        {
            if (pattern == null)
            {
                throw new ArgumentNullException(nameof(pattern));
            }

            // remove underlines
            pattern = s_rx_DecUnderline.Replace(pattern, "");
            success0 = success1 = true;
            S7DateLTime retVal = new S7DateLTime();
            Match result = s_rx_DLt.Match(pattern);                  // test if it complies with BNF DATE_AND_TIME
            if (result.Success)
            {
                UInt16 year;
                UInt16 month;
                UInt16 day;
                UInt16 hours;
                UInt16 minutes;
                UInt16 seconds;
                UInt32 nS = 0;
                if (UInt16.TryParse(result.Groups["Year"].Value, out year)
                    && UInt16.TryParse(result.Groups["Month"].Value, out month)
                    && UInt16.TryParse(result.Groups["Day"].Value, out day)
                    && UInt16.TryParse(result.Groups["Hour"].Value, out hours)
                    && UInt16.TryParse(result.Groups["Minute"].Value, out minutes)
                    && UInt16.TryParse(result.Groups["Second"].Value, out seconds))
                {
                    Group nSec = result.Groups["Nanosecond"];
                    if (!String.IsNullOrEmpty(nSec.Value))
                    {
                        Int64 val;
                        if ((success1 = Int64.TryParse(nSec.Value, out val)) == true)
                        {
                            // The digits are read as a fraction of a second. Example: "5" becomes
                            // 0.5 and then 500000000 ns, while "000000001" becomes 1 ns.
                            decimal nSecDouble = (decimal)(val / Math.Pow(10, nSec.Length));
                            nSecDouble *= 1000000000;
                            nS = (UInt32)nSecDouble;
                            // A remainder after the cast means the fraction was finer than one
                            // nanosecond, which is reported as a range failure.
                            if (nS != nSecDouble)
                            {
                                success1 = false;
                            }
                        }
                    }
                    if (success1)
                    {
                        //check ranges
                        if (hours >= 24 || minutes >= 60 || seconds >= 60 || year > 2554)
                        {
                            success1 = false;
                        }
                        if (year < 1970 || month < 1 || month > MONTHMAX || day < 1 || day > monthdays[month]
                            || hours > 23 || minutes > 59 || nS > 999999999u || seconds > 59)
                        {
                            success1 = false;
                        }
                        // A year not divisible by 4, or the year 2100, has no 29 February within
                        // the accepted span.
                        if ((year % 4 != 0 || year == 2100) && // scheltjahr
                             month == 2 && day == 29)
                        {
                            success1 = false;
                        }
                        // The fields are filled even when a range check failed, so callers must
                        // test success1 before trusting retVal.
                        retVal.year = year;
                        retVal.month = (byte)month;
                        retVal.day = (byte)day;
                        retVal.hours = (byte)hours;
                        retVal.minutes = (byte)minutes;
                        retVal.seconds = (byte)seconds;
                        retVal.nanoseconds = nS;
                        // The weekday is computed only when every range check above has passed, so
                        // monthdays and GetDateTime are reached with a valid date; otherwise
                        // weekday keeps its default.
                        if (success1)
                        {
                            DateTime dt;
                            success1 = GetDateTime(year, month, day, out dt);
                            // DayOfWeek counts Sunday as 0, so this stores Sunday as 1 through
                            // Saturday as 7.
                            retVal.weekday = (byte)((int)dt.DayOfWeek + 1);
                        }
                    }
                }
                else
                {
                    success1 = false;
                }
            }
            else
            {
                success0 = false;           // not the right regex for date_and_ltime
            }
            return retVal;
        }


        #endregion Dates (D#, LD#, DTL#, DT#, DATE#)


    }
}
