using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.CommonInterface
{
	/// <summary>
	/// Navigate from a domain to a subnet
	/// </summary>
	public class DomainToSubnetNavigator : IDomainToSubnetNavigator
	{
		/// <summary>
		/// Gets the subnet of a domain
		/// </summary>
		/// <param name="domain"></param>
		/// <returns>The subnet </returns>
		public ICoreObject GetSubnet(ICoreObject domain)
		{
			// A null domain is rejected before any aspect is built. Each call creates a fresh
			// navigator aspect.
			if (domain == null)
			{
				throw new ArgumentNullException("domain");
			}
			return new DomainToSubnetNavigatorBLAspect().GetSubnetFromDomain(domain);
		}
	}
}
