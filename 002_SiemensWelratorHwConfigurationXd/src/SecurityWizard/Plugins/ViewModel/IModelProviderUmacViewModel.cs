/*
 * Contract for a provider that builds a view model for a given PLC from a string key and returns
 * it as object, so callers must cast the result to the type they expect.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal interface IModelProviderUmacViewModel
    {
        object CreateViewModels(ICoreObject plc, string viewModel);
    }
}
