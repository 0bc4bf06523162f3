

/*
 * Declares a factory that builds a user model from a name and a user type.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IUmcUserHwcnModelFactory
    {
        IUmcUserHwcnModel Create(string umcUser, UmcUserType umcUserType);
    }
}
