/*
 * Holds context ids and feature ids as string constants. SafetySystemAttributes combines them into
 * per-version lists.
 */
using Siemens.Welrator.Safety.Interface.Attributes;

namespace Siemens.Welrator.Safety.Flx.Tia.KnowHow
{
    [CrcCheck(0x152D5243)]
    public class FCpuFeatureSetIds
    {
        /// <summary>
        /// The four context values, one per CPU kind. Callers match them as exact, case-sensitive
        /// strings.
        /// </summary>
        public static readonly string ContextClassic = "ClassicCpu";
        public static readonly string ContextPlus1200 = "Plus1200";
        public static readonly string ContextPlus1200G2 = "Plus1200G2";
        public static readonly string ContextPlus1500 = "Plus1500";

        /// <summary>
        /// FeatureHCpu holds "HCompatible", which differs from its field name, so compare against
        /// the value, not the name.
        /// </summary>
        public static readonly string FeatureHCpu = "HCompatible";
        public static readonly string FeatureFactor1WorkMemory = "Factor1WorkMemory";
        public static readonly string FeatureConsistentDownloadInRun_Partial = "ConsistentDownloadInRun_Partial";
        public static readonly string FeatureConsistentDownloadInRun_Full = "ConsistentDownloadInRun_Full";
        public static readonly string FeatureVirtualPLC = "VirtualPLC";
        public static readonly string FeatureBaseIdSupport = "BaseIdSupport";
    }
}
