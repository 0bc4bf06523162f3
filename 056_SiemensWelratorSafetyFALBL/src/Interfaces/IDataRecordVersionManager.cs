/*
 * Maps each data record kind (cancel, LED flash, module info, set valid, start timer, IuM0) to its
 * record index, to the header written for a given version, and to the version read from a parsed
 * header. Most header getters take a ushort command version, while the IuM0 header getter takes an
 * int record version.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.DataRecordHeaders;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IDataRecordVersionManager
    {
        int GetFAddrCancelDataRecordIndex();
        IDataRecordHeader GetFAddrCancelHeader(ushort commandVersion);
        int GetFAddrCancelDataRecordVersion(IDataRecordHeaderParser dataRecordHeader);
        int GetFAddrLedFlashDataRecordIndex();
        IDataRecordHeader GetFAddrLedFlashHeader(ushort commandVersion);
        int GetFAddrLedFlashDataRecordVersion(IDataRecordHeaderParser dataRecordHeader);
        int GetFAddrModuleInfoDataRecordIndex();
        IDataRecordHeader GetFAddrModuleInfoHeader(ushort commandVersion);
        /// <summary>
        /// Unlike the other version getters, reads from the raw record bytes instead of a header
        /// parser and returns a ushort command version.
        /// </summary>
        ushort GetFAddrModuleInfoCommandVersion(List<byte> dataRecord);
        int GetFAddrSetValidDataRecordIndex();
        IDataRecordHeader GetFAddrSetValidHeader(ushort commandVersion);
        int GetFAddrSetValidDataRecordVersion(IDataRecordHeaderParser dataRecordHeader);
        int GetFAddrStartTimerDataRecordIndex();
        IDataRecordHeader GetFAddrStartTimerHeader(ushort commandVersion);
        int GetFAddrStartTimerDataRecordVersion(IDataRecordHeaderParser dataRecordHeader);
        int GetIuM0DataRecordIndex();
        IDataRecordHeader GetIuM0Header(int dataRecordVersion);
        int GetIuM0DataRecordVersion(IDataRecordHeaderParser dataRecordHeader);
    }
}
