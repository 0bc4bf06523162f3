/*
 * Exposes the named value types PLC library toggle as a master switch. It also offers four
 * sub-feature toggles that count only when the master is on as well.
 */
using System;
using Siemens.Automation.Features;

namespace Siemens.Welrator.Lang.SharedServices.FeatureToggles
{
    public static class FeatureSystemNamedValueTypes
    {
       
        public static bool IsFeatureEnabled()
        {
            var featureToggle = FeatureSet.Current;
            return featureToggle == null 
                ? false 
                : featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-PlcLibrary");
        }

        /// <summary>
        /// The result is the AND of the master toggle and the sub-feature's own toggle. For
        /// example, CreateSysLib switched on with the master off yields false.
        /// </summary>
        public static bool IsFeatureEnabled( SubFeatureSystemNamedValueTypes subFeature )
        {
            var featureToggle = FeatureSet.Current;
            // Both checks happen before the switch, so an unhandled sub-feature value throws only
            // when a feature set exists and the master toggle is on.
            if ( featureToggle == null || !IsFeatureEnabled()) return false;

            switch ( subFeature )
            {
                case SubFeatureSystemNamedValueTypes.CreateSysLib:
                    return featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-PlcLibrary-CreateSysLib");

                case SubFeatureSystemNamedValueTypes.UsageBlockInterface:
                    return featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-PlcLibrary-UsageBlockInterface");

                case SubFeatureSystemNamedValueTypes.MergeSysLib:
                    return featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-PlcLibrary-MergeSysLib");

                case SubFeatureSystemNamedValueTypes.LibraryExportImport:
                    return featureToggle.IsEnabled("Welrator-Lang-NamedValueTypes-LibraryExportImport");
                
                default:
                    throw new InvalidOperationException( $"subFeature {subFeature} not handled!" );
            }
        }
    }    
}
