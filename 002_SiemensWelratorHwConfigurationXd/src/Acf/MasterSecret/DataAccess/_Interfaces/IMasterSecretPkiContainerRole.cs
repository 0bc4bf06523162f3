/*
 * Declares calls into a PKI container for the master secret: setting, changing, resetting and
 * checking the key, and checking that the container is initialized. Every method returns a bool.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.DataAccess._Interfaces
{
    internal interface IMasterSecretPkiContainerRole
    {
        bool CallChangeMasterSecretGenericMethod(SecureString oldPassword, SecureString newPassword);

        bool CallSetAllowMasterSecretGenericMethod(SecureString passwordSecureString);

        bool IsMasterSecretKeyConfigured(SecureString passwordSecureString);

        bool CallSetMasterSecretGenericMethod(SecureString passwordSecureString);

        bool CheckPkiContainerInitialized();

        bool CallResetMasterSecretGenericMethod(IConfigObject redundantCpu);
    }
}
