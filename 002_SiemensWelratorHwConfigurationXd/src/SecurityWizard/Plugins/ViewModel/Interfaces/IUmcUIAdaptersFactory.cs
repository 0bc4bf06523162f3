namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.Interfaces
{
    /// <summary>
    /// Creates the property adapters of the user management page of the security wizard.
    /// </summary>
    internal interface IUmcUIAdaptersFactory
    {
        /// <summary>The page's adapter of the named setting (e.g. "LocalUserConfiguration", "CentralUserConfiguration").</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter Create(string propertyName);
    }
}
