/*
 * Maps a property name to the business logic adapter that serves it and builds a new adapter on
 * every call. The two access control adapters share the one data access object given to the
 * constructor, while the MARS adapter takes none.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity
{
    /// <summary>
    /// Factory for creating access control configuration BL adapters.
    /// </summary>
    internal class AccessControlConfigBLAdapterFactory : IAccessControlConfigBLAdapterFactory
    {
        /// <summary>
        /// Data access interface for accessing access control configuration data.
        /// </summary>
        private readonly IAccessControlConfigurationDataAccess m_AccessControlConfigurationDataAccess;

        /// <summary>
        /// Constructor of <see cref="AccessControlConfigBLAdapterFactory"/>
        /// </summary>
        internal AccessControlConfigBLAdapterFactory
        (
            IAccessControlConfigurationDataAccess accessControlConfigurationDataAccess
        )
        {
            m_AccessControlConfigurationDataAccess = accessControlConfigurationDataAccess;
        }

        IAccessControlConfigBLAdapter IAccessControlConfigBLAdapterFactory.Create
        (
            string propertyName
        )
        {
            // Names are compared exactly and case sensitively; any other name, including null,
            // falls through to null.
            switch (propertyName)
            {
                case "AccessControlAtRuntime":
                    return new AccessControlAtRuntimeBLAdapter (m_AccessControlConfigurationDataAccess);

                case "EnableLegacyAccessControlViaAccessLevel":
                    return new EnableLegacyAccessControlViaAccessLevelBLAdapter (m_AccessControlConfigurationDataAccess);

                case "IsMarsPlc":
                    // This adapter gets its config object later, when GetPropertyAdapter is
                    // called.
                    return new MarsPlcBlAdapter ();
            }

            return null;
        }
    }
}
