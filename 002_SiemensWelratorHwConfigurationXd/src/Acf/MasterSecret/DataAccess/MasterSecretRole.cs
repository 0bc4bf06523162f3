/*
 * Keeps the master secret attributes of a CPU common module in step with PKI container operations.
 * Each operation first calls the container role and, when it reports success, writes the matching
 * boolean attributes through private setters. The getters read the same attributes back, with
 * false as the default. Setting a secret also triggers a default certificate method. Restoring
 * after upload writes the attributes to the module and, when one is given, to a redundant
 * partner's module.
 */
using System.Security;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess._Interfaces;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    internal class MasterSecretRole : IMasterSecretRole, IMasterSecretPropertyRole
    {
        private readonly IConfigObject m_CpuCommonModule;
        private readonly IMasterSecretPkiContainerRole m_PkiContainerRole;

        internal MasterSecretRole(IMasterSecretPkiContainerRole pkiContainerRole, 
            IConfigObject cpuCommonModule)
        {
            m_PkiContainerRole = pkiContainerRole;
            m_CpuCommonModule = cpuCommonModule;
        }

        /// <summary>
        /// Read with a fresh access code and a default of false, so a missing attribute reads as
        /// not protected. The private setter is the only write path in this class.
        /// </summary>
        public bool ProtectPlcConfiguration
        {
            get
            {
                return m_CpuCommonModule.AttributeAccess.GetAnyAttribute(AttributeNames.ProtectPlcConfiguration, new AttributeAccessCode(), false);
            }
            private set
            {
                SetPropertyValue(AttributeNames.ProtectPlcConfiguration, value);
            }
        }

        public bool IsMasterSecretConfigured
        {
            get
            {
                return m_CpuCommonModule.AttributeAccess.GetAnyAttribute(AttributeNames.IsMasterSecretConfigured, new AttributeAccessCode(), false);
            }
            private set
            {
                SetPropertyValue(AttributeNames.IsMasterSecretConfigured, value);
            }
        }
        /// <summary>
        /// Maps to the attribute that protects all PLC configuration data. It is written only in
        /// RestoreMasterSecretAttributes, and only when the feature toggle and the hardware support
        /// check both allow it.
        /// </summary>
        public bool MasterSecretProtectAllEncrypt
        {
            get
            {
                var attributeAccessCode = new AttributeAccessCode();
                return m_CpuCommonModule.AttributeAccess.GetAnyAttribute(AttributeNames.ProtectAllPLCConfigurationData, attributeAccessCode, false);
            }
            private set
            {
                SetPropertyValue(AttributeNames.ProtectAllPLCConfigurationData, value);
            }
        }

        bool IMasterSecretRole.ChangeMasterSecret(SecureString oldPassword, SecureString password)
        {
            return m_PkiContainerRole.CallChangeMasterSecretGenericMethod(oldPassword, password);
        }

        /// <summary>
        /// Acts only when protection is on and a secret is configured; otherwise it returns false
        /// without touching the container. Example: protection true and configured flag false gives
        /// false. After a successful reset the configured flag is cleared, but protection stays on.
        /// </summary>
        bool IMasterSecretRole.ResetToDefaultMasterSecret(Basics.Basics.IConfigObject controllerTarget)
        {
            if (ProtectPlcConfiguration && IsMasterSecretConfigured)
            {
                //This will create new master password
                var result = m_PkiContainerRole.CallResetMasterSecretGenericMethod(controllerTarget);
                if (result)
                {
                    IsMasterSecretConfigured = false;
                }
                return result;
            }
            else
            {
                return false;
            }
        }
        
        /// <summary>
        /// Unlike ResetToDefaultMasterSecret, this ignores the container's result and the current
        /// attributes. It always leaves protection on and the configured flag off, and returns
        /// true.
        /// </summary>
        bool IMasterSecretRole.ForceResetToDefaultMasterSecret(Basics.Basics.IConfigObject controllerTarget)
        {
            //This will create new master password ceritificate in PKI container by discarding existing.
            m_PkiContainerRole.CallResetMasterSecretGenericMethod(controllerTarget);
            IsMasterSecretConfigured = false;
            ProtectPlcConfiguration = true;
            return true;
        }

        /// <summary>
        /// Both steps run only when the container call succeeds, and the certificate method runs
        /// before the configured flag is set.
        /// </summary>
        bool IMasterSecretRole.SetMasterSecret(SecureString password)
        {
            var result = m_PkiContainerRole.CallSetMasterSecretGenericMethod(password);

            if (result)
            {
                TriggerMasterSecretConfigured();
                IsMasterSecretConfigured = true;
            }

            return result;
        }

        /// <summary>
        /// Removes the secret. On success, protection and the configured flag are both cleared, so
        /// the module ends in the unprotected state.
        /// </summary>
        bool IMasterSecretRole.ReSetMasterSecret(SecureString password)
        {
            var result = m_PkiContainerRole.CallSetAllowMasterSecretGenericMethod(password);

            if (result)
            {
                ProtectPlcConfiguration = false;
                IsMasterSecretConfigured = false;
            }

            return result;
        }

        /// <summary>
        /// The flag is written first. Turning protection off also sets an empty secret in the
        /// container and adds a default certificate; turning it on changes nothing else. The
        /// container result is discarded and true is returned in every case.
        /// </summary>
        bool IMasterSecretRole.SetProtectPlcConfiguration(bool isAllowPMS)
        {
            ProtectPlcConfiguration = isAllowPMS;
            if (!isAllowPMS)
            {
                m_PkiContainerRole.CallSetMasterSecretGenericMethod(new SecureString());
                TriggerMasterSecretConfigured();
            }
            return true;
        }

        string IMasterSecretRole.GetNameAttribute(IConfigObject controllerTarget)
        {
            // Returns null for a null target and an empty string when the name attribute is
            // missing.
            return controllerTarget?.AttributeAccess.GetAnyAttribute<string>(AttributeNames.Name, new AttributeAccessCode(), string.Empty);
        }

        void IMasterSecretRole.RestoreMasterSecretConfiguration(SecureString password, IConfigObject redundantCpuCommon, bool protectAllConfigurationData)
        {
            var isMasterSecretConfigured = !m_PkiContainerRole.IsMasterSecretKeyConfigured(password);
            RestoreMasterSecretAttributes(isMasterSecretConfigured, redundantCpuCommon, protectAllConfigurationData);
        }

        /// <summary>
        /// With protection off, only container initialization counts. With protection on, the
        /// container must be initialized and the configured flag set. Example: protection on,
        /// container initialized, configured flag false gives false.
        /// </summary>
        bool IMasterSecretRole.IsMasterSecretPasswordConfigured()
        {
            if (!ProtectPlcConfiguration)
            {
                return m_PkiContainerRole.CheckPkiContainerInitialized();
            }
            else
            {
                return m_PkiContainerRole.CheckPkiContainerInitialized() && ProtectPlcConfiguration && IsMasterSecretConfigured;
            }
        }

        bool IMasterSecretRole.IsMasterSecretPasswordConfigured(SecureString password)
        {
            return m_PkiContainerRole.IsMasterSecretKeyConfigured(password);
        }

        /// <summary>
        /// Runs the named generic method on the module's own config object, not on the controller
        /// parent that the container role uses. No result is read.
        /// </summary>
        private void TriggerMasterSecretConfigured()
        {
            var configObject = m_CpuCommonModule.ConfigObject;

            var methodData = configObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "AddNewDefaultOmsCertificate";

            configObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// A null target means the module itself. The result of the attribute write is not read.
        /// </summary>
        private void SetPropertyValue(string attributeName, bool propertyValue, IConfigObject cpuCommon = null)
        {
            cpuCommon ??= m_CpuCommonModule;

            cpuCommon.AttributeAccess.SetAnyAttribute(attributeName, propertyValue);
        }
        
        /// <summary>
        /// Protection and the configured flag both receive the same value, on the local module and
        /// on the partner.
        /// </summary>
        private void RestoreMasterSecretAttributes(bool isMasterSecretConfigured, IConfigObject redundantCpuCommon, bool protectAllConfigurationData)
        {
            ProtectPlcConfiguration = isMasterSecretConfigured;
            IsMasterSecretConfigured = isMasterSecretConfigured;

            //Decision if encryption mechanism is enabled with feature toggle
            var isMasterSecretEncryptionEnabled = FeatureSet.Current.IsEnabled(Constants.MasterSecretConstants.MasterSecretCompleteOmsProtection);
            
            var isAllConfigurationDataSupported = IsSecurityFeatureSupported(BusinessLogic.Constants.AttributeValues.HwSecurityFeatures.EncryptionOfAllProject);
           
            // Locally, the protect-all attribute needs both the toggle and hardware support. For
            // the redundant partner below, only the toggle is checked.
            if(isMasterSecretEncryptionEnabled && isAllConfigurationDataSupported ) 
            { 
                MasterSecretProtectAllEncrypt = protectAllConfigurationData;
            }
            
            if (redundantCpuCommon is not null)
            {
                SetPropertyValue(AttributeNames.ProtectPlcConfiguration, isMasterSecretConfigured, redundantCpuCommon);
                SetPropertyValue(AttributeNames.IsMasterSecretConfigured, isMasterSecretConfigured, redundantCpuCommon);
                if (isMasterSecretEncryptionEnabled) 
                {
                    SetPropertyValue(AttributeNames.ProtectAllPLCConfigurationData, protectAllConfigurationData, redundantCpuCommon);
                }
            }
        }

        /// <summary>
        /// Resolves the support factory from the working context's resolver on each call and builds
        /// a service over the module's attribute access.
        /// </summary>
        private bool IsSecurityFeatureSupported(BusinessLogic.Constants.AttributeValues.HwSecurityFeatures securityFeature)
        {
            var securityFeatureSupportService = m_CpuCommonModule.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IHwSecurityFeatureSupportFactory>().Create(m_CpuCommonModule.AttributeAccess);
            return securityFeatureSupportService.IsSupported(securityFeature);
        }

    }
}
