/*
 * Wraps the classic master secret manager and forwards every IMasterSecretManager call to it
 * unchanged, except SetMasterSecretPassword. When the device framework toggle is on, that method
 * goes through the Hwcn master secret facade from the dependency handler instead. After the facade
 * succeeds, it triggers the handler's configured action. The toggle value is fixed at
 * construction, so one instance always uses the same path.
 */
using System.Collections.Generic;
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Class is responsible for Interacting with core layer for Initializing the Oms Data on Device framework code.
    /// </summary>  
    internal class MasterSecretManagerDeviceFramework : IMasterSecretManager
    {
        /// <summary>
        /// Used only by the toggled SetMasterSecretPassword path, both for the facade and for
        /// triggering the configured action.
        /// </summary>
        private readonly IMasterSecretManagerDependencyHandler m_MasterSecretManagerDependencyHandler;

        /// <summary>
        /// Receives all calls that this class does not handle itself, including the password set
        /// when the toggle is off.
        /// </summary>
        private readonly IMasterSecretManager m_MasterSecretManager;

        /// <summary>
        /// Read on every SetMasterSecretPassword call but never changed, so switching the feature
        /// needs a new instance.
        /// </summary>
        private readonly bool m_HwcnMasterSecretDfwLogicToggleEnabled;

        private readonly Dictionary<string, IPropertyAdapter> m_PropertyAdapters;

        /// <summary>
        /// Initializes a new instance of the <see cref="MasterSecretManagerDeviceFramework" /> class..
        /// </summary>
        /// <param name="masterSecretManagerDependencyHandler"> The classic managers dependency handler.</param>
        /// <param name="masterSecretManager">The classic master secret manager.</param>
        /// <param name="hwcnMasterSecreteDfwLogicToggleEnabled">The value of the PMS Device framework feature toggle.</param>
        internal MasterSecretManagerDeviceFramework(IMasterSecretManagerDependencyHandler masterSecretManagerDependencyHandler, IMasterSecretManager masterSecretManager, bool hwcnMasterSecreteDfwLogicToggleEnabled)
        {
            m_MasterSecretManagerDependencyHandler = masterSecretManagerDependencyHandler;
            m_MasterSecretManager = masterSecretManager;
            m_HwcnMasterSecretDfwLogicToggleEnabled = hwcnMasterSecreteDfwLogicToggleEnabled;
            m_PropertyAdapters = new Dictionary<string, IPropertyAdapter>();
        }
        
        bool IMasterSecretManager.ChangeMasterSecretPassword(SecureString oldPassword, SecureString newPassword)
        {
            return m_MasterSecretManager.ChangeMasterSecretPassword(oldPassword, newPassword);
        }

        void IMasterSecretManager.CheckPlcConsistancy(ICheckConsistencyMethodData consistencyMethodData)
        {
            m_MasterSecretManager.CheckPlcConsistancy(consistencyMethodData);
        }

        IDictionary<string, IPropertyAdapter> IMasterSecretManager.CreatePropertyAdapters()
        {
            // The adapters come from the wrapped manager, so callers get whatever dictionary it
            // builds.
            return m_MasterSecretManager.CreatePropertyAdapters();
        }

        bool IMasterSecretManager.ForceResetToDefaultMasterSecret(IConfigObject controllerTarget)
        {
            return m_MasterSecretManager.ForceResetToDefaultMasterSecret(controllerTarget);
        }

        bool IMasterSecretManager.IsMasterSecretPasswordConfigured()
        {
            return m_MasterSecretManager.IsMasterSecretPasswordConfigured();
        }

        bool IMasterSecretManager.ResetPlcConfiguratdranoTorSecretPassword()
        {
            return m_MasterSecretManager.ResetPlcConfiguratdranoTorSecretPassword();
        }

        void IMasterSecretManager.RestoreMasterSecretConfigurationOnUpload(bool protectAllConfigurationData)
        {
            m_MasterSecretManager.RestoreMasterSecretConfigurationOnUpload(protectAllConfigurationData);
        }

        bool IMasterSecretManager.SetAllowMasterSecretPassword(SecureString passwordSecureString, bool isProtectPlcConfiguration)
        {
            return m_MasterSecretManager.SetAllowMasterSecretPassword(passwordSecureString, isProtectPlcConfiguration);
        }

        bool IMasterSecretManager.SetMasterSecretPassword(SecureString passwordSecureString)
        {
            if (m_HwcnMasterSecretDfwLogicToggleEnabled)
            {
                // A null password or an unresolved facade returns false without falling back to
                // the classic manager. The facade is null, for example, when the module has no
                // CPU.
                if (passwordSecureString == null ||
                    m_MasterSecretManagerDependencyHandler.HwcnMasterSecretFacade == null)
                {
                    return false;
                }

                // Reads the facade property a second time. The dependency handler caches the
                // resolved facade, so this call reaches the same instance checked above.
                if (m_MasterSecretManagerDependencyHandler.HwcnMasterSecretFacade.SetMasterSecretPassword(passwordSecureString))
                {
                    // Runs only after the facade reports success. The handler then calls the
                    // "AddNewDefaultOmsCertificate" method on the CPU common module's base
                    // actions.
                    m_MasterSecretManagerDependencyHandler.TriggerMasterSecretConfigured();
                    return true;
                }

                return false;
            }

            // With the toggle off, the classic manager handles the password entirely, including
            // any follow-up work.
            return m_MasterSecretManager.SetMasterSecretPassword(passwordSecureString);
        }
        
        /// <summary>
        /// The password-checking overload of IsMasterSecretPasswordConfigured is forwarded
        /// unchanged, like the parameterless one.
        /// </summary>
        bool IMasterSecretManager.IsMasterSecretPasswordConfigured(SecureString password)
        {
            return m_MasterSecretManager.IsMasterSecretPasswordConfigured(password);
        }
    }
}
