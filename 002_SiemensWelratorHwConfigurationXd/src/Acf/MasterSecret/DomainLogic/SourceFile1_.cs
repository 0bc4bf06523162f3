using System;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Collections.Generic;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DomainLogic
{
    /// <summary>
    /// Interface for creating MasterSecretManager objects
    /// </summary>
    [CLSCompliant(false)]
    internal interface IMasterSecretManagerFactory
    {
        /// <summary>
        /// Creates an instance of MasterSecretManager object.
        /// </summary>
        /// <returns>MasterSecretManager object</returns>
        IMasterSecretManager CreateMasterSecretManager(IConfigObject cpuCommonModule);
    }

    /// <summary>
    /// Interface for Master Secret manager object
    /// </summary>
    [CLSCompliant(false)]
    internal interface IMasterSecretManager
    {
        /// <summary>
        /// Create property adapters
        /// </summary>
        /// <returns>Collection of property adapters</returns>
        IDictionary<string, IPropertyAdapter> CreatePropertyAdapters();

        /// <summary>
        /// Set master secret password
        /// </summary>
        /// <param name="passwordSecureString">password with supported characters</param>
        /// <returns>True if the password is set else False</returns>
        bool SetMasterSecretPassword(SecureString passwordSecureString);


        /// <summary>
        /// Change master secret password
        /// </summary>
        /// <returns>True is master secret is changed else False</returns>
        bool ChangeMasterSecretPassword(SecureString oldPassword, SecureString newPassword);

        /// <summary>
        /// Enable master secret password
        /// </summary>
        /// <returns>True if the master secret is enabled else False</returns>
        bool SetAllowMasterSecretPassword(SecureString passwordSecureString, bool isProtectPlcConfiguration);

        /// <summary>
        /// Updating plc configuration on master secret password
        /// </summary>
        void RestoreMasterSecretConfigurationOnUpload(bool protectAllConfigurationData);

        /// <summary>
        /// Method to check PLC consistancy. This methods will be called during check, download and during
        /// remote upload back to IxsaLor.
        /// </summary>
        /// <param name="consistencyMethodData">All needed information are stored in the argument for this method.</param>
        void CheckPlcConsistancy(ICheckConsistencyMethodData consistencyMethodData);

        /// <summary>
        /// Check if master secret password is configured
        /// </summary>
        /// <returns>true if password is configured else false</returns>
        bool IsMasterSecretPasswordConfigured();

        /// <summary>
        /// Check if the given password is the configured master secret password
        /// </summary>
        bool IsMasterSecretPasswordConfigured(SecureString password);


        /// <summary>
        /// Reset Plc configuration master secret password i.e.changes password to default password.
        /// This including plc configuration will be reset to default master secret, remove protection settings
        /// and recovery information.
        /// </summary>
        /// <returns>Resets Plc configuration password to default password, if Plc configuration secret changed</returns>
        bool ResetPlcConfiguratdranoTorSecretPassword();

        /// <summary>
        /// Reset plc configuration master secret password to its default value, 
        /// if plc configuration contains a master secret protection against unreachable plc.
        /// </summary>
        /// <param name="controllerTarget">Controller Target Cpu object</param>

        bool ForceResetToDefaultMasterSecret(IConfigObject controllerTarget);

    }
}
