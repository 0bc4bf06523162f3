using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;
using PnDomainType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnDomainType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Navigate from Subnet to Domains.
	/// </summary>
	public class SubnetToDomainNavigator : ISubnetToDomainNavigator
	{
		/// <summary>
		/// Gets the MRP domains of a subnet
		/// </summary>
		/// <returns>A CoreObject List of the MRP domains</returns>
		public IList<ICoreObject> GetMrpDomains(ICoreObject subnet)
		{
			// Each call builds a new aspect. The two methods differ only in the domain type passed
			// to GetDomainsFromSubnet.
			SubnetToDomainNavigatorBLAspect subnetToDomainNavigatorBLAspect = new SubnetToDomainNavigatorBLAspect(subnet);
			return subnetToDomainNavigatorBLAspect.GetDomainsFromSubnet(PnDomainType.MrpDomain);
		}

		/// <summary>
		/// Gets the Sync domains of a subnet
		/// </summary>
		/// <returns>A CoreObject List of the sync domains</returns>
		public IList<ICoreObject> GetSyncDomains(ICoreObject subnet)
		{
			SubnetToDomainNavigatorBLAspect subnetToDomainNavigatorBLAspect = new SubnetToDomainNavigatorBLAspect(subnet);
			return subnetToDomainNavigatorBLAspect.GetDomainsFromSubnet(PnDomainType.SyncDomain);
		}

	}
}
