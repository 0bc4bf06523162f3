/*
 * Exposes the toggle name and whether FeatureSet.Current reports it enabled, evaluated again on
 * every property read.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FeatureToggle
{
    using Siemens.Automation.Features;

    internal static class FeatureToggleAccess
    {
        public static string FeatureToggleName => "Simatic-Lang-DisableSupportOfFLDLegacyXML";
        public static bool DisableSupportOfFLDLegacyXML => FeatureSet.Current.IsEnabled(FeatureToggleName);
    }
}
