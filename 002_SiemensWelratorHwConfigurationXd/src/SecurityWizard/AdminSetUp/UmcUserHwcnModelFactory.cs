/*
 * Creates a new user model on each call, passing the name and type through unchanged.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class UmcUserHwcnModelFactory : IUmcUserHwcnModelFactory
    {
        IUmcUserHwcnModel IUmcUserHwcnModelFactory.Create(string umcUser, UmcUserType umcUserType)
        {
            return new UmcUserHwcnModel(umcUser, umcUserType);
        }
    }
}
