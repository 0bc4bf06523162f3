using System;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    /// <summary>
    /// Feature to merge the IDK Integration J7 vs. S7++ in a new project for V12x
    /// Until V15: Handled by "Welrator-Lang-CI7PP" feature which is START_OFF and set by IDK after installation
    /// 
    /// --------------
    /// Notes for V16:
    /// --------------
    /// 
    /// For V16 we reserve the possibility to switch the feature (set feature default to "true") by an toggle point in code, but we do not support a switch of the feature by the IDK device task 26208180.
    /// In the future we may need to switch it globally by a machine initializer.
    /// 
    /// We need the following things for a deletion of this CI7PP feature for the release version which will be switched to START_ON:
    /// 1) source code without feature check "Welrator-Lang-CI7PP"
    /// 2) change in integration MDL for TIA Engineering Framework setting the "Welrator-Lang-CI7PP" value to active -> bug 12844114 - setting of "Welrator-Lang-CI7PP"-feature in the Engineering Framework integration
    /// 3) feature specific enviroment (IEC61131, build, compiler) unit test fail without "Welrator-Lang-CI7PP" -> only adaptions needed
    /// 4) S7++ integration of Engineering Framework - legacy LA tests in lower environment(IEC61131, build, compiler) -> only adaption needed
    /// 
    /// A FeatureSet V16 integration test is not avaiable since an integration test manipulates the featureset. FeaturSet V16 tests are on unit test level, FeatureSet V21 integration tests are on integration level.
    /// 
    /// </summary>
    public static class FeatureCICD
    {
        /// <summary>
        /// Determine if CI-V21 is enabled.
        /// </summary>
        public static bool IsFeatureEnabled()
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;

            // This is the main switch; all sub-features except None also need it.
            return featureSet.IsEnabled("Welrator-Lang-CI-V21");
        }

        /// <summary>
        /// Determine if specific subfeature of CI-V21 is enabled.
        /// </summary>
        public static bool IsFeatureEnabled(SubFeatureCICD subFeature)
        {
            IFeatureSet featureSet = FeatureSet.Current;
            if (featureSet == null)
                return false;

            // Read once here; it calls FeatureSet.Current a second time.
            bool mainFeature = IsFeatureEnabled();
            switch (subFeature)
            {
                case SubFeatureCICD.None:
                    return mainFeature;
                case SubFeatureCICD.TextLAD:
                    return mainFeature && featureSet.IsEnabled("Welrator-Lang-CI-V21-TextLAD");
                case SubFeatureCICD.TextBRIVOBEX:
                    return mainFeature && featureSet.IsEnabled("Welrator-Lang-CI-V21-TextBRIVOBEX");
                case SubFeatureCICD.TextFBD:
                    return mainFeature && featureSet.IsEnabled("Welrator-Lang-CI-V21-TextFBD");
                case SubFeatureCICD.S7Templates:
                    // Templates need CI-V21, TextLAD or TextFBD, and the S7 templates key, all
                    // three together.
                    return mainFeature &&
                           (featureSet.IsEnabled("Welrator-Lang-CI-V21-TextLAD") || featureSet.IsEnabled("Welrator-Lang-CI-V21-TextFBD")) &&
                           featureSet.IsEnabled("Welrator-Lang-CI-V21-S7-Templates");
#pragma warning disable 618
                case SubFeatureCICD.CardinalityRemoval:
                    return mainFeature &&
                           (featureSet.IsEnabled("Welrator-Lang-CI-V21-TextLAD") || featureSet.IsEnabled("Welrator-Lang-CI-V21-TextFBD")) &&
                           featureSet.IsEnabled("Welrator-Lang-CI-V21-RemoveCardinality");
#pragma warning restore 618
            }

            // Any enum value without a case, including one added later, throws instead of
            // returning false.
            throw new InvalidOperationException(string.Format("subFeature {0} not handled!", subFeature));
        }
    }
}
