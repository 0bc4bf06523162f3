/*
 * The two choices for access control at runtime: disabled or enabled.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SecurityWizard.Plugins
{
    internal enum SecurityWizardAccessControlAtRuntime
    {
        Disable,
        Enable
    }
}
