/*
 * A factory type for the security wizard's admin setup, declared against
 * IUmacAdminSetUpForSecurityWizardFactory; the class declares no members.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Umac.BL.ConfigurationFacade;
using IConfigBase = Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal class UmacAdminSetUpForSecurityWizardFactory : IUmacAdminSetUpForSecurityWizardFactory
    {
    }
}
