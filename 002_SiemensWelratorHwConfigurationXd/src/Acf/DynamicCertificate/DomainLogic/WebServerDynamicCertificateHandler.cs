extern alias W525;
extern alias W493;
using OMS = W525::Siemens.Automation.ObjectFrame;
using DataAccessXml = W525::Siemens.Welrator.Hwcn.Basics.CsiInterop.Xml;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using XDoc = System.Xml.XmlDocument;
using XNode = System.Xml.XmlNode;
using XElement = System.Xml.XmlElement;
using System.Diagnostics.Contracts;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.Utilities;
using FwIntHW = W525::Siemens.Automation.Opns.Mapper.FwIntHW;
using OMSm = W525::Siemens.Automation.ObjectFrame.Meta;
using OMObjUrl = W525::Siemens.Automation.DomainObject.ObjectFrameLegacy.Url;
using FwBasics = W525::Siemens.Automation.Opns.Mapper;
using Dicxml = W525::Siemens.Welrator.Hwcn.Basics.CsiInterop.Xml.Dicxmlcontext;
using CMSX509cert = W525::Siemens.Welrator.Hwcn.Basics.CsiInterop.Xml.Cmsx509Certificatecontext;
using OMOBJ = W493::Siemens.Automation.ObjectFrame;
using OMOBJm = W493::Siemens.Automation.ObjectFrame.Meta;
using WCFlightModel = W525::Siemens.Welrator.Hwcn.Basics.CsiInterop.WCF.WCFLightModel;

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
