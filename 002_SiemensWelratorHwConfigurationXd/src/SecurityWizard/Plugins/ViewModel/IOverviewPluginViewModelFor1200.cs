/*
 * Adds an anonymous-user authentication status adapter to the four adapters inherited from
 * IOverviewPluginUmacViewModel.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal interface IOverviewPluginViewModelFor1200 : IOverviewPluginUmacViewModel
    {
        IPropertyAdapter AnonymousUserAuthenticationPropertyAdapter { get;}
    }
}
