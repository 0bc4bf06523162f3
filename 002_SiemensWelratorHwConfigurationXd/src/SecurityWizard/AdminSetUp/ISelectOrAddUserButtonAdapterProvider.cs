namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    /// <summary>
    /// Provides the adapter of the button that selects or adds the administrator user.
    /// </summary>
    internal interface ISelectOrAddUserButtonAdapterProvider
    {
        /// <summary>The adapter of the button that opens the dialog to select or add the CPU's administrators.</summary>
        Siemens.Automation.Basics.DataBinding.IPropertyAdapter SelectOrAddUserButtonAdapter { get; }
    }
}
