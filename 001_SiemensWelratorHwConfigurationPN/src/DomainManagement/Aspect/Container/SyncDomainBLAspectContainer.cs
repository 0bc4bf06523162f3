/*
 * Gives lazy access to the business-logic aspects of one sync domain. Each getter creates its
 * aspect on first read, keeps it in a backing field and returns the cached instance afterwards.
 * Four aspects are built from the domain wrapper and two (high performance and fast forwarding)
 * from its config object. The default-domain handler wraps the aspect obtained through the
 * SyncDefaultDomainBLAspect property, so both share one instance. Getters can be called in any
 * order.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.AspectBase._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container._Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect._Interface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.Aspect.Container
{
    /// <summary>
    /// Holds the aspects of one sync domain and creates each one on first access.
    /// </summary>
    internal class SyncDomainBLAspectContainer : ISyncDomainBLAspectContainer
    {
        private readonly IConfigBase m_SyncDomain;

        private IDefaultDomainBLAspect m_SyncDefaultDomainBLAspect;
        private IGetSetHandlerBLAspect m_DefaultDomainHandlerBLAspect;
        private IGetSetHandlerBLAspect m_HighPerformanceBLAspect;
        private IGetHandlerBLAspect m_SyncDomainConvertedNameBLAspect;
        private IGetSetHandlerBLAspect m_FastForwardingBLAspect;
        private IGetSetHandlerBLAspect m_SyncDomainNameHandlerBlAspect;
        private IGetSetHandlerBLAspect m_SendClockHandlerBlAspect;

        public SyncDomainBLAspectContainer(IConfigBase syncDomain)
        {
            m_SyncDomain = syncDomain;
        }

        public IDefaultDomainBLAspect SyncDefaultDomainBLAspect
        {
            // The same aspect class the MRP interconnection container uses, here given the sync
            // domain type.
            get { return m_SyncDefaultDomainBLAspect ?? (m_SyncDefaultDomainBLAspect = new DefaultDomainBLAspect(m_SyncDomain, PnDomainType.Sync)); }
        }

        public IGetSetHandlerBLAspect DefaultDomainHandlerBLAspect
        {
            // Goes through the SyncDefaultDomainBLAspect property, not its field, so the
            // default-domain aspect is created if still missing and the handler wraps exactly the
            // instance that property returns.
            get { return m_DefaultDomainHandlerBLAspect ?? (m_DefaultDomainHandlerBLAspect = new DefaultDomainHandlerBLAspect(SyncDefaultDomainBLAspect)); }
        }

        public IGetSetHandlerBLAspect HighPerformanceBLAspect
        {
            // ConfigObject is read only at this first access, so the aspect takes whatever config
            // object the wrapper has at that moment.
            get { return m_HighPerformanceBLAspect ?? (m_HighPerformanceBLAspect = new HighPerformanceBLAspect(m_SyncDomain.ConfigObject)); }
        }

        public IGetHandlerBLAspect SyncDomainConvertedNameBLAspect
        {
            get { return m_SyncDomainConvertedNameBLAspect ?? (m_SyncDomainConvertedNameBLAspect = new SyncDomainConvertedNameBLAspect(m_SyncDomain)); }
        }

        public IGetSetHandlerBLAspect FastForwardingBLAspect
        {
            get { return m_FastForwardingBLAspect ?? (m_FastForwardingBLAspect = new FastForwardingBLAspect(m_SyncDomain.ConfigObject)); }
        }

        public IGetSetHandlerBLAspect SyncDomainNameHandlerBlAspect
        {
            get { return m_SyncDomainNameHandlerBlAspect ?? (m_SyncDomainNameHandlerBlAspect = new SyncDomainNameBLAspect(m_SyncDomain)); }
        }

        public IGetSetHandlerBLAspect SendClockHandlerBlAspect
        {
            get { return m_SendClockHandlerBlAspect ?? (m_SendClockHandlerBlAspect = new SendClockBLAspect(m_SyncDomain)); }
        }
    }
}
