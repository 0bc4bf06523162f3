using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    /// <summary>
    /// Factory for creation of password dialog.
    /// </summary>
    internal interface IPasswordDialogWindowFactory
    {
        /// <summary>
        /// usePasswordPolicies selects policy validation over the fixed rules.
        /// </summary>
        IPasswordDialogWindow CreatePasswordDialog(IWorkingContext workingContext, bool usePasswordPolicies);
    }
}
