using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    /// <summary>
    /// The openness adapters of a PLC's UMC server settings ("UmcServerAddress", "UmcServerId",
    /// "UmcTrustedCertificateIds"), each offered with the given priority.
    /// </summary>
    internal interface IUmcServerPropertyAdapterProvider
    {
        IPropertyAdapter GetPropertyAdapter(string propertyName, int priority);
    }
}
