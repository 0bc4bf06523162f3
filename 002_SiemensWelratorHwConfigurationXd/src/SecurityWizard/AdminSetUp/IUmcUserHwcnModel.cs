using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IUmcUserHwcnModel
    {
        string UmcUserName { get; }

        UmcUserType TypeOfUmcUser { get; }
    }
}
