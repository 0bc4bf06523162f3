/*
 * Declares four text getters, one for each configured password kind (full access, fail-safe, read
 * and HMI), each returning that password's details as a string.
 */
using System.Security;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Resources;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    internal interface IAccessLabelPasswordMessageProvider
    {
        string GetConfiguredFullPasswordDetails();

        string GetConfiguredFailSafePasswordDetails();

        string GetConfiguredReadPasswordDetails();

        string GetConfiguredHmiPasswordDetails();
    }
}
