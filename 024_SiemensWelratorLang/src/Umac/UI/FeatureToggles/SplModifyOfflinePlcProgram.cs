/*
 * Reports whether two named feature flags are enabled in the current feature set.
 */
namespace Siemens.Welrator.Lang.Umac.UI.FeatureToggles
{
    using Siemens.Automation.Features;

    public static class SplModifyOfflinePlcProgram
    {
        public static bool IsFeatureEnabled()
        {
            // A null FeatureSet.Current makes the comparison with true false, so a missing feature
            // set counts as disabled.
            return FeatureSet.Current?.IsEnabled("Simatic-Lang-UMAC-FunctionRight-ModifyPlcProgram") == true;
        }
        public static bool IsFC4FeatureEnabled()
        {
            return FeatureSet.Current?.IsEnabled("Simatic-Lang-UMAC-FunctionRight-ModifyPlcProgram-FC4") == true;
        }
    }
}
