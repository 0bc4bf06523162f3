// Stand-in for the host framework: the modules framework's command handler of a CPU's user management settings, which the
// security wizard's user management and connection server pages read the settings through. Here the settings are the CPU
// common module's attributes of the same names (not set: off, empty, disconnected); it reads and writes them and connects to
// no server.
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.ModulesFramework;

namespace Start.Jobs
{
    sealed class HwUmcCommandHandler : IUmcCommandHandlerFactory
    {
        /// <summary>The user management settings of a CPU, with the value a setting not set reads as.</summary>
        static readonly Dictionary<string, object> s_Properties = new Dictionary<string, object>
        {
            ["LocalUserConfiguration"] = false,
            ["CentralUserConfiguration"] = false,
            ["UmcServerAddress"] = string.Empty,
            ["UmcServerID"] = string.Empty,
            ["UmcTrustedCertificateIds"] = string.Empty,
            ["UmcConnectionState"] = 0u,
        };

        public IUmcCommandHandler Create(ICoreObject cpuCommon) => new Handler(cpuCommon);

        sealed class Handler : IUmcCommandHandler
        {
            readonly ICoreObject m_CpuCommon;

            internal Handler(ICoreObject cpuCommon)
            {
                m_CpuCommon = cpuCommon;
            }

            public IDictionary<string, IPropertyAdapter> GetProperties() => HwAccessControl.Adapters(m_CpuCommon, s_Properties);
        }
    }
}
