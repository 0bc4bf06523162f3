/*
 * Stores constant idents in XML for the debug block ident cache, reads them back, and clones them
 * into the ident depository. Writing records each constant's operand attributes, data type, format
 * and format flags, plus a readable value and a hex coding of the raw value chosen by base type.
 * Reading turns the hex coding back into an IInitInfo, or parses the readable value when there is
 * no coding, and deposits a new constant. GetValueAndHexValue and GetInitInfo have to stay exact
 * inverses, because every write at once rebuilds the IInitInfo from what it wrote and throws if
 * CompareConstantInitInfos sees a difference. Caching and reading both deposit through
 * CreateConstant, and caching checks the clone against its source with HasSameContent.
 */
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic._Utilties;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Globalization;
using IStringUtilities = Siemens.Welrator.PlcLanguages.BlockLogic._Utilties.IStringUtilities;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugBlockIdentCache.IdentHelper
{
    /// <summary>
    /// Implements the constant-specific cache operations; members used here without a definition,
    /// such as the ref id and operand attribute readers and writers, IdentManager, IdentDepository
    /// and WorkingContext, come from IdentHelperBase.
    /// </summary>
    internal class ConstantHelper : IdentHelperBase, IIdentHelper
    {
        /// <summary>
        /// Element and attribute names shared by WriteIdentXml and ReadIdentXmlInternal; renaming
        /// any of them makes XML written before the rename unreadable.
        /// </summary>
        public const string xmlElement = "Constant";
        public const string xmlInitInfoType = "InitInfoType";
        public const string xmlFormat = "Format";
        public const string xmlFormatFlags = "FormatFlags";
        public const string xmlValue = "Value";
        /// <summary>
        /// HexValue is written as an attribute or as a child element depending on its length, and
        /// the reader accepts both forms.
        /// </summary>
        public const string xmlHexValue = "HexValue";

        /// <summary>
        /// Used to turn STRING and WSTRING byte codings into the text that names the deposited
        /// constant.
        /// </summary>
        private IStringUtilities m_StringUtilities;
        private IStringUtilities StringUtilities
        {
            get
            {
                return m_StringUtilities;
            }
        }

        public ConstantHelper(
            Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow.IIdentManager identManager,
            IIdentDepository identDepository,
            Siemens.Automation.Basics.IWorkingContext workingContext,
            DebugInfo.DebugBlockIdentCache.Interfaces.IDebugBlockIdentCacheForIdentHelper debugBlockIdentCache
            )
            : base(identManager, identDepository, workingContext, debugBlockIdentCache)
        {
            // WorkingContext is read here after the base constructor has received it, so the
            // string utilities are resolved once per helper instance.
            m_StringUtilities = WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>().CreateStringUtilities();
        }

        /// <summary>
        /// get a string represenation for the IInitInfo
        /// </summary>
        static void GetValueAndHexValue(IInitInfo constantInitInfo, TypeClass type, out string value, out string hexValue)
        {
            // hexValue stays null for any base type not listed in the switch; WriteIdentXml then
            // writes no HexValue, and reading falls back to parsing the Value text.
            value = null;
            hexValue = null;
            // The default readable text; the CHAR, WCHAR and WSTRING cases replace it below.
            value = constantInitInfo.ToString();

            // Switching on the base type lets hardware type variants share the coding of their
            // base type; GetInitInfo switches the same way and must decode every case coded here.
            switch (HWOperandTypeMapping.HWTypeToBaseType(type))
            {
                case TypeClass.BOOL:
                case TypeClass.Temp_BOOL:
                    {
                        // A single hex digit: TRUE gives "1" and FALSE gives "0"; the reader
                        // treats any nonzero digit as TRUE.
                        hexValue = String.Format("{0:X1}", constantInitInfo.BoolValue ? 1 : 0);
                        break;
                    }
                case TypeClass.INT:
                    {
                        // Casting to ushort keeps the two's complement bits, so -1 is written as
                        // "FFFF" and GetInitInfo casts it back to the short value -1.
                        hexValue = String.Format("{0:X4}", ((ushort)constantInitInfo.S7IntVal));
                        break;
                    }
                case TypeClass.DINT:
                    {
                        // Same bit-preserving cast at 32 bits: -2 is written as "FFFFFFFE".
                        hexValue = String.Format("{0:X8}", ((uint)constantInitInfo.DintVal));
                        break;
                    }
                case TypeClass.S5TIME:
                    {
                        // S5TIME is written as the 32-bit value that GetInitInfo reads back into DintVal.
                        hexValue = String.Format("{0:X8}", ((uint)constantInitInfo.DintVal));
                        break;
                    }
                case TypeClass.CHAR:
                    {
                        // The byte is coded in hex, while Value takes ValueString, the same text
                        // CacheConstant uses as the name of CHAR and WCHAR constants.
                        hexValue = String.Format("{0:X2}", (constantInitInfo.ByteValue));
                        value = constantInitInfo.ValueString;
                        break;
                    }
                case TypeClass.BYTE:
                case TypeClass.USINT:
                case TypeClass.Array_of_BYTE:
                    {
                        hexValue = String.Format("{0:X2}", constantInitInfo.ByteValue);
                        break;
                    }
                case TypeClass.SINT:
                    {
                        // Hex formatting of a negative sbyte uses its 8-bit two's complement, so
                        // -1 gives "FF"; the reader parses that as byte 255 and casts it to sbyte
                        // -1.
                        hexValue = String.Format("{0:X2}", constantInitInfo.SIntValue);
                        break;
                    }
                case TypeClass.WCHAR:
                    {
                        hexValue = String.Format("{0:X4}", constantInitInfo.WordVal);
                        // The round trip through ASCII replaces every non-ASCII character with
                        // '?', so Value stays plain ASCII while the exact 16-bit code travels only
                        // in HexValue.
                        value = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(constantInitInfo.ValueString));
                        break;
                    }
                case TypeClass.WORD:
                case TypeClass.UINT:
                case TypeClass.BLOCK_FC:
                case TypeClass.Array_of_WORD:
                    {
                        // Four digits of WordVal, e.g. 0x1234 gives "1234".
                        hexValue = String.Format("{0:X4}", constantInitInfo.WordVal);
                        break;
                    }
                case TypeClass.COUNTER:
                case TypeClass.DATE:
                case TypeClass.TOD:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_SFB:
                    {
                        // These types also carry their value in WordVal and use the same
                        // four-digit coding.
                        hexValue = String.Format("{0:X4}", constantInitInfo.WordVal);
                        break;
                    }
                case TypeClass.DWORD:
                case TypeClass.UDINT:
                case TypeClass.ULINT:
                case TypeClass.HW_ANY:
                case TypeClass.Temp_TOD:
                case TypeClass.Temp_DWORD:
                case TypeClass.Temp_SYSPTR:
                    {
                        // Eight digits of DwordVal; at eight characters this coding always fits
                        // the attribute form.
                        hexValue = String.Format("{0:X8}", constantInitInfo.DwordVal);
                        break;
                    }
                case TypeClass.TIME:
                case TypeClass.USINT64:
                case TypeClass.UINT64:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.TIME_OF_DAY_TIMER:
                    {
                        // Sixteen digits, which is always longer than ten characters, so
                        // WriteIdentXml stores these codings as a child element.
                        hexValue = String.Format("{0:X16}", constantInitInfo.Value64);
                        break;
                    }
                case TypeClass.REAL:
                    {
                        // The float's bit pattern is reinterpreted as a uint, not converted: 1.0f
                        // is written as "3F800000". GetInitInfo reverses the same byte
                        // reinterpretation, so NaN payloads and negative zero keep their exact
                        // bits.
                        hexValue = String.Format("{0:X8}", BitConverter.ToUInt32(BitConverter.GetBytes(constantInitInfo.RealVal), 0));
                        break;
                    }
                case TypeClass.LREAL:
                    {
                        // Same reinterpretation at 64 bits: 1.0 is written as "3FF0000000000000".
                        hexValue = String.Format("{0:X16}", BitConverter.ToUInt64(BitConverter.GetBytes(constantInitInfo.LRealVal), 0));
                        break;
                    }
                case TypeClass.STRING:
                    {
                        // Write the binary coding of the string
                        hexValue = GetHexValueByteString(constantInitInfo.StringVal);
                        break;
                    }
                case TypeClass.WSTRING:
                    {
                        // Write the binary coding of the string
                        hexValue = GetHexValueByteString(constantInitInfo.StringVal);
                        // Value gets the same ASCII reduction as WCHAR.
                        value = Encoding.ASCII.GetString(Encoding.ASCII.GetBytes(constantInitInfo.ValueString));
                        break;
                    }
                case TypeClass.DATE_AND_LTIME:
                    {
                        // Twelve bytes at fixed offsets: year as two bytes high byte first, then
                        // month, day, weekday, hours, minutes and seconds, then nanoseconds as
                        // four bytes high byte first. A year of 0x0102 starts the string with "01
                        // 02".
                        var dateAndTime = constantInitInfo.DateAndLTimeVal;
                        var dateAndTimeByteArray = new byte[12];
                        dateAndTimeByteArray[0] = ((byte)(dateAndTime.year >> 8));
                        dateAndTimeByteArray[1] = ((byte)dateAndTime.year);
                        dateAndTimeByteArray[2] = dateAndTime.month;
                        dateAndTimeByteArray[3] = dateAndTime.day;
                        dateAndTimeByteArray[4] = dateAndTime.weekday;
                        dateAndTimeByteArray[5] = dateAndTime.hours;
                        dateAndTimeByteArray[6] = dateAndTime.minutes;
                        dateAndTimeByteArray[7] = dateAndTime.seconds;
                        dateAndTimeByteArray[8] = ((byte)(dateAndTime.nanoseconds >> 24));
                        dateAndTimeByteArray[9] = ((byte)(dateAndTime.nanoseconds >> 16));
                        dateAndTimeByteArray[10] = ((byte)(dateAndTime.nanoseconds >> 8));
                        dateAndTimeByteArray[11] = ((byte)dateAndTime.nanoseconds);

                        // Twelve bytes give a 35-character string, so this coding is always stored
                        // as a child element.
                        hexValue = GetHexValueByteString(dateAndTimeByteArray);
                        break;
                    }
                case TypeClass.DATE_AND_TIME:
                    {
                        // Eight single bytes, one per field, in the order below; GetInitInfo reads
                        // them back at the same offsets.
                        var dateAndTime = constantInitInfo.DateAndTimeVal;
                        var dateAndTimeByteArray = new byte[8];
                        dateAndTimeByteArray[0] = (dateAndTime.year);
                        dateAndTimeByteArray[1] = dateAndTime.month;
                        dateAndTimeByteArray[2] = dateAndTime.day;
                        dateAndTimeByteArray[3] = dateAndTime.hours;
                        dateAndTimeByteArray[4] = dateAndTime.minutes;
                        dateAndTimeByteArray[5] = dateAndTime.seconds;
                        dateAndTimeByteArray[6] = dateAndTime.msecs;
                        dateAndTimeByteArray[7] = dateAndTime.ms_wd;

                        hexValue = GetHexValueByteString(dateAndTimeByteArray);
                        break;
                    }
                case TypeClass.POINTER:
                    {
                        // Unlike ANY, the pointer fields are stored low byte first: DbNumber
                        // 0x0102 becomes "02 01" and Ptr 0x00000084 becomes "84 00 00 00".
                        var s7pointer = constantInitInfo.PointerVal;
                        var pointerByteArray = new byte[6];
                        pointerByteArray[0] = ((byte)s7pointer.DbNumber);
                        pointerByteArray[1] = ((byte)(s7pointer.DbNumber >> 8));
                        pointerByteArray[2] = ((byte)s7pointer.Ptr);
                        pointerByteArray[3] = ((byte)(s7pointer.Ptr >> 8));
                        pointerByteArray[4] = ((byte)(s7pointer.Ptr >> 16));
                        pointerByteArray[5] = ((byte)(s7pointer.Ptr >> 24));

                        hexValue = GetHexValueByteString(pointerByteArray);
                        break;
                    }
                case TypeClass.ANY:
                case TypeClass.Temp_ANY:
                    {
                        // Ten bytes: syntax_id and datatyp, then count, DbNumber and Ptr, each
                        // high byte first. With DbNumber 0x0102, the bytes at offsets 4 and 5 are
                        // "01 02".
                        var s7any = constantInitInfo.AnyVal;
                        var anyByteArray = new byte[10];
                        anyByteArray[0] = s7any.syntax_id;
                        anyByteArray[1] = s7any.datatyp;
                        anyByteArray[2] = ((byte)(s7any.count >> 8));
                        anyByteArray[3] = ((byte)s7any.count);
                        anyByteArray[4] = ((byte)(s7any.pointer_val.DbNumber >> 8));
                        anyByteArray[5] = ((byte)(s7any.pointer_val.DbNumber));
                        anyByteArray[6] = ((byte)(s7any.pointer_val.Ptr >> 24));
                        anyByteArray[7] = ((byte)(s7any.pointer_val.Ptr >> 16));
                        anyByteArray[8] = ((byte)(s7any.pointer_val.Ptr >> 8));
                        anyByteArray[9] = ((byte)(s7any.pointer_val.Ptr));

                        hexValue = GetHexValueByteString(anyByteArray);
                        break;
                    }
            }
        }

        /// <summary>
        /// Joins bytes as two-digit uppercase hex separated by single spaces, e.g. {0x0A, 0xFF,
        /// 0x00} gives "0A FF 00". Null or empty input returns null. GetByteArrayFromString is the
        /// inverse.
        /// </summary>
        static string GetHexValueByteString(byte[] byteArray)
        {
            string hexValue = null;
            if (byteArray != null && byteArray.Length != 0)
            {
                var builder = new StringBuilder();

                for (int i = 0; i < byteArray.Length; i++)
                {
                    // Spaces go only between bytes, so n bytes give 3n-1 characters; four or more
                    // bytes exceed the ten-character attribute limit in WriteIdentXml.
                    if (i != 0)
                    {
                        builder.Append(" ");
                    }
                    builder.AppendFormat("{0:X2}", byteArray[i]);
                }
                hexValue = builder.ToString();
            }
            return hexValue;
        }

        /// <summary>
        /// get an IInitInfo for the constant recreation
        /// </summary>
        private void GetInitInfo(TypeClass type, string value, string hexValue, out IInitInfo constantInitInfo, out string stringConstant)
        {
            // Starts from a fresh IInitInfo typed with the requested type. Each case then fills
            // only the value field that GetValueAndHexValue read for the same base type.
            constantInitInfo = IdentManager.CreateInitInfo();
            constantInitInfo.DataType = type;
            // stringConstant is set only for CHAR, WCHAR, STRING and WSTRING; callers pass it to
            // CreateConstant as the constant's name.
            stringConstant = null;

            switch (HWOperandTypeMapping.HWTypeToBaseType(type))
            {
                case TypeClass.BOOL:
                case TypeClass.Temp_BOOL:
                    {
                        // Any nonzero hex value gives TRUE. This case requires HexValue to be
                        // present, since uint.Parse does not accept null.
                        constantInitInfo.BoolValue = uint.Parse(hexValue, NumberStyles.HexNumber) != 0;
                        break;
                    }
                case TypeClass.INT:
                    {
                        constantInitInfo.S7IntVal = (short)ushort.Parse(hexValue, NumberStyles.HexNumber); // cast from ushort to short is OK here cause we got the correnct value from the hex value.
                        break;
                    }
                case TypeClass.DINT:
                    {
                        constantInitInfo.DintVal = (int)uint.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.S5TIME:
                    {
                        // The rebuilt IInitInfo reports TIME rather than S5TIME, while the 32-bit
                        // value goes to DintVal exactly as it was written.
                        constantInitInfo.DataType = TypeClass.TIME;
                        constantInitInfo.DintVal = (int)uint.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.CHAR:
                    {
                        constantInitInfo.ByteValue = byte.Parse(hexValue, NumberStyles.HexNumber);
                        var charValue = (char)constantInitInfo.ByteValue;
                        // Wraps the decoded character in single quotes to form the constant's
                        // name.
                        stringConstant = new string(new[] { '\'', charValue, '\'' });
                        break;
                    }
                case TypeClass.BYTE:
                case TypeClass.USINT:
                case TypeClass.Array_of_BYTE:
                    {
                        constantInitInfo.ByteValue = byte.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.SINT:
                    {
                        // Parsed as a byte and then reinterpreted: "FF" gives 255, which becomes
                        // sbyte -1.
                        constantInitInfo.SIntValue = (sbyte)byte.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.WCHAR:
                    {
                        constantInitInfo.WordVal = ushort.Parse(hexValue, NumberStyles.HexNumber);
                        // The 16-bit code is used directly as a UTF-16 char and quoted, giving the
                        // same kind of name as CHAR.
                        var charValue = (char)constantInitInfo.WordVal;
                        stringConstant = new string(new[] { '\'', charValue, '\'' });
                        break;
                    }
                case TypeClass.WORD:
                case TypeClass.UINT:
                case TypeClass.BLOCK_FC:
                case TypeClass.Array_of_WORD:
                    {
                        constantInitInfo.WordVal = ushort.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.COUNTER:
                case TypeClass.DATE:
                case TypeClass.TOD:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_SFB:
                    {
                        constantInitInfo.WordVal = ushort.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.DWORD:
                case TypeClass.UDINT:
                case TypeClass.ULINT:
                case TypeClass.HW_ANY:
                case TypeClass.Temp_TOD:
                case TypeClass.Temp_DWORD:
                case TypeClass.Temp_SYSPTR:
                    {
                        constantInitInfo.DwordVal = uint.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.TIME:
                case TypeClass.USINT64:
                case TypeClass.UINT64:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.TIME_OF_DAY_TIMER:
                    {
                        // Parsed as unsigned 64-bit, so sixteen digits cover the full range;
                        // negative LINT values come back through the same bits.
                        constantInitInfo.Value64 = ulong.Parse(hexValue, NumberStyles.HexNumber);
                        break;
                    }
                case TypeClass.REAL:
                    {
                        // Reverses the bit reinterpretation: "3F800000" parses to 0x3F800000,
                        // whose bytes read back as 1.0f.
                        constantInitInfo.RealVal = BitConverter.ToSingle(BitConverter.GetBytes(uint.Parse(hexValue, NumberStyles.HexNumber)), 0);
                        break;
                    }
                case TypeClass.LREAL:
                    {
                        constantInitInfo.LRealVal = BitConverter.ToDouble(BitConverter.GetBytes(ulong.Parse(hexValue, NumberStyles.HexNumber)), 0);
                        break;
                    }
                case TypeClass.STRING:
                    {
                        // Splits "01 AB"-style text back into bytes; a missing HexValue gives an
                        // empty array. The name comes from the bytes through the string utilities.
                        byte[] stringBytes = GetByteArrayFromString(hexValue);
                        constantInitInfo.StringVal = stringBytes;
                        stringConstant = StringUtilities.GetStringString(stringBytes);
                        break;
                    }
                case TypeClass.WSTRING:
                    {
                        byte[] stringBytes = GetByteArrayFromString(hexValue);
                        constantInitInfo.StringVal = stringBytes;
                        stringConstant = StringUtilities.GetStringWString(stringBytes);
                        break;
                    }
                case TypeClass.DATE_AND_LTIME:
                    {
                        // Reads fixed offsets 0 to 11, so the stored text must hold at least
                        // twelve bytes. Year and nanoseconds are rebuilt high byte first, e.g. "01
                        // 02" gives year 0x0102.
                        var dateAndTimeByteArray = GetByteArrayFromString(hexValue);
                        var dateAndTime = new S7DateLTime();
                        dateAndTime.year = ((ushort)((dateAndTimeByteArray[0] << 8) | (dateAndTimeByteArray[1])));
                        dateAndTime.month = dateAndTimeByteArray[2];
                        dateAndTime.day = dateAndTimeByteArray[3];
                        dateAndTime.weekday = dateAndTimeByteArray[4];
                        dateAndTime.hours = dateAndTimeByteArray[5];
                        dateAndTime.minutes = dateAndTimeByteArray[6];
                        dateAndTime.seconds = dateAndTimeByteArray[7];
                        dateAndTime.nanoseconds = ((uint)dateAndTimeByteArray[8] << 24 | (uint)dateAndTimeByteArray[9] << 16 | (uint)dateAndTimeByteArray[10] << 8 | dateAndTimeByteArray[11]);

                        constantInitInfo.DateAndLTimeVal = dateAndTime;
                        break;
                    }
                case TypeClass.DATE_AND_TIME:
                    {
                        var dateAndTimeByteArray = GetByteArrayFromString(hexValue);
                        var dateAndTime = new S7DateTime();
                        // Eight bytes at fixed offsets, one field each, in the order
                        // GetValueAndHexValue wrote them.
                        dateAndTime.year = (dateAndTimeByteArray[0]);
                        dateAndTime.month = dateAndTimeByteArray[1];
                        dateAndTime.day = dateAndTimeByteArray[2];
                        dateAndTime.hours = dateAndTimeByteArray[3];
                        dateAndTime.minutes = dateAndTimeByteArray[4];
                        dateAndTime.seconds = dateAndTimeByteArray[5];
                        dateAndTime.msecs = dateAndTimeByteArray[6];
                        dateAndTime.ms_wd = dateAndTimeByteArray[7];
                        constantInitInfo.DateAndTimeVal = dateAndTime;
                        break;
                    }
                case TypeClass.POINTER:
                    {
                        var pointerByteArray = GetByteArrayFromString(hexValue);
                        var s7pointer = new S7Pointer();
                        // Rebuilds DbNumber and Ptr low byte first, mirroring the writer: "02 01"
                        // gives DbNumber 0x0102.
                        s7pointer.DbNumber = pointerByteArray[0];
                        s7pointer.DbNumber += (ushort)(pointerByteArray[1] << 8);
                        s7pointer.Ptr = pointerByteArray[2];
                        s7pointer.Ptr += (uint)pointerByteArray[3] << 8;
                        s7pointer.Ptr += (uint)pointerByteArray[4] << 16;
                        s7pointer.Ptr += (uint)pointerByteArray[5] << 24;

                        constantInitInfo.PointerVal = s7pointer;
                        break;
                    }
                case TypeClass.ANY:
                case TypeClass.Temp_ANY:
                    {
                        // A missing or empty HexValue jumps to the default case, which builds the
                        // value from the Value text instead.
                        if (!String.IsNullOrEmpty(hexValue))
                        {
                            var anyByteArray = GetByteArrayFromString(hexValue);
                            var s7any = new S7Any();
                            var pointer = new S7Pointer();
                            s7any.syntax_id = anyByteArray[0];
                            s7any.datatyp = anyByteArray[1];
                            s7any.count = ((ushort)(anyByteArray[2] << 8 | anyByteArray[3]));
                            pointer.DbNumber = ((ushort)(anyByteArray[4] << 8 | anyByteArray[5]));
                            // Count, DbNumber and Ptr are rebuilt high byte first: bytes "00 00 00
                            // 84" at offsets 6 to 9 give Ptr 0x84.
                            pointer.Ptr = ((uint)anyByteArray[6] << 24 | (uint)anyByteArray[7] << 16 | (uint)anyByteArray[8] << 8 | anyByteArray[9]);
                            s7any.pointer_val = pointer;

                            constantInitInfo.AnyVal = s7any;
                            break;
                        }
                        goto default;
                    }
                default:
                    {
                        // Types without a binary coding, and ANY without HexValue, are parsed from
                        // the Value text by the syntax check module loaded from the working
                        // context. InitValue sets constantInitInfo through its out parameter, so
                        // the instance created at the top of this method, and its DataType, are
                        // replaced by what InitValue returns.
                        var syntaxCheck = WorkingContext.DlcManager.Load("BlockLogic.SyntaxCheck") as ISyntaxCheck;
                        syntaxCheck.InitValue(value, TypeClass.Undefined, out constantInitInfo, false);
                        break;
                    }
            }
        }

        /// <summary>
        /// Inverse of GetHexValueByteString: "0A FF 00" gives {0x0A, 0xFF, 0x00}. Null or empty
        /// input gives an empty array rather than null. A token that is not hex, such as the empty
        /// token produced by a double space, makes byte.Parse throw.
        /// </summary>
        private static byte[] GetByteArrayFromString(string hexValueByteString)
        {
            byte[] byteArray = null;
            if (!string.IsNullOrEmpty(hexValueByteString))
            {
                string[] hexValueArray = hexValueByteString.Split(' ');

                if (hexValueArray != null && hexValueArray.Length != 0)
                {
                    byteArray = new byte[hexValueArray.Length];
                    for (int i = 0; i < hexValueArray.Length; i++)
                    {
                        byteArray[i] = byte.Parse(hexValueArray[i], NumberStyles.HexNumber);
                    }
                }
                else
                {
                    byteArray = new byte[0];
                }
            }
            else
            {
                byteArray = new byte[0];
            }
            return byteArray;
        }

        /// <summary>
        /// create an IConstant
        /// </summary>
        private IConstant CreateConstant(TypeClass type, IInitInfo initInfo, FormatFlags formatFlags, string name)
        {
            IConstant result;
            // For STRING and WSTRING, the depository receives a new IInitInfo that carries over
            // only the data type, string bytes, format and format flags; other fields of the
            // source are not transferred.
            if (type == TypeClass.STRING || type == TypeClass.WSTRING)
            {
                IInitInfo initInfoCopy = IdentManager.CreateInitInfo();
                initInfoCopy.DataType = initInfo.DataType;
                initInfoCopy.StringVal = initInfo.StringVal;
                initInfoCopy.ConstantFormat = initInfo.ConstantFormat;
                initInfoCopy.ConstantFormatFlags = initInfo.ConstantFormatFlags;

                result = IdentDepository.DepositConstant(name, initInfoCopy, formatFlags);
            }
            else
            {
                // Every other type hands the given IInitInfo itself to the depository. Coming from
                // ReadIdentXmlInternal, the name is null for these types, except CHAR and WCHAR.
                result = IdentDepository.DepositConstant(name, initInfo, formatFlags);
            }
            return result;
        }

        /// <summary>
        /// Decides equality with a nullable flag in which null means undecided. Type-specific
        /// comparisons run first, then a generic comparison by operand width for anything still
        /// undecided; a flag still null at the end counts as different.
        /// </summary>
        private bool CompareConstantInitInfos(IInitInfo initInfoLeft, IInitInfo initInfoRight)
        {
            bool? same = null;

            // handle IInitInfo null
            if (initInfoLeft == null && initInfoRight == null)
            {
                same = true;
            }
            else if (initInfoRight.DataType != initInfoLeft.DataType)
            {
                same = false;
            }
            else if (initInfoRight != null && initInfoLeft != null && initInfoRight.DataType == initInfoLeft.DataType)
            {
                if (!same.HasValue)
                {
                    switch (initInfoLeft.DataType)
                    {
                        case TypeClass.REAL:
                            {
                                // NaN never equals itself under ==, so two NaN values count as
                                // equal here and NaN against any number counts as different.
                                if (float.IsNaN(initInfoRight.RealVal) || float.IsNaN(initInfoLeft.RealVal))
                                {
                                    same = float.IsNaN(initInfoRight.RealVal) == float.IsNaN(initInfoLeft.RealVal);
                                }
                                else
                                {
                                    same = initInfoRight.RealVal == initInfoLeft.RealVal;
                                }
                                break;
                            }
                        case TypeClass.LREAL:
                            {
                                if (double.IsNaN(initInfoRight.LRealVal) || double.IsNaN(initInfoLeft.LRealVal))
                                {
                                    same = double.IsNaN(initInfoRight.LRealVal) == double.IsNaN(initInfoLeft.LRealVal);
                                }
                                else
                                {
                                    same = initInfoRight.LRealVal == initInfoLeft.LRealVal;
                                }
                                break;
                            }
                        case TypeClass.STRING:
                        case TypeClass.WSTRING:
                            {
                                // A null byte array counts as length 0, so null and empty strings
                                // compare equal.
                                int lengthLeft = initInfoLeft.StringVal == null ? 0 : initInfoLeft.StringVal.Length;
                                int lengthRight = initInfoRight.StringVal == null ? 0 : initInfoRight.StringVal.Length;

                                same = lengthLeft == lengthRight;
                                // With different lengths, same is already false and the loop does
                                // not run. Otherwise it stops at the first differing byte: {1, 2}
                                // against {1, 3} ends at index 1 with false.
                                for (int stringByteIndex = 0; stringByteIndex < lengthLeft && (!same.HasValue || same.Value); ++stringByteIndex)
                                {
                                    same = initInfoLeft.StringVal[stringByteIndex] == initInfoRight.StringVal[stringByteIndex];
                                }
                                break;
                            }
                        case TypeClass.DATE_AND_TIME:
                            {
                                same = initInfoLeft.DateAndTimeVal.Equals(initInfoRight.DateAndTimeVal);
                                break;
                            }
                        case TypeClass.DATE_AND_LTIME:
                            {
                                same = initInfoLeft.DateAndLTimeVal.Equals(initInfoRight.DateAndLTimeVal);
                                break;
                            }
                        case TypeClass.Temp_BOOL:
                            {
                                //IInitInfo for a boolean is saved slightly different in the ident depository.
                                //This results in a negative test result for other datatypes.
                                bool booleanValueLeft = initInfoLeft.ByteValue != 0;
                                // Both sides are reduced to zero or nonzero ByteValue, so 0x01 and
                                // 0xFF count as the same value.
                                bool booleanValueRight = initInfoRight.ByteValue != 0;
                                same = booleanValueLeft == booleanValueRight;
                                break;
                            }
                        case TypeClass.ANY:
                        case TypeClass.Temp_ANY:
                            {
                                // If reading AnyVal throws InvalidCastException, same goes back to
                                // undecided and the width-based comparison below decides instead.
                                try
                                {
                                    S7Any s7AnyLeft = initInfoLeft.AnyVal;
                                    S7Any s7AnyRight = initInfoRight.AnyVal;
                                    // syntax_id, datatyp, count and both pointer fields must all
                                    // match.
                                    same = s7AnyLeft.count == s7AnyRight.count
                                            && s7AnyLeft.datatyp == s7AnyRight.datatyp
                                            && s7AnyLeft.pointer_val.DbNumber == s7AnyRight.pointer_val.DbNumber
                                            && s7AnyLeft.pointer_val.Ptr == s7AnyRight.pointer_val.Ptr
                                            && s7AnyLeft.syntax_id == s7AnyRight.syntax_id;
                                }
                                catch (InvalidCastException)
                                {
                                    same = null;
                                }
                                break;
                            }
                        case TypeClass.POINTER:
                            {
                                // Same fallback as ANY: a cast failure leaves the result to the
                                // width-based comparison.
                                try
                                {
                                    S7Pointer s7pointerLeft = initInfoLeft.PointerVal;
                                    S7Pointer s7pointerRight = initInfoRight.PointerVal;
                                    same = s7pointerLeft.DbNumber == s7pointerRight.DbNumber
                                        && s7pointerLeft.Ptr == s7pointerRight.Ptr;
                                }
                                catch (InvalidCastException)
                                {
                                    same = null;
                                }
                                break;
                            }
                    }
                }

                // Undecided cases, including every type without a case above, compare the value
                // fields that match the operand width of the left side's base type.
                if (!same.HasValue)
                {
                    //check all ivars
                    var initInfoLeftDataTypeClass = initInfoLeft == null ? TypeClass.Undefined : HWOperandTypeMapping.HWTypeToBaseType(initInfoLeft.DataType);
                    var initInfoLeftWidth = IdentInfo.WidthFromType(initInfoLeftDataTypeClass);
                    // Widths not listed leave same null, which GetValueOrDefault turns into false.
                    switch (initInfoLeftWidth)
                    {
                        default:
                            break;
                        case OperandWidth.Bit:
                            {
                                same = initInfoRight.BoolValue == initInfoLeft.BoolValue;
                                break;
                            }
                        case OperandWidth.Byte:
                            {
                                // Both the unsigned and the signed field of the width are
                                // compared, and both must match.
                                same = initInfoRight.ByteValue == initInfoLeft.ByteValue
                                        && initInfoRight.SIntValue == initInfoLeft.SIntValue;
                                break;
                            }
                        case OperandWidth.Word:
                            {
                                same = initInfoRight.WordVal == initInfoLeft.WordVal
                                        && initInfoRight.S7IntVal == initInfoLeft.S7IntVal;
                                break;
                            }
                        case OperandWidth.DoubleWord:
                            {
                                // REAL has already been decided by its NaN-aware case, so this
                                // comparison serves the other 32-bit types.
                                if (initInfoLeft.DataType != TypeClass.REAL && initInfoLeftWidth == OperandWidth.DoubleWord)
                                {
                                    same = initInfoRight.DwordVal == initInfoLeft.DwordVal
                                            && initInfoRight.DintVal == initInfoLeft.DintVal;
                                }
                                break;
                            }
                        case OperandWidth.QuadWord:
                            {
                                // 64-bit types compare both Value64 and LIntVal.
                                same = initInfoRight.Value64 == initInfoLeft.Value64
                                        && initInfoRight.LIntVal == initInfoLeft.LIntVal;
                                break;
                            }
                    }
                }
            }

            // An undecided result becomes false.
            return same.GetValueOrDefault();
        }

        /// <summary>
        /// Writes one Constant element and then checks that the written Value and HexValue rebuild
        /// an equal IInitInfo, so a coding that cannot be read back is caught at write time rather
        /// than when the cache is read.
        /// </summary>
        private void WriteIdentXml(XmlWriter writer, int refId, IConstant constant)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }
            if (constant == null)
            {
                throw new ArgumentNullException("constant");
            }

            writer.WriteStartElement(xmlElement);
            WriteIdentXmlRefId(writer, refId);
            WriteOperandAttributes(writer, constant);
            // InitInfoType is the data type stored in the value itself, which may differ from the
            // operand type used for coding below; the reader only requires that it parses.
            writer.WriteAttributeString(xmlInitInfoType, constant.ConstantValue.DataType.ToString());
            writer.WriteAttributeString(xmlFormat, constant.ConstantFormat.ToString());
            writer.WriteAttributeString(xmlFormatFlags, constant.FormatFlags.ToString());

            string value;
            string hexValue;
            // The coding is chosen by the operand's type class, the same type the reader passes to
            // GetInitInfo.
            GetValueAndHexValue(constant.ConstantValue, constant.Type.TypeClass, out value, out hexValue);

            writer.WriteAttributeString(xmlValue, value); // We always write the value cause it could be easier to look in the xml for debugging reasons.
            if (hexValue != null)
            {
                // Up to ten characters fit in an attribute, such as eight-digit DWORD values or
                // three bytes like "01 02 03". Longer codings, such as 64-bit values and byte
                // strings of four or more bytes, become a child element, which the reader detects
                // through IsEmptyElement.
                if (hexValue.Length <= 10)
                {
                    writer.WriteAttributeString(xmlHexValue, hexValue);
                }
                else
                {
                    writer.WriteElementString(xmlHexValue, hexValue);
                }
            }

            writer.WriteEndElement();

            IInitInfo temp;
            string tempString;
            // Recreates the value exactly as ReadIdentXmlInternal would, from the same type, value
            // and hex strings.
            GetInitInfo(constant.Type.TypeClass, value, hexValue, out temp, out tempString);
            bool areEqual = temp != null && CompareConstantInitInfos(constant.ConstantValue, temp);
            // A mismatch means this type's coding does not round-trip, so the write stops with an
            // exception instead of leaving a cache entry that reads back differently.
            if (!areEqual)
            {
                throw new DebugInformationException(String.Format("The recreation of the IInitInfo for the constant recreation does not work. Init info data type: {0}", constant.ConstantValue == null ? "no constant value found at constant ident" : constant.ConstantValue.DataType.ToString()));
            }
        }

        /// <summary>
        /// Compares two constants field by field and returns false at the first difference; null on
        /// either side counts as different.
        /// </summary>
        private bool HasSameContent(IConstant constant1, IConstant constant2)
        {
            if (constant1 == null || constant2 == null)
            {
                return false;
            }
            if (constant1.BitSize != constant2.BitSize)
            {
                return false;
            }
            if (constant1.ConstantFormat != constant2.ConstantFormat)
            {
                return false;
            }
            // When Equals already holds, the detailed comparison is skipped. Otherwise
            // CompareConstantInitInfos decides, which for example treats two NaN REAL values as
            // equal.
            if (!object.Equals(constant1.ConstantValue, constant2.ConstantValue))
            {
                if (!this.CompareConstantInitInfos(constant1.ConstantValue, constant2.ConstantValue))
                {
                    return false;
                }
            }
            if (constant1.FormatFlags != constant2.FormatFlags)
            {
                return false;
            }
            if (constant1.Scope != constant2.Scope)
            {
                return false;
            }
            if (constant1.Width != constant2.Width)
            {
                return false;
            }
            // Type equality is left to the base class's operand software type comparison.
            if (!base.HasSameContentOperandSoftwareType(constant1.Type, constant2.Type))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads one Constant element in the layout WriteIdentXml produces: ref id and operand
        /// attributes, then InitInfoType, Format, FormatFlags, Value and HexValue. It then deposits
        /// the rebuilt constant.
        /// </summary>
        private IConstant ReadIdentXmlInternal(XmlReader reader, out int refId)
        {
            if (reader == null)
            {
                throw new ArgumentNullException("reader");
            }

            refId = ReadIdentXmlRefId(reader);
            IConstant constant;

            TypeClass typeClass;
            string symbolicName;
            int absoluteStart;
            OperandWidth width;
            uint bitSize;
            ReadOperandAttributes(reader, out typeClass, out symbolicName, out absoluteStart, out width, out bitSize);

            string initInfoType = reader.GetAttribute(xmlInitInfoType);
            string format = reader.GetAttribute(xmlFormat);
            string formatFlags = reader.GetAttribute(xmlFormatFlags);
            string value = reader.GetAttribute(xmlValue);

            string hexValue = null;
            // A self-closing element means HexValue, if present at all, was written as an
            // attribute; otherwise it sits in a child element.
            if (reader.IsEmptyElement)
            {
                hexValue = reader.GetAttribute(xmlHexValue);
            }
            else
            {
                // Every attribute has to be read before this point, because moving into the
                // content leaves the start element and its attributes behind.
                reader.Read();
                reader.MoveToContent();
                // Only HexValue children are accepted and any other element throws; the loop ends
                // at the first node that is not an element, such as the closing tag.
                while (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == xmlHexValue)
                    {
                        // ReadInnerXml returns the child's text and moves past it, so
                        // MoveToContent lands on the next sibling or the end tag.
                        hexValue = reader.ReadInnerXml();
                        reader.MoveToContent();
                    }
                    else
                    {
                        throw new DebugBlockIdentCacheException("unknown node type");
                    }
                }
            }

            // The parsed type is only checked for presence; the IInitInfo is rebuilt from the
            // operand type class read above.
            TypeClass? initInfoTypeClass = OperandTypeParser.ParseOperandType(initInfoType);

            if (!initInfoTypeClass.HasValue)
            {
                throw new DebugBlockIdentCacheException("Can not read init info type from xml.");
            }

            IInitInfo constantInitInfo;
            string stringValue;
            GetInitInfo(typeClass, value, hexValue, out constantInitInfo, out stringValue);

            // Enum.Parse throws if Format or FormatFlags is missing or holds a name the enum does
            // not define.
            constantInitInfo.ConstantFormat = ((Format)Enum.Parse(typeof(Format), format));
            FormatFlags constantFormatFlags = ((FormatFlags)Enum.Parse(typeof(FormatFlags), formatFlags));

            // The name is the quoted character or string text from GetInitInfo, or null for other
            // types.
            constant = CreateConstant(typeClass, constantInitInfo, constantFormatFlags, stringValue);

            // The deposited constant is checked by the base class against the type, width and bit
            // size read from the XML.
            CompareOperandAttributesThrowExceptionOnError(constant, typeClass, width, bitSize);
            return constant;
        }

        /// <summary>
        /// Deposits a clone of the constant and verifies it, first with CompareBinaryCoding and
        /// then with HasSameContent, throwing if the clone differs.
        /// </summary>
        private IConstant CacheConstant(IConstant constantToCache)
        {
            if (constantToCache == null)
            {
                throw new ArgumentNullException("constantToCache");
            }

            IConstant clonedConstant;
            string constantName = constantToCache.Name;
            // The name of string and character constants comes from their value: STRING and
            // WSTRING bytes go through the string utilities, and CHAR and WCHAR use ValueString.
            // Every other type keeps its own Name.
            if (constantToCache.Type.TypeClass == TypeClass.STRING)
            {
                byte[] byteArray = constantToCache.ConstantValue.StringVal;
                constantName = StringUtilities.GetStringString(byteArray);
            }
            else if (constantToCache.Type.TypeClass == TypeClass.WSTRING)
            {
                byte[] byteArray = constantToCache.ConstantValue.StringVal;
                constantName = StringUtilities.GetStringWString(byteArray);
            }
            else if (constantToCache.Type.TypeClass == TypeClass.CHAR || constantToCache.Type.TypeClass == TypeClass.WCHAR)
            {
                constantName = constantToCache.ConstantValue.ValueString;
            }
            // The source's own IInitInfo is passed, so only STRING and WSTRING get a separate copy
            // inside CreateConstant.
            clonedConstant = CreateConstant(constantToCache.Type.TypeClass, constantToCache.ConstantValue, constantToCache.FormatFlags, constantName);

            CompareBinaryCoding(constantToCache, clonedConstant);

            if (!HasSameContent(constantToCache, clonedConstant))
            {
                throw new DebugBlockIdentCacheException("Caching the IConstant was not successfull.");
            }

            return clonedConstant;
        }

        #region IIdentHelper

        public IIdent CacheIdent(int refIdOfCachedIdent, IIdent identToCache)
        {
            // The cast requires an IConstant; any other ident throws InvalidCastException.
            return CacheConstant((IConstant)identToCache);
        }

        public bool HasSameContent(IIdent ident1, IIdent ident2)
        {
            return HasSameContent((IConstant)ident1, (IConstant)ident2);
        }

        public void WriteIdentXml(IList<KeyValuePair<int, IIdent>> identsToWrite, XmlWriter writer, int refId, IIdent ident)
        {
            // Only the given ident is written; none of the other idents in the list are touched
            // here.
            WriteIdentXml(writer, refId, (IConstant)ident);
        }

        public IIdent ReadIdentXml(XmlReader reader, out int refId)
        {
            return ReadIdentXmlInternal(reader, out refId);
        }

        #endregion
    }
}
