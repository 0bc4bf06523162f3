/*
 * Drives the controller's PKI container cache through named generic methods. Each operation builds
 * method data, adds SecureString arguments, calls the method on the parent of the CPU common
 * module and converts the return value to a boolean. Setting a master secret first asks whether
 * the container is initialized, then either initializes it with the password or changes the
 * password from an empty one. Allowing a secret validates the given password first and then
 * changes it to an empty one.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess._Interfaces;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess
{
    internal class MasterSecretPkiContainerRole : IMasterSecretPkiContainerRole
    {
        private readonly IConfigObject m_ControllerTarget;

        /// <summary>
        /// The generic methods run on the parent of the given module, so every call targets that
        /// parent unless a reset is given a redundant CPU.
        /// </summary>
        internal MasterSecretPkiContainerRole(IConfigObject cpuCommonModule)
        {
            m_ControllerTarget = cpuCommonModule.GetParent();
        }

        bool IMasterSecretPkiContainerRole.CallChangeMasterSecretGenericMethod(SecureString oldPassword, SecureString newPassword)
        {
            return ChangeMasterSecretPassword(oldPassword, newPassword);
        }

        /// <summary>
        /// Validation must succeed before the change is tried. On failure nothing is changed and
        /// false is returned; on success the secret is replaced by an empty SecureString.
        /// </summary>
        bool IMasterSecretPkiContainerRole.CallSetAllowMasterSecretGenericMethod(SecureString passwordSecureString)
        {
            var result = ValidateMasterSecretGenericMethod(passwordSecureString);

            if (result)
            {
                result = ChangeMasterSecretPassword(passwordSecureString, new SecureString());
            }

            return result;
        }

        bool IMasterSecretPkiContainerRole.IsMasterSecretKeyConfigured(SecureString passwordSecureString)
        {
            return ValidateMasterSecretGenericMethod(passwordSecureString);
        }

        /// <summary>
        /// The initialize branch returns true without reading a return value from the initialize
        /// call. Only the change branch reports the generic method's result.
        /// </summary>
        bool IMasterSecretPkiContainerRole.CallSetMasterSecretGenericMethod(SecureString passwordSecureString)
        {
            // It encrypts the certificate storage with the new password.
            if (!IsPkiContainerInitialized())
            {
                var methodData = m_ControllerTarget.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "GenericMethodInitializePkiContainerCacheWithMasterKey";
                methodData.Arguments.Add("PlcMasterSecretPasswordDataArgument", passwordSecureString);

                m_ControllerTarget.BaseActions.CallMethod(methodData);
            }
            else
            {
                // If the PKI Container is already initialized, start 'Change master secret password'
                return ChangeMasterSecretPassword(new SecureString(), passwordSecureString);
            }

            return true;
        }

        bool IMasterSecretPkiContainerRole.CheckPkiContainerInitialized()
        {
            return IsPkiContainerInitialized();
        }

        bool IMasterSecretPkiContainerRole.CallResetMasterSecretGenericMethod(IConfigObject redundantCpu)
        {
            // A null redundant CPU falls back to the module's own parent, so each call resets
            // exactly one controller.
            var controllerTarget = redundantCpu ?? m_ControllerTarget;
            var methodData = controllerTarget.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodResetPkiContainerCache";
            controllerTarget.BaseActions.CallMethod(methodData);

            // Convert.ToBoolean gives false for a null return value and throws for an object it
            // cannot convert.
            return System.Convert.ToBoolean(methodData.ReturnValue);
        }

        /// <summary>
        /// Shared by three paths. The change path passes both user passwords, the allow path passes
        /// the validated password and an empty one, and the set path passes an empty one and the
        /// new password.
        /// </summary>
        private bool ChangeMasterSecretPassword(SecureString oldPassword, SecureString newPassword)
        {
            var methodData = m_ControllerTarget.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodChangeMasterKeyInPkiContainerCache";
            methodData.Arguments.Add("OldPasswordDataArgument", oldPassword);
            methodData.Arguments.Add("NewPasswordDataArgument", newPassword);

            m_ControllerTarget.BaseActions.CallMethod(methodData);

            return System.Convert.ToBoolean(methodData.ReturnValue);
        }

        private bool IsPkiContainerInitialized()
        {
            var methodData = m_ControllerTarget.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodIsPkiContainerCacheInitialized";
            m_ControllerTarget.BaseActions.CallMethod(methodData);

            return System.Convert.ToBoolean(methodData.ReturnValue);
        }

        private bool ValidateMasterSecretGenericMethod(SecureString passwordSecureString)
        {
            var methodData = m_ControllerTarget.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GenericMethodValidateMasterKey";
            methodData.Arguments.Add("PlcMasterSecretPasswordDataArgument", passwordSecureString);
  
            m_ControllerTarget.ConfigObject.BaseActions.CallMethod(methodData);

            return System.Convert.ToBoolean(methodData.ReturnValue);
        }
    }
}
