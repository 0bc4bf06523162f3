/*
 * Exposes the EnableLegacyAccessControlViaAccessLevel setting as a read-only bool property adapter
 * bound to a CPU common module. The getter reads through the shared data access object on each
 * request. The adapter is enabled only when runtime access control is not 0.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    /// <summary>
    /// Business logic adapter for the configuration of legacy access control via access level.
    /// </summary>
    internal class EnableLegacyAccessControlViaAccessLevelBLAdapter : IAccessControlConfigBLAdapter
    {
        /// <summary>
        /// Data access interface for accessing access control configuration data.
        /// </summary>
        private readonly IAccessControlConfigurationDataAccess m_AccessControlConfigurationDataAccess;

        /// <summary>
        /// Observe these Attribute for value changes
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string>()
        {
            "EnableLegacyAccessControlViaAccessLevel"
        };

        internal EnableLegacyAccessControlViaAccessLevelBLAdapter
        (
            IAccessControlConfigurationDataAccess accessControlConfigurationDataAccess
        )
        {
            m_AccessControlConfigurationDataAccess = accessControlConfigurationDataAccess;
        }

        IPropertyAdapter IAccessControlConfigBLAdapter.GetPropertyAdapter
        (
            string propertyName,
            IConfigObject cpuCommonModule
        )
        {
            // Enable is computed once, when the adapter is built, and only
            // EnableLegacyAccessControlViaAccessLevel is observed, so a later change of
            // AccessControlAtRuntime does not recompute it here. Example: a read of -1, the
            // default the data access passes, gives -1 != 0 and so an enabled adapter. No
            // SetHandler is set; writes go through the manager's setter.
            return new ThinPropertyAdapter (this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof (bool),
                GetHandler = GetEnableLegacyAccessControlViaAccessLevel,
                AttributesToObserve = m_AttributeObserve,
                Enable = m_AccessControlConfigurationDataAccess.AccessControlAtRuntime != 0
            };
        }

        private object GetEnableLegacyAccessControlViaAccessLevel (PropertyAdapterBase adapter)
        {
            return m_AccessControlConfigurationDataAccess.EnableLegacyAccessControlViaAccessLevel;
        }
    }
}
