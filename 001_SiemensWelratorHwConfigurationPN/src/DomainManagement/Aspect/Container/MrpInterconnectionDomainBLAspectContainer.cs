/*
 * Gives lazy access to the business-logic aspects of one MRP interconnection domain. Each getter
 * builds its aspect on the first read, stores it in a backing field and returns that same instance
 * on later reads. The two aspects are independent, so their getters can be called in any order.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container
{
    /// <summary>
    /// Holds the aspects of one MRP interconnection domain and creates each one on first access.
    /// </summary>
    internal class MrpInterconnectionDomainBLAspectContainer : IMrpInterconnectionDomainBLAspectContainer
    {
        private readonly IConfigBase m_MrpInterconnectionDomain;

        /// <summary>
        /// Built from the domain's config object rather than from the domain wrapper itself.
        /// </summary>
        private IGetSetHandlerBLAspect m_MrpInterconnectionConfPartlyOutsideOfProjectBLAspect;
        private IDefaultDomainBLAspect m_MrpInterconnectionDefaultDomainBLAspect;

        public MrpInterconnectionDomainBLAspectContainer(IConfigBase mrpInterconnectionDomain)
        {
            m_MrpInterconnectionDomain = mrpInterconnectionDomain;
        }

        public IGetSetHandlerBLAspect MrpInterconnectionConfPartlyOutsideOfProjectBLAspect
        {
            get
            {
                return m_MrpInterconnectionConfPartlyOutsideOfProjectBLAspect
                       ?? (m_MrpInterconnectionConfPartlyOutsideOfProjectBLAspect = new MrpInterconnectionConfPartlyOutsideOfProjectBLAspect(m_MrpInterconnectionDomain.ConfigObject));
            }
        }

        public IDefaultDomainBLAspect MrpInterconnectionDefaultDomainBLAspect
        {
            get
            {
                // The same aspect class the sync domain container builds with PnDomainType.Sync;
                // here it is given the wrapper and the MRP interconnection type.
                return m_MrpInterconnectionDefaultDomainBLAspect
                       ?? (m_MrpInterconnectionDefaultDomainBLAspect = new DefaultDomainBLAspect(m_MrpInterconnectionDomain, PnDomainType.MrpInterconnection));
            }
        }
    }
}
