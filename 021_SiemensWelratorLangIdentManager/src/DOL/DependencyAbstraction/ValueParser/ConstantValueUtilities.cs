using System;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Common.ConstantValue;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Format = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.Format;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.ValueParser
{
    /// <summary>
    /// Contains functions for the handling of constant value strings (e.g. parsing, converting into different formats, etc.)
    /// </summary>
    internal static class ConstantValueUtilities
    {
        /// <summary>
        /// Creates an initInfo object from a ConstantData object. 
        /// </summary>
        /// <param name="constData">for retrieving the value</param>
        /// <param name="type">value type</param> 
        /// <param name="workingContext">for parsing when used as source</param>
        /// <param name="parseConstants">Access to creation of InitInfo</param>
        /// <returns>an initInfo initialized with the value</returns>
        internal static IInitInfo CreateInitInfoFromConstantData(IConstantData constData, TypeClass type, IWorkingContext workingContext, IParseConstants parseConstants)
        {
            var initInfo = parseConstants.CreateInitInfo();
            initInfo.DataType = type;

            initInfo.ConstantFormat = constData.Format.ToPlatformFormat();
            initInfo.ConstantFormatFlags = constData.FormatFlags.ToPlatformFormatFlags();

            long value = 0;
            CoreBlob complexVal = new CoreBlob();

            // For character types the numeric and blob values are skipped; their content comes
            // from the string value instead.
            if (initInfo.DataType != TypeClass.String && initInfo.DataType != TypeClass.WString
                && initInfo.DataType != TypeClass.Char && initInfo.DataType != TypeClass.WChar)
            {
                value = constData.Value;
                complexVal = constData.ComplexValue;
            }

            switch (type)
            {
                // only for this string types the ValueString will be parsed, because it contains the real string value
                case TypeClass.String:
                case TypeClass.WString:
                case TypeClass.Char:
                case TypeClass.WChar:
                    string valueString = constData.StringValue;
                    // Only character types are parsed from their string value, because that string
                    // holds the real text.
                    IdentBl.Constant.ParseCharString(initInfo, valueString, workingContext);
                    break;
                // These types are complex, so special value types must be initialized
                case TypeClass.DateAndTime:
                case TypeClass.Any:
                case TypeClass.S7Pointer:
                case TypeClass.S7Any:
                case TypeClass.DateAndLTime:
                    // Complex types are decoded from the blob; on a failed decode the matching
                    // field of the init info is left unset.
                    FillInitInfoFromCoreBlob(initInfo, complexVal);
                    break;
                default:
                    // Every remaining type stores its long value reinterpreted as ulong, so -1
                    // becomes 0xFFFFFFFFFFFFFFFF.
                    initInfo.Value64 = (ulong) value;
                    break;
            }

            return initInfo;
        }

        /// <summary>
        /// Initializes an initInfo for the special constant types with the specific values, which are stored in a CoreBlob 
        /// </summary>
        /// <param name="initInfo">the initInfo which needs to be initialized</param>
        /// <param name="complexVal">the CoreBlob where the specific values are stored</param>
        internal static void FillInitInfoFromCoreBlob(IInitInfo initInfo, CoreBlob complexVal)
        {
            // Any and S7Any share the S7Any layout; any type not listed here leaves the init info
            // untouched.
            switch (initInfo.DataType)
            {
                case TypeClass.DateAndTime:
                    ParseBinaryResult parseResult = GetDateTimeFromCoreBlob(complexVal);
                    if (parseResult.Success)
                    {
                        initInfo.DateAndTimeVal = parseResult.DateTime;
                    }
                    break;
                case TypeClass.S7Pointer:
                    parseResult = GetPointerFromCoreBlob(complexVal);
                    if (parseResult.Success)
                    {
                        initInfo.PointerVal = parseResult.Pointer;
                    }
                    break;
                case TypeClass.Any:
                case TypeClass.S7Any:
                    parseResult = GetS7AnyFromCoreBlob(complexVal);
                    if (parseResult.Success)
                    {
                        initInfo.AnyVal = parseResult.AnyPointer;
                    }
                    break;
                case TypeClass.DateAndLTime:
                    parseResult = GetDTLFromCoreBlob(complexVal);
                    if (parseResult.Success)
                    {
                        initInfo.DateAndLTimeVal = parseResult.DTL;
                    }
                    break;
            }
        }

        /// <summary>
        /// function to retrieve an Any value from a CoreBlob.
        /// </summary>
        /// <param name="complexVal">the CoreBlob with the data</param>
        /// <returns>the parsed values</returns>
        internal static ParseBinaryResult GetS7AnyFromCoreBlob(CoreBlob complexVal)
        {
            ParseBinaryResult result = new ParseBinaryResult {Success = true};
            Stream stream = complexVal.GetStream(BlobMode.ReadOnly, FileAccess.Read);
            // Only an empty stream is rejected here; a stream shorter than 10 bytes makes
            // BinaryReader throw EndOfStreamException.
            if (stream.Length == 0)
            {
                stream.Close();
                result.Success = false;
                return result;
            }
            BinaryReader br = new BinaryReader(stream);
            // Layout: syntax id 1, data type 1, count 2, DB number 2, pointer 4, a total of 10
            // bytes. BinaryReader reads each multi-byte field as little-endian.
            S7Any anyPointer = new S7Any
            {
                syntax_id = br.ReadByte(),
                datatyp = br.ReadByte(),
                count = br.ReadUInt16(), //2Byte
                pointer_val =
                {
                    //ATTENTION: BinaryReader.Read reads in Little Endian, this is for Big Endian
                    DbNumber = br.ReadUInt16(), //2Byte
                    Ptr = br.ReadUInt32(), //4Byte
                },
            };
            result.AnyPointer = anyPointer;
            stream.Close();
            return result;
        }

        /// <summary>
        /// function to retrieve a TIA DateAndTime value from a CoreBlob.
        /// </summary>
        /// <param name="complexVal">the CoreBlob with the data</param>
        /// <returns>the parsed values</returns>
        internal static ParseBinaryResult GetDateTimeFromCoreBlob(CoreBlob complexVal)
        {
            ParseBinaryResult result = new ParseBinaryResult {Success = true};
            Stream stream = complexVal.GetStream(BlobMode.ReadOnly, FileAccess.Read);
            // The 8 bytes are required exactly, one byte per field; any other length fails without
            // reading.
            if (stream.Length != 8)
            {
                stream.Close();
                result.Success = false;
                return result;
            }
            BinaryReader br = new BinaryReader(stream);
            S7DateTime dt = new S7DateTime {year = br.ReadByte(), month = br.ReadByte(), day = br.ReadByte(), hours = br.ReadByte(), minutes = br.ReadByte(), seconds = br.ReadByte(), msecs = br.ReadByte(), ms_wd = br.ReadByte()};
            result.DateTime = dt;
            stream.Close();
            return result;
        }

        /// <summary>
        /// function to retrieve a TIA DateAndLTime value from a CoreBlob.
        /// </summary>
        /// <param name="complexVal">the CoreBlob with the data</param>
        /// <returns>the parsed values</returns>
        internal static ParseBinaryResult GetDTLFromCoreBlob(CoreBlob complexVal)
        {
            ParseBinaryResult result = new ParseBinaryResult {Success = true};
            Stream stream = complexVal.GetStream(BlobMode.ReadOnly, FileAccess.Read);
            // DTL needs exactly 12 bytes: year 2, six 1-byte fields, nanoseconds 4, so 2 + 6 + 4 =
            // 12.
            if (stream.Length != 12)
            {
                stream.Close();
                result.Success = false;
                return result;
            }
            BinaryReader br = new BinaryReader(stream);
            S7DateLTime dt = new S7DateLTime
            {
                year = br.ReadUInt16(), month = br.ReadByte(), day = br.ReadByte(), weekday = br.ReadByte(),
                hours = br.ReadByte(), minutes = br.ReadByte(), seconds = br.ReadByte(),
                nanoseconds = br.ReadUInt32(),
            };
            result.DTL = dt;
            stream.Close();
            return result;
        }

        /// <summary>
        /// function to retrieve a Pointer value from a CoreBlob.
        /// </summary>
        /// <param name="complexVal">the CoreBlob with the data</param>
        /// <returns>the parsed values</returns>
        internal static ParseBinaryResult GetPointerFromCoreBlob(CoreBlob complexVal)
        {
            ParseBinaryResult result = new ParseBinaryResult {Success = true};
            Stream stream = complexVal.GetStream(BlobMode.ReadOnly, FileAccess.Read);
            // Pointer layout: DB number 2 bytes and pointer 4 bytes. As with Any, only an empty
            // stream is rejected, and a shorter one throws while reading.
            if (stream.Length == 0)
            {
                stream.Close();
                result.Success = false;
                return result;
            }
            BinaryReader br = new BinaryReader(stream);
            S7Pointer pointer = new S7Pointer
            {
                DbNumber = br.ReadUInt16(),
                Ptr = br.ReadUInt32(),
            };
            result.Pointer = pointer;
            stream.Close();
            return result;
        }

        /// <summary>
        /// Success reports whether decoding happened, and only the field that matches the decoded
        /// type is filled.
        /// </summary>
        internal struct ParseBinaryResult
        {
            public bool Success;
            public S7Any AnyPointer;
            public S7DateTime DateTime;
            public S7DateLTime DTL;
            public S7Pointer Pointer;
        }

        /// <summary>
        /// Writes the value of an initInfo structure as attribute emitted by an xmlWriter. The value is written depending on the used type in a specific format (Binary/Hex or string)
        /// </summary>
        /// <param name="value">an initInfo structure with the value</param>
        /// <param name="operandType">type of the value</param>
        /// <param name="writer">the xmlWriter</param>
        internal static void WriteInitInfoIntoAttribute(IInitInfo value, TypeClass operandType, XmlWriter writer)
        {
            // write the data as hex code to the export file 
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            long outval;
            CoreBlob expVal;
            IdentManagerInternalHelper.GetConstantValues(value, out outval, out expVal);
            // Complex types write their blob bytes as they are; every other type writes the 64-bit
            // value as 8 little-endian bytes.
            if ((operandType == TypeClass.Any) || 
                (operandType == TypeClass.S7Any) || (operandType == TypeClass.S7Pointer) ||
                (operandType == TypeClass.DateAndTime) || (operandType == TypeClass.DateAndLTime))
            {
                bw.Write(expVal.ReadToArray());
            }
            else
            {
                bw.Write(outval);
            }
            bw.Flush();
            bw.Close();

            // The bytes are taken after the writer is closed, which MemoryStream still allows
            // through ToArray.
            byte[] b = ms.ToArray();

            // write the attribute Value
            writer.WriteStartAttribute("Value");
            // Character types are written as their text. A String in Char format falls through to
            // the hex branch instead.
            if ((operandType == TypeClass.String && value.ConstantFormat != Format.Char) || 
                operandType == TypeClass.WString ||
                operandType == TypeClass.Char || operandType == TypeClass.WChar)
            {
                writer.WriteString(value.ValueString);
            }
            else
            {
                // The hex form is the 8-byte value or the blob bytes; for example the value 1 is
                // written as 0100000000000000.
                writer.WriteBinHex(b, 0, b.Length);
            }
            writer.WriteEndAttribute();
        }
    }
}
