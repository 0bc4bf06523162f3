using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionPasswordValidator;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel.PropertyAdapters
{
    /// <summary>
    /// Creates the editor of a protection password cell that checks the entered password against the policy (a
    /// service of the view's working context).
    /// </summary>
    internal interface IPasswordConfigurationTypeEditorFactory
    {
        IPasswordConfigurationTypeEditor CreateTypeEditor(PasswordPolicyType passwordPolicyType);
    }
}
