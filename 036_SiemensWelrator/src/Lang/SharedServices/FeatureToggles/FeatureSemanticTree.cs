using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to SemanticTree feature toggles
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureSemanticTree
    {
        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureSemanticTreeConsistencyValidationEnabled()
        {
            // Each query reads the current feature set, so the result can change between calls.
            var features = FeatureSet.Current;

            // Consistency validation is off when no feature set exists.
            if (features == null)
            {
                return false;
            }

            // The ID is written inline here, so searching for a constant will not find it.
            return features.IsEnabled("Simatic-Lang-SemanticTree-ConsistencyValidation");
        }

        /// <summary>
        /// Provides your feature toggle to use the synchronous Validation as fallback in case of crashes in the asynchronous Validation.
        /// "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureSynchronousValidationFallbackEnabled()
        {
            // This is the same lookup as above for a separate toggle name.
            var features = FeatureSet.Current;

            // The synchronous fallback stays off without a feature set.
            if (features == null)
            {
                return false;
            }

            // The fallback is used only when this toggle is enabled.
            return features.IsEnabled("Simatic-Lang-SemanticTree-SynchronousValidationFallback");
        }
    }
}
