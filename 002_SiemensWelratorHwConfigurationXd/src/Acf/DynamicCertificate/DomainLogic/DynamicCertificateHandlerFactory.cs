/*
 * Chooses the handler class from the service type alone. Every handler it creates gets the same
 * serializer and config object that were given to the factory.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificateUsage.Enums;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Creates the handler of a module's dynamic certificates for a service: the OPC UA server (whose
    /// clients' certificates the folders hold) or the web server; none for other services.
    /// </summary>
    internal class DynamicCertificateHandlerFactory : IDynamicCertificateHandlerFactory
    {
        private readonly IDynamicClientsSerializer m_Serializer;

        private readonly IConfigBase m_ConfigObject;

        internal DynamicCertificateHandlerFactory(IDynamicClientsSerializer serializer, IConfigBase configObject)
        {
            m_Serializer = serializer;
            m_ConfigObject = configObject;
        }

        public IDynamicCertificateClientHandler Create(DynamicCertificateServiceType serviceType)
        {
            switch (serviceType)
            {
                // Each of these four service types gets an OPC UA server handler.
                case DynamicCertificateServiceType.OPCUA_SERVER:
                case DynamicCertificateServiceType.OPCUA_CLIENT:
                case DynamicCertificateServiceType.OpcUaServer:
                case DynamicCertificateServiceType.OpcUaService:
                    return new OpcUaServerDynamicCertificateHandler(m_Serializer, m_ConfigObject);
                // Both of these service types get the web server handler.
                case DynamicCertificateServiceType.CM_SERVER:
                case DynamicCertificateServiceType.WebServerHttps:
                    return new WebServerDynamicCertificateHandler(m_Serializer, m_ConfigObject);
                default:
                    // Any other service type, including values added to the enum later, yields
                    // null, so callers must check the result before using it.
                    return null;
            }
        }
    }
}
