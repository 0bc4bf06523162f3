/*
 * Read-only view of a module's command version, session ID and ModuleStatus.
 */
using Siemens.Welrator.Safety.F_AL.BL.Implementations;

namespace Siemens.Welrator.Safety.F_AL.BL.Interfaces
{
    public interface IModuleInformation
    {
        ushort CommandVersion { get; }
        uint SessionId { get; }
        ModuleStatus ModuleStatus { get; }
    }
}
