/*
 * Specializes the base dynamic certificate handler for the OPC UA server by overriding only the
 * generic method names used to read and write dynamic configuration.
 */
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
    /// OPC UA server CMS Dynamic certificates
    /// </summary>
    internal class OpcUaServerDynamicCertificateHandler : BaseDynamicCertificateHandler
    {
        /// <summary>
        /// Passes both arguments straight to the base handler; no state is kept here.
        /// </summary>
        public OpcUaServerDynamicCertificateHandler(IDynamicClientsSerializer serializer, IConfigBase configObject) : base(serializer, configObject) { }
        protected override string DynamicConfigurationGetterMethod { get { return "GenericMethodGetOpcUAServerDynamicConfiguration"; } }
        /// <summary>
        /// Setter counterpart of the name above; both are fixed literals, unchecked here.
        /// </summary>
        protected override string DynamicConfigurationSetterMethod { get { return "GenericMethodSetOpcUAServerDynamicConfiguration"; } }
    }
}
