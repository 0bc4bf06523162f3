using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.Constants;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.OmsCommunication.DataAccess
{
    /// <summary>
    /// The PLC communication settings of a CPU common module: the id of the communication certificate
    /// ("OmsCertificateId"), the communication mode ("OmsCommunicationMode") and whether the PLC communicates only
    /// over TLS ("UsesOnlyOMSoverTLSCommunications"). Read and written on every access.
    /// </summary>
    internal class OMSCommunicationRole : IOMSCommunicationRole
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal OMSCommunicationRole(IConfigBase cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public uint OmsCertificateId
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<uint>(OmsCommunicationConstants.OmsCertificateIdAttributeName, new AttributeAccessCode(), 0); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(OmsCommunicationConstants.OmsCertificateIdAttributeName, value); }
        }

        public uint OmsCommunicationMode
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<uint>(OmsCommunicationConstants.OmsCommunicationModeAttributeName, new AttributeAccessCode(), 0); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(OmsCommunicationConstants.OmsCommunicationModeAttributeName, value); }
        }

        public bool IsUsesOnlyOmsOverTlsCommunications
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute<bool>(OmsCommunicationConstants.UsesOnlyOmsOverTLSCommunications, new AttributeAccessCode(), false); }
        }
    }
}
