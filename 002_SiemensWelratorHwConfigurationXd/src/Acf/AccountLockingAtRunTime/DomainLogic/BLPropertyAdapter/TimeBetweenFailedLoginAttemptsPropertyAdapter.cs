/*
 * Binds the time allowed between failed logins to a uint data-binding property. GetPropertyAdapter
 * returns a thin adapter on the CPU core object whose handlers read and write the role's
 * TimeBetweenFailedLoginAttempts and which observes the attribute named like the property. The
 * role treats this number as minutes when it builds its blob.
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
    internal class TimeBetweenFailedLoginAttemptsPropertyAdapter : ITimeBetweenFailedLoginAttemptsPropertyAdapter
    {
        private readonly IAccountLockingAtRuntimeRole m_TimeBetweenFailedLoginAttemptsRole;
        private readonly ICoreObject m_CpuCommonModule;


        public TimeBetweenFailedLoginAttemptsPropertyAdapter(
            IAccountLockingAtRuntimeRole timeBetweenFailedLoginAttemptsRole,
            IConfigObject cpuCommonModule)
        {
            m_TimeBetweenFailedLoginAttemptsRole = timeBetweenFailedLoginAttemptsRole;
            // Only the core object is kept, so a null cpuCommonModule or ConfigObject fails here
            // with NullReferenceException.
            m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            return new ThinPropertyAdapter(this, m_CpuCommonModule)
            {
                PropertyName = propertyName,
                PropertyType = typeof(uint),
                GetHandler = GetTimeBetweenFailedLoginAttempts,
                SetHandler = SetTimeBetweenFailedLoginAttempts,
                AttributesToObserve = new List<string> { propertyName }
            };
        }
        private object GetTimeBetweenFailedLoginAttempts(PropertyAdapterBase propertyAdapter)
        {
            return m_TimeBetweenFailedLoginAttemptsRole.TimeBetweenFailedLoginAttempts;
        }
        private void SetTimeBetweenFailedLoginAttempts(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            var culture = CultureInfo.CurrentCulture;
            // The value is converted before assignment: 15 or "15" give 15, null gives 0, and a
            // negative or non-numeric input throws (OverflowException or FormatException). Nothing
            // is then written to the role, and an unchanged value is not written again either.
            m_TimeBetweenFailedLoginAttemptsRole.TimeBetweenFailedLoginAttempts = Convert.ToUInt32(propertyValue, culture);
        }
    }
}
