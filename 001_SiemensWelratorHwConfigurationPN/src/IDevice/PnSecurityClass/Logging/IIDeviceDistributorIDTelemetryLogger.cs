using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Logging
{
    /// <summary>
    /// Logs telemetry data for changes of the distributor id attributes.
    /// </summary>
    public interface IIDeviceDistributorIDTelemetryLogger
    {
        /// <summary>
        /// Logs a change of the use flag.
        /// </summary>
        void LogTelemetryForUseDistributorIdChanged();

        /// <summary>
        /// Logs a change of the id value.
        /// </summary>
        void LogTelemetryForDistributorIdChanged();

        /// <summary>
        /// Gets the logging data of the device of the given interface submodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="invariantName">The invariant type name.</param>
        /// <param name="orderNumber">The order number.</param>
        void GetDeviceLoggingData(ICoreObject interfaceSubmodule, out string projectId, out string invariantName, out string orderNumber);
    }
}
