/*
 * Contract for a button adapter that is told which other property adapters it depends on, given as
 * any sequence of IPropertyAdapter.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog._Interface;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.View.AdminSetupPage.PasswordDialog.PropertyAdapter
{
    internal interface IUserDialogButtonAdapter
    {
        void DependentPropertyAdapters(IEnumerable<IPropertyAdapter> dependentAdapters);
    }
}
