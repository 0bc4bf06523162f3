/*
 * Reads and writes a device's access control settings: an int AccessControlAtRuntime value and
 * whether legacy access control via access level is enabled.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC.DataAccess;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.UMC;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.ProtectionAndSecurity.AccessControl
{
    internal interface IAccessControlConfigurationDataAccess
    {
        int AccessControlAtRuntime { get; set; }

        bool EnableLegacyAccessControlViaAccessLevel { get; set; }
    }
}
