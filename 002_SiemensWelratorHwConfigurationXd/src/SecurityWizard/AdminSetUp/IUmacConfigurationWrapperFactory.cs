/*
 * Declares a parameterless factory that makes the wrapper the admin setup uses to read users and
 * change their full-access role.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IUmacConfigurationWrapperFactory
    {
        IUmacAdminSetUpConfigurationWrapper CreateUmacConfigurationWrapper();
    }
}
