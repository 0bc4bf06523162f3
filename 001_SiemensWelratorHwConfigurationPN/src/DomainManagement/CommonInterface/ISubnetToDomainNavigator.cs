/*
 * Declares lookups from a subnet to its MRP domains and to its sync domains, each returned as a
 * list of core objects.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Finds the domains of a subnet.</summary>
    public interface ISubnetToDomainNavigator
    {
        IList<ICoreObject> GetMrpDomains(ICoreObject subnet);

        IList<ICoreObject> GetSyncDomains(ICoreObject subnet);
    }
}
