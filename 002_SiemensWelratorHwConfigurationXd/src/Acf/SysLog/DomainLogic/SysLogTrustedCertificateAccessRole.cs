/*
 * Exposes the SysLogTrustedCertificateIds attribute of a configuration object as one string,
 * reading and writing it directly through attribute access on every get and set.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    internal class SysLogTrustedCertificateAccessRole : ISysLogTrustedCertificateAccessRole
    {

        private readonly IConfigObject m_CpuCommonModule;

        internal SysLogTrustedCertificateAccessRole(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public string TrustedCertificateIds
        {
            get { return GetTrustedCertificateProperty(); }
            set { SetTrustedCertificateProperty(value); }
        }

        private string GetTrustedCertificateProperty()
        {
            // An empty string is returned when the attribute cannot be read; the contents of the
            // string are passed through without being parsed or checked.
            return m_CpuCommonModule.AttributeAccess.GetAnyAttribute("SysLogTrustedCertificateIds", new AttributeAccessCode(), string.Empty);
        }

        private void SetTrustedCertificateProperty(string value)
        {
            m_CpuCommonModule.AttributeAccess.SetAnyAttribute("SysLogTrustedCertificateIds", value);
        }
    }
}
