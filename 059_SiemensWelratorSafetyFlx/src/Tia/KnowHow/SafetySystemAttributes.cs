/*
 * Maps each safety system version string to the context and feature ids it carries, and adds two
 * short constants. A lookup followed by Contains answers whether a version has a given id; for
 * example, Attributes["V2.4"].Contains(FCpuFeatureSetIds.FeatureHCpu) is true.
 */
using Siemens.Welrator.Safety.Interface.Attributes;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Flx.Tia.KnowHow
{
    [CrcCheck(0x223FD877)]
    public class SafetySystemAttributes
    {
        /// <summary>
        /// The two values are 330 and 430; no unit appears in this code.
        /// </summary>
        public static readonly short DefaultMinValue = 330;
        public static readonly short MinTempLocalData = 430;

        /// <summary>
        /// The keys match SafetySystemVersion from V1_6 to V2_8 with "_" written as "."; minimum
        /// and infinity have no key, so the indexer throws KeyNotFoundException for them.
        /// ContextClassic appears only in "V2.0". FeatureHCpu starts at "V2.4", while
        /// "DriverLength_128Byte" (a literal, not an FCpuFeatureSetIds constant) starts at "V2.5".
        /// ContextPlus1200G2 and FeatureVirtualPLC start at "V2.7", and FeatureBaseIdSupport
        /// appears only in "V2.8".
        /// </summary>
        public static readonly Dictionary<string, string[]> Attributes = new Dictionary<string, string[]>
        {
            { "V1.6", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial } },
            { "V2.0", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.ContextClassic } },
            { "V2.1", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial } },
            { "V2.2", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial } },
            { "V2.3", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial } },
            { "V2.4", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.FeatureHCpu } },
            { "V2.5", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.FeatureHCpu, "DriverLength_128Byte", FCpuFeatureSetIds.FeatureFactor1WorkMemory, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full } },
            { "V2.6", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.FeatureHCpu, "DriverLength_128Byte", FCpuFeatureSetIds.FeatureFactor1WorkMemory, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full } },
            { "V2.7", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.ContextPlus1200G2, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.FeatureHCpu, "DriverLength_128Byte", FCpuFeatureSetIds.FeatureFactor1WorkMemory, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full, FCpuFeatureSetIds.FeatureVirtualPLC } },
            { "V2.8", new string[] { FCpuFeatureSetIds.ContextPlus1500, FCpuFeatureSetIds.ContextPlus1200, FCpuFeatureSetIds.ContextPlus1200G2, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Partial, FCpuFeatureSetIds.FeatureHCpu, "DriverLength_128Byte", FCpuFeatureSetIds.FeatureFactor1WorkMemory, FCpuFeatureSetIds.FeatureConsistentDownloadInRun_Full, FCpuFeatureSetIds.FeatureVirtualPLC, FCpuFeatureSetIds.FeatureBaseIdSupport } }
        };
    }
}
