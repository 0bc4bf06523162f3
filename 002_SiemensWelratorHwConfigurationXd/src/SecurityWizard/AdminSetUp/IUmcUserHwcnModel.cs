using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.AdminSetUp
{
    internal interface IUmcUserHwcnModel
    {
        string UmcUserName { get; }

        UmcUserType TypeOfUmcUser { get; }

        /// <summary>The icon of the user (online or offline).</summary>
        Siemens.Automation.Basics.ImageResource UserIcon { get; }
    }
}
