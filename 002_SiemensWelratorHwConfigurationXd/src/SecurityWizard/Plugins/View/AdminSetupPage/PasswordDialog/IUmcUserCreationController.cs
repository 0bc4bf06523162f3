using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.UserManagement.Administration.ProjectLocal.PasswordManagement;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface
{
    internal interface IUmcUserCreationController
    {
        bool IsDialogValid();

        void SetDialogMode();
    }
}
