/*
 * Declares a view model that exposes one read-only property adapter for data binding.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc.ViewModel
{
    internal interface IPvcStartPvcWizardViewModel
    {
        IPropertyAdapter PvcStartSecurityWizardAdapter { get;}
    }
}
