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
    /// OPC UA server CMS Dynamic certificates
    /// </summary>
    internal class OpcUaServerDynamicCertificateHandler : BaseDynamicCertificateHandler
    {
        /// <summary>
        /// Passes both arguments straight to the base and adds no state of its own, so all handling
        /// lives in the shared base.
        /// </summary>
        public OpcUaServerDynamicCertificateHandler(IDynamicClientsSerializer serializer, IConfigBase configObject) : base(serializer, configObject) { }
        /// <summary>
        /// Names the generic controller method that reads the OPC UA server dynamic configuration.
        /// These two names are the only difference from the web server handler.
        /// </summary>
        protected override string DynamicConfigurationGetterMethod { get { return "GenericMethodGetOpcUAServerDynamicConfiguration"; } }
        /// <summary>
        /// Names the matching write method; keep it naming the same server as the getter.
        /// </summary>
        protected override string DynamicConfigurationSetterMethod { get { return "GenericMethodSetOpcUAServerDynamicConfiguration"; } }
    }
}
