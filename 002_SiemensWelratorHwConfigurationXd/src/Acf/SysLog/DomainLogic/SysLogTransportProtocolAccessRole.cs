using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// Stores the chosen transport protocol (a <see cref="SysLogTransportProtocolTypes"/> value) in the
    /// "TransportProtocol" attribute of the CPU common module.
    /// </summary>
    internal class SysLogTransportProtocolAccessRole : ISysLogTransportProtocolAccessRole
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal SysLogTransportProtocolAccessRole(IConfigBase cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public int TransportProtocol
        {
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute(SysLogConstants.TransportProtocol, new AttributeAccessCode(), 0); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(SysLogConstants.TransportProtocol, value); }
        }
    }
}
