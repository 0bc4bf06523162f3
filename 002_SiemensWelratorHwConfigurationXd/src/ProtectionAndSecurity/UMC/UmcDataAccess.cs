/*
 * Reads and writes a CPU's UMC settings as named attributes through one attribute access. When a
 * read fails it gives defaults: false for both user-configuration flags, empty text for the server
 * address, server id and trusted-certificate ids, and Disconnected for the connection state.
 * Setting LocalUserConfiguration also updates the account-locking attributes when the device
 * supports PLC account locking. Feature checks build a HwSecurityFeatureSupport over the same
 * attribute access.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC
{
    using global::Siemens.Welrator.HwConfiguration.Basics.Basics;
    using global::Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using global::Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;

    internal class UmcDataAccess : IUmcDataAccess
    {
        private readonly IAttributeAccess m_AttributeAccess;

        bool IUmcDataAccess.LocalUserConfiguration
        {
            get => this.GetAttributeValue("LocalUserConfiguration", false);
            // The flag is written first, and the account-locking attributes are then derived from
            // the new value.
            set
            {
                this.SetAttributeValue("LocalUserConfiguration", value);
                this.HandleAccountLockingAtRuntime(value);
            }
        }

        /// <summary>
        /// The property is named GlobalUserConfiguration but is backed by the
        /// CentralUserConfiguration attribute.
        /// </summary>
        bool IUmcDataAccess.GlobalUserConfiguration
        {
            get => this.GetAttributeValue("CentralUserConfiguration", false);
            set => this.SetAttributeValue("CentralUserConfiguration", value);
        }

        string IUmcDataAccess.ServerAddress
        {
            get => this.GetAttributeValue("UmcServerAddress", string.Empty);
            set => this.SetAttributeValue("UmcServerAddress", value);
        }

        string IUmcDataAccess.ServerId
        {
            get => this.GetAttributeValue("UmcServerID", string.Empty);
            set => this.SetAttributeValue("UmcServerID", value);
        }

        uint IUmcDataAccess.UmcConnectionState
        {
            get => this.GetAttributeValue("UmcConnectionState", (uint)ConnectionState.Disconnected);
            set => this.SetAttributeValue("UmcConnectionState", value);
        }

        string IUmcDataAccess.UmcTrustedCertificateIds
        {
            get => this.GetAttributeValue("UmcTrustedCertificateIds", string.Empty);
            set => this.SetAttributeValue("UmcTrustedCertificateIds", value);
        }

        /// <summary>
        /// The feature support is built directly here, whereas HandleAccountLockingAtRuntime
        /// obtains it through the resolved factory.
        /// </summary>
        bool IUmcDataAccess.IsFeatureSupported(HwSecurityFeatures feature)
        {
            return ((IHwSecurityFeatureSupport)new HwSecurityFeatureSupport(this.m_AttributeAccess)).IsSupported(feature);
        }

        internal UmcDataAccess(IAttributeAccess attributeAccess)
        {
            this.m_AttributeAccess = attributeAccess;
        }

        private T GetAttributeValue<T>(string attributeName, T defaultValue)
        {
            return this.m_AttributeAccess.GetAnyAttribute(attributeName, new AttributeAccessCode(), defaultValue);
        }

        private AttributeAccessCode SetAttributeValue<T>(string attributeName, T newValue)
        {
            return this.m_AttributeAccess.SetAnyAttribute(attributeName, newValue);
        }

        /// <summary>
        /// Does nothing unless the device reports PlcAccountLocking. When it does,
        /// EnableLockUserAccountAtRunTime follows the local-user flag. Turning local users off also
        /// writes 5 failed login attempts, 2 for AccountLockedFor and 2 for the time between failed
        /// attempts. Turning them on leaves those three values unchanged.
        /// </summary>
        private void HandleAccountLockingAtRuntime(bool value)
        {
            // The factory is found through the working context of the attribute access's config
            // object, and it wraps the same attribute access.
            var hwSecurityFeatureSupport = this.m_AttributeAccess.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>().Create(this.m_AttributeAccess);
            if (hwSecurityFeatureSupport
                .IsSupported(HwSecurityFeatures.PlcAccountLocking))
            {
                this.SetAttributeValue("EnableLockUserAccountAtRunTime", value);

                if (!value)
                {
                    const uint noOfFailedLoginAttemptsDefault = 5;
                    this.SetAttributeValue("NoOfFailedLoginAttempts", noOfFailedLoginAttemptsDefault);
                    const uint accountLockedForDefault = 2;
                    this.SetAttributeValue("AccountLockedFor", accountLockedForDefault);
                    const uint timeBetweenFailedLoginAttemptsDefault = 2;
                    this.SetAttributeValue("TimeBetweenFailedLoginAttempts", timeBetweenFailedLoginAttemptsDefault);
                }
            }
        }
    }
}
