/*
 * Holds a fixed in-memory table, built once in the constructor, of the data record index and the
 * supported header variants for six record kinds: the IuM0 record, the F-address module info
 * record and four F-address commands. Callers ask for a record's index, for a header object
 * matching a given version, or map a parsed header back to its version. Each lookup walks the list
 * of variants in order and throws FAL_Exception when no entry matches. The shown code sets the
 * table only during construction, so one instance can serve any number of lookups.
 */
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class DataRecordVersionManager : IDataRecordVersionManager
    {
        #region Private classes

        /// <summary>
        /// Header layout of a plain data record: block type, block length and record version, fixed
        /// once the object is built.
        /// </summary>
        private class DataRecordHeaderData
        {
            #region Internal Properties

            internal ushort BlockType { get; }

            internal ushort BlockLength { get; }

            internal ushort DataRecordVersion { get; }

            #endregion

            #region Constructors

            internal DataRecordHeaderData(ushort blockType, ushort blockLength, ushort dataRecordVersion)
            {
                this.BlockType = blockType;
                this.BlockLength = blockLength;
                this.DataRecordVersion = dataRecordVersion;
            }

            #endregion
        }

        /// <summary>
        /// Header layout of an F-address command record: the same three 16-bit values as
        /// DataRecordHeaderData, but keyed by command id and command version.
        /// </summary>
        private class FAddrDataRecordHeaderData
        {
            #region Internal Properties

            internal ushort CommandId { get; }

            internal ushort BlockLength { get; }

            internal ushort CommandVersion { get; }

            #endregion

            #region Constructors

            internal FAddrDataRecordHeaderData(ushort commandId, ushort blockLength, ushort commandVersion)
            {
                this.CommandId = commandId;
                this.BlockLength = blockLength;
                this.CommandVersion = commandVersion;
            }

            #endregion
        }

        /// <summary>
        /// One record kind: the index it is read or written under, and its supported header
        /// variants, which lookups search in list order.
        /// </summary>
        private class ProfinetDataRecordInfo
        {
            #region Internal Properties

            internal List<DataRecordHeaderData> Headers { get; } = new List<DataRecordHeaderData>();

            internal int Index { get; set; }

            #endregion
        }

        /// <summary>
        /// Same shape as ProfinetDataRecordInfo but with F-address command headers, which selects
        /// the F-address overloads of the lookup helpers.
        /// </summary>
        private class ProfinetFAddrDataRecordInfo
        {
            #region Internal Properties

            internal List<FAddrDataRecordHeaderData> Headers { get; } = new List<FAddrDataRecordHeaderData>();

            internal int Index { get; set; }

            #endregion
        }


        #endregion

        private ProfinetDataRecordInfo _iuM0DataRecordInfo;

        private ProfinetDataRecordInfo _fAddrModuleInfoDataRecordInfo;

        private ProfinetFAddrDataRecordInfo _fAddrCancelDataRecordInfo;

        private ProfinetFAddrDataRecordInfo _fAddrLedFlashDataRecordInfo;

        private ProfinetFAddrDataRecordInfo _fAddrSetValidDataRecordInfo;

        private ProfinetFAddrDataRecordInfo _fAddrStartTimerDataRecordInfo;

        /// <summary>
        /// Builds every table entry. All lookups dereference these six fields, so each Init call
        /// must stay here before any lookup runs.
        /// </summary>
        internal DataRecordVersionManager()
        {
            this.InitIuM0DataRecordInfo();
            this.InitFAddrModuleInfoDataRecordInfo();
            this.InitFAddrCancelDataRecordInfo();
            this.InitFAddrLedFlashDataRecordInfo();
            this.InitFAddrSetValidDataRecordInfo();
            this.InitFAddrStartTimerDataRecordInfo();
        }

        /// <summary>
        /// Three versions, 0x100 to 0x300, that differ only in the version word; a parsed header
        /// must also match type 0x20 and length 0x38 exactly to be accepted.
        /// </summary>
        private void InitIuM0DataRecordInfo()
        {
            this._iuM0DataRecordInfo = new ProfinetDataRecordInfo();
            this._iuM0DataRecordInfo.Index = 45040;
            this._iuM0DataRecordInfo.Headers.Add(new DataRecordHeaderData(0x20, 0x38, 0x100));
            this._iuM0DataRecordInfo.Headers.Add(new DataRecordHeaderData(0x20, 0x38, 0x200));
            this._iuM0DataRecordInfo.Headers.Add(new DataRecordHeaderData(0x20, 0x38, 0x300));
        }

        /// <summary>
        /// Uses the plain header type, so header lookups for this record resolve to the int
        /// overload and return a DataRecordHeader rather than an FAddrDataRecordHeader.
        /// </summary>
        private void InitFAddrModuleInfoDataRecordInfo()
        {
            this._fAddrModuleInfoDataRecordInfo = new ProfinetDataRecordInfo();
            this._fAddrModuleInfoDataRecordInfo.Index = 242;
            this._fAddrModuleInfoDataRecordInfo.Headers.Add(new DataRecordHeaderData(0x00, 0x06, 0x100));
            this._fAddrModuleInfoDataRecordInfo.Headers.Add(new DataRecordHeaderData(0x00, 0x06, 0x200));
            this._fAddrModuleInfoDataRecordInfo.Headers.Add(new DataRecordHeaderData(0x00, 0x06, 0x300));
        }

        private void InitFAddrCancelDataRecordInfo()
        {
            this._fAddrCancelDataRecordInfo = new ProfinetFAddrDataRecordInfo();
            // All five F-address record kinds use index 242; within these tables only their header
            // contents differ.
            this._fAddrCancelDataRecordInfo.Index = 242;
            this._fAddrCancelDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xfefe, 0x02, 0x100));
            this._fAddrCancelDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xfefe, 0x02, 0x200));
            this._fAddrCancelDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xfefe, 0x02, 0x300));
        }

        private void InitFAddrLedFlashDataRecordInfo()
        {
            this._fAddrLedFlashDataRecordInfo = new ProfinetFAddrDataRecordInfo();
            this._fAddrLedFlashDataRecordInfo.Index = 242;
            // Block length grows with the command version (0x1D, 0x24, 0x2C), so the header
            // returned for a version carries that version's length.
            this._fAddrLedFlashDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x98A8, 0x1D, 0x100));
            this._fAddrLedFlashDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x98A8, 0x24, 0x200));
            this._fAddrLedFlashDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x98A8, 0x2C, 0x300));
        }

        private void InitFAddrSetValidDataRecordInfo()
        {
            this._fAddrSetValidDataRecordInfo = new ProfinetFAddrDataRecordInfo();
            this._fAddrSetValidDataRecordInfo.Index = 242;
            this._fAddrSetValidDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x1F1F, 0x1D, 0x100));
            this._fAddrSetValidDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x1F1F, 0x24, 0x200));
            this._fAddrSetValidDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0x1F1F, 0x2C, 0x300));
        }

        private void InitFAddrStartTimerDataRecordInfo()
        {
            this._fAddrStartTimerDataRecordInfo = new ProfinetFAddrDataRecordInfo();
            this._fAddrStartTimerDataRecordInfo.Index = 242;
            this._fAddrStartTimerDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xD110, 0x1D, 0x100));
            // At versions 0x200 and 0x300 the start timer lengths (0x20, 0x28) differ from the LED
            // flash and set-valid lengths (0x24, 0x2C).
            this._fAddrStartTimerDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xD110, 0x20, 0x200));
            this._fAddrStartTimerDataRecordInfo.Headers.Add(new FAddrDataRecordHeaderData(0xD110, 0x28, 0x300));
        }

        /// <summary>
        /// Returns a new FAddrDataRecordHeader for the first entry whose command version equals the
        /// request. Example: 0x200 on the LED flash table yields id 0x98A8 and length 0x24, while
        /// 0x400 matches nothing and throws "Command version 0x400 not supported".
        /// </summary>
        private IDataRecordHeader GetDataRecordHeaderByCommandVersion(ushort commandVersion, ProfinetFAddrDataRecordInfo profinetDataRecordInfo)
        {
            foreach (var header in profinetDataRecordInfo.Headers)
            {
                if (header.CommandVersion == commandVersion)
                {
                    return new FAddrDataRecordHeader(header.CommandId, header.BlockLength, header.CommandVersion);
                }
            }

            throw new FAL_Exception(string.Format("Command version 0x{0:X} not supported", commandVersion));
        }

        /// <summary>
        /// Overload resolution picks this method because the second argument is a
        /// ProfinetDataRecordInfo; a ushort version from GetFAddrModuleInfoHeader widens to int.
        /// The error message prints the version in decimal, so 0x400 appears as 1024.
        /// </summary>
        private IDataRecordHeader GetDataRecordHeaderByCommandVersion(int dataRecordVersion, ProfinetDataRecordInfo profinetDataRecordInfo)
        {
            foreach (var header in profinetDataRecordInfo.Headers)
            {
                if (header.DataRecordVersion == dataRecordVersion)
                {
                    return new DataRecordHeader(header.BlockType, header.BlockLength, header.DataRecordVersion);
                }
            }

            throw new FAL_Exception(string.Format("dataRecordVersion {0} not supported", dataRecordVersion));
        }

        private int GetDataRecordVersionByHeader(IDataRecordHeaderParser header, ProfinetFAddrDataRecordInfo profiNetVersions)
        {
            throw new FAL_Exception("dataRecordVersion not supported");
        }

        /// <summary>
        /// Accepts a parsed header only if block type, block length and version all equal those of
        /// one entry; the parser's CommandId is compared against BlockType. Example: an IuM0 header
        /// 0x20, 0x38, 0x200 returns 0x200 (512), and the same header with length 0x30 throws.
        /// </summary>
        private int GetDataRecordVersionByHeader(IDataRecordHeaderParser header, ProfinetDataRecordInfo profiNetVersions)
        {
            foreach (var info in profiNetVersions.Headers)
            {
                if (info.BlockType == header.CommandId && info.BlockLength == header.BlockLength && info.DataRecordVersion == header.CommandVersion)
                {
                    return info.DataRecordVersion;
                }
            }

            throw new FAL_Exception(string.Format("header.Version {0} with header.CommandId {1} and header.BlockLength {2} not supported", header.CommandVersion, header.CommandId, header.BlockLength));
        }

        /// <summary>
        /// Reads the 16-bit value at position 4 of the raw record through RecordTools, so the
        /// record must be long enough to hold it.
        /// </summary>
        private ushort GetCommandVersionByDataRecord(List<byte> dataRecord)
        {
            return RecordTools.GetNumericValueFromDataRecord<ushort>(dataRecord, 4);
        }

        /// <summary>
        /// Each index getter returns the fixed index set in the matching Init method.
        /// </summary>
        public int GetFAddrCancelDataRecordIndex()
        {
            return this._fAddrCancelDataRecordInfo.Index;
        }

        public IDataRecordHeader GetFAddrCancelHeader(ushort commandVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(commandVersion, this._fAddrCancelDataRecordInfo);
        }

        public int GetFAddrCancelDataRecordVersion(IDataRecordHeaderParser dataRecordHeader)
        {
            return this.GetDataRecordVersionByHeader(dataRecordHeader, this._fAddrCancelDataRecordInfo);
        }

        public int GetFAddrLedFlashDataRecordIndex()
        {
            return this._fAddrLedFlashDataRecordInfo.Index;
        }

        public IDataRecordHeader GetFAddrLedFlashHeader(ushort commandVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(commandVersion, this._fAddrLedFlashDataRecordInfo);
        }

        public int GetFAddrLedFlashDataRecordVersion(IDataRecordHeaderParser dataRecordHeader)
        {
            return this.GetDataRecordVersionByHeader(dataRecordHeader, this._fAddrLedFlashDataRecordInfo);
        }

        public int GetFAddrModuleInfoDataRecordIndex()
        {
            return this._fAddrModuleInfoDataRecordInfo.Index;
        }

        public IDataRecordHeader GetFAddrModuleInfoHeader(ushort commandVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(commandVersion, this._fAddrModuleInfoDataRecordInfo);
        }

        /// <summary>
        /// Unlike the other kinds, the module info version comes straight from the raw record
        /// bytes, not from a parsed header.
        /// </summary>
        public ushort GetFAddrModuleInfoCommandVersion(List<byte> dataRecord)
        {
            return this.GetCommandVersionByDataRecord(dataRecord);
        }

        public int GetFAddrSetValidDataRecordIndex()
        {
            return this._fAddrSetValidDataRecordInfo.Index;
        }

        public IDataRecordHeader GetFAddrSetValidHeader(ushort commandVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(commandVersion, this._fAddrSetValidDataRecordInfo);
        }

        public int GetFAddrSetValidDataRecordVersion(IDataRecordHeaderParser dataRecordHeader)
        {
            return this.GetDataRecordVersionByHeader(dataRecordHeader, this._fAddrSetValidDataRecordInfo);
        }

        public int GetFAddrStartTimerDataRecordIndex()
        {
            return this._fAddrStartTimerDataRecordInfo.Index;
        }

        public IDataRecordHeader GetFAddrStartTimerHeader(ushort commandVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(commandVersion, this._fAddrStartTimerDataRecordInfo);
        }

        public int GetFAddrStartTimerDataRecordVersion(IDataRecordHeaderParser dataRecordHeader)
        {
            return this.GetDataRecordVersionByHeader(dataRecordHeader, this._fAddrStartTimerDataRecordInfo);
        }

        public int GetIuM0DataRecordIndex()
        {
            return this._iuM0DataRecordInfo.Index;
        }

        /// <summary>
        /// Because the version is an int, this call uses the plain-record lookup and returns a
        /// DataRecordHeader.
        /// </summary>
        public IDataRecordHeader GetIuM0Header(int dataRecordVersion)
        {
            return this.GetDataRecordHeaderByCommandVersion(dataRecordVersion, this._iuM0DataRecordInfo);
        }

        public int GetIuM0DataRecordVersion(IDataRecordHeaderParser dataRecordHeader)
        {
            return this.GetDataRecordVersionByHeader(dataRecordHeader, this._iuM0DataRecordInfo);
        }
    }
}
