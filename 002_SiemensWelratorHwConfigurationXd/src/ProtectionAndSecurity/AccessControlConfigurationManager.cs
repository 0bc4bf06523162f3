/*
 * Builds the data binding property adapters for the access control settings of one CPU common
 * module and passes value changes on to the data access object. Each adapter comes from the BL
 * adapter factory and is bound to the stored module. GetBLPropertyAdapters fills and returns the
 * manager's own dictionary, and the two setters write straight through to the data access.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    /// <summary>
    /// Manages the business logic for access control configurations.
    /// </summary>
    internal class AccessControlConfigurationManager : IAccessControlConfigurationManager
    {
        private readonly IConfigObject m_CpuCommon;
        private readonly IAccessControlConfigBLAdapterFactory m_AccessControlConfigurationBlAdapterFactory;
        private readonly IAccessControlConfigurationDataAccess m_AccessControlConfigurationDataAccess;

        /// <summary>
        /// Dictionary with a key and the corresponding property adapter. 
        /// </summary>
        private readonly Dictionary<string, IPropertyAdapter> m_BlPropertyAdapters;

        /// <summary>
        /// Constructs the configuration manager.
        /// </summary>
        internal AccessControlConfigurationManager
        (
            IConfigObject cpuCommon,
            IAccessControlConfigBLAdapterFactory accessControlConfigurationBlAdapterFactory,
            IAccessControlConfigurationDataAccess accessControlConfigurationDataAccess
        )
        {
            m_CpuCommon = cpuCommon;
            m_AccessControlConfigurationDataAccess = accessControlConfigurationDataAccess;
            m_BlPropertyAdapters = new Dictionary<string, IPropertyAdapter>();
            m_AccessControlConfigurationBlAdapterFactory = accessControlConfigurationBlAdapterFactory;
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on an existing key, so this method can run only
        /// once per manager. The returned dictionary is the internal field itself, so a caller that
        /// changes it changes the manager's state.
        /// </summary>
        IDictionary<string, IPropertyAdapter> IAccessControlConfigurationManager.GetBLPropertyAdapters
        ()
        {
             // Create a BL adapter for the AccessControlAtRuntime attribute.
            m_BlPropertyAdapters.Add
            (
                "AccessControlAtRuntime",
                CreateBlPropertyAdapter ("AccessControlAtRuntime")
            );

            // Create a BL adapter for the EnableLegacyAccessControlViaAccessLevel attribute.
            m_BlPropertyAdapters.Add
            (
                "EnableLegacyAccessControlViaAccessLevel",
                CreateBlPropertyAdapter ("EnableLegacyAccessControlViaAccessLevel")
            );

            // Create a BL adapter for the IsMarsPlc attribute.
            m_BlPropertyAdapters.Add
            (
                "IsMarsPlc",
                CreateBlPropertyAdapter ("IsMarsPlc")
            );

            return m_BlPropertyAdapters;
        }

        /// <summary>
        /// Goes through the data access setter, which also updates the account lockout attributes
        /// when locking is supported.
        /// </summary>
        void IAccessControlConfigurationManager.SetAccessControlAtRuntime (int value)
        {
            m_AccessControlConfigurationDataAccess.AccessControlAtRuntime = value;
        }

        void IAccessControlConfigurationManager.SetEnableLegacyAccessControlViaAccessLevel (bool value)
        {
            m_AccessControlConfigurationDataAccess.EnableLegacyAccessControlViaAccessLevel = value;
        }

        private IPropertyAdapter CreateBlPropertyAdapter(string propertyName)
        {
            // The null-conditional call stores null for a name the factory does not know, instead
            // of throwing. With the factory built by AccessControlConfigurationManagerFactory, all
            // three names used here return an adapter.
            return m_AccessControlConfigurationBlAdapterFactory
                .Create(propertyName)?
                .GetPropertyAdapter(propertyName, m_CpuCommon);
        }
    }
}
