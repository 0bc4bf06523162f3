namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    using Siemens.Automation.Basics;

    /// <summary>
    /// Responsible for creating <see cref="IPasswordDialogWindow"/>
    /// Implements the <see cref="Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog.IPasswordDialogWindowFactory" />
    /// </summary>
    internal class PasswordDialogWindowFactory : IPasswordDialogWindowFactory
    {
        /// <summary>
        /// Creates the password dialog.
        /// </summary>
        /// <param name="workingContext">The working context.</param>
        /// <param name="usePasswordPolicies">if set to <c>true</c> [use password policies].</param>
        /// <returns>
        /// Returns IPasswordDialogWindow
        /// </returns>
        IPasswordDialogWindow IPasswordDialogWindowFactory.CreatePasswordDialog(IWorkingContext workingContext, bool usePasswordPolicies)
        {
            // The same flag is given to the controller factory and to the window, so both agree on
            // whether policies apply.
            return new PasswordDialogWindow(
                workingContext,
                ((IPasswordDialogWindowControllerFactory)new PasswordDialogWindowControllerFactory(usePasswordPolicies)).Create(workingContext),
                usePasswordPolicies);
        }
    }
}
