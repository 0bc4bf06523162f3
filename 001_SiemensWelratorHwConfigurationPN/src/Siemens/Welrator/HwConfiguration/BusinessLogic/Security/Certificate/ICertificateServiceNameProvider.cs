using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Security.Certificate
{
    /// <summary>
    /// Names the service a certificate is used for and gives the property adapter of that use.
    /// </summary>
    public interface ICertificateServiceNameProvider
    {
        IPropertyAdapter GetPropertyAdapter();

        string GetServiceName();
    }
}
