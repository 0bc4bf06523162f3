/*
 * Names used when setting up proxy objects: backslash-separated CotName paths for the proxy CPU,
 * its DP, IE, MPI and MPI+DP submodules, the CP variants and the rack. It also holds station and
 * service type identifiers for two device families, result text keys, a view description and
 * search names.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI.Export
{
    internal static class IpiIntializeConstants
    {
        /// <summary>
        /// These are verbatim strings, so each backslash is literal, and the runs of X are literal
        /// text in the value.
        /// </summary>
        internal const string c_Cpu_DpSubModule_CotName =
            @"IPIProxyDevice\ProxyCPU\ProxyDP\6ES7XXX_XXXXX_XXXX_DP_1.0";

        internal const string c_Cpu_PnSubModule_CotName =
            @"IPIProxyDevice\ProxyCPU\ProxyIE\6ES7XXX_XXXXX_XXXX_IE_1.0";

        internal const string c_Cpu_MpiSubModule_CotName =
            @"IPIProxyDevice\ProxyCPU\ProxyMPI\6ES7XXX_XXXXX_XXXX_MPI_1.0";

        internal const string c_Cpu_MpiDpSubModule_CotName =
            @"IPIProxyDevice\ProxyCPU\ProxyMPI+DP\6ES7XXX_XXXXX_XXXX_MPI+DP_1.0";

        internal const string c_DpCpCotName =
            @"IPIProxyDevice\ProxyCP\PROFIBUS\MDD_6ES7XXX-XXXX-XXXX-CP-PROFIBUS_1.0";

        internal const string c_PnCpCotName =
            @"IPIProxyDevice\ProxyCP\ETHERNET\MDD_6ES7XXX-XXXX-XXXX-CP-ETHERNET_1.0";

        internal const string c_PnCpSubmoduleCotName =
            @"IPIProxyDevice\ProxyCP\IE\MDD_6ES7XXX-XXXX-XXXX-CP-IE_Pluggable_1.0";

        internal const string c_IpiRackCotName = @"IPIProxyDevice\RACK\MDD_IPIProxyRack_1.0";

        internal const string c_ProxyCpu_CotName =
            @"IPIProxyDevice\ProxyCPU\6ES7XXX_XXXXX_XXXX_1.0";

        /// <summary>
        /// Station and service types come in pairs: c_ClassicStationType with c_ClassicServiceType,
        /// and c_ClassicSimotionStationType with c_ClassicSimotionServiceType.
        /// </summary>
        internal const string c_ClassicStationType = "Siemens.Simatic.Hmi.IPI.S7Classic.Station";

        internal const string c_ClassicServiceType =
            "Siemens.Simatic.Hmi.IPI.S7Classic.S7ClassicService";

        /// <summary>
        /// Result text keys whose values equal their constant names, c_ prefix included, so
        /// renaming a constant leaves the key unchanged but editing the string changes it.
        /// </summary>
        internal const string c_FullCompatibleText = "c_FullCompatibleText";

        internal const string c_CompatibleText = "c_CompatibleText";

        internal const string c_IncompatibleText = "c_IncompatibleText";

        internal const string c_NoDataFound = "c_NoDataFound";

        internal const string c_CpuNotFound = "c_CpuNotFound";

        internal const string c_ViewDescription =
            @"Unspecific\\IPIProxy\\CPU\\_global\\IPIProxyCPU.vd.xml#IPIProxyCPUWithSlots";

        internal const string c_ClassicSimotionStationType = "Siemens.MC.Simotion.IPISimotion.Device";

        internal const string c_ClassicSimotionServiceType =
            "Siemens.MC.Simotion.IPISimotion.ClassicService";

        /// <summary>
        /// A namespace string paired with a search name string.
        /// </summary>
        internal const string c_LinkNavigatorNamespace = "LinkNavigator";

        internal const string c_ControllerTargetsSearchName = "GetControllerTargetsExt";
    }
}
