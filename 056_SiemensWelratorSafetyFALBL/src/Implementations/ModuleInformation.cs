/*
 * Holds a module's session id, status and command version, set only by the internal constructor,
 * which Factory.CreateModuleInformation calls.
 */
using Siemens.Welrator.Safety.F_AL.BL.Interfaces;

namespace Siemens.Welrator.Safety.F_AL.BL.Implementations
{
    public class ModuleInformation : IModuleInformation
    {
        public ushort CommandVersion { get; private set; }

        public uint SessionId { get; private set; }

        public ModuleStatus ModuleStatus { get; private set; }

        internal ModuleInformation(uint sessionId, ModuleStatus moduleStatus, ushort commandVersion)
        {
            this.SessionId = sessionId;
            this.ModuleStatus = moduleStatus;
            this.CommandVersion = commandVersion;
        }
    }
}
