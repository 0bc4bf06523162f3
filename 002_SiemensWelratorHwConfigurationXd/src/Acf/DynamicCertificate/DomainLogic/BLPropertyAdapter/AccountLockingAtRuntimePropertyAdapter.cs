using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AccountLockingAtRunTime;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.DynamicCertificate.DomainLogic.BLPropertyAdapter
{
    /// <summary>
    /// Binds the switch for locking user accounts at runtime to a property of the common submodule.
    /// </summary>
    class AccountLockingAtRuntimePropertyAdapter
    {
        private readonly IAccountLockingAtRuntimeRole m_AccountLockingAtRuntimeRole;
        private readonly ICoreObject m_CpuCommonModule;

        /// <summary>
        /// To initialize the AccountLockingAtRuntimePropertyAdapter class
        /// </summary>
        /// <param name="accountLockingAtRuntimeRole">IAccountLockingAtRuntimeRole</param>
        /// <param name="cpuCommonModule">cpu common module</param>
        public AccountLockingAtRuntimePropertyAdapter(IAccountLockingAtRuntimeRole accountLockingAtRuntimeRole, IConfigObject cpuCommonModule)
        {
            this.m_AccountLockingAtRuntimeRole = accountLockingAtRuntimeRole;
            // Dereferenced at once, so a null common submodule fails at construction.
            this.m_CpuCommonModule = cpuCommonModule.ConfigObject.CoreObject;
        }

        /// <summary>
        /// To create the adapter in respond to the property name
        /// </summary>
        /// <param name="propertyName">name of the property</param>
        /// <returns>Property adapter</returns>
        public IPropertyAdapter GetPropertyAdapter(string propertyName)
        {
            var adapter = new ThinPropertyAdapter(this, m_CpuCommonModule);
            adapter.PropertyName = propertyName;
            adapter.PropertyType = typeof(bool);
            adapter.GetHandler = GetEnableAccountLockingState;
            adapter.SetHandler = SetEnableAccountLockingState;
            // As with the lock duration adapter, the observed attribute is the one named by
            // propertyName.
            adapter.AttributesToObserve = new List<string>() { propertyName };
            return adapter;
        }

        /// <summary>
        /// To get the value of the EnableAccountLockingAtRunTime.
        /// </summary>
        /// <param name="propertyAdapter">Property adapter of the EnableAccountLockingAtRunTime</param>
        /// <returns></returns>
        private object GetEnableAccountLockingState(PropertyAdapterBase propertyAdapter)
        {
            return m_AccountLockingAtRuntimeRole.EnableLockUserAccountAtRunTime;
        }

        /// <summary>
        /// To change the state of the EnableAccountLockingAtRunTime checkbox 
        /// </summary>
        /// <param name="propertyAdapter">Property adapter in whose next value the value will enter.</param>
        /// <param name="propertyValue">The value to be seted.</param>
        private void SetEnableAccountLockingState(PropertyAdapterBase propertyAdapter, object propertyValue)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Null becomes false; "true" or "False" in any letter case parse, numbers give true
            // when non-zero, and other text throws FormatException. Culture has no effect on
            // Boolean parsing.
            m_AccountLockingAtRuntimeRole.EnableLockUserAccountAtRunTime = Convert.ToBoolean(propertyValue, culture);
        }
    }
}
