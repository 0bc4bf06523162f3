/*
 * Declares the password dialog controller: a mode setter, adapters for the old, new and confirm
 * password fields and the OK button, a validity check and result generation.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    internal interface IPasswordDialogWindowController
    {
        void SetDialogMode(MasterSecretDialogMode dialogMode);

        PasswordDialogWindowResult GenerateDialogResult();
        bool IsDialogValid();

        IPropertyAdapter OldPasswordAdapter { get; }
        IPropertyAdapter NewPasswordAdapter { get; }
        IPropertyAdapter ConfirmPasswordAdapter { get; }
        IPropertyAdapter OkButtonAdapter { get; }
    }
}
