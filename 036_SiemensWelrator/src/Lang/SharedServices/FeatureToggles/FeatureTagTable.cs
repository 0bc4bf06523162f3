using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;


namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to tag table filtering feature toggles
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureTagTable
    {
        /// <summary>
        /// Returns the value of filtering tag table feature toggle
        /// </summary>
        /// <param name="subFeature"></param>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled(SubFeatureTagTable subFeature)
        {
            // The null check runs before the switch, so an unhandled subFeature returns false with
            // no feature set and throws only when one exists.
            var features = FeatureSet.Current;

            if (features == null)
            {
                return false;
            }

            // Each SubFeatureTagTable value needs its own case with its toggle name; adding a
            // value without a case makes this throw.
            switch (subFeature)
            {
                // ReSharper disable once RedundantCaseLabel
                case SubFeatureTagTable.AddNew:
                    return features.IsEnabled("Simatic-Lang-Tags-FilteringTagTable-AddNew");
                // Unknown subfeatures throw rather than reading as off, so a missing mapping shows
                // up at once.
                default:
                    // ReSharper disable LocalizableElement
                    throw new InvalidOperationException($"subFeature {subFeature} not handled!");
                // ReSharper restore LocalizableElement
            }
        }
    }
}
