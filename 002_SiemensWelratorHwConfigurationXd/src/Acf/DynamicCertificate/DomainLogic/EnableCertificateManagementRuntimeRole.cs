using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic
{
    /// <summary>
    /// Whether the CPU takes its certificates from the certificate management during runtime: the CPU's
    /// attribute "EnableCertificateManagementRuntimeService" (the one its adapter observes), false when absent.
    /// </summary>
    internal class EnableCertificateManagementRuntimeRole : IEnableCertificateManagementRuntimeRole
    {
        private const string c_EnableCertificateManagementRuntimeService = "EnableCertificateManagementRuntimeService";
        private readonly IConfigObject m_Cpu;

        internal EnableCertificateManagementRuntimeRole(IConfigObject cpu)
        {
            m_Cpu = cpu;
        }

        public bool IsEnabledCertificateManagementRuntime
        {
            get { return m_Cpu.AttributeAccess.GetAnyAttribute<bool>(c_EnableCertificateManagementRuntimeService, new AttributeAccessCode(), false); }
            set { m_Cpu.AttributeAccess.SetAnyAttribute(c_EnableCertificateManagementRuntimeService, value); }
        }
    }
}
