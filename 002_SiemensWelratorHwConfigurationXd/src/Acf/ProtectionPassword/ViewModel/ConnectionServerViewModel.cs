/*
 * Exposes four connection-server settings as property adapters. Each adapter is obtained from the
 * injected factory by a string key while the object is being constructed. The overview page builds
 * its three connection adapters from UmcServerAddress, ServerId and UmcConnectionState.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    internal class ConnectionServerViewModel : IConnectionServerViewModel
    {
        private IPropertyAdapter m_ServerAddress;
        private IPropertyAdapter m_ServerId;
        private IPropertyAdapter m_UmcTrustedCertificateIds;
        private IPropertyAdapter m_UmcConnectionState;
  
        private readonly IUmcConnectionServerUIAdapterFactory m_ConnectionServerUIAdaptersFactory;

        public IPropertyAdapter UmcServerAddress { get { return m_ServerAddress; } }
        public IPropertyAdapter ServerId { get { return m_ServerId; } }
        public IPropertyAdapter UmcTrustedCertificateIds { get { return m_UmcTrustedCertificateIds; } }
        public IPropertyAdapter UmcConnectionState { get { return m_UmcConnectionState; } }


        internal ConnectionServerViewModel(IUmcConnectionServerUIAdapterFactory connectionServerFactory)
        {
            // The factory must be stored before CreateConnectionServerUIAdapters runs, because
            // that method reads the field; a null factory fails there with NullReferenceException.
            m_ConnectionServerUIAdaptersFactory = connectionServerFactory;
            CreateConnectionServerUIAdapters();
        }

        private void CreateConnectionServerUIAdapters()
        {
            m_ServerAddress = m_ConnectionServerUIAdaptersFactory.Create("UmcServerAddress");
            // The key here is "UmcServerID", which differs in case from the property name, so
            // search for this spelling when tracing the adapter.
            m_ServerId = m_ConnectionServerUIAdaptersFactory.Create("UmcServerID");
            m_UmcTrustedCertificateIds = m_ConnectionServerUIAdaptersFactory.Create("UmcTrustedCertificateIds");
            m_UmcConnectionState = m_ConnectionServerUIAdaptersFactory.Create("UmcConnectionState");
        }

    }
}
