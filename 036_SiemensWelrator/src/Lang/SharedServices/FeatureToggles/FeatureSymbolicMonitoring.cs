/*
 * Maps each symbolic monitoring sub-feature to its own feature toggle and reports whether that
 * toggle is on. With no current feature set the answer is false, and a sub-feature value without a
 * case throws InvalidOperationException.
 */
using System;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    public static class FeatureSymbolicMonitoring
    {
        public static bool IsFeatureEnabled( SubFeatureSymbolicMonitoring subFeature )
        {
            var featureToggle = FeatureSet.Current;
            // This return comes before the switch, so with no feature set even an unhandled
            // sub-feature value returns false instead of throwing.
            if ( featureToggle == null ) return false;

            switch ( subFeature )
            {
                case SubFeatureSymbolicMonitoring.FLGMonitoring:
                    return featureToggle.IsEnabled("Welrator-Lang-FLG-NVT-Symbolic-Monitoring");

                case SubFeatureSymbolicMonitoring.VATMonitoring:
                    return featureToggle.IsEnabled("Welrator-Lang-VAT-NVT-Symbolic-Monitoring");                

                default:
                    throw new InvalidOperationException( $"subFeature {subFeature} not handled!" );
            }
        }
    }    
}
