/*
 * Contract of the per-version module-information parsers; reading any property can throw on an
 * unexpected value.
 */
using System;
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords
{
    public interface IFAddrModuleInfoDataRecordParser
    {
        UInt32 SessionId { get; }
        UInt16 CommandVersion { get; }
        ModuleStatus ModuleStatus { get; }
    }
}
