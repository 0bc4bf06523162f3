/*
 * Turns a subnet into the stations assigned to it. It walks every master system of the subnet and
 * each head module connector under it, keeps only the first connector found for each station and
 * asks the factory for a station view of it. An IE/PB link station with assigned slaves also
 * yields a second view built for the link. Enumeration is lazy, so nothing is read until the
 * caller iterates.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.Command.Commands.UpdateTimeCommand
{
    internal class StationCollector
    {
        private readonly IStationFactory m_StationFactory;

        public StationCollector(IStationFactory stationFactory)
        {
            m_StationFactory = stationFactory ?? throw new ArgumentNullException("stationFactory");
        }

        public IEnumerable<IStation> CollectAssignedStations(ICoreObject subnet)
        {
            // This is an iterator method, so the null check runs only when enumeration starts, not
            // when the method is called.
            if (subnet == null) throw new ArgumentNullException("subnet");

            foreach (var ioConnector in GetOneConnectorOfAssignedStations(subnet))
            {
                var station = m_StationFactory.Create(ioConnector);
                yield return station;

                // Evaluated only after the caller resumes enumeration; the same connector is used
                // for both the station and its IE/PB link view.
                if (station.IsIepbLink && station.HasAnyAssignedSlave())
                    yield return m_StationFactory.CreateIepbLink(ioConnector);
            }
        }

        private IEnumerable<ICoreObject> GetOneConnectorOfAssignedStations(ICoreObject subnet)
        {
            var stationObjectIds = new HashSet<ObjectId>();
            foreach (var master in subnet.GetLinkedObjects(SubnetData.Mastersystems, GetLinkedObjectsFlags.Overloaded))
            {
                foreach (var ioConnector in master.GetLinkedObjects(MastersystemData.HeadModules, GetLinkedObjectsFlags.Overloaded))
                {
                    // Stations are keyed by the id of the connector's logical container. A station
                    // with two connectors on the subnet, say in two master systems, is returned
                    // once, through the connector found first.
                    var allreadyAdded = !stationObjectIds.Add(ioConnector.GetLinkedObject(BaseDeviceItemData.LogicalContainer).Id);
                    if (allreadyAdded)
                        continue;
                    yield return ioConnector;
                }
            }
        }
    }
}
