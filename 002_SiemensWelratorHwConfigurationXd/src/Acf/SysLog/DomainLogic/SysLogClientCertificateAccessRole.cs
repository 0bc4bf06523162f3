/*
 * Exposes the SysLogClientCertificateId attribute of a configuration object as an unsigned
 * certificate id, with every get and set going directly through attribute access.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{

    internal class SysLogClientCertificateAccessRole : ISysLogClientCertificateRole
    {

        private readonly IConfigObject m_CpuCommonModule;

        internal SysLogClientCertificateAccessRole(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public uint ClientCertificate
        {
            get { return GetClientCertificateProperty(); }
            set { SetClientCertificateProperty(value); }
        }

        private uint GetClientCertificateProperty()
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // Casting the default 0 to uint makes the generic call return uint, matching the
            // property type; 0 comes back when the attribute cannot be read.
            return m_CpuCommonModule.AttributeAccess.GetAnyAttribute("SysLogClientCertificateId", attrAccessCode, (uint)0);
        }

        private void SetClientCertificateProperty(uint value)
        {
            m_CpuCommonModule.AttributeAccess.SetAnyAttribute("SysLogClientCertificateId", value);
        }
    }
}
