/*
 * Holds the id of the containing central station, set once by the constructor and read-only
 * afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role
{
    internal sealed class ContainerCentralStationRole : IContainerCentralStationRole
    {
        /// <inheritdoc/>
        public string StationId { get; }

        public ContainerCentralStationRole(string stationId)
        {
            StationId = stationId;
        }
    }
}
