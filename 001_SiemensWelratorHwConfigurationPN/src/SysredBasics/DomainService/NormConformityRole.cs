/*
 * Tells whether the decentral interface is norm-conform by forwarding to a
 * DecentralInterfaceSubmodule built from the repository. The submodule is created lazily on the
 * first NormConform read and reused after that. A null repository throws at construction.
 */
using System;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.Repository;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysredBasics.DomainService
{
    internal class NormConformityRole : INormConformityRole
    {
        private Lazy<IDecentralInterfaceSubmodule> m_DecentralInterfaceSubmodule;

        public bool NormConform => m_DecentralInterfaceSubmodule.Value.NormConform;

        public NormConformityRole(ICheckSupportedConformityRepository repository)
        {
            if (repository == null)
            {
                throw new ArgumentNullException(nameof(repository));
            }

            m_DecentralInterfaceSubmodule = new Lazy<IDecentralInterfaceSubmodule>(() => new DecentralInterfaceSubmodule(repository));
        }
    }
}
