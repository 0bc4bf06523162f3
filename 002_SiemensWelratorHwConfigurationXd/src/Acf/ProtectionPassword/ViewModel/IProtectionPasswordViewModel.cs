/*
 * Declares five bindable adapters for the access level, the full and fail-safe passwords and the
 * two access-control switches, and the ProtectionAccessLevel values.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.CSharpUtilities;
using Siemens.Automation.ObjectFrame;
using System.Security;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    interface IProtectionPasswordViewModel
    {
        IPropertyAdapter AccessLevelAdapter { get; }
        IPropertyAdapter FullAccessPasswordAdapter { get; }
        IPropertyAdapter FailsafeAccessPasswordAdapter { get; }
        IPropertyAdapter AccessControlAtRuntime { get; }
        IPropertyAdapter EnableLegacyAccessControlViaAccessLevel { get; }
    }
    /// <summary>
    /// Backed by uint with values 0 to 5; None is 0, so a default-initialised field reads as None.
    /// </summary>
    internal enum ProtectionAccessLevel : uint
    { 
        None = 0,
        FullAccess = 1,
        ReadAccess = 2,
        HmiAccess = 3,
        NoAccess = 4,
        FailsafeAccess = 5
    }
}
