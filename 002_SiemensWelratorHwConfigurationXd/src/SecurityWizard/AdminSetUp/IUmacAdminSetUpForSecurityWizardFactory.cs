namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    /// <summary>
    /// Creates the administrator setup of the security wizard.
    /// </summary>
    internal interface IUmacAdminSetUpForSecurityWizardFactory
    {
    }
}
