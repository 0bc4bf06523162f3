using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime;
using System;
using System.Globalization;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Binds the account lock duration of the account locking role to a property of the common
    /// submodule.
    /// </summary>
    class AccountLockForTimePropertyAdapter
    {
        private readonly IAccountLockingAtRuntimeRole m_AccountLockingAtRuntimeRole;
        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// This method will initialize the AccountLockForTimePropertyAdapter class
        /// </summary>
        /// <param name="accountLockingAtRuntimeRole">IAccountLockingAtRuntimeRole</param>
        /// <param name="cpuCommonModule">Cpu common module</param>
        public AccountLockForTimePropertyAdapter(IAccountLockingAtRuntimeRole accountLockingAtRuntimeRole, IConfigObject cpuCommonModule)
        {
            this.m_AccountLockingAtRuntimeRole = accountLockingAtRuntimeRole;
            // Only the core object is kept; a null cpuCommonModule throws here, not later.
            this.m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        /// <summary>
        /// Create the adapter in respond to the property name
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Property adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            var adapter = new ThinPropertyAdapter(this, m_CpuCommonModule);
            adapter.PropertyName = propertyName;
            adapter.PropertyType = typeof(uint);
            adapter.GetHandler = GetAccountLockForTime;
            adapter.SetHandler = SetAccountLockForTime;
            // Refresh follows the attribute that carries the property's own name, so the name
            // passed in must match that attribute.
            adapter.AttributesToObserve = new List<string>() { propertyName };
            return adapter;
        }

        /// <summary>
        /// To get the value of the AccountLockForTime.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter of the AccountLockForTime</param>
        /// <returns></returns>
        private object GetAccountLockForTime(PropertyAdapterBase propertyAdapter)
        {
            return m_AccountLockingAtRuntimeRole.AccountLockedFor;
        }

        /// <summary>
        /// To set the value of the AccountLockForTime 
        /// </summary>
        /// <param name="propertyAdapter">Property adapter in whose next value the value will enter.</param>
        /// <param name="propertyValue">The value to be seted.</param>
        private void SetAccountLockForTime(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Current culture parses text the way the user typed it, e.g. "42" gives 42. Null
            // converts to 0; negative values or anything above 4294967295 throw OverflowException,
            // and non-numeric text throws FormatException.
            m_AccountLockingAtRuntimeRole.AccountLockedFor = Convert.ToUInt32(propertyValue, culture);
        }
    }
}
