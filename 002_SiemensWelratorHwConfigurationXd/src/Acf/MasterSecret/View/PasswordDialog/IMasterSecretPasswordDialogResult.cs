/*
 * Holds the passwords a master secret dialog returns, kept as SecureString values.
 */
using System.Security;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.MasterSecret;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret
{
    internal interface IMasterSecretPasswordDialogResult
    {
        SecureString OldPassword { get;}

        SecureString NewPassword { get;}
    }
}
