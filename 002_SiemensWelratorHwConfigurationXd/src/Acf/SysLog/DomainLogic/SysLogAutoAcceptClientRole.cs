/*
 * Exposes the SysLogAutoAcceptClient attribute of a configuration object as a boolean property,
 * reading and writing it directly through attribute access on every get and set, with no cached
 * copy.
 */
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic
{
    internal class SysLogAutoAcceptClientRole : ISysLogAutoAcceptClientRole
    {

        private readonly IConfigObject m_CpuCommonModule;

        internal SysLogAutoAcceptClientRole(IConfigObject cpuCommonModule)
        {
            m_CpuCommonModule = cpuCommonModule;
        }

        public bool SysLogAutoAcceptEnabled
        {
            get { return GetSyslogAutoAcceptClientProperty(); }
            set { SetSyslogAutoAcceptClientProperty(value); }
        }

        private bool GetSyslogAutoAcceptClientProperty()
        {
            // False is the default handed to GetAnyAttribute, so it is the value returned when the
            // attribute cannot be read.
            return m_CpuCommonModule.AttributeAccess.GetAnyAttribute("SysLogAutoAcceptClient", new AttributeAccessCode(), false);
        }

        private void SetSyslogAutoAcceptClientProperty(bool value)
        {
            m_CpuCommonModule.AttributeAccess.SetAnyAttribute("SysLogAutoAcceptClient", value);
        }
    }
}
