/*
 * Returns certificate help info for a configuration object; both flags default to false when
 * omitted.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.OpcUaServerCertificate
{
    internal interface ICertificateHelpFactory
    {
        ICertificateHelpInfo GetCertificateHelp(IConfigBase configObject, bool IsSyslog = false, bool IsUmcServerConfiguration = false);
    }
}
