using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Flx.Tia.KnowHow;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    /// <summary>
    /// Provides static class for accessing SafetySystemAttributes
    /// </summary>
    public static class SafetySystemAttributesAccess
    {
        /// <summary>
        /// Functionality for handling local data constrains 
        /// </summary>
        /// <param name="targetFamily"></param>
        /// <returns></returns>
        public static int GetLocalDataForTargetFamily(string targetFamily)
        {
            // The lookup matches as soon as any safety system version lists this family. Matching
            // is exact on the array elements, so a null or differently cased family falls through
            // to the default.
            if (SafetySystemAttributes.Attributes.Any(p => p.Value.Contains(targetFamily)))
            {
                return SafetySystemAttributes.MinTempLocalData;
            }

            return SafetySystemAttributes.DefaultMinValue; // No specific behavior
        }

        /// <summary>
        /// Get available safety system based on Cpu/FCpuFeatures
        /// </summary>
        /// <param name="cpu">CPU specified Version</param>
        /// <returns>Available safety system versions based on specified features for dropping.</returns>
        public static IEnumerable<string> GetAvailableSafetySystemVersions(Welrator.Safety.Interface.FOM.IFCpu cpu)
        {
            // The feature set built from the CPU gives both the context to filter on and the
            // features that must all be present.
            var neededCpuFeatures = new FCpuFeatureSet(cpu);

            var attributesForNeededCPUfeatures = SafetySystemAttributes.Attributes.Where(t => t.Value.Contains(neededCpuFeatures.CpuContext));
            foreach (var ssv in attributesForNeededCPUfeatures)
            {
                // With no supported features, All is true, so every version in the CPU context is
                // returned.
                if (neededCpuFeatures.SupportedFeatures.All(f => ssv.Value.Contains(f)))
                {
                    // Results are produced lazily, so the attribute table is read when the caller
                    // enumerates, not when this method is called.
                    yield return ssv.Key;
                }
            }     
        }

        public static bool DoesSafetySystemVersionSupportsFeature(string safetySystemVersion, string feature)
        {
            // An unknown version and a known version without the feature both give false.
            if (SafetySystemAttributes.Attributes.TryGetValue(safetySystemVersion, out string[] features) && features.Contains(feature))
            {
                return true;
            }

            return false;
        }
    }
}
