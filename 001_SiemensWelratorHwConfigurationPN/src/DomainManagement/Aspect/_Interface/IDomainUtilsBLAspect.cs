/*
 * Declares a sync-domain test for a domain and the name of the domain relation.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainUtilsBLAspect
    {
        bool IsSyncDomain(ICoreObject domain);
        string GetDomainRelationName();
    }
}
