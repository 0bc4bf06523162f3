using Siemens.Welrator.HwConfiguration.Basics.Basics;
using XDoc = System.Xml.XmlDocument;
using XNode = System.Xml.XmlNode;
using XElement = System.Xml.XmlElement;
using System.Diagnostics.Contracts;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Class used for Dynamic Certificates creation for PN interfaces (Web Server related functionality)
    /// </summary>
    internal class WebServerDynamicCertificateHandler : BaseDynamicCertificateHandler
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="serializer">Serializer used to provide info for dynamic certificates</param>
        /// <param name="configObject">Hardware config</param>
        public WebServerDynamicCertificateHandler(IDynamicClientsSerializer serializer, IConfigBase configObject) : base(serializer, configObject) { }
        /// <summary>
        /// Suported through CPU interface
        /// </summary>
        protected override string DynamicConfigurationGetterMethod { get { return "GenericMethodGetWebServerDynamicConfiguration"; } }
        /// <summary>
        /// Suported through CPU interface
        /// </summary>
        protected override string DynamicConfigurationSetterMethod { get { return "GenericMethodSetWebServerDynamicConfiguration"; } }
    }
}
