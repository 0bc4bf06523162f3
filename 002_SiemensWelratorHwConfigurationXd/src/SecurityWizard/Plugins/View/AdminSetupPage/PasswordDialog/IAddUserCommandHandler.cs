/*
 * Declares the handler that adds a user by name and secure password for a core object, returns a
 * common command result, and exposes the user through NewUser.
 */
using System.Security;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.CommonInterface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IAddUserCommandHandler
    {
        IUser NewUser { get; }

        CommonCommandResult CallSetUserCommand(ICoreObject coreObject, string userName, SecureString password);
    }
}
