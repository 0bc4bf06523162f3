/*
 * Declares master secret operations: setting, changing, resetting, restoring and checking the
 * password, and switching configuration protection. It also declares a factory that creates the
 * role. Passwords are passed as SecureString, and most operations report success as a bool.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    /// <summary>
    /// Interface used for exececuting the role.
    /// </summary>
    internal interface IMasterSecretRole
    {
        bool SetMasterSecret(SecureString password);

        bool ReSetMasterSecret(SecureString password);

        bool ChangeMasterSecret(SecureString oldPassword, SecureString password);

        /// <summary>
        /// controllerTarget defaults to null, so callers may leave it out; what null selects is up
        /// to the implementation.
        /// </summary>
        bool ResetToDefaultMasterSecret(IConfigObject controllerTarget = null);

        bool SetProtectPlcConfiguration(bool isAllowPMS);

        string GetNameAttribute(IConfigObject controllerTarget);

        void RestoreMasterSecretConfiguration(SecureString password, IConfigObject redundantCpuCommon = null,
        bool protectAllConfigurationData = false);

        /// <summary>
        /// This overload takes no password, unlike the SecureString overload further down.
        /// </summary>
        bool IsMasterSecretPasswordConfigured();

        bool ForceResetToDefaultMasterSecret(IConfigObject controllerTarget = null);

        bool IsMasterSecretPasswordConfigured(SecureString password);
    }
    /// <summary>
    /// Defines the contract for the factory object
    /// used for creating <see cref="IMasterSecretRole" />-objects.
    /// </summary>
    internal interface IMasterSecretRoleFactory
    {
        IMasterSecretRole CreateMasterSecretRole();

    }
}
