/*
 * Distinguishes local users from central users, the enum's only two values.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal enum UmcUserType
    {
        LocalUser,
        CentralUser
    }
}
