using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    /// <summary>
    /// The editor a protection password cell opens: the password the user entered (and confirmed) in it.
    /// </summary>
    internal interface IPasswordConfigurationTypeEditor
    {
        SecureString UserEnteredPassword { get; }
    }
}
