namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

    /// <summary>
    /// Reads an SDB 2003 (the configuration of an IO device) as the SDB generator lays it out: the main contents directory
    /// (64 bytes) points to the device data block and the AR table; the AR table's header (8 bytes) gives the count of
    /// ARs, and its pointers (relative to the table) lead to the communication data, the IOCR data, the address table and
    /// the parameter table, each a block that starts with its own length.
    /// </summary>
    public class SdbInterpreterRaw
    {
        private const int c_MainContentsLength = 64;
        private const int c_ArTableHeaderLength = 8;

        // Offsets of the pointers in the AR table: its header, then the table length and the count of pointers.
        private const int c_PointerCommunication = c_ArTableHeaderLength + 4;
        private const int c_PointerIOCRData = c_ArTableHeaderLength + 8;
        private const int c_PointerAddressTable = c_ArTableHeaderLength + 16;
        private const int c_PointerParameterTable = c_ArTableHeaderLength + 18;

        private readonly byte[] m_Sdb;

        public SdbInterpreterRaw(byte[] sdb)
        {
            m_Sdb = sdb ?? throw new ArgumentNullException(nameof(sdb));
        }

        internal MainContentStructSdb2003 MainContentsDictionary { get; private set; }

        internal IODeviceDataStruct IODeviceData { get; private set; }

        /// <summary>The count of ARs the AR table describes; 0 without an AR table.</summary>
        public int ArCount { get; private set; }

        internal IList<CommunicationStruct> CommunicationData { get; } = new List<CommunicationStruct>();

        /// <summary>The IOCR data blocks (header and IOCR entries).</summary>
        public IList<byte[]> IOCRDataBlock { get; } = new List<byte[]>();

        internal IList<AddressTable> AddressTableData { get; } = new List<AddressTable>();

        /// <summary>The parameter tables (header and data sets), to which an address entry's ParameterDS is the offset.</summary>
        public IList<byte[]> ParameterTableBlock { get; } = new List<byte[]>();

        /// <summary>Reads the directory, the device data and, where there is one, the AR table with its blocks.</summary>
        public void Interpret()
        {
            if (m_Sdb.Length < c_MainContentsLength)
            {
                throw new ArgumentException("The SDB is shorter than its main contents directory.");
            }
            MainContentsDictionary = new MainContentStructSdb2003(Slice(0, c_MainContentsLength));
            IODeviceData = new IODeviceDataStruct(Block(MainContentsDictionary.IODevicePointer));

            CommunicationData.Clear();
            IOCRDataBlock.Clear();
            AddressTableData.Clear();
            ParameterTableBlock.Clear();
            int arTable = MainContentsDictionary.ARTablePointer;
            ArCount = arTable == 0 ? 0 : BufferManager.Read16(m_Sdb, arTable + 6);
            if (ArCount == 0)
            {
                return;
            }
            CommunicationData.Add(new CommunicationStruct(Block(arTable, c_PointerCommunication)));
            IOCRDataBlock.Add(Block(arTable, c_PointerIOCRData));
            AddressTableData.Add(new AddressTable(Block(arTable, c_PointerAddressTable)));
            ParameterTableBlock.Add(Block(arTable, c_PointerParameterTable));
        }

        /// <summary>The block of the AR table the pointer at the offset leads to.</summary>
        private byte[] Block(int arTable, int pointerOffset)
        {
            int pointer = BufferManager.Read16(m_Sdb, arTable + pointerOffset);
            if (pointer == 0)
            {
                throw new InvalidOperationException("The AR table of the SDB has no block at its pointer " + pointerOffset + ".");
            }
            return Block(arTable + pointer);
        }

        /// <summary>The block at the offset, as long as its first word says.</summary>
        private byte[] Block(int offset)
        {
            return Slice(offset, BufferManager.Read16(m_Sdb, offset));
        }

        private byte[] Slice(int offset, int length)
        {
            if (offset < 0 || length < 0 || offset + length > m_Sdb.Length)
            {
                throw new ArgumentException("The SDB ends within a block it points to.");
            }
            var block = new byte[length];
            Array.Copy(m_Sdb, offset, block, 0, length);
            return block;
        }
    }
}
