/*
 * Bindable adapters for the access level, its UI variant, the legacy switch, runtime access
 * control and the full, fail-safe, HMI and read passwords; IsFailSafe alone is a plain bool, not
 * an adapter.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    interface ILegacyAccessControlViewModel
    {

        IPropertyAdapter AccessLevelAdapter { get; }
        bool IsFailSafe { get; }
        IPropertyAdapter FullAccessPasswordAdapter { get; }
        IPropertyAdapter FailsafeAccessPasswordAdapter { get; }
        IPropertyAdapter AccessControlAtRuntime { get; }
        IPropertyAdapter EnableLegacyAccessControlViaAccessLevel { get; }
        IPropertyAdapter HmiAccessPasswordAdapter { get; }
        IPropertyAdapter ReadAccessPasswordAdapter { get; }
        IPropertyAdapter UIAccessLevelAdapter { get; }
    }
}
