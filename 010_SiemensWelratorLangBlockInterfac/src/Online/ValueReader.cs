using System;
using Siemens.Welrator.Lang.Model.DataType;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.Lang.BlockInterface.Online
{
    // Implements the interface IValueReader based on an ITisEndianBuffer
    // Avoids exposing caller to high level objects
    // Note: IValueReader has been implemented lazy on demand, so if more members are needed, they can be implemented on demand
    internal sealed partial class ValueReader : IValueReaderPrivate
    {
        private readonly EndianBufferValueReader m_ValueReader;

        // Position and size of current value in the Buffer
        private Int32 m_ValueStartOffset;
        private Int32 m_Size;

        // The endian buffer given to the reader must contain all values which can be read
        public ValueReader(ITisEndianBuffer buffer)
        {
            if (buffer == null)
                throw new ArgumentNullException("buffer");

            m_ValueReader = new EndianBufferValueReader(buffer);
            m_ValueReader.Rewind();

            m_ValueStartOffset = 0;
            // At first, the whole buffer is the current value.
            m_Size = (Int32)m_ValueReader.Available;
        }

        // set the start Position to offset and the max size to size;
        // subsequent read-calls refer to this value
        public void SetToValue(Int32 offset, Int32 size)
        {
            // Offsets and sizes are in the same unit as Available, and range checks compare them
            // directly. For example, offset 16 and size 8 need at least 24 available from the
            // start.
            if (offset < 0 || size <= 0)
                throw new ArgumentException("Cannot set reader to value with offset " + offset + " and size " + size);

            m_ValueReader.Rewind();
            if (m_ValueReader.Available < offset + size)
                throw new BlockInterfaceException("Value with offset " + offset + " and size " + size + " is out of range.");

            m_ValueReader.Seek(offset);
            m_ValueStartOffset = offset;
            m_Size = size;
        }

        public byte[] ReadString()
        {
            // Available counts bits. For example, 64 bits left gives an 8-byte string.
            var numOfBytes = (int)(Available / 8);
            return ReadBytes(numOfBytes);
        }

        public byte[] ReadWString()
        {
            var numOfBytes = (int)(Available / 8);
            var wstring = new Byte[numOfBytes];
            // Each UInt16 is written high byte first. An odd byte count would write past the array
            // on the last step.
            for (int i = 0; i < numOfBytes; i += 2)
            {
                var sig = (ushort)ReadUInt16();
                wstring[i] = (byte)(sig >> 8);
                wstring[i + 1] = (byte)(sig);
            }
            return wstring;
        }

        public S7DateTime ReadDateAndTime()
        {
            var s7DateTime = new S7DateTime();
            s7DateTime.year = ReadByte();
            s7DateTime.month = ReadByte();
            s7DateTime.day = ReadByte();
            s7DateTime.hours = ReadByte();
            s7DateTime.minutes = ReadByte();
            s7DateTime.seconds = ReadByte();
            s7DateTime.msecs = ReadByte();
            s7DateTime.ms_wd = ReadByte();

            return s7DateTime;
        }

        public S7DateLTime ReadDTL()
        {
            var newDTL = new S7DateLTime();
            newDTL.year = ReadUInt16();
            newDTL.month = ReadByte();
            newDTL.day = ReadByte();
            newDTL.weekday = ReadByte();
            newDTL.hours = ReadByte();
            newDTL.minutes = ReadByte();
            newDTL.seconds = ReadByte();
            newDTL.nanoseconds = ReadUInt32();

            return newDTL;
        }

        public S7Pointer ReadPointer()
        {
            var ptr = new S7Pointer();
            var val1 = ReadByte();
            var val2 = ReadByte();
            var val3 = ReadByte();
            var val4 = ReadByte();
            var val5 = ReadByte();
            var val6 = ReadByte();

            // The pointer is 6 bytes: a 2-byte DB number and a 4-byte area pointer, both
            // big-endian. For example, bytes 00 05 give DB number 5.
            ptr.DbNumber = (UInt16)((UInt16)(val1 << 8) | (UInt16)val2);
            ptr.Ptr = ((UInt32)val3 << 24) | ((UInt32)val4 << 16) | ((UInt32)val5 << 8) | ((UInt32)val6);

            return ptr;
        }

        public S7Any ReadAny()
        {
            var any = new S7Any();
            var val1 = ReadByte();
            var val2 = ReadByte();
            var val3 = ReadByte();
            var val4 = ReadByte();

            any.syntax_id = val1;
            any.datatyp = val2;
            // The ANY value is syntax ID, type, 2-byte big-endian count, and then the 6-byte
            // pointer, 10 bytes in all.
            any.count = (UInt16)((UInt16)((val3 << 8)) | (UInt16)val4);
            any.pointer_val = ReadPointer();

            return any;
        }

        public bool ReadBool()
        {
            if (Available < 1)
                throw new EndOfBufferException();
            return m_ValueReader.ReadBool();
        }

        // Functionality of EndianBufferValueReader is extended as follows:
        //  - EndianBufferValueReader can return a byte[]. But in this case it checks that we don't read outside the buffer;
        //  if this error occurs no data is read and null is returned.
        //  - here we limit ourself to not read behind this reader's buffer
        public byte[] ReadBytes(int byteCount)
        {
            if (byteCount <= 0)
                throw new ArgumentException("value <= 0", "byteCount");
            // Limits the read to this value's range, not to the whole buffer.
            if ((Available / 8) < byteCount)
                throw new EndOfBufferException();
            return m_ValueReader.ReadBytes(byteCount);
        }

        public void Rewind()
        {
            m_ValueReader.Seek(m_ValueStartOffset);
        }

        // position, relative to the values start offset
        public void Seek(Int64 offset)
        {
            // A size of zero or less turns off the bound check. Only offsets at or beyond the size
            // fail; negative ones pass.
            if (offset >= m_Size && m_Size > 0)
                throw new EndOfBufferException();
            m_ValueReader.Seek(m_ValueStartOffset + offset);
        }

        public Int64 Tell()
        {
            return m_ValueReader.Tell() - m_ValueStartOffset;
        }

        public Int64 Available
        {
            // The bits left in the current value, measured from the reader's absolute position.
            get { return m_ValueStartOffset + m_Size - m_ValueReader.Tell(); }
        }

        // Reading: called before reading a non-8 bit integer.
        // It checks for both, the buffer Size of m_Buffer and the valid buffer range of this reader.
        private T Read<T>(Func<T> readFunction, Int32 numOfBits)
        {
            // numOfBits is compared with Available, which is also counted in bits.
            if (Available < numOfBits)
                throw new EndOfBufferException();
            T value = readFunction();
            return value;
        }
    }
}
