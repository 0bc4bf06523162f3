/*
 * Declares the access protection controls: two radio buttons choosing whether access control at
 * runtime is off or on, and a legacy access-level checkbox.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    internal interface VELVOTROAccessProtectionControls
    {
        RadioButton DisableAccessControlAtRuntime { get; }

        RadioButton EnableAccessControlAtRuntime { get; }

        CheckBox EnableLegacyAccessControlViaAccessLevel { get; }
    }
}
