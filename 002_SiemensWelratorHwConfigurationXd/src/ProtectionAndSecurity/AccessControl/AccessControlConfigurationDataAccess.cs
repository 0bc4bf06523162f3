/*
 * Reads and writes the access control attributes of one configuration object through a single
 * IAttributeAccess, and keeps the user account lockout attributes in step when the runtime access
 * control value changes. The AccessControlAtRuntime setter first stores the value.
 * DisableAccountLockingAtRuntime then resolves the security feature support for the same object
 * and, where account locking is supported, either resets the lockout attributes or turns locking
 * on.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    /// <summary>
    /// Data access layer (DAL) class for managing access control configurations.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class provides methods to get and set the configuration attribute of hardware modules.
    /// </para>
    /// </remarks>
    internal class AccessControlConfigurationDataAccess : IAccessControlConfigurationDataAccess
    {
        /// <summary>
        /// Provides access to general attributes of a configuration object.
        /// </summary>
        private readonly IAttributeAccess m_AttributeAccess;

        /// <summary>
        /// Access control, access via access levels at runtime is disabled.
        /// </summary>
        private const int DisableAccessControlAtRuntime = 0;

        /// <summary>
        /// Reading hands -1 to GetAnyAttribute as the default value. Writing takes two steps: the
        /// attribute is stored first, then the lockout attributes are adjusted from the same value.
        /// </summary>
        int IAccessControlConfigurationDataAccess.AccessControlAtRuntime
        {
            get
            {
                return GetAttributeValue<int>
                (
                    "AccessControlAtRuntime",
                    -1
                    );
            }
            set
            {
                SetAttributeValue("AccessControlAtRuntime", value);
                // Every set, even with an unchanged value, rewrites the lockout attributes when
                // the account locking feature is supported.
                DisableAccountLockingAtRuntime(value);
            }
        }

        bool IAccessControlConfigurationDataAccess.EnableLegacyAccessControlViaAccessLevel
        {
            get
            {
                return GetAttributeValue("EnableLegacyAccessControlViaAccessLevel", false);
            }
            set
            {
                SetAttributeValue(
                        "EnableLegacyAccessControlViaAccessLevel",
                        value
                );
            }
        }

        /// <summary>
        /// Constructor of <see cref="AccessControlConfigurationDataAccess"/>.
        /// </summary>
        internal AccessControlConfigurationDataAccess (IAttributeAccess attributeAccess)
        {
            m_AttributeAccess = attributeAccess;
        }

        /// <summary>
        /// Each read hands GetAnyAttribute a new AttributeAccessCode, and the code is not inspected
        /// afterwards. T follows the type of the default value, so -1 reads an int.
        /// </summary>
        private T GetAttributeValue<T>
        (
            string attributeName,
            T defaultValue
        )
        {
            return m_AttributeAccess.GetAnyAttribute(
                attributeName,
                new AttributeAccessCode(),
                defaultValue);
        }
        
        /// <summary>
        /// Returns the access code of the write; every caller in this class ignores it.
        /// </summary>
        private AttributeAccessCode SetAttributeValue<T>
        (
            string attributeName,
            T newValue
        )
        {
            return m_AttributeAccess.SetAnyAttribute(attributeName, newValue);
        }

        /// <summary>
        /// Example: value 0 with the feature supported writes false, 5u, 2u and 2u to the four
        /// lockout attributes. Value 1 writes true to EnableLockUserAccountAtRunTime only when
        /// LocalUserConfiguration reads true, and writes nothing otherwise.
        /// </summary>
        private void DisableAccountLockingAtRuntime(int value)
        {
            // The cast needs the attribute access object to also be an IConfigObject, or an
            // InvalidCastException is thrown. The factory is resolved from the working context on
            // every call.
            IHwSecurityFeatureSupport hwSecurityFeatureSupport =
                ((IConfigObject)m_AttributeAccess)
                    .ConfigObject
                    .HwcnBasicsFacade
                    .WorkingContext
                    .DlcResolver
                    .Get<IHwSecurityFeatureSupportFactory>()
                    .Create(m_AttributeAccess);

            //NOTE OMSNET9SECURITYHW-3182 -- PLCSim does not support the new security feature(user account locking) yet.
            if (! hwSecurityFeatureSupport.IsSupported (AttributeValues.HwSecurityFeatures.SupportAccountLockingInPlcSim))
            {
                // Without the account locking feature no lockout attribute is touched, whatever
                // the value.
                return;
            }

            if (value == DisableAccessControlAtRuntime)
            {
                SetAttributeValue("EnableLockUserAccountAtRunTime", false);
                SetAttributeValue("NoOfFailedLoginAttempts"
                    , 5u);
                SetAttributeValue("AccountLockedFor"
                    , 2u);
                SetAttributeValue("TimeBetweenFailedLoginAttempts"
                    , 2u);
            }
            else if (m_AttributeAccess.GetAnyAttribute("LocalUserConfiguration", new AttributeAccessCode(), false))
            {
                SetAttributeValue("EnableLockUserAccountAtRunTime", true);
            }
        }
    }
}
