/*
 * Declares a factory for a core object's user creation password dialog, with or without password
 * policies.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUmcUserDialogFactory
    {
        IUserCreationPasswordDialogWindow CreateUserDialog(ICoreObject coreObject, bool usePasswordPolicies);
    }
}
