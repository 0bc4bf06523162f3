/*
 * Contract for the controller behind a user-creation password dialog. It exposes data-binding
 * adapters for the user name, the new password, the confirmed password and the Ok button. It also
 * lets the view ask whether the entries are valid and set the dialog's mode.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUmcUserCreationController
    {
        bool IsDialogValid();

        /// <summary>
        /// Takes no arguments, so the mode must come from state the implementation already holds.
        /// </summary>
        void SetDialogMode();

        Siemens.Automation.Basics.DataBinding.IPropertyAdapter UserName { get; }

        Siemens.Automation.Basics.DataBinding.IPropertyAdapter NewPasswordAdapter { get; }

        Siemens.Automation.Basics.DataBinding.IPropertyAdapter ConfirmPasswordAdapter { get; }

        /// <summary>The adapter of the dialog's Ok button (enabled while the entries are valid).</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter OkButtonAdapter { get; }
    }
}
