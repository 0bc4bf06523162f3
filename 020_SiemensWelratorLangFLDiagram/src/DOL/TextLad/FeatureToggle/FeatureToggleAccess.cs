/*
 * Exposes the copy-as-text toggle name and whether FeatureSet.Current reports it enabled,
 * evaluated again on every read.
 */
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.FeatureToggle
{
    using Siemens.Automation.Features;

    internal static class FeatureToggleAccess
    {
        public static string FeatureToggleName => "Simatic-Lang-FLDiagram-EnableCopyAsTextForFLD";

        public static bool EnableCopyAsTextForFLD =>
            FeatureSet.Current.IsEnabled(FeatureToggleName);
    }
}
