using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Gives access to feature toggle
    /// </summary>
    [ExcludeFromCodeCoverage]
    public static class FeatureNamedValueTypesPlcLibraryOnline
    {
        /// <summary>
        /// The currently valid feature toggle for this feature,
        /// which should be removed when this feature toggle is retired
        /// </summary>
        public const string CFeatureToggleID = "Simatic-Lang-NamedValueTypes-PlcLibrary-Online";

        /// <summary>
        /// Provides your feature toggle is "On" or "Off"
        /// </summary>
        /// <returns>true if the feature is turned on, false if it is off</returns>
        public static bool IsFeatureEnabled()
        {
            // The ID string must match the configured toggle name exactly, because the lookup is
            // by name.
            var features = FeatureSet.Current;

            // No feature set means disabled, so PLC library online support is off until a set is
            // available.
            if (features == null)
            {
                return false;
            }

            return features.IsEnabled(CFeatureToggleID);
        }
    }
}
