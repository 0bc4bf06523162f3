/*
 * Answers the different-MRP-domain question for a controller interface submodule. It makes that
 * submodule itself the one whose PnMrpDifferentDomainsSupported attribute the base class reads,
 * and a null submodule is rejected.
 */
using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed
{
    internal class ControllerDifferentMrpDomainSupported : BaseDifferentMrpDomainSupported, IDifferentMrpDomainSupported
    {
        public ControllerDifferentMrpDomainSupported(IConfigBase centralInterfaceSubmodule)
        {
            if (centralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("centralInterfaceSubmodule");
            }
            CentralInterfaceSubmodule = centralInterfaceSubmodule;
        }
    }
}
