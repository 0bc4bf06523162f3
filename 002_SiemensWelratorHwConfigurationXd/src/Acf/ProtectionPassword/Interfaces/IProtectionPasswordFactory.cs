/*
 * Factory for the password helpers: an exchanger is created for a given CPU config object, while
 * the generator takes no arguments.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    interface IProtectionPasswordFactory
    {
        IProtectionPasswordExchanger CreateProtectionPasswordExchanger(IConfigObject cpu);
        IProtectionPasswordGenerator CreateProtectionPasswordGenerator();
    }
}
