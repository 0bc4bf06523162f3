/*
 * Exposes the failed-login-attempts count of a role as a uint data-binding property.
 * GetPropertyAdapter builds a thin adapter over the CPU's core object. Its get and set handlers
 * forward to the role, and it lists the property name as the attribute to observe.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic.BLPropertyAdapter
{
    internal class NoOfFailedLoginAttemptsPropertyAdapter : INoOfFailedLoginAttemptsPropertyAdapter
    {
        private readonly IAccountLockingAtRuntimeRole m_NoOfFailedLoginAttemptsRole;
        private readonly ICoreObject m_CpuCommonModule;


        public NoOfFailedLoginAttemptsPropertyAdapter(
            IAccountLockingAtRuntimeRole noOfFailedLoginAttemptsRole,
            IConfigObject cpuCommonModule)
        {
            m_NoOfFailedLoginAttemptsRole = noOfFailedLoginAttemptsRole;
            // Only the core object is kept; cpuCommonModule and its ConfigObject must be non-null
            // here, or the constructor throws NullReferenceException.
            m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(uint),
                GetHandler = GetNoOfFailedLoginAttempts,
                SetHandler = SetNoOfFailedLoginAttempts,
                AttributesToObserve = new List<string> { propertyName }
            };
        }
        private object GetNoOfFailedLoginAttempts(PropertyAdapterBase propertyAdapter)
        {
            return m_NoOfFailedLoginAttemptsRole.NoOfFailedLoginAttempts;
        }
        private void SetNoOfFailedLoginAttempts(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            var culture = CultureInfo.CurrentCulture;
            // Convert.ToUInt32 with the current culture accepts numbers and numeric strings such
            // as "7" and turns null into 0. "-1" throws OverflowException and "abc" throws
            // FormatException before the role is touched. The role skips the write when the value
            // is unchanged.
            m_NoOfFailedLoginAttemptsRole.NoOfFailedLoginAttempts = Convert.ToUInt32(propertyValue, culture);
        }
    }
}
