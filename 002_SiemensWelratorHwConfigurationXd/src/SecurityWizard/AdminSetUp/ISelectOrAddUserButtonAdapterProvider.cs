namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    /// <summary>
    /// Provides the adapter of the button that selects or adds the administrator user.
    /// </summary>
    internal interface ISelectOrAddUserButtonAdapterProvider
    {
    }
}
