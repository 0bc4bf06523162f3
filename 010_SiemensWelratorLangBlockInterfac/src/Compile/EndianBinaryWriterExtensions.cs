/*
 * Writes one initial value into an endian binary writer, picking both the writer method and the
 * IInitInfo property from the declared base data type rather than from the value itself. A null
 * value writes nothing, except for Typed_any, which gets the writer's default any coding. The
 * caller supplies the string length and bit offset, which only the string and Bool writes use. Any
 * type class not listed throws, so a new type class needs a case here before it can be written.
 */
using System;
using DLOD = Siemens.Welrator.Lang.BlockInterface.Compile;
using STED = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
    internal static class EndianBinaryWriterExtensions
    {
        /// <summary>
        /// The width written is set by baseDataType, so the caller must pass the declared type of
        /// the slot; the value's own DataType is consulted only for DInt.
        /// </summary>
        public static void WriteValue(this DLOD.IEndianBinaryWriter binaryWriter, Siemens.Welrator.PlcLanguages.PLInterface.IInitInfo value, STED.TypeClass baseDataType, int stringLength, int bitOffset = 0)
        {
            // Returning early leaves the writer position unchanged for every type except
            // Typed_any, so nothing is written for that slot.
            if (value == null)
            {
                if (baseDataType == STED.TypeClass.Typed_any)
                {
                    binaryWriter.WriteDefaultAnyCoding();
                }
                return;
            }

            switch (baseDataType)
            {
                case STED.TypeClass.LReal: { binaryWriter.WriteDouble64(value.LRealVal); break; }
                case STED.TypeClass.Real: { binaryWriter.WriteFloat32(value.RealVal); break; }
                // A DInt slot holding an Int-typed value reads S7IntVal and writes it as 32 bits,
                // so an Int initial value widens into a DInt slot.
                case STED.TypeClass.DInt: { binaryWriter.WriteInt32((value.DataType == STED.TypeClass.Int) ? value.S7IntVal : value.DintVal); break; }
                case STED.TypeClass.Time: { binaryWriter.WriteInt32(value.DintVal); break; }
                case STED.TypeClass.Int: { binaryWriter.WriteInt16(value.S7IntVal); break; }
                case STED.TypeClass.SINT: { binaryWriter.WriteInt8(value.SIntValue); break; }
                case STED.TypeClass.ULInt:
                case STED.TypeClass.LInt:
                case STED.TypeClass.LWord:
                case STED.TypeClass.Bcd64:
                case STED.TypeClass.LTime:
                case STED.TypeClass.LTOD:
                case STED.TypeClass.LDT: { binaryWriter.WriteInt64(value.LIntVal); break; }
                case STED.TypeClass.DateAndTime: { binaryWriter.WriteDateAndTime(value.DateAndTimeVal); break; }
                // TimeOfDay falls through to the UDINT case and is written as an unsigned 32-bit
                // value from UDintVal.
                case STED.TypeClass.TimeOfDay:
                case STED.TypeClass.UDINT: { binaryWriter.WriteUInt32(value.UDintVal); break; }
                case STED.TypeClass.UINT: { binaryWriter.WriteUInt16(value.UIntVal); break; }
                // Dates, block numbers, counters and timers are all written as a 16-bit word taken
                // from WordVal.
                case STED.TypeClass.Date:
                case STED.TypeClass.BlockFB:
                case STED.TypeClass.BlockFC:
                case STED.TypeClass.BlockDB:
                case STED.TypeClass.Counter:
                case STED.TypeClass.Timer:
                case STED.TypeClass.BlockOB: { binaryWriter.WriteUInt16(value.WordVal); break; }
                case STED.TypeClass.USINT: { binaryWriter.WriteUInt8(value.ByteValue); break; }
                case STED.TypeClass.DWord:
                case STED.TypeClass.Bcd32:
                case STED.TypeClass.ARef: { binaryWriter.WriteUInt32(value.DwordVal); break; }
                case STED.TypeClass.Word:
                case STED.TypeClass.S5Time:
                case STED.TypeClass.BlockSDB:
                case STED.TypeClass.BlockSFB:
                case STED.TypeClass.BlockSFC:
                case STED.TypeClass.Bcd16: { binaryWriter.WriteUInt16(value.WordVal); break; }
                // bitOffset is passed on only for Bool, where the writer uses it to place the bit.
                case STED.TypeClass.Bool: { binaryWriter.WriteBool(value.BoolValue, bitOffset); break; }
                case STED.TypeClass.Pointer: { binaryWriter.WritePointer(value.PointerVal); break; }
                case STED.TypeClass.Typed_any: { binaryWriter.WriteAny(value.AnyVal); break; }
                case STED.TypeClass.DateAndLTime: { binaryWriter.WriteDTL(value.DateAndLTimeVal); break; }
                // The string length is cast to UInt16, so any value above 65535 is truncated to
                // its low 16 bits.
                case STED.TypeClass.StringVariant: { binaryWriter.WriteWString(value.StringVal, (UInt16)stringLength); break; }
                case STED.TypeClass.String: { binaryWriter.WriteString(value.StringVal, stringLength); break; }
                case STED.TypeClass.WCHAR: { binaryWriter.WriteChar16(value.CharValue); break; }
                case STED.TypeClass.Byte:
                case STED.TypeClass.Char:
                case STED.TypeClass.Bcd8: { binaryWriter.WriteUInt8(value.ByteValue); break; }

                // The message names the offending type class, and the parameter name is set to
                // baseDataType.
                default: { throw new System.ArgumentException("OperandType " + baseDataType.ToString() + " is unknown", "baseDataType"); }
            }
        }
    }
}
