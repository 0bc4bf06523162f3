/*
 * Exposes the controller interface's supported redundancy flags, forwarding each property to a
 * ControllerInterfaceSubmodule built from the repository. The submodule is created on the first
 * property read, whichever property it is, and every later read uses the same instance. A null
 * repository throws at construction, not at first use.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService
{
    internal class SupportedRedundancyRole : ISupportedRedundancyRole
    {
        private Lazy<IControllerInterfaceSubmodule> m_ControllerInterfaceSubmodule;

        public bool NotNormConform => m_ControllerInterfaceSubmodule.Value.NotNormConform;

        public bool NormConform => m_ControllerInterfaceSubmodule.Value.NormConform;

        public bool S1 => m_ControllerInterfaceSubmodule.Value.S1;

        public bool SwitchedS1 => m_ControllerInterfaceSubmodule.Value.SwitchedS1;

        public bool S2 => m_ControllerInterfaceSubmodule.Value.S2;

        public bool S2IDevice => m_ControllerInterfaceSubmodule.Value.S2IDevice;

        public bool R1 => m_ControllerInterfaceSubmodule.Value.R1;

        public bool R2 => m_ControllerInterfaceSubmodule.Value.R2;

        public SupportedRedundancyRole(ICheckSupportedConformityRepository repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            // The lambda captures the repository, so the repository stays referenced at least
            // until the lazy value is created.
            m_ControllerInterfaceSubmodule = new Lazy<IControllerInterfaceSubmodule>(() => new ControllerInterfaceSubmodule(repository));
        }
    }
}
