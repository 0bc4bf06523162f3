/*
 * Gives a read-only bound property listing the sync domains linked to a subnet. The navigator is
 * injected and asked for domains of type Sync, and its list is returned unchanged as the property
 * value.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect
{
    internal class GetSyncDomainsFromSubnetBLAspect : IGetHandlerBLAspect
    {
        private readonly ISubnetToDomainNavigatorBLAspect s_SubnetToDomainNavigatorBLAspect;

        /// <summary>
        /// A null navigator is rejected at construction, so GetHandler can call it without a check.
        /// </summary>
        public GetSyncDomainsFromSubnetBLAspect(ISubnetToDomainNavigatorBLAspect subnetToDomainNavigatorBLAspect)
        {
            if (subnetToDomainNavigatorBLAspect == null)
            {
                throw new ArgumentNullException("subnetToDomainNavigatorBLAspect");
            }
            s_SubnetToDomainNavigatorBLAspect = subnetToDomainNavigatorBLAspect;
        }

        /// <summary>
        /// The adapter is ignored. With SubnetToDomainNavigatorBLAspect, each read gives a new list
        /// taken from the subnet's current links, and an empty list when no sync domain is linked.
        /// </summary>
        public object GetHandler(IPropertyAdapter adapter)
        {
            return s_SubnetToDomainNavigatorBLAspect.GetDomainsFromSubnet(AttributeValues.PnDomainType.Sync);
        }
    }
}
