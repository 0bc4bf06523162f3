/*
 * Declares a factory that makes the user creation controller for one core object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUmcUserCreationControllerFactory
    {
        IUmcUserCreationController Create(ICoreObject coreObject);
    }
}
