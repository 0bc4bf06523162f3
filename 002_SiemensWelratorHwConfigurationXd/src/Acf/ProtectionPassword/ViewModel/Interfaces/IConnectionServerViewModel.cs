/*
 * Read-only bindable adapters for a connection server's address, server ID, trusted certificate
 * IDs and connection state.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.Interfaces
{
    interface IConnectionServerViewModel
    {
        IPropertyAdapter UmcServerAddress { get; }
        IPropertyAdapter ServerId { get; }
        IPropertyAdapter UmcTrustedCertificateIds { get; }
        IPropertyAdapter UmcConnectionState { get; }
    }
}
