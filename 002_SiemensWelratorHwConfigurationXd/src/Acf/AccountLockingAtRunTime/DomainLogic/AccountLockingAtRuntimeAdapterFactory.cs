/*
 * Hands out data-binding property adapters for the account-locking settings of one CPU object. The
 * constructor fixes the role and the CPU object that every adapter shares. CreatePropertyAdapter
 * then picks an adapter class by the requested name, builds a fresh instance and asks it for the
 * adapter bound to that same name, which the shown adapters also use as the attribute to observe.
 */
using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic.BLPropertyAdapter;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime.DomainLogic
{
    internal class AccountLockingAtRuntimeAdapterFactory : IAccountLockingAtRuntimeAdapterFactory
    {
        private readonly IConfigObject m_CpuCommon;
        private readonly IAccountLockingAtRuntimeRole m_AccountLockingAtRuntimeRole;
        #region CTOr

        /// <summary>
        /// cpuCommon must not be null and must also be an IConfigObject, or the cast throws
        /// InvalidCastException; the role is stored without any check.
        /// </summary>
        internal AccountLockingAtRuntimeAdapterFactory(IAccountLockingAtRuntimeRole accountLockingAtRuntimeRole, IConfigBase cpuCommon)
        {
            if (cpuCommon == null)
                throw new ArgumentNullException("cpuCommon");
            m_CpuCommon = (IConfigObject)cpuCommon;
            m_AccountLockingAtRuntimeRole = accountLockingAtRuntimeRole;
        }

        #endregion

        IPropertyAdapter IAccountLockingAtRuntimeAdapterFactory.CreatePropertyAdapter(string propertyAdapterName)
        {
            // Each call builds a new adapter object, so two requests for the same name give two
            // separate adapters over the same role and CPU object; a name not listed here,
            // including null, falls through to the null return.
            switch (propertyAdapterName)
            {
                case "EnableLockUserAccountAtRunTime":
                    return new AccountLockingAtRuntimePropertyAdapter(m_AccountLockingAtRuntimeRole, m_CpuCommon).GetPropertyAdapter(propertyAdapterName);
                case "AccountLockedFor":
                    return new AccountLockForTimePropertyAdapter(m_AccountLockingAtRuntimeRole, m_CpuCommon).GetPropertyAdapter(propertyAdapterName);
                case "NoOfFailedLoginAttempts":
                    return new NoOfFailedLoginAttemptsPropertyAdapter(m_AccountLockingAtRuntimeRole, m_CpuCommon).GetPropertyAdapter(propertyAdapterName);
                case "TimeBetweenFailedLoginAttempts":
                    return new TimeBetweenFailedLoginAttemptsPropertyAdapter(m_AccountLockingAtRuntimeRole, m_CpuCommon).GetPropertyAdapter(propertyAdapterName);

            }
            return null;
        }
    }
}
