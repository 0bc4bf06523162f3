/*
 * Reads PLC operand values from one shared IValueReader, either as typed .NET values or as raw
 * byte lists. Scalar reads forward to the reader's fixed-width methods, and many type classes
 * share one width reader; UINT, TIMER and the block numbers, for example, all read a single 16-bit
 * word. DATE_AND_TIME, DTL, POINTER and ANY are put together byte by byte in private helpers, and
 * the string reads take a length from the reader's Available count. Every call advances the same
 * reader, so callers must ask for operands in the order they appear in the stream. ReadBytes and
 * Read<T> pick the matching reader by TypeClass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.Terminals;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;


namespace Siemens.Welrator.PlcLanguages.TypeSystem
{
    public class OperandTypeReader : IOperandTypeReader
    {
        /// <summary>
        /// The only state. All reads take bytes from this reader in call order, so a wrong-width
        /// read shifts every operand that follows.
        /// </summary>
        private readonly IValueReader m_ValueReader;

        public OperandTypeReader(IValueReader valueReader)
        {
            m_ValueReader = valueReader;
        }

        public Boolean ReadBool()
        {
            return m_ValueReader.ReadBool();
        }

        public SByte ReadSInt()
        {
            return m_ValueReader.ReadSByte();
        }

        /// <summary>
        /// Unsigned and bit-string types of the same width share one reader, so USINT, BYTE and
        /// CHAR all return the next byte unchanged.
        /// </summary>
        public Byte ReadUSInt()
        {
            return ReadByte();
        }

        public Int16 ReadInt()
        {
            return m_ValueReader.ReadInt16();
        }

        public UInt16 ReadUInt()
        {
            return ReadWord();
        }

        public Int32 ReadDInt()
        {
            return m_ValueReader.ReadInt32();
        }

        public UInt32 ReadUDInt()
        {
            return ReadDWord();
        }

        public Int64 ReadLInt()
        {
            return m_ValueReader.ReadInt64();
        }

        public UInt64 ReadULInt()
        {
            return ReadLWord();
        }

        public Single ReadReal()
        {
            return m_ValueReader.ReadFloat();
        }

        public Double ReadLReal()
        {
            return m_ValueReader.ReadDouble();
        }

        public Byte ReadByte()
        {
            return m_ValueReader.ReadByte();
        }

        public UInt16 ReadWord()
        {
            return m_ValueReader.ReadUInt16();
        }

        public UInt32 ReadDWord()
        {
            return m_ValueReader.ReadUInt32();
        }

        public UInt64 ReadLWord()
        {
            return m_ValueReader.ReadUInt64();
        }

        public Byte ReadChar()
        {
            return ReadByte();
        }

        public UInt16 ReadWChar()
        {
            return ReadWord();
        }

        public IList<byte> ReadRawString()
        {
            return ReadRawStringImpl();
        }

        public String ReadString()
        {
            return ReadStringImpl();
        }

        public IList<UInt16> ReadRawWString()
        {
            return ReadRawWStringImpl();
        }

        public String ReadWString()
        {
            return ReadWStringImpl();
        }

        /// <summary>
        /// BCD values come back as the raw word with no digit decoding. A BCD16 holding 0x1234 is
        /// returned as 4660, not 1234.
        /// </summary>
        public UInt16 ReadBcd16()
        {
            return ReadWord();
        }

        public UInt32 ReadBcd32()
        {
            return ReadDWord();
        }

        /// <summary>
        /// Timer and counter operands are returned as the raw 16-bit word, just like UINT.
        /// </summary>
        public UInt16 ReadTimer()
        {
            return ReadWord();
        }

        public UInt16 ReadCounter()
        {
            return ReadWord();
        }

        /// <summary>
        /// Clears the top two bits of the word's high byte, which on a little-endian runtime is
        /// bytes[1] of GetBytes.
        /// </summary>
        public UInt16 ReadS5Time()
        {
            byte[] bytes = BitConverter.GetBytes(ReadWord());
            // For example, word 0xC123 gives bytes 23 C1, masking makes them 23 01, and the result
            // is 0x0123.
            bytes[1] &= 0x3F;
            return BitConverter.ToUInt16(bytes, 0);
        }

        public UInt16 ReadS5Count()
        {
            return BitConverter.ToUInt16(BitConverter.GetBytes(ReadWord()), 0);
        }

        public UInt32 ReadTimeOfDay()
        {
            return ReadDWord();
        }

        /// <summary>
        /// TIME and LTIME are read as signed integers, while TIME_OF_DAY, LTOD and LDT are read as
        /// unsigned words. No unit conversion is applied.
        /// </summary>
        public Int32 ReadTime()
        {
            return ReadDInt();
        }

        public Int64 ReadLTime()
        {
            return ReadLInt();
        }

        public Int16 ReadDate()
        {
            return ReadInt();
        }

        public UInt64 ReadLTOD()
        {
            return ReadLWord();
        }

        public UInt64 ReadLDT()
        {
            return ReadLWord();
        }

        public S7DateTime ReadDateAndTime()
        {
            byte[] bytes = ReadDTImpl();
            // The eight stream bytes are copied unchanged and in stream order into the struct
            // fields.
            return new S7DateTime { year = bytes[0], month = bytes[1], day = bytes[2], hours = bytes[3], minutes = bytes[4], seconds = bytes[5], msecs = bytes[6], ms_wd = bytes[7] };
        }

        public S7DateLTime ReadDTL()
        {
            // ReadDtlImpl stores year and nanoseconds low byte first, so on a little-endian
            // runtime BitConverter gives back the values that IValueReader returned.
            byte[] bytes = ReadDtlImpl().ToArray();
            return new S7DateLTime
            {
                year = BitConverter.ToUInt16(bytes, 0),
                month = bytes[2],
                day = bytes[3],
                weekday = bytes[4],
                hours = bytes[5],
                minutes = bytes[6],
                seconds = bytes[7],
                nanoseconds = BitConverter.ToUInt32(bytes, 8)
            };
        }

        /// <summary>
        /// Four bytes in stream order, with no byte-order change.
        /// </summary>
        public IList<byte> ReadARef()
        {
            return ReadARefImpl();
        }

        public S7Pointer ReadPointer()
        {
            // Six bytes: a two-byte DB number, then the four-byte address.
            byte[] bytes = ReadPointerImpl();

            // convert to little endian for proper int-conversion
            FromBigEndianToRuntimeEndianness(bytes, 0, 2);
            // Reverses the four address bytes 2..5 on a little-endian runtime, so that
            // BitConverter below reads the big-endian address correctly.
            FromBigEndianToRuntimeEndianness(bytes, 2, 4);

            // Builds the address from bytes 2..5 in runtime byte order. For example, stream bytes
            // 84, 00, 00, 10 give 0x84000010.
            uint addr = BitConverter.ToUInt32(bytes, 2);

            // After reversal, stream bytes 00 05 at positions 0..1 give DbNumber 5.
            return new S7Pointer { DbNumber = BitConverter.ToUInt16(bytes, 0), Ptr = addr };
        }

        public S7Any ReadAny()
        {
            // The four-byte header must be read before ReadPointer, because the pointer bytes
            // follow it in the stream.
            byte[] header = ReadAnyHeaderImpl();

            // convert to little endian for proper int-conversion
            FromBigEndianToRuntimeEndianness(header, 2, 2);

            // Takes the next six bytes, so a full ANY uses ten bytes of input.
            S7Pointer ptr = ReadPointer();

            // Bytes 0 and 1 are single-byte fields. Stream count bytes 00 0A become 10 after the
            // reversal above.
            return new S7Any { syntax_id = header[0], datatyp = header[1], count = BitConverter.ToUInt16(header, 2), pointer_val = ptr };
        }

        public UInt16 ReadBlock()
        {
            return ReadUInt();
        }

        /// <summary>
        /// Returns the operand's bytes without interpretation. Numeric values come back in runtime
        /// byte order from BitConverter, while composite types keep their stream order. Unknown
        /// type classes use up all remaining input instead of throwing.
        /// </summary>
        public IList<byte> ReadBytes(TypeClass operandType)
        {
            switch (operandType)
            {
                // BitConverter.GetBytes(bool) yields one byte, 1 or 0.
                case TypeClass.BOOL: return BitConverter.GetBytes(ReadBool());
                case TypeClass.BYTE:
                case TypeClass.Char_:
                case TypeClass.USINT:
                case TypeClass.SINT:
                    // SINT is read through ReadByte, so a negative value comes back as its
                    // two's-complement bit pattern, for example -1 as 0xFF.
                    return new byte[] { ReadByte() };
                case TypeClass.WORD:
                case TypeClass.INT:
                case TypeClass.DATE:
                case TypeClass.BCD16:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_FC:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.COUNTER:
                case TypeClass.TIMER:
                case TypeClass.BLOCK_OB:
                case TypeClass.BLOCK_UDT:
                case TypeClass.BLOCK_AUTO:
                case TypeClass.BLOCK_SFB:
                case TypeClass.BLOCK_SFC:
                case TypeClass.BLOCK_SDT:
                case TypeClass.DB_ANY:
                case TypeClass.UINT:
                case TypeClass.HW_ANY:
                case TypeClass.WChar_:
                    // On a little-endian runtime the word 0x1234 is returned as 34 12.
                    return BitConverter.GetBytes(ReadWord());
                case TypeClass.S5TIME:
                    // Unlike the plain word types, S5TIME is returned with the top two bits
                    // masked.
                    return BitConverter.GetBytes(ReadS5Time());
                case TypeClass.DWORD:
                case TypeClass.DINT:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.TIME:
                case TypeClass.UDINT:
                case TypeClass.BCD32:
                    return BitConverter.GetBytes(ReadDWord());
                case TypeClass.ULINT:
                case TypeClass.LINT:
                case TypeClass.LWORD:
                case TypeClass.LTIME:
                case TypeClass.LTOD:
                case TypeClass.LDT:
                    return BitConverter.GetBytes(ReadLWord());
                case TypeClass.REAL: return BitConverter.GetBytes(ReadReal());
                case TypeClass.LREAL: return BitConverter.GetBytes(ReadLReal());
                // DATE_AND_TIME, POINTER and ANY come back as raw stream bytes, with no reversal
                // of the DB number, address or count.
                case TypeClass.DATE_AND_TIME: return ReadDTImpl();
                // Twelve bytes, with year and nanoseconds stored low byte first.
                case TypeClass.DTL: return ReadDtlImpl();
                case TypeClass.STRING: return ReadRawString();
                case TypeClass.WSTRING: return ReadRawWStringAsBytes();
                case TypeClass.AREF: return ReadARef();
                case TypeClass.POINTER: return ReadPointerImpl();
                case TypeClass.ANY:
                case TypeClass.VARIANT: return ReadAnyImpl();
                // Reads Available divided by 8 bytes and leaves the reader at its end.
                default: return ReadAllAvailableAsBytes();
            }
        }

        /// <summary>
        /// Reads one operand and converts it to T through ReadTyped. AREF and any unlisted type
        /// class throw, unlike ReadBytes.
        /// </summary>
        public T Read<T>(TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.BOOL: return ReadTyped<T, bool>(ReadBool);
                case TypeClass.BYTE:
                case TypeClass.Char_:
                case TypeClass.USINT:
                    return ReadTyped<T, byte>(ReadByte);
                case TypeClass.WORD:
                case TypeClass.BCD16:
                case TypeClass.BLOCK_FB:
                case TypeClass.BLOCK_FC:
                case TypeClass.BLOCK_DB:
                case TypeClass.BLOCK_SDB:
                case TypeClass.COUNTER:
                case TypeClass.TIMER:
                case TypeClass.BLOCK_OB:
                case TypeClass.BLOCK_UDT:
                case TypeClass.BLOCK_AUTO:
                case TypeClass.BLOCK_SFB:
                case TypeClass.BLOCK_SFC:
                case TypeClass.BLOCK_SDT:
                case TypeClass.DB_ANY:
                case TypeClass.UINT:
                case TypeClass.HW_ANY:
                case TypeClass.WChar_:
                    return ReadTyped<T, ushort>(ReadWord);
                case TypeClass.S5TIME: return ReadTyped<T, ushort>(ReadS5Time);
                case TypeClass.DWORD:
                case TypeClass.TIME_OF_DAY:
                case TypeClass.UDINT:
                case TypeClass.BCD32:
                    return ReadTyped<T, uint>(ReadDWord);
                case TypeClass.ULINT:
                case TypeClass.LWORD:
                case TypeClass.LTOD:
                case TypeClass.LDT:
                    return ReadTyped<T, ulong>(ReadLWord);
                case TypeClass.SINT: return ReadTyped<T, SByte>(ReadSInt);
                case TypeClass.DATE:
                case TypeClass.INT: return ReadTyped<T, Int16>(ReadInt);
                case TypeClass.DINT:
                case TypeClass.TIME:
                    return ReadTyped<T, int>(ReadDInt);
                case TypeClass.LINT:
                case TypeClass.LTIME:
                    return ReadTyped<T, Int64>(ReadLInt);
                case TypeClass.REAL: return ReadTyped<T, Single>(ReadReal);
                case TypeClass.LREAL: return ReadTyped<T, Double>(ReadLReal);
                case TypeClass.DATE_AND_TIME: return ReadTyped<T, S7DateTime>(ReadDateAndTime);
                case TypeClass.DTL: return ReadTyped<T, S7DateLTime>(ReadDTL);
                case TypeClass.STRING: return ReadTyped<T, String>(ReadString);
                case TypeClass.WSTRING: return ReadTyped<T, String>(ReadWString);
                case TypeClass.POINTER:
                    return ReadTyped<T, S7Pointer>(ReadPointer);
                case TypeClass.ANY:
                case TypeClass.VARIANT:
                    return ReadTyped<T, S7Any>(ReadAny);
                // Thrown before any input is read, so the reader position is unchanged.
                default: throw new ArgumentException(String.Format("Unsupported operand type {0}", operandType));
            }
        }

        /// <summary>
        /// Reads with func, then converts the result to T1.
        /// </summary>
        private static T1 ReadTyped<T1, T2>(Func<T2> func)
        {
            var ret = func();
            // Primitive results and strings implement IConvertible, so Convert.ChangeType can
            // widen or narrow them. An INT of -1 requested as byte throws OverflowException.
            if (ret is IConvertible)
            {
                return (T1)Convert.ChangeType(ret, typeof(T1));
            }
            // Struct results such as S7DateTime, S7Pointer and S7Any must be requested as their
            // exact type or as object, otherwise the cast throws InvalidCastException.
            return (T1)(object)ret;
        }

        /// <summary>
        /// Reads eight consecutive bytes in stream order.
        /// </summary>
        private byte[] ReadDTImpl()
        {
            byte[] ret = new byte[8];
            for (int i = 0; i < 8; ++i)
                ret[i] = m_ValueReader.ReadByte();
            return ret;
        }

        /// <summary>
        /// Builds the 12-byte DTL layout: year, six single-byte fields, then nanoseconds.
        /// </summary>
        private byte[] ReadDtlImpl()
        {
            byte[] buffer = new byte[12];

            // Year AA|BB -> BB|AA
            UInt16 year = m_ValueReader.ReadUInt16();
            // For example, a year of 2024 (0x07E8) stores E8 at buffer[0] and 07 at buffer[1].
            buffer[0] = (byte)((year & 0x00FF) >> 0);
            buffer[1] = (byte)((year & 0xFF00) >> 8);

            buffer[2] = m_ValueReader.ReadByte();   // month
            buffer[3] = m_ValueReader.ReadByte();   // day
            buffer[4] = m_ValueReader.ReadByte();   // wd
            buffer[5] = m_ValueReader.ReadByte();   // hour
            buffer[6] = m_ValueReader.ReadByte();   // minute
            buffer[7] = m_ValueReader.ReadByte();   // second

            UInt32 ns = m_ValueReader.ReadUInt32();
            // Nanoseconds: AABBCCDD -> DDCCBBAA
            buffer[8] = (byte)((ns & 0x000000FF) >> 0);
            // Nanoseconds 0x12345678 are stored as 78 56 34 12 in buffer[8..11].
            buffer[9] = (byte)((ns & 0x0000FF00) >> 8);
            buffer[10] = (byte)((ns & 0x00FF0000) >> 16);
            buffer[11] = (byte)((ns & 0xFF000000) >> 24);

            return buffer;
        }

        /// <summary>
        /// Six bytes: two DB-number bytes, then the four address bytes, all in stream order.
        /// </summary>
        private byte[] ReadPointerImpl()
        {
            byte[] ret = new byte[6];
            ret[0] = m_ValueReader.ReadByte();
            ret[1] = m_ValueReader.ReadByte();
            // ReadARefImpl reads the next four bytes, and they are copied to positions 2..5.
            Array.Copy(ReadARefImpl(), 0, ret, 2, 4);
            return ret;
        }

        private byte[] ReadAnyHeaderImpl()
        {
            // Four bytes in stream order. ReadAny reads bytes 0 and 1 as single fields and bytes
            // 2..3 as the count.
            return new byte[] { m_ValueReader.ReadByte(), m_ValueReader.ReadByte(), m_ValueReader.ReadByte(), m_ValueReader.ReadByte() };
        }

        private byte[] ReadAnyImpl()
        {
            // Ten bytes: the four header bytes at 0..3 and the six pointer bytes at 4..9. The
            // header must be read first to keep the stream order.
            byte[] ret = new byte[10];
            byte[] anyHeader = ReadAnyHeaderImpl();
            byte[] anyPointer = ReadPointerImpl();
            Array.Copy(anyHeader, 0, ret, 0, 4);
            Array.Copy(anyPointer, 0, ret, 4, 6);
            return ret;
        }

        private byte[] ReadARefImpl()
        {
            return new byte[] { m_ValueReader.ReadByte(), m_ValueReader.ReadByte(), m_ValueReader.ReadByte(), m_ValueReader.ReadByte() };
        }

        private byte[] ReadRawStringImpl()
        {
            // The byte count is Available divided by 8, with any remainder left unread. For
            // example, an Available of 84 reads 10 bytes.
            int length = (int)(m_ValueReader.Available / 8);
            byte[] buffer = new byte[length];

            for (int i = 0; i < length; i++)
            {
                buffer[i] = ReadChar();
            }

            return buffer;
        }

        private string ReadStringImpl()
        {
            byte[] bytes = ReadRawStringImpl();
            // Skips a two-byte header and decodes the rest as code page 1252. Fewer than two bytes
            // give a negative count, and GetString throws ArgumentOutOfRangeException.
            return Encoding.GetEncoding(1252).GetString(bytes, 2, bytes.Length - 2);
        }

        private string ReadWStringImpl()
        {
            byte[] bytes = ReadRawWStringAsBytes().ToArray();
            // Skips a four-byte header. Each word is laid out low byte first, which matches
            // Encoding.Unicode, so the word 0x0041 gives bytes 41 00 and decodes to 'A'. Fewer
            // than four bytes make GetString throw.
            return Encoding.Unicode.GetString(bytes, 4, bytes.Length - 4);
        }

        private UInt16[] ReadRawWStringImpl()
        {
            // The word count is Available divided by 16, with any remainder left unread.
            int length = (int)(m_ValueReader.Available / 16);

            UInt16[] buffer = new UInt16[length];

            for (int i = 0; i < length; i++)
            {
                buffer[i] = ReadWChar();
            }

            return buffer;
        }

        private IList<byte> ReadRawWStringAsBytes()
        {
            UInt16[] wstring = ReadRawWStringImpl();
            byte[] bytes = new byte[wstring.Length * 2];

            for (int i = 0; i < wstring.Length; ++i)
            {
                // Puts each word low byte first whatever the runtime byte order, so 0x1234 becomes
                // 34 12.
                bytes[(i * 2)] = (byte)(wstring[i] & 0x00FF);
                bytes[(i * 2) + 1] = (byte)(wstring[i] >> 8);
            }

            return bytes;
        }

        private IList<byte> ReadAllAvailableAsBytes()
        {
            // Same divide-by-8 count as ReadRawStringImpl, but with no header handling.
            byte[] ret = new byte[m_ValueReader.Available / 8];
            for (int i = 0; i < ret.Length; ++i)
            {
                ret[i] = m_ValueReader.ReadByte();
            }
            return ret;
        }
        
        /// <summary>
        /// Reverses bytes[pos..pos+count-1] in place only on a little-endian runtime. On a
        /// big-endian runtime the stream order already matches BitConverter.
        /// </summary>
        private static void FromBigEndianToRuntimeEndianness(byte[] bytes, int pos, int count)
        {
            if(BitConverter.IsLittleEndian) 
                Array.Reverse(bytes, pos, count);
        }
    }
}
