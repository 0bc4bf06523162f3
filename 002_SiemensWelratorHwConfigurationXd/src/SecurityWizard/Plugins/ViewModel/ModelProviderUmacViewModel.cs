/*
 * Builds the view model a caller names by string, for a given PLC object. Every case starts from
 * the common submodule that SecurityWizardHelper resolves for that PLC. Three cases wrap the
 * submodule's configuration object in a UI adapter factory and pass that factory to the view
 * model. The legacy access control case passes the submodule itself. An unknown name yields null.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins._Factories;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel
{
    /// <summary>
    /// Defines the <see cref="ModelProviderUmacViewModel" />
    /// </summary>
    internal class ModelProviderUmacViewModel : IModelProviderUmacViewModel
    {
        /// <summary>
        /// The CreateViewModels
        /// </summary>
        /// <param name="plc">The plc<see cref="ICoreObject"/></param>
        /// <param name="viewModel">The viewmodel<see cref="string"/></param>
        /// <returns>The <see cref="object"/></returns>
        object IModelProviderUmacViewModel.CreateViewModels(ICoreObject plc, string viewModel)
        {
            // The submodule is looked up once before the switch, so the lookup runs for every
            // name, including names that end in the null default.
            var commonSubModule = SecurityWizardHelper.GetCommonSubModule(plc);

            // Matching is on the exact, case-sensitive string. The overview plugin passes these
            // literals and casts the result, so renaming a case breaks it only at runtime.
            switch (viewModel)
            {
                case "AccessProtectionViewModel":
                    return new AccessProtectionViewModel(new PLCAccessConfigurationUIAdaptersFactory(commonSubModule.GetConfigObject()));
                case "LegacyAccessControlViewModel":
                    // Unlike the other cases, this view model receives the submodule itself rather
                    // than its configuration object.
                    return new LegacyAccessControlViewModel(commonSubModule);
                case "UserManagementViewModel":
                    return new UserManagementViewModel(new UmcUIAdaptersFactory(commonSubModule.GetConfigObject()));
                case "ConnectionServerViewModel":
                    return new ConnectionServerViewModel(new ConnectionServerUIAdapterFactory(commonSubModule.GetConfigObject()));
                // An unrecognised name returns null rather than throwing, so callers must handle a
                // null result.
                default: return null;
            }
        }
    }
}
