/*
 * Converts between raw data records, held as List<byte>, and typed data objects. The Get...Data
 * methods parse a received record into a typed result, and the F-parameter and F-base-ID variants
 * also take the offline values that the online record content is set against. The Get...DataRecord
 * methods work the other way, building a byte record to send from a typed data object and a
 * command version.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrLedFlashDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrSetValidDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrStartTimerDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FBaseIdParameterDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FParameterDataRecords;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.IuM0DataRecords;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IDataRecordManager
    {
        IIuM0Data GetIuM0Data(List<byte> dataRecord);

        IFAddrModuleInfoData GetFAddrModuleInfoData(List<byte> dataRecord);

        IFParameterData GetFParameterData(List<byte> dataRecord, ushort offlineFSourceAddress,
            ushort offlineFDestinationAddress, uint offlineFParCrc);

        IFBaseIdParameterData GetFBaseIdParameterData(List<byte> dataRecord, long offlineFBaseId,
            uint offlineFBaseIdCrc);

        List<byte> GetFAddrLedFlashDataRecord(IFAddrLedFlashData fAddrLedFlashData, ushort commandVersion);

        /// <summary>
        /// The cancel record is built from the command version alone, with no data object.
        /// </summary>
        List<byte> GetFAddrCancelDataRecord(ushort commandVersion);

        List<byte> GetFAddrSetValidDataRecord(IFAddrSetValidData fAddrSetValidData, ushort commandVersion);

        List<byte> GetFAddrStartTimerDataRecord(IFAddrStartTimerData fAddrStartTimerData, ushort commandVersion);
    }
}
