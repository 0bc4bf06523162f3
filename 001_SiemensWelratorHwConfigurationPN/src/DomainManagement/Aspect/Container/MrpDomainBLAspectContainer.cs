/*
 * Gives one MRP domain's business-logic aspects, each built on first read of its property and
 * cached in a field so that later reads return the same instance. Most aspects take the domain
 * itself; the manager-outside-project aspect takes the domain's ConfigObject instead. The
 * default-domain handler is built on the default-domain aspect (typed as the MRP domain type), so
 * both share one instance whichever is read first.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container
{
    /// <summary>
    /// Holds the aspects of one MRP domain and creates each one on first access.
    /// </summary>
    internal class MrpDomainBLAspectContainer : IMrpDomainBLAspectContainer
    {
        /// <summary>
        /// Passed to every aspect as given; the constructor does not check it for null.
        /// </summary>
        private readonly IConfigBase m_MrpDomain;

        private IGetHandlerBLAspect m_MrpDomainConvertedNameBLAspect;
        private IGetSetHandlerBLAspect m_MrpDomainNameBLAspect;
        private IGetSetHandlerBLAspect m_ManagerOutsideOfProjectBLAspect;
        private IDefaultDomainBLAspect m_MrpDefaultDomainBLAspect;
        /// <summary>
        /// Wraps the very instance held in m_MrpDefaultDomainBLAspect, not a separate one.
        /// </summary>
        private IGetSetHandlerBLAspect m_DefaultDomainHandlerBLAspect;

        public MrpDomainBLAspectContainer(IConfigBase mrpDomain)
        {
            m_MrpDomain = mrpDomain;
        }

        public IGetHandlerBLAspect MrpDomainConvertedNameBLAspect
        {
            // The ?? with assignment creates the aspect only while the field is null; afterwards
            // the cached one is returned.
            get { return m_MrpDomainConvertedNameBLAspect ?? (m_MrpDomainConvertedNameBLAspect = new MrpDomainConvertedNameBLAspect(m_MrpDomain)); }
        }

        public IGetSetHandlerBLAspect MrpDomainNameBLAspect
        {
            get { return m_MrpDomainNameBLAspect ?? (m_MrpDomainNameBLAspect = new MrpDomainNameBLAspect(m_MrpDomain)); }
        }

        public IGetSetHandlerBLAspect ManagerOutsideOfProjectBLAspect
        {
            get { return m_ManagerOutsideOfProjectBLAspect ?? (m_ManagerOutsideOfProjectBLAspect = new ManagerOutsideOfProjectBLAspect(m_MrpDomain.ConfigObject)); }
        }

        public IDefaultDomainBLAspect MrpDefaultDomainBLAspect
        {
            get { return m_MrpDefaultDomainBLAspect ?? (m_MrpDefaultDomainBLAspect = new DefaultDomainBLAspect(m_MrpDomain, PnDomainType.Mrp)); }
        }

        public IGetSetHandlerBLAspect DefaultDomainHandlerBLAspect
        {
            // Reads the property, not the field, so the default-domain aspect is created here if
            // it does not exist yet.
            get { return m_DefaultDomainHandlerBLAspect ?? (m_DefaultDomainHandlerBLAspect = new DefaultDomainHandlerBLAspect(MrpDefaultDomainBLAspect)); }
        }
    }
}
