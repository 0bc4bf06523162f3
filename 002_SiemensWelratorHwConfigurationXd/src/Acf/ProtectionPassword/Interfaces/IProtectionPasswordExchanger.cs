/*
 * Declares three Exchange overloads. The first takes previous and current firmware version
 * strings, the arrays of auto-upgradable current and previous versions, and two capability flags.
 * The other two take a CompatibilityMode, and one of those adds a flag for checking empty
 * passwords.
 */
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Logging;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.Interfaces
{
    interface IProtectionPasswordExchanger
    {
        void Exchange(string preFwVersion, string curFwVersion, string[] autoUpgradableVersion, string[] autoUpgradablePreviousVersion, bool isPreviousVersionPasswordExtentionCapable, bool isCurrentVersionPasswordExtentionCapable);
        void Exchange(CompatibilityMode compatibilityMode);
        void Exchange(CompatibilityMode compatibilityMode, bool checkForEmptyPasswords);
    }
}
