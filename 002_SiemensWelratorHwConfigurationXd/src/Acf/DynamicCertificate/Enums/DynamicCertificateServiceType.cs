/*
 * Service kinds for which a dynamic certificate handler may be requested.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums
{
    internal enum DynamicCertificateServiceType
    {
        None,
        OPCUA_CLIENT,
        OPCUA_SERVER,
        CM_SERVER,
        Service,
        OpcUaService,
        OpcUaServer,
        WebServerHttps
    }
}
