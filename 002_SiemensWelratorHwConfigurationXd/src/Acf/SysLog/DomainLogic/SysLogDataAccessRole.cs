/*
 * Reads and writes the system-logging switch directly through the module's attribute access.
 * Nothing is cached here, so each get returns the value stored at that moment.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.Constant;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    /// <summary>
    /// The switch of system logging, kept in the "EnableSystemLogging" attribute of the CPU common module.
    /// </summary>
    internal class SysLogDataAccessRole : ISysLogDataAccessRole
    {
        private readonly IConfigBase m_CpuCommonModule;

        internal SysLogDataAccessRole(IConfigBase cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public bool EnableSysLogLevel
        {
            // false is the default value passed to the read, so logging counts as off when the
            // attribute yields no value.
            get { return m_CpuCommonModule.AttributeAccess.GetAnyAttribute(SysLogConstants.EnableSystemLogging, new AttributeAccessCode(), false); }
            set { m_CpuCommonModule.AttributeAccess.SetAnyAttribute(SysLogConstants.EnableSystemLogging, value); }
        }
    }
}
