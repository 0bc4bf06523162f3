/*
 * Gives lazy access to the business-logic aspects of one subnet, creating each on the first read
 * of its property and caching it in a backing field. The subnet-to-domain navigator is the hub.
 * The MRP and sync domain getters build their handlers from that property rather than from the
 * subnet, so all three share one navigator instance. The validator works straight from the subnet.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container
{
    /// <summary>
    /// Holds the aspects of one subnet (its domains and their validation) and creates each one on first access.
    /// </summary>
    internal class SubnetBLAspectContainer : ISubnetBLAspectContainer
    {
        private readonly ICoreObject m_Subnet;

        /// <summary>
        /// The cached navigator, which is also handed to both domain handler getters below.
        /// </summary>
        private ISubnetToDomainNavigatorBLAspect m_GetDomainSubnetBLAspect;
        private IGetHandlerBLAspect m_GetMrpDomainFromSubnetHandlerBLAspect;
        private IGetHandlerBLAspect m_GetSyncDomainFromSubnetHandlerBLAspect;
        private IDomainValidatorBLAspect m_DomainValidatorBLAspect;

        public SubnetBLAspectContainer(ICoreObject subnet)
        {
            m_Subnet = subnet;
        }

        public ISubnetToDomainNavigatorBLAspect GetDomainSubnetBLAspect
        {
            get { return m_GetDomainSubnetBLAspect ?? (m_GetDomainSubnetBLAspect = new SubnetToDomainNavigatorBLAspect(m_Subnet)); }
        }

        public IGetHandlerBLAspect GetMrpDomainFromSubnetHandlerBLAspect
        {
            // Reading GetDomainSubnetBLAspect here creates the navigator first if it is still
            // missing, so this getter and the sync one can be called in any order.
            get { return m_GetMrpDomainFromSubnetHandlerBLAspect ?? (m_GetMrpDomainFromSubnetHandlerBLAspect = new GetMrpDomainsFromSubnetBLAspect(GetDomainSubnetBLAspect)); }
        }

        public IGetHandlerBLAspect GetSyncDomainFromSubnetHandlerBLAspect
        {
            get { return m_GetSyncDomainFromSubnetHandlerBLAspect ?? (m_GetSyncDomainFromSubnetHandlerBLAspect = new GetSyncDomainsFromSubnetBLAspect(GetDomainSubnetBLAspect)); }
        }

        public IDomainValidatorBLAspect DomainValidatorBLAspect
        {
            get { return m_DomainValidatorBLAspect ?? (m_DomainValidatorBLAspect = new DomainValidatorBLAspect(m_Subnet)); }
        }
    }
}
