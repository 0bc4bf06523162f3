/*
 * Extends the shared UMAC overview view model with one extra status entry for anonymous user
 * authentication. The constructor passes the PLC object and three adapters to the base. It then
 * wraps the anonymous user adapter in an OverviewStatusPropertyAdapter whose named values are the
 * enabled and disabled status strings. That wrapper is exposed only through
 * IOverviewPluginViewModelFor1200.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    internal class OverviewPluginViewModelFor1200 :
        OverviewPluginUmacViewModel,
        Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.IOverviewPluginViewModelFor1200,
        Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.IOverviewPluginUmacViewModel
    {
        private readonly PropertyAdapterBase m_AnonymousUserAuthenticationPropertyAdapter;

        internal OverviewPluginViewModelFor1200(ICoreObject plc, IPropertyAdapter masterSecretUmacAdapter, IPropertyAdapter omsCommunicationUmacAdapter, IModelProviderUmacViewModel validationUmacViewModels, IPropertyAdapter anonymousUserAuthenticationPropertyAdapter)
        :base(plc, masterSecretUmacAdapter, omsCommunicationUmacAdapter, validationUmacViewModels)
        {
            // The wrapper is created once here and the incoming adapter is not stored by this
            // class, so the interface member returns this same wrapper on every call.
            m_AnonymousUserAuthenticationPropertyAdapter = new OverviewStatusPropertyAdapter(anonymousUserAuthenticationPropertyAdapter)
            {
                NamedValues = CreateNamedValueList(ReadString("OverviewPlcAccessProtectionStatus_Enabled"),
                ReadString("OverviewPlcAccessProtectionStatus_Disabled"))
            };
        }

        IPropertyAdapter Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.IOverviewPluginViewModelFor1200.AnonymousUserAuthenticationPropertyAdapter => m_AnonymousUserAuthenticationPropertyAdapter;
    }
}
