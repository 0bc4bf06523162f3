/*
 * Exposes a CPU's runtime access-control setting as an integer property for data binding.
 * GetPropertyAdapter builds a ThinPropertyAdapter tied to the CPU's core object. The adapter has
 * only a get handler, and that handler reads AccessControlAtRuntime from the injected data-access
 * object on every call, so no value is cached here.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;
using System.Collections.Generic;
using System.Diagnostics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    internal class AccessControlAtRuntimeBLAdapter : IAccessControlConfigBLAdapter
    {
        private readonly IAccessControlConfigurationDataAccess m_AccessControlConfigurationDataAccess;
        /// <summary>
        /// Attribute name list handed to every adapter this class creates as the attributes to
        /// observe; all adapters share this one list instance.
        /// </summary>
        private readonly IEnumerable<string> m_AttributeObserve = new List<string> { "AccessControlAtRuntime"};

        internal AccessControlAtRuntimeBLAdapter(
            IAccessControlConfigurationDataAccess accessControlConfigurationDataAccess)
        {
            m_AccessControlConfigurationDataAccess = accessControlConfigurationDataAccess;
        }

        /// <summary>
        /// Builds a new adapter on every call and uses propertyName as given. cpuCommonModule must
        /// not be null, because its ConfigObject.CoreObject is read at once.
        /// </summary>
        IPropertyAdapter IAccessControlConfigBLAdapter.GetPropertyAdapter(string propertyName, IConfigObject cpuCommonModule)
        {
            return new ThinPropertyAdapter(this, cpuCommonModule.ConfigObject.CoreObject)
            {
                PropertyName = propertyName,
                PropertyType = typeof(int),
                GetHandler = GetAccessControlAtRuntime,
                AttributesToObserve = m_AttributeObserve,
            };
        }

        /// <summary>
        /// Get handler for the adapter. The adapter argument is ignored, and the integer is read
        /// fresh from data access each time and boxed into object.
        /// </summary>
        [DebuggerStepThrough]
        private object GetAccessControlAtRuntime( PropertyAdapterBase adapter)
        {
            return m_AccessControlConfigurationDataAccess.AccessControlAtRuntime;
        }
    }
}
