/*
 * Declares the step from a domain back to its subnet, both given as ICoreObject.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface
{
    internal interface IDomainToSubnetNavigatorBLAspect
    {
        ICoreObject GetSubnetFromDomain(ICoreObject domain);
    }
}
