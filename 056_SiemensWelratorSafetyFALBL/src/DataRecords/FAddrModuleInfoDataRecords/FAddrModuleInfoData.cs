using System;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;
using Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords
{
    /// <summary>
    /// Immutable snapshot of a module status reply, copied once from a parser. Later reads never
    /// touch the raw record.
    /// </summary>
    public class FAddrModuleInfoData : IFAddrModuleInfoData
    {
        /// <summary>
        /// Session ID of the last F-AL start in the F-module
        /// </summary>
        public UInt32 SessionId { get; private set; }

        /// <summary>
        /// Indicates whether F-address is consistent in whole system
        /// </summary>
        public ModuleStatus ModuleStatus { get; private set; }

        /// <summary>
        /// Protocol version that is supported by the F-module
        /// </summary>
        public UInt16 CommandVersion { get; private set; }

        /// <summary>
        /// All three fields are read here, so a wrong command version or an unknown status code
        /// fails at construction rather than on first use.
        /// </summary>
        public FAddrModuleInfoData(IFAddrModuleInfoDataRecordParser fAddrModuleInfoDataRecordParser)
        {
            try
            {
                SessionId = fAddrModuleInfoDataRecordParser.SessionId;
                ModuleStatus = fAddrModuleInfoDataRecordParser.ModuleStatus;
                CommandVersion = fAddrModuleInfoDataRecordParser.CommandVersion;
            }
            catch (Exception e) when (!(e is FAL_Exception))
            {
                throw new FAL_Exception("Invalid DataRecord", e);
            }
        }
    }
}
