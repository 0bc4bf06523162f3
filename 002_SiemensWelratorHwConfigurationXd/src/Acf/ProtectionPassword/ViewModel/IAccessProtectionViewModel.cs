/*
 * Exposes two bindable property adapters: runtime access control and legacy access control via
 * access level.
 */
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.ProtectionPassword.ViewModel
{
    interface IAccessProtectionViewModel
    {
        IPropertyAdapter AccessControlAtRuntime { get; }
        IPropertyAdapter LegacyAccessControlViaAccessLevel { get; }
    }
}
