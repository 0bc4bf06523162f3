/*
 * Decoded module information: status, the command version the module supports, and its last
 * session ID.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.DataRecords.FAddrModuleInfoDataRecords
{
    public interface IFAddrModuleInfoData
    {
        ModuleStatus ModuleStatus { get; }
        ushort CommandVersion { get; }
        uint SessionId { get; }
    }
}
