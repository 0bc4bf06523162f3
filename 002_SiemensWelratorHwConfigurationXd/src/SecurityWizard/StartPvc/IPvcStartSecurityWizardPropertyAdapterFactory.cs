using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.StartPvc
{
    /// <summary>
    /// Creates the property adapter for the PVC start security wizard.
    /// </summary>
    internal interface IPvcStartSecurityWizardPropertyAdapterFactory
    {
        /// <summary>
        /// Creates a new property adapter.
        /// </summary>
        /// <returns>The new property adapter.</returns>
        IPropertyAdapter CreatePropertyAdapter();
    }
}
