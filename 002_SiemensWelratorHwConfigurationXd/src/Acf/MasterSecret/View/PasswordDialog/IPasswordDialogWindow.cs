namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    /// <summary>
    /// UI Dialogs exposed to the Ntcf components
    /// </summary>
    internal interface IPasswordDialogWindow
    {
        /// <summary>
        /// Show Dialog.
        /// </summary>
        /// <param name="masterSecretDialogMode">input masterSecretDialogMode</param>
        /// <returns>Password dialog State</returns>
        PasswordDialogWindowResult ShowDialog(MasterSecretDialogMode masterSecretDialogMode, LayoutDefinitionDetails layoutDefinitionDetails);
    }
}
