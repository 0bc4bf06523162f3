/*
 * Builds the AR table data block in three parts: the base class's 8-byte header, a data area of
 * 16-bit fields (table length, pointer count and pointers), and the referenced tables appended as
 * raw sub-blocks. The constructor flags set the size of the data area. The Pointer properties only
 * store the values callers give them. Each Set method appends one table and grows BlockLength by
 * its size. ToByteArray emits header, data area and sub-blocks in that order, so the tables appear
 * in the order the Set methods were called.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    /// <summary>
    /// This structure represents a block containing all pointers for AR table data.
    /// </summary>
    internal class ARTableDataStruct : ARBlockStruct
    {
        /*
         * (Field Number)     Field Name                             Length
         *  E012-02   Length of AR table                              2 Octets
         *  E012-02   Count of pointers                               2 Octets
         *  E012-02   Pointer to communication related data           2 Octets
         *  E012-02   Pointer to configuration related data           2 Octets
         *  E012-02   Pointer to IOCR data                            2 Octets
         *  E012-02   Pointer to IOCR multicast data                  2 Octets
         *  E012-02   Pointer to AlarmCR data                         2 Octets
         *  E012-02   Pointer to RecordCR data                        2 octets
         *  E012-02   Pointer to address info table                  2 Octets
         *  E012-02   Pointer to parameter info table                 2 octets
         *  E012-02   Pointer to consistency info table              2 octets
         *  E012-02   Pointer to local SCF adaption table             2 Octets
         *  E012-02   Pointer to additional address info table       2 Octets
         *  E012-04   Pointer to AR record info table, optional       2 octets
         *  E012-04   Pointer to IR info block, optional              2 octets
         *  E012-04   Pointer to SR info block, optional              2 octets
         *  E012-05   Pointer to submodule properties, optional       2 octets
         *  E012-07   Pointer to RS info table, optional              2 octets
         */
        /// <summary>
        /// data structure
        /// </summary>
        private readonly byte[] data;

        /// <summary>
        /// Constructor.
        /// </summary>
        public ARTableDataStruct(bool generateWithIrInfoBlockPtr, bool generateWithSubmoduleProperties, bool generateRsInfoData, bool generatewithSrInfoData)
        {
            // Data area size in bytes. The checks run in this order and each true flag overwrites
            // the value, so the last true flag decides. For example, SR info and IR info alone
            // give 32, while generateRsInfoData set to true gives 40 whatever the other flags are.
            int length = 28;
            if (generatewithSrInfoData)
            {
                length = 32;
            }
            if (generateWithIrInfoBlockPtr)
            {
                length = 32;
            }
            if (generateWithSubmoduleProperties)
            {
                length = 36;
            }
            if (generateRsInfoData)
            {
                length = 40;
            }
            this.data = new byte[length];

            // Replaces the length of 8 set by the base constructor so that it covers the header
            // and the data area. With every flag false this is 8 + 28 = 36, and each later Set
            // call adds its table's size on top.
            this.BlockLength = this.header.Length + this.data.Length;
        }

        /// <summary>
        /// Unlike the base version, this puts the data area between the header and the sub-blocks,
        /// matching the header.Length + data.Length counted into BlockLength by the constructor.
        /// </summary>
        public override byte[] ToByteArray
        {
            get
            {
                List<byte> result = new List<byte>();
                result.AddRange(this.header);
                result.AddRange(this.data);
                foreach (byte[] subBlock in listSubBlocks)
                {
                    result.AddRange(subBlock);
                }
                return result.ToArray();
            }
        }

        /// <summary>
        /// Offset 0 of the data area. Nothing in this class fills it, so callers set it together
        /// with the count and the pointers below.
        /// </summary>
        public int ARTableLength
        {
            get { return this.data.Read16(0); }
            set { this.data.Write16(0, value); }
        }

        public int CountPointers
        {
            get { return this.data.Read16(2); }
            set { this.data.Write16(2, value); }
        }

        /// <summary>
        /// The pointer fields are plain stored values at fixed offsets. The caller must set them to
        /// match where each table lands among the sub-blocks, since the Set methods do not update
        /// them.
        /// </summary>
        public int PointerCommunication
        {
            get { return this.data.Read16(4); }
            set { this.data.Write16(4, value); }
        }

        public int PointerConfiguration
        {
            get { return this.data.Read16(6); }
            set { this.data.Write16(6, value); }
        }

        public int PointerIOCRData
        {
            get { return this.data.Read16(8); }
            set { this.data.Write16(8, value); }
        }

        public int PointerIOCRMulticastData
        {
            get { return this.data.Read16(10); }
            set { this.data.Write16(10, value); }
        }

        public int PointerAlarmCR
        {
            get { return this.data.Read16(12); }
            set { this.data.Write16(12, value); }
        }

        public int PointerRecordCR
        {
            get { return this.data.Read16(14); }
            set { this.data.Write16(14, value); }
        }

        public int PointerAddressTable
        {
            get { return this.data.Read16(16); }
            set { this.data.Write16(16, value); }
        }

        public int PointerParameterTable
        {
            get { return this.data.Read16(18); }
            set { this.data.Write16(18, value); }
        }

        public int PointerConsistencyTable
        {
            get { return this.data.Read16(20); }
            set { this.data.Write16(20, value); }
        }

        public int PointerLocalSCFAdaptionTable
        {
            get { return this.data.Read16(22); }
            set { this.data.Write16(22, value); }
        }

        public int PointerAdditionalAddressTable
        {
            get { return this.data.Read16(24); }
            set { this.data.Write16(24, value); }
        }

        /// <summary>
        /// Offset 26 lies inside even the 28-byte base data area, so this field exists for every
        /// flag combination.
        /// </summary>
        public int PointerARRecordTable
        {
            get { return this.data.Read16(26); }
            set { this.data.Write16(26, value); }
        }

        /// <summary>
        /// Offset 28 is past the end of the 28-byte data area, so this field needs a constructor
        /// flag that enlarged the area to at least 32 bytes.
        /// </summary>
        public int PointerIRInfoData
        {
            get { return this.data.Read16(28); }
            set { this.data.Write16(28, value); }
        }

        /// <summary>
        /// Offset 30 is the last field covered by a 32-byte data area.
        /// </summary>
        public int PointerSRInfoData
        {
            get { return this.data.Read16(30); }
            set { this.data.Write16(30, value); }
        }

        /// <summary>
        /// Uses offset 34, not 32, so nothing here writes bytes 32 and 33. It needs a data area of
        /// at least 36 bytes.
        /// </summary>
        public int PointerSubmoduleProperties
        {
            get { return this.data.Read16(34); }
            set { this.data.Write16(34, value); }
        }

        /// <summary>
        /// Offset 36 is inside the data area only when generateRsInfoData gave it 40 bytes.
        /// </summary>
        public int PointerRsInfoTable
        {
            get { return this.data.Read16(36); }
            set { this.data.Write16(36, value); }
        }

        /// <summary>
        /// Each Set method appends the array to the shared sub-block list and adds its length to
        /// BlockLength. A null array is ignored. Unlike the base AddSubblock, an empty array is
        /// still appended and BlockCount is not changed.
        /// </summary>
        public void SetCommunication(byte[] value)
        {
            if (value == null) return;
            // The array reference itself is stored, so changes the caller makes to it before
            // ToByteArray show up in the output.
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetConfiguration(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetIOCRData(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetIOCRMulticastData(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetAlarmCRData(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetRecordCRData(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetAddressTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetParameterTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetConsistencyTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetLocalSCFAdaptionTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetAdditionalAddressTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetARRecordTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        /// <summary>
        /// The method name does not fix a position. The table goes right after whatever was set
        /// before it, so call order decides its offset.
        /// </summary>
        public void SetIRInfoBlock(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetSRInfoData(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        public void SetSubmoduleProperties(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }

        /// <summary>
        /// As with the other Set methods, calling it twice appends the table twice and counts both
        /// lengths in BlockLength.
        /// </summary>
        public void SetRsInfoTable(byte[] value)
        {
            if (value == null) return;
            this.listSubBlocks.Add(value);
            this.BlockLength += value.Length;
        }
    }
}
