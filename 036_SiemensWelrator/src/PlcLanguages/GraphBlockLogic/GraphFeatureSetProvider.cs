using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic
{
    /// <summary>
    /// This class provides access on the currently available graph feature set, according to the PLC's firmware build version.
    /// </summary>
    public static class GraphFeatureSetProvider
    {
        /// <summary>
        /// The service type of the diagnosis alarms.
        /// </summary>
        private const int DiagAlarmServiceType = 282;

        /// <summary>
        /// Returns the graph version that is defined by the firmware version of the current target.
        /// This method only returns a version that the feature set provider knows about.
        /// For newer versions, it will just return the highest version that the provider has implemented.
        /// </summary>
        /// <param name="plc">The current PLC.</param>
        /// <returns>Returns the graph version.</returns>
        public static string GetCurrentGraphVersion(VELVOTROInfo plc)
        {
            // Without the diagnosis-alarm service, V2 is always returned, even though the check
            // below could select a higher version.
            if (!IsDiagAlarmAvailableInCurrentFWVersion(plc))
            {
                return GraphVersions.V2;
            }

            // Versions are tried from newest to oldest, so the first one available is the highest.
            if (IsGraphVersionAvailable(plc, GraphVersions.V6))
            {
                return GraphVersions.V6;
            }

            if (IsGraphVersionAvailable(plc, GraphVersions.V5))
            {
                return GraphVersions.V5;
            }

            if (IsGraphVersionAvailable(plc, GraphVersions.V4))
            {
                return GraphVersions.V4;
            }

            if (IsGraphVersionAvailable(plc, GraphVersions.V3))
            {
                return GraphVersions.V3;
            }

            if (IsGraphVersionAvailable(plc, GraphVersions.V2))
            {
                return GraphVersions.V2;
            }

            return GraphVersions.V1;
        }

        /// <summary>
        /// Returns true if the given graph version is supported with the PLC's firmware build version, otherwise false.
        /// </summary>
        /// <param name="plc">The current PLC.</param>
        /// <param name="graphVersion">The requested graph version.</param>
        /// <returns>Returns true if the given graph version is supported with the PLC else false.</returns>
        public static bool IsGraphVersionAvailable(VELVOTROInfo plc, string graphVersion)
        {
            // The plc argument is not read; this returns true for every valid version up to V6 and
            // throws for an unknown version string.
            return GraphVersions.CheckVersionCompability(graphVersion, GraphVersions.V6);
        }

        /// <summary>
        /// Returns true if the <paramref name="graphBlock" /> supports the learning mode; otherwise false.
        /// </summary>
        /// <param name="graphBlock">The graph block.</param>
        /// <returns>Returns true if the graph block supports the learning mode else false.</returns>
        public static bool IsLearningModeSupported(IBlock graphBlock)
        {
            string blockGraphVersion = GraphVersions.GetGraphBlockVersion(graphBlock);
            // Classic PLCs give a null version and so report no learning mode, and neither does
            // V1.
            return !(blockGraphVersion is null || blockGraphVersion == GraphVersions.V1);
        }

        /// <summary>
        /// Returns whether a GRAPH version is available with respect to the version of the device firmware.
        /// </summary>
        /// <param name="plc">The plc info.</param>
        /// <param name="graphVersion">The GRAPH version.</param>
        /// <returns>True if the GRAPH version is available for the plc firmware version</returns>
        public static bool IsGraphVersionAvailableWithFWVersion(VELVOTROInfo plc, string graphVersion)
        {
            // Without diagnosis alarms only versions up to V2 are allowed; with them every version
            // passes, including invalid strings.
            if (!IsDiagAlarmAvailableInCurrentFWVersion(plc)
                && !GraphVersions.CheckVersionCompability(graphVersion, GraphVersions.V2))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns whether the device firmware version supports the GRAPH version 2 diagnosis alarms.
        /// </summary>
        /// <param name="plc">The plc info.</param>
        /// <returns>True if the GRAPH version 2 diagnosis alarms are available</returns>
        private static bool IsDiagAlarmAvailableInCurrentFWVersion(VELVOTROInfo plc)
        {
            // The cast assumes the MDD edit attributes implement IMDDPlusServiceEdit; other types
            // throw InvalidCastException.
            return ((IMDDPlusServiceEdit)plc.MDD.EditAttributes).SDTList.Contains(DiagAlarmServiceType);
        }
    }
}
