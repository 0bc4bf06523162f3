using System;
using System.Globalization;
using System.Diagnostics;
using System.Text;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLCommon;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Awl;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.BlockLogic._Utilties;
using Siemens.Welrator.PlcLanguages.BlockLogic.Rtp.Statement;
using Siemens.Automation.DomainModel;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using ConstantValueHandling = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Static helper class that provides String generation functions dealing with simple types.
    /// </summary>
    public sealed class StringUtilities : _Utilties.IStringUtilities
    {
        private const int S5Limit = 14745;
        private static readonly char[] m_RealSpecials = new char[] { '.', 'e', 'E' };

        #region Interface functions

        #region IOperandUtilities

        /// <summary>
        /// Retursn a string of an absolute operand name (a concatenation of database number, operand range, 
        /// width and address number, depended on the specified parameters) 
        /// </summary>
        /// <param name="dbNo">The database number or 0.</param>
        /// <param name="range">The operand range (i.e. F, E, A, M, ...).</param>
        /// <param name="width">The operand width.</param>
        /// <param name="address">The operand address.</param>
        /// <param name="percent">Indicates wether a percent character should be added before the operand.</param>
        /// <param name="mnemonic">The mnemonic.</param>
        /// <returns>A string which is the absolute representation of the operand.</returns>
        public static string GetAbsString(int dbNo, Ident.OperandRange range, Ident.OperandWidth width, int address, 
            bool percent, Mnemonic mnemonic)
        {
            // The mnemonic is converted to its constants table before delegating, so the same
            // operand prints differently for each mnemonic.
            return DisplayStringUtilities.GetAbsString(dbNo, range, width, address, percent, AwlStatement.MnemonicConstantsByMnemonic(mnemonic));
        }

        /// <summary>
        /// Retursn a string of an absolute operand name (a concatenation of database number, operand range, 
        /// width and byte address and a bit address depending on the specified parameters).
        /// </summary>
        /// <param name="dbNo">The database number or 0.</param>
        /// <param name="range">The operand range (i.e. F, E, A, M, ...).</param>
        /// <param name="width">The operand width.</param>
        /// <param name="byteAddress">The operand byte address.</param>
        /// <param name="bitAddress">The operand bit address.</param>
        /// <param name="percent">Indicates wether a percent character should be added before the operand.</param>
        /// <param name="mnemonic">The mnemonic (STL or LAD/FBD).</param>
        /// <returns>A string which is the absolute representation of the operand.</returns>
        public static string GetAbsString(int dbNo, Ident.OperandRange range, Ident.OperandWidth width, 
            ushort byteAddress, ushort bitAddress, bool percent, Mnemonic mnemonic)
        {
            return DisplayStringUtilities.GetAbsString(dbNo, range, width, byteAddress, bitAddress, percent, 
                SimpleAccessModifier.None, AccessModifier.None, AwlStatement.MnemonicConstantsByMnemonic(mnemonic));
        }

        /// <summary>
        /// Retursn a string of an absolute operand name (a concatenation of database number, operand range, 
        /// width and byte address and a bit address depending on the specified parameters).
        /// </summary>
        /// <param name="dbNo">The database number or 0.</param>
        /// <param name="range">The operand range (i.e. F, E, A, M, ...).</param>
        /// <param name="width">The operand width.</param>
        /// <param name="byteAddress">The operand byte address.</param>
        /// <param name="bitAddress">The operand bit address.</param>
        /// <param name="percent">Indicates wether a percent character should be added before the operand.</param>
        /// <param name="simAccModifier">The simple access modifier.</param>
        /// <param name="modifier">The access modifier.</param>
        /// <param name="mnemonic">The mnemonic (STL or LAD/FBD).</param>
        /// <returns>A string which is the absolute representation of the operand.</returns>
        public static string GetAbsString(int dbNo, Ident.OperandRange range, Ident.OperandWidth width, 
            ushort byteAddress, ushort bitAddress, bool percent, Ident.SimpleAccessModifier simAccModifier, 
            Ident.AccessModifier modifier, Mnemonic mnemonic)
        {
            return DisplayStringUtilities.GetAbsString(dbNo, range, width, byteAddress, bitAddress, percent, simAccModifier
                , modifier, AwlStatement.MnemonicConstantsByMnemonic(mnemonic));
        }

        #endregion

        #region IConstantUtilities

        /// <summary>
        /// Returns a Bool string.
        /// </summary>
        /// <param name="val">The Bool constant (only the bit 0 is used).</param>
        /// <returns>A string representing the Bool value.</returns>
        private static string GetBoolString(int val)
        {
            // Only exactly 0 or 1 is accepted. Any other value returns null.
            if (val == 1)
            {
                return "TRUE";
            }
            if (val == 0)
            {
                return "FALSE";
            }
            Debug.Assert(false);
            return null;
        }

        /// <summary>
        /// Returns a Byte/DInt/Int/SInt/UDInt/UInt/USInt string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <param name="valType">The value type.</param>
        /// <returns>A string representing the value.</returns>
        private static string GetIntString(int val, TypeClass valType)
        {
            if (valType == TypeClass.TYPE_UBYTE)
            {
                // Each cast truncates to the target width before printing. For example, 0x1FF as
                // UBYTE prints 255 and 0xFF as INTEGER8 prints -1.
                return ((byte)val).ToString();
            }
            if (valType == TypeClass.TYPE_INTEGER8)
            {
                return ((sbyte)val).ToString();
            }
            if (valType == TypeClass.TYPE_INTEGER)
            {
                return ((Int16)val).ToString();
            }
            if (valType == TypeClass.TYPE_UINTEGER)
            {
                return ((UInt16)val).ToString();
            }
            if (valType == TypeClass.TYPE_LINTEGER)
            {
                return String.Format("L#{0}", val);
            }
            if (valType == TypeClass.TYPE_ULINTEGER)
            {
                // The unsigned cast makes a set top bit print as a large positive number instead
                // of a negative one.
                return String.Format("L#{0}", (UInt32)val);
            }
            Debug.Assert(false);
            return null;    // should never happen
        }

        /// <summary>
        /// Returns a hexadecimal DWord string.
        /// </summary>
        /// <param name="val">The DWord value.</param>
        /// <returns>A string representing the value.</returns>
        private static string GetHexString(uint val)
        {
            return GetHexString(val, true, TypeClass.TYPE_VOID);
        }

        /// <summary>
        /// Returns a Counter string with S7 format [cdd] (S7 statement: C#dd).
        /// </summary>
        /// <param name="val">The 3 BCD digit value of the counter.</param>
        /// <returns>A C#dd string representing the Counter value.</returns>
        private static string GetCounterString(UInt16 val)
        {
            // Every BCD digit must be 0-9. The hundreds digit is bounded by the 0x999 limit and
            // the two lower digits by the masks. If not, the result is null. For example, 0x123
            // gives "C#123".
            if (val > 0x999 || (val & 0xF0) > 0x90 || (val & 0xF) > 9)
            {
                return null;
            }
            // X3 prints the BCD nibbles as decimal digits with leading zeros, so 0x5 gives
            // "C#005".
            return String.Format("C#{0}", val.ToString("X3"));
        }

        /// <summary>
        /// Return a binary string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>A binary string of the value.</returns>
        private static string GetBinaryString(uint val)
        {
            return String.Format("2#{0}", System.Convert.ToString(val, 2));
        }

        /// <summary>
        /// Returns a real string.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns>A string representing the value.</returns>
        private static string GetRealString(float val)
        {
            // The invariant culture keeps '.' as the separator regardless of the machine locale.
            // G6 limits the output to six significant digits.
            string res = val.ToString("G6", CultureInfo.InvariantCulture.NumberFormat);
            if (res.IndexOfAny(m_RealSpecials) != -1)
            {
                return res; // already has a decimal point or an exponent
            }
            // Whole numbers get ".0" so the result still reads as a real, for example "5" becomes
            // "5.0". An exponent form such as "1E+07" is kept as it is.
            return String.Format("{0}.0", res);
        }

        /// <summary>
        /// Returns a string of a B# decimal sequence.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <param name="valType">The value type.</param>
        /// <returns>A string representing the value.</returns>
        private static string GetDecimalSequenceString(uint val, TypeClass valType)
        {
            // A DWORD is printed as its four bytes, most significant first, so 0x01020304 gives
            // "B#(1, 2, 3, 4)". Any other type prints only the low word.
            if (valType == TypeClass.TYPE_DWORD)
            {
                string res = "B#(";
                res += ((byte)((val & 0xFF000000) >> 24)).ToString() + ", ";
                res += ((byte)((val & 0xFF0000) >> 16)).ToString() + ", ";
                res += ((byte)((val & 0xFF00) >> 8)).ToString() + ", ";
                res += ((byte)((val & 0xFF) >> 0)).ToString() + ")";
                return res;
            }
            else
            {
                string res = "B#(";
                res += ((byte)((val & 0xFF00) >> 8)).ToString() + ", ";
                res += ((byte)((val & 0xFF) >> 0)).ToString() + ")";
                return res;
            }
        }
        #endregion

        #region ITimeUtilities

        /// <summary>
        /// Returns the S7 formatted Time string (S7-statement: T#[s]h[ms]).
        /// </summary>
        /// <param name="val">Time value in milliseconds.</param>
        /// <returns>S7 formatted time string</returns>
        public static string GetTimeString(int val)
        {
            bool negative = false;
            bool first = true;

            // TicksPerMillisecond is a long, so the product is computed in 64 bits. This makes
            // negating int.MinValue below safe as well.
            long milliSeconds = val * TimeSpan.TicksPerMillisecond;
            if (val < 0)
            {
                negative = true;
                milliSeconds = -milliSeconds;
            }

            TimeSpan ts = new TimeSpan(milliSeconds);
            string result = negative ? "T#-" : "T#";

            // Days are printed as a unit of their own instead of being folded into hours, so the
            // hours never exceed 23.
            if (ts.Days > 0)
            {
                result += String.Format("{0}D", ts.Days);
                first = false;
            }

            if (ts.Hours > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}H", ts.Hours);
                first = false;
            }

            if (ts.Minutes > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}M", ts.Minutes);
                first = false;
            }

            if (ts.Seconds > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}S", ts.Seconds);
                first = false;
            }

            // An all-zero duration still needs one unit, so 0 gives "T#0MS". Units that are zero
            // are left out, and the rest are joined by "_". For example, 90061001 ms gives
            // "T#1D_1H_1M_1S_1MS".
            if (ts.Milliseconds > 0 || first)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}MS", ts.Milliseconds);
            }
            return result;
        }

        /// <summary>
        /// Returns the S7 formatted LTIME string (S7-statement: LT#[s]h[ms]).
        /// </summary>
        /// <param name="val">Time value in nanoseconds.</param>
        /// <returns>S7 formatted time string</returns>
        public static String GetTimeString(Int64 val)
        {
            bool negative = false;
            bool first = true;

            // use ticks of 100 ns to construct timespan
            Int64 microSeconds = val / 100;
            // The division by 100 happens before the sign is flipped. Integer division truncates
            // toward zero, so a negative input gives the same magnitude as the positive one.
            if (val < 0)
            {
                negative = true;
                microSeconds = -microSeconds;
                // val itself is negated too, because the remaining nanoseconds below are computed
                // from it and must be positive.
                val = -val;
            }

            TimeSpan ts = new TimeSpan(microSeconds);
            string result = negative ? "LT#-" : "LT#";

            if (ts.Days > 0)
            {
                result += String.Format("{0}D", ts.Days);
                first = false;
            }

            if (ts.Hours > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}H", ts.Hours);
                first = false;
            }

            if (ts.Minutes > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}M", ts.Minutes);
                first = false;
            }

            if (ts.Seconds > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}S", ts.Seconds);
                first = false;
            }

            if (ts.Milliseconds > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}MS", ts.Milliseconds);
                first = false;
            }

            // The TimeSpan loses everything finer than 100 ns, and its parts only reach
            // milliseconds. Rebuilding it from its parts and scaling back to nanoseconds leaves
            // the sub-millisecond rest. For 1500 ns the parts are all zero, the rest is 1500, and
            // the result is "LT#1US_500NS".
            Int64 remainingTicks = val - new TimeSpan(ts.Days, ts.Hours, ts.Minutes,
                                    ts.Seconds, ts.Milliseconds).Ticks * 100;
            Int64 microseconds = remainingTicks / 1000;
            if (microseconds > 0)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}US", microseconds);
                first = false;
            }

            remainingTicks -= (microseconds * 1000);
            // first is still true only when every larger unit was zero, so an input of 0 gives
            // "LT#0NS" instead of a bare prefix.
            if (remainingTicks > 0 || first)
            {
                if (!first)
                {
                    result += "_";
                }
                result += String.Format("{0}NS", remainingTicks);
            }
            return result;
        }

        /// <summary>
        /// Returns the S7 formatted S5Time string (S7-statement: S5T#[h]h[m]m[s]s[s]s[s]s).
        /// </summary>
        /// <param name="val">S5Time value as WORD.</param>
        /// <returns>S7 formatted time string</returns>
        public static string GetS5TimeString(ushort val)
        {
            // 14745 is 0x3999, which is time base 3 with digits 999, the largest value accepted.
            // Anything above it returns null and never reaches the decoding below. Digits below
            // the limit are not checked as BCD.
            if (val > S5Limit)
            {
                return null;
            }
            // Only the top nibble is used here. After the limit check it can be at most 3, so res
            // stays at or below 10000 and the product fits in an int.
            ushort shift = (ushort) (val >> 12);
            uint res = 10;
            for (ushort i = 0; i < shift; i++)
            {
                res *= 10;
            }

            // The time base in bits 12-13 scales the three BCD digits: base 0 gives 10 ms per
            // unit, and each step multiplies by 10. For example, 0x2127 gives shift 2 and res
            // 1000, and digits 1, 2, 7 give 127, so 127000 ms becomes "S5T#2M_7S".
            int milliSeconds = (int)(res * (100 * ((val & 0x0F00) >> 8) + 10 * ((val & 0x00F0) >> 4) + (val & 0x000F)));
            return String.Format("S5{0}", GetTimeString(milliSeconds));
        }
        #endregion

        #region IDateUtilities

        /// <summary>
        /// Returns the S7-formatted date string (S7-statement: D#[year]-[month]-[day] ).
        /// </summary>
        /// <param name="val">Date value as WORD.</param>
        /// <returns>S7 formatted date string</returns>
        public static string GetDateString(ushort val)
        {
            // The value counts days from 1990-01-01, so 0 gives D#1990-01-01 and 1 gives
            // D#1990-01-02.
            DateTime dt = new DateTime(1990, 1, 1);
            dt = dt.AddDays(val);
            int year = dt.Year;
            int month = dt.Month;
            int day = dt.Day;

            return String.Format("D#{0:D4}-{1:D2}-{2:D2}", year, month, day);
        }
        #endregion

        #region IDateTimeUtilities

        /// <summary>
        /// Returns a String containing a given string with added nano seconds.
        /// </summary>
        /// <param name="nanoS">Nanoseconds to add.</param>
        /// <param name="datetime">Datetimestring.</param>
        /// <returns>String containing nanoseconds added to datetime.</returns>
        public static string AddNanoSeconds(long nanoS, string datetime)
        {
            string result = datetime;
            long milliseconds = nanoS / 1000000;
            nanoS -= (milliseconds * 1000000);
            long microseconds = nanoS / 1000;
            nanoS -= (microseconds * 1000);
            long nanoseconds = nanoS;

            // The fraction is split into three-digit groups, and trailing groups are left out only
            // when all later groups are zero. For example, 1500000 ns gives ".001500" and 1 ns
            // gives ".000000001". An input of 0 returns the string unchanged.
            if ((milliseconds > 0) || (microseconds > 0) || (nanoseconds > 0))
            {
                result += String.Format(".{0:D3}", milliseconds);
            }

            if ((microseconds > 0) || (nanoseconds > 0))
            {
                result += String.Format("{0:D3}", microseconds);
            }

            if (nanoseconds > 0)
            {
                result += String.Format("{0:D3}", nanoseconds);
            }
            return result;
        }

        /// <summary>
        /// Encapsulates creation of millisecond BCD extension for a datetime string.
        /// </summary>
        /// <param name="msec">Integer representation of milliseconds.</param>
        /// <param name="datetime">Datetime containing datestring.</param>
        /// <returns>Original string with appended milliseconds in BCD or original string if milliseconds are zero.</returns>
        private static string AddMillisecondsBCD(int msec, string datetime)
        {
            if (msec != 0)
            {
                // X3 prints the BCD nibbles as decimal digits, so 0x123 appends ".123". Zero
                // milliseconds add nothing.
                return datetime + String.Format(".{0:X3}", msec);
            }
            else
            {
                return datetime;
            }
        }

        /// <summary>
        /// Returns the S7 formatted LTOD string (S7-statement: LTOD#[h]:[m]:[s].[ms][us][ns]
        /// </summary>
        /// <param name="val">LTOD value as LWORD</param>
        /// <returns>S7 formatted LTOD string</returns>
        public static string GetLTodString(long val)
        {
            // val is nanoseconds since midnight. Ticks are 100 ns, so the division drops the last
            // two digits, and the full nanosecond rest is recomputed from val on the next line.
            TimeSpan ts = new TimeSpan(val / 100);
            long microsec = val - new TimeSpan(ts.Days, ts.Hours, ts.Minutes, ts.Seconds).Ticks * 100;
            // ts.Days is not printed. Any value of a day or more wraps into the hour field.
            string str = String.Format("LTOD#{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

            return AddNanoSeconds(microsec, str);
        }

        /// <summary>
        /// Returns the S7 formatted LTOD string (S7-statement: TOD#[h]:[m]:[s].[ms]
        /// </summary>
        /// <param name="val">TOD value as UINT/DWORD</param>
        /// <returns>S7 formatted TOD string</returns>
        public static string GetTodString(int val)
        {
            // The cast to long comes before the multiplication, so the tick count cannot overflow
            // an int.
            TimeSpan ts = new TimeSpan((long)val * TimeSpan.TicksPerMillisecond);
            string str = String.Format("TOD#{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

            // Milliseconds are passed as nanoseconds, so only the ".mmm" group can ever be
            // appended.
            return AddNanoSeconds(ts.Milliseconds * 1000000, str);
        }

        /// <summary>
        /// Returns the S7 formatted DATE_AND_TIME string (S7-statement: DT#YYYY-MM-DD-hh:mm:ss[.ms[us][ns]]).
        /// </summary>
        /// <param name="val">DATE_AND_TIME value as TYPE_S7_DATETIME</param>
        /// <returns>S7 formatted DATE_AND_TIME string</returns>
        public static string GetDTString(S7DateTime val)
        {
            // The year is one BCD byte. Values below 0x90 belong to the 2000s, the rest to the
            // 1900s, so 0x24 becomes 0x2024 and prints as "2024" through X4.
            UInt16 year = (UInt16)(val.year + ((val.year < 0x90) ? 0x2000 : 0x1900));
            // The fields are BCD, so printing them as hex digits shows the decimal value directly.
            // For example, month 0x12 prints as "12".
            string str = String.Format("DT#{0:X4}-{1:X2}-{2:X2}-{3:X2}:{4:X2}:{5:X2}", year, val.month, val.day,
                val.hours, val.minutes, val.seconds);

            // bits 11-8 for 0.1 secs and bits 7-4 for ms / 10
            int ms10 = (val.msecs << 4) + (val.ms_wd >> 4);
            // ms10 holds three BCD digits. The low nibble of ms_wd is shifted out and does not
            // appear in the result.
            return AddMillisecondsBCD(ms10, str);
        }

        /// <summary>
        /// Returns the S7 formatted LDT string (S7-statement: LDT#YYYY-MM-DD-h:m:s.[ms]us[ns])
        /// </summary>
        /// <param name="val">LDT value as LWORD</param>
        /// <returns>S7 formatted LDT string</returns>
        public static string GetLDTString(long val)
        {
            // The value is treated as unsigned nanoseconds since 1970-01-01, so the top bit adds
            // range instead of making the value negative.
            var unsigned = (ulong)val;
            ulong microsec = unsigned / 100;

            TimeSpan ts = new TimeSpan((long)microsec);
            DateTime dt = new DateTime(1970, 1, 1);
            dt += ts;
            // This is the part below one second, kept in full nanoseconds. The date fields come
            // from the 100 ns TimeSpan, which has lost the last two digits.
            ulong nanoseconds = unsigned - (ulong)(new TimeSpan(ts.Days, ts.Hours, ts.Minutes, ts.Seconds).Ticks * 100);
            string str = String.Format("LDT#{0:D4}-{1:D2}-{2:D2}-{3:D2}:{4:D2}:{5:D2}", dt.Year, dt.Month, dt.Day,
                dt.Hour, dt.Minute, dt.Second);

            return AddNanoSeconds((long)nanoseconds, str);
        }

        /// <summary>
        /// Returns the S7 formatted DTL string (S7-statement: DTL#YYYY-MM-DD-h:m:s.[ms]us[ns])
        /// </summary>
        /// <param name="val">LDT value as TYPE_S7_DATELTIME</param>
        /// <returns>S7 formatted LDT string</returns>
        public static string GetDTLString(S7DateLTime val)
        {
            int year = val.year;
            string str = String.Format("DTL#{0:D4}-{1:D2}-{2:D2}-{3:D2}:{4:D2}:{5:D2}", year, val.month, val.day,
                val.hours, val.minutes, val.seconds);
            return AddNanoSeconds(val.nanoseconds, str);
        }
        #endregion

        #region IStringUtilities
        string _Utilties.IStringUtilities.GetStringString(byte[] stringBytes)
        {
            return GetStringString(stringBytes);
        }

        string _Utilties.IStringUtilities.GetStringWString(byte[] wstringBytes)
        {
            return GetStringWString(wstringBytes);
        }

        /// <summary>
        /// Returns the S7 formatted WSTRING string (S7-statement: 'wstring').
        /// </summary>
        /// <param name="val">Wstring byte array.</param>
        /// <returns>S7 formatted WSTRING string.</returns>
        public static string GetStringWString(byte[] val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }

            // first word is max string length, second word is current string length
            if (val.Length < 4)
            {
                throw new ArgumentException("byte array has to have at least four bytes (max and current wstring length)", "val");
            }
            // Bytes 0-1 hold the maximum length and bytes 2-3 hold the current length, both
            // big-endian and counted in characters, not bytes.
            int curStrLength = (val[2] << 8) + val[3];
            // The current length from the header is clamped to the bytes actually present after
            // the header. A header longer than the data cannot read past the array.
            int curByteLength = ((val.Length - 4) < (curStrLength * 2)) ? (val.Length - 4) : (curStrLength * 2);
            string str = Encoding.BigEndianUnicode.GetString(val, 4, curByteLength);
            int strLength = str.Length;

            // The worst case per input char is the five-char $XXXX form. The two-char escapes and
            // plain chars fit easily.
            char[] chars = new char[strLength * 5]; // 5 is max length for one char

            int pos = 0;
            // pos is advanced by the loop header after each char. Each escape branch therefore
            // leaves pos on the last char it wrote, and the hex branch adds only 4, not 5.
            for (int i = 0; i < strLength; pos++, i++)
            {
                switch (str[i])
                {
                    case '\f':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = 'P';
                        continue;

                    case '\n':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = 'L';
                        continue;

                    case '\r':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = 'R';
                        continue;

                    case '\t':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = 'T';
                        continue;

                    case '\'':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = '\'';
                        continue;

                    case '$':
                        chars[pos] = '$';
                        pos++;
                        chars[pos] = '$';
                        continue;
                }

                // Characters in these ranges cannot be written literally and are emitted as $
                // followed by four hex digits. The digits come from the raw big-endian bytes at 4
                // + 2*i, which relies on the decoded string having one char per 16-bit unit.
                if ((str[i] >= 0x00D800) ||                             // surrogates and above
                    (str[i] <= 0x001F) ||                               // non-printable
                    ((str[i] >= 0x007F) && (str[i] <= 0x00A0)))         // DEL, non-printable range and blank
                {
                    string hex = ((val[4 + i * 2] << 8) + val[5 + i * 2]).ToString("X4");
                    chars[pos] = '$';
                    chars[pos + 1] = hex[0];
                    chars[pos + 2] = hex[1];
                    chars[pos + 3] = hex[2];
                    chars[pos + 4] = hex[3];
                    pos += 4;
                    continue;
                }

                chars[pos] = str[i];
            }

            return "'" + new String(chars, 0, pos) + "'";
        }

        /// <summary>
        /// Returns the S7 formatted STRING string (S7-statement: 'string').
        /// </summary>
        /// <param name="val">CEL-Parser string.</param>
        /// <returns>S7 formatted STRING string.</returns>
        public static string GetStringString(byte[] val)
        {
            if (val == null)
            {
                throw new ArgumentNullException("val");
            }

            // Byte 0 is the maximum length and byte 1 is the current length. The text starts at
            // offset 2. The array must hold at least 2 + val[1] bytes, because the length is not
            // checked against it here.
            int curLength = val[1];

            string strVal = ParserUtilities.ProjectEncoding.GetString(val, 2, curLength);

            return GetEscapedString(strVal);
        }
        #endregion

        #region Public static methods

        /// <summary>
        /// Takes a system string and converts it to a simatic string.
        /// Caution: this method involves using lexical special characters.
        /// </summary>
        /// <param name="valString">System string.</param>
        /// <returns>Simatic string with escaped special characters.</returns>
        public static string GetEscapedString(string valString)
        {
            return StringUtils.EscapeStringAccordingToSimaticRules(valString);
        }

        /// <summary>
        /// Returns a lexically correct string by putting the given string in double quotationmarks "",
        /// if it contains lexical special characters, is a number, contains umlaute etc. or by escaping
        /// these lexical special characters.
        /// Caution: this method involves using lexical special characters.
        /// </summary>
        /// <param name="s">The string to deal with.</param>
        /// <returns>The lexically correct string.</returns>
        public static string GetLexicalString(string s)
        {
            if (ParserUtilities.IsKeywordInInterface(s) || StringUtils.HasSpecialCharacter(s))
            {
                // Keywords and names with special characters are wrapped in double quotes. All
                // other names are returned unchanged.
                return "\"" + s + "\"";
            }
            return s;
        }
        #endregion

        #region Private static methods

        /// <summary>
        /// Returns a hexadecimal string.
        /// </summary>
        /// <param name="val">The DW value.</param>
        /// <param name="prefix">Specifies wether the radix should be Word, Byte or Double Word (S7-statement: <i>B#16#v</i>/<i>W#16#v</i>/<i>DW#16#val</i>).</param>
        /// <param name="type">The type of the constant.</param>
        /// <returns>A hex string representing the value.</returns>
        private static string GetHexString(uint val, bool prefix, TypeClass type)
        {
            string res;
            if (prefix)
            {
                // For TYPE_VOID the smallest prefix that fits is chosen, so 0xE0 gives "B#16#E0"
                // and 0x1234 gives "W#16#1234". Explicit types always use their own prefix.
                if (type == TypeClass.TYPE_BYTE || (type == TypeClass.TYPE_VOID && val <= 0xFF))
                {
                    res = "B#16#";
                }
                else if (type == TypeClass.TYPE_WORD
                         || (type == TypeClass.TYPE_VOID && val <= 0xFFFF))
                {
                    res = "W#16#";
                }
                else if (type == TypeClass.TYPE_DWORD || (type == TypeClass.TYPE_VOID && val <= 0xFFFFFFFF))
                {
                    res = "DW#16#";
                }
                else
                {
                    res = "LW#16#";
                }
            }
            else
            {
                res = "16#";
            }

            // No leading zeros are added, so a WORD with value 5 gives "W#16#5".
            return res + val.ToString("X");
        }
        #endregion

        #endregion

        #region MnemonicDependentUtilities Factory and Inner class implementation
        /// <summary>
        /// Returns a new <see cref="StringUtilities.MnemonicDependentUtilities"/> for the given mnemonic.
        /// </summary>
        /// <param name="mnemonic">The mnemonic the strings are generated for.</param>
        /// <returns>The mnemonic dependent string utilities.</returns>
        public static IStringUtilities GetMnemonicDependentUtilities(Mnemonic mnemonic)
        {
            return new MnemonicDependentUtilities(mnemonic);
        }

        /// <summary>
        /// Wrapper class for legacy static <see cref="StringUtilities"/>, don't want to break binary compatibility.
        /// </summary>
        private class MnemonicDependentUtilities : IStringUtilities
        {
            /// <summary>
            /// The constants are built once per instance for the mnemonic given to the constructor.
            /// Every string produced by this instance uses that mnemonic.
            /// </summary>
            private readonly IMnemonicConstants m_MnemonicConstants;

            public MnemonicDependentUtilities(Mnemonic mnemonic)
            {
                m_MnemonicConstants = new MnemonicConstants(AwlTables.GetInstance(mnemonic), mnemonic);
            }

            #region IConstantUtilities

            public string GetLexicalIdentString(Ident.IIdent ident)
            {
                return ident.GetIdentDisplayStringProvider().GetDisplayString(ident, m_MnemonicConstants, 
                    new IdentStringConfiguration());
            }

            public string GetSimpleConstantString(ulong constValue, TypeClass constType, Ident.OperandWidth constWidth,
                ConstantValueHandling.Format constFormat)
            {
                switch (constType)
                {
                    case TypeClass.TYPE_BOOL:
                        return GetBoolString((int)constValue);

                    case TypeClass.TYPE_BYTE:
                        // VM byte constant E0 -> STL constant B#16#E0
                        return GetHexString((uint)constValue, true, constType);
                    
                    case TypeClass.TYPE_CHAR:
                        // A CHAR is wrapped as a one-character string with maximum and current
                        // length 1, so it gets the same escaping as a STRING.
                        return GetStringString(new byte[]{ 1, 1, (byte) constValue });

                    case TypeClass.TYPE_INTEGER:
                    case TypeClass.TYPE_LINTEGER:
                    case TypeClass.TYPE_ULINTEGER:
                    case TypeClass.TYPE_UBYTE:
                    case TypeClass.TYPE_UINTEGER:
                    case TypeClass.TYPE_INTEGER8:
                        return GetIntString((int)constValue, constType);

                    case TypeClass.TYPE_WORD:
                    case TypeClass.TYPE_DWORD:
                    case TypeClass.TYPE_LWORD:
                        switch (constFormat)
                        {
                            case ConstantValueHandling.Format.DECIMAL:
                                switch (constWidth)
                                {
                                    case Ident.OperandWidth.WORD:
                                        // A WORD in decimal format is shown as a two-character
                                        // string of its bytes, high byte first. Wider values use
                                        // four bytes.
                                        return GetStringString(new byte[] { 2, 2, (byte)(constValue >> 8), (byte)constValue });
                                    default:
                                        return GetStringString(new byte[] { 4, 4, (byte)(constValue >> 24),
                                        (byte)(constValue >> 16), (byte)(constValue >> 8), (byte)constValue });
                                }
                            case ConstantValueHandling.Format.DECIMALSEQUENCE:
                                return GetDecimalSequenceString((uint)constValue, constType);

                            case ConstantValueHandling.Format.BINARY:
                                return GetBinaryString((uint)constValue);

                            case ConstantValueHandling.Format.COUNTER:
                                return GetCounterString((ushort)constValue);

                            default:
                                return GetHexString((uint)constValue, true, constType);
                        }

                    case TypeClass.TYPE_DATE:
                        return GetDateString((ushort)constValue);

                    case TypeClass.TYPE_S5TIME:
                        return GetS5TimeString((ushort)constValue);

                    case TypeClass.TYPE_REAL:
                        // The 32 bits are reinterpreted as a float, not converted numerically.
                        ParserAll64Bit par = new ParserAll64Bit { UIntVal = (uint)constValue };
                        return GetRealString(par.FloatVal);

                    case TypeClass.TYPE_TIME:
                        return GetTimeString((int)constValue);

                    case TypeClass.TYPE_TOD:
                        return GetTodString((int)constValue);

                    case TypeClass.TYPE_POINTER32:
                        // Only a DWORD-wide constant carries an area, taken from bits 24-27 plus
                        // 1. Narrower ones use no range, and the offset is taken from the low 16
                        // bits.
                        return GetBitPointerString(0,
                            constWidth == Ident.OperandWidth.DWORD
                                ? (Ident.OperandRange)(((constValue & 0xF000000) >> 24) + 1)
                                : Ident.OperandRange.NONE,
                            (uint)(constValue & 0xffff));

                    case TypeClass.TYPE_POINTER:
                        return GetBitPointerString((ushort)((constValue >> 32) & 0xFFFF),
                            constWidth == Ident.OperandWidth.DWORD
                                ? (Ident.OperandRange)(((constValue & 0xF000000) >> 24) + 1)
                                : Ident.OperandRange.NONE,
                            (uint)(constValue & 0xffff));
                    
                    case TypeClass.TYPE_STRING:
                        if (constFormat == ConstantValueHandling.Format.DECIMAL)
                        {
                            switch (constWidth)
                            {
                                case Ident.OperandWidth.BYTE:
                                    return GetStringString(new byte[] { 1, 1, (byte)constValue });
                                case Ident.OperandWidth.WORD:
                                    return GetStringString(new byte[] { 2, 2, (byte)(constValue >> 8), (byte)constValue });
                                default:
                                    // A value with a zero top byte is printed as three characters,
                                    // so no leading NUL character appears in the string.
                                    if ((constValue & 0xFF000000) == 0)
                                    {
                                        return GetStringString(new byte[] { 3, 3, (byte)(constValue >> 16), (byte)(constValue >> 8), (byte)constValue });
                                    }

                                    return GetStringString(new byte[] { 4, 4, (byte)(constValue >> 24), (byte)(constValue >> 16), 
                                                            (byte)(constValue >> 8), (byte)constValue });
                           }
                        }
                        else {
                            // STRING constants are only rendered in decimal format. Any other
                            // format returns null.
                            return null;
                        }
                }
                return null;
            }

            public string GetAnyPointerString(TypeClass anyType, ushort anyLength, ushort dbNo, 
                Ident.OperandRange range, uint offset)
            {
                string res;
                // Types from TYPE_BLOCK_FB upward print the offset as an L# number instead of a P#
                // address.
                if (anyType >= TypeClass.TYPE_BLOCK_FB)
                {
                    res = "L#" + offset;
                }
                else
                {
                    res = GetBitPointerString(dbNo, range, offset);
                }
                // The type name is upper-cased with the invariant culture, so the output does not
                // change with the machine locale.
                res += " " + anyType.ToString().ToUpper(CultureInfo.InvariantCulture) + " " + anyLength;
                return res;
            }

            public string GetBitPointerString(ushort dbNo, Ident.OperandRange range, uint offset)
            {
                string rangeStr = m_MnemonicConstants.RangeString(range);
                // DB number 0 means no data block, so no "DBn." prefix is written.
                string dbStr = dbNo == 0 ? "" : String.Format("DB{0}.", dbNo);
                // When the range gives no text, an offset with bit 31 set carries its own area in
                // bits 24-26. The area is recovered as that field plus 1.
                if (string.IsNullOrEmpty(rangeStr) && offset >> 31 == 1) // bit 31 set -> area is encoded in the offset
                {
                    range = (Ident.OperandRange)((offset >> 24) & 0x7) + 1;
                    rangeStr = m_MnemonicConstants.RangeString(range);
                }
                // Memory, periphery and any access through a DB get an explicit X width letter.
                if (dbNo != 0 || range == Ident.OperandRange.MEMORY || range == Ident.OperandRange.P_PERIPHERY)
                {
                    rangeStr += "X";
                }
                // offset is a bit address. The byte is offset/8 and the bit is the low three bits,
                // so offset 81 gives "10.1".
                return String.Format("P#{0}{1}{2}.{3}", dbStr, rangeStr, offset / 8 & 0xFFFF, offset & 0x7);
            }

            public string GetComplexLexicalIdent(Ident.ISimaticStorage ident, Ident.OperandScope scope, Ident.AccessModifier modifier)
            {
                return ((Ident.IIdent)ident).GetIdentDisplayStringProvider().GetDisplayStringForComplexIdent(
                    ident, m_MnemonicConstants, scope, modifier);
            }

            public void AppendIndexString(StringBuilder sb, int[] indexRefIds, IBaseIdentManager identManager)
            {
                identManager.GetIdentDisplayStringProvider().AppendIndexString(sb, indexRefIds, identManager, m_MnemonicConstants);
            }

            public string GetBitPointerString(byte slot8, uint slot32)
            {
                // Any set bit among 3-6 means slot8 is not an area code, and the value is shown as
                // a raw hex double word with slot8 in the top byte.
                if ((slot8 & 0x78) != 0) // check bits 6-3
                {
                    return GetHexString((uint)slot8 << 24 | slot32);
                }
                Ident.OperandRange range;
                switch (slot8)
                {
                    // 0 and 0x87 are special cases. Every other code maps its low nibble plus 1
                    // onto the range.
                    case 0:
                        range = Ident.OperandRange.INTERFACE;
                        break;

                    case 0x87:
                        range = Ident.OperandRange.TEMP;
                        break;

                    default:
                        range = (Ident.OperandRange)((slot8 & 0xF) + 1); // only bits 0-2 for address area, bit 7 for any-bit
                        break;
                }

                return GetBitPointerString(0, range, slot32);
            }
            #endregion
        }
        #endregion
    }
}
