namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins.ViewModel.Interfaces
{
    /// <summary>
    /// Creates the property adapters of the user management page of the security wizard.
    /// </summary>
    internal interface IUmcUIAdaptersFactory
    {
        /// <summary>The view's adapter of the user management setting (e.g. "LocalUserConfiguration"); null for an unknown one.</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter Create(string propertyName);
    }
}
