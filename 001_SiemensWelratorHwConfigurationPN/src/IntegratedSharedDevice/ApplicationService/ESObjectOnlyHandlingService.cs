/*
 * Keeps the ES-object-only flag of IO device connectors consistent when a connector is connected
 * to or disconnected from a controller interface, and reports whether any flag actually changed.
 * On connect, a controller that is not an RH CPU just clears the flag. An RH CPU instead looks at
 * the connectors of the same decentral interface, or of the redundant partner's first interface
 * for an R1 headmodule, that are assigned to the same station. On disconnect, the connectors are
 * split into connected and disconnected ones. The disconnected connector is flagged, and a flagged
 * connected connector with no other connector in its station is cleared again.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.TypeManagement.DataFormats;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.DomainService;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService
{
    internal class ESObjectOnlyHandlingService : IESObjectOnlyHandlingService
    {
        /// <summary>
        /// Each domain kind is read through its own repository; only the IO device connector
        /// repository is written to, through Update in SetESObjectOnlyFlag.
        /// </summary>
        private readonly IIntegratedSharedDeviceBaseRepository m_IODeviceConnectorRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_ControllerInterfaceRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_DecentralHeadmoduleRepository;
        private readonly IIntegratedSharedDeviceBaseRepository m_DecentralInterfaceRepository;

        /// <summary>
        /// Rejects any null repository up front, so the lookups below can use the fields without
        /// further checks.
        /// </summary>
        public ESObjectOnlyHandlingService(IIntegratedSharedDeviceBaseRepository ioDeviceConnectorRepository, IIntegratedSharedDeviceBaseRepository controllerInterfaceRepository,
            IIntegratedSharedDeviceBaseRepository decentralHeadmoduleRepository, IIntegratedSharedDeviceBaseRepository decentralInterfaceRepository)
        {
            if (ioDeviceConnectorRepository == null) throw new ArgumentNullException("ioDeviceConnectorRepository");
            if (controllerInterfaceRepository == null) throw new ArgumentNullException("controllerInterfaceRepository");
            if (decentralHeadmoduleRepository == null) throw new ArgumentNullException("decentralHeadmoduleRepository");
            if (decentralInterfaceRepository == null) throw new ArgumentNullException("decentralInterfaceRepository");

            this.m_IODeviceConnectorRepository = ioDeviceConnectorRepository;
            this.m_ControllerInterfaceRepository = controllerInterfaceRepository;
            this.m_DecentralHeadmoduleRepository = decentralHeadmoduleRepository;
            this.m_DecentralInterfaceRepository = decentralInterfaceRepository;
        }

        /// <summary>
        /// Returns false without changing anything when the connector or its assigned controller
        /// interface cannot be resolved. GetControllerInterface returns null for a null connector,
        /// so it can run before that check.
        /// </summary>
        public bool OnConnect(string id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            var connector = GetConnector(id);
            var controllerInterface = GetControllerInterface(connector);

            if (connector == null || controllerInterface == null)
                return false;

            return OnConnectImpl(connector, controllerInterface);
        }

        /// <summary>
        /// A connector that cannot be resolved gives false; otherwise the R1 or normal disconnect
        /// path decides the flags.
        /// </summary>
        public bool OnDisconnect(string id)
        {
            if (id == null)
                throw new ArgumentNullException("id");

            var connector = GetConnector(id);

            if (connector == null)
                return false;

            return OnDisconnectImpl(connector);
        }

        /// <summary>
        /// For a controller that is not an RH CPU, connecting just clears the connector's flag; the
        /// returned bool tells whether that produced an update.
        /// </summary>
        private bool OnConnectImpl(IIODeviceConnector ioDeviceConnector, IControllerInterface controllerInterface)
        {
            if (controllerInterface.RedundancyTypeRole.IsRHCpu())
                return HandleConnectToRHCpu(ioDeviceConnector, controllerInterface);

            return SetESObjectOnlyFlag(ioDeviceConnector, false);
        }

        /// <summary>
        /// When the connector's headmodule is R1, the partner headmodule's interface is used
        /// instead of the connector's own decentral interface.
        /// </summary>
        private bool HandleConnectToRHCpu(IIODeviceConnector ioDeviceConnector, IControllerInterface controllerInterface)
        {
            IDecentralHeadmodule decentralHeadmodule;

            if (IsR1(ioDeviceConnector.ContainerHeadmoduleRole.HeadmoduleId, out decentralHeadmodule))
                return HandleR1Connect(controllerInterface, decentralHeadmodule);

            return AdjustESObjectOnlyFlagForRHConnect(ioDeviceConnector.ContainerDecentralInterfaceRole.DecentralInterfaceId, controllerInterface);
        }

        /// <summary>
        /// Only the first decentral interface of the redundant partner headmodule is considered; a
        /// missing partner id, partner or interface gives false.
        /// </summary>
        private bool HandleR1Connect(IControllerInterface controllerInterface, IDecentralHeadmodule decentralHeadmodule)
        {
            var decentralInterfaceId = GetPartnerHeadmoduleDecentralInterfaceIds(decentralHeadmodule.RedundantPartnerRole.RedundantPartnerId).FirstOrDefault();

            if (decentralInterfaceId == null)
                return false;

            return AdjustESObjectOnlyFlagForRHConnect(decentralInterfaceId, controllerInterface);
        }

        /// <summary>
        /// Considers only those connectors of the interface that are assigned to the same station
        /// as the controller. With one connector, its flag is cleared. With two, the one whose
        /// controller interface is the leading CPU is cleared and the other is set: connectors A
        /// (leading) and B end as A false and B true. Zero or more than two connectors leave all
        /// flags alone and return false.
        /// </summary>
        private bool AdjustESObjectOnlyFlagForRHConnect(string decentralInterfaceId, IControllerInterface controllerInterface)
        {
            IIODeviceConnector[] connectorsInSameStation = GetAllHPlcConnectors(decentralInterfaceId, controllerInterface).ToArray();

            switch (connectorsInSameStation.Length)
            {
                case 0:
                    return false;
                case 1:
                    return SetESObjectOnlyFlag(connectorsInSameStation[0], false);
                case 2:
                    var changes = false;
                    foreach (var connector in connectorsInSameStation)
                        changes |= SetESObjectOnlyFlag(connector, !ConnectedWithLeadingRedundantPartner(connector));
                    return changes;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Yields lazily, so repository lookups happen only while enumerating. Connector ids
        /// resolved to null are skipped.
        /// </summary>
        private IEnumerable<IIODeviceConnector> GetAllHPlcConnectors(string decentralInterfaceId, IControllerInterface controllerInterface)
        {
            var decentralInterface = m_DecentralInterfaceRepository.GetObjectById<IDecentralInterface>(decentralInterfaceId);
            var connectorIds = decentralInterface?.SubordinatedIODeviceConnectorRole.IODeviceConnectorIds;
            var connectors = connectorIds?.Select(a => m_IODeviceConnectorRepository.GetObjectById<IIODeviceConnector>(a))
                             ?? Enumerable.Empty<IIODeviceConnector>();

            foreach (var connector in connectors)
            {
                if (connector == null || !AssignedToSameStation(connector.Id, controllerInterface))
                    continue;

                yield return connector;
            }
        }

        /// <summary>
        /// A connector whose controller interface cannot be resolved counts as not connected to the
        /// leading CPU, so in the two-connector case its flag is set.
        /// </summary>
        private bool ConnectedWithLeadingRedundantPartner(IIODeviceConnector connector)
        {
            var controllerInterface = m_ControllerInterfaceRepository.GetObjectById<IControllerInterface>(connector.AssignedControllerInterfaceRole.ControllerInterfaceId);
            return controllerInterface != null && controllerInterface.RedundancyTypeRole.IsLeadingCpu();
        }

        private bool OnDisconnectImpl(IIODeviceConnector ioDeviceConnector)
        {
            IDecentralHeadmodule decentralHeadmodule;

            if (IsR1(ioDeviceConnector.ContainerHeadmoduleRole.HeadmoduleId, out decentralHeadmodule))
                return HandleR1Disconnect(ioDeviceConnector, decentralHeadmodule);

            return HandleNormalDisconnect(ioDeviceConnector);
        }
        /// <summary>
        /// Works on all connectors of the disconnecting connector's decentral interface. If none of
        /// them is assigned to a controller any more, the flags are reset so that the first is
        /// cleared and the others are set. Otherwise the disconnecting connector is set and the
        /// connected ones are rechecked.
        /// </summary>
        private bool HandleNormalDisconnect(IIODeviceConnector ioDeviceConnector)
        {
            bool changes = false;
            var connectors = GetIODeviceConnectors(ioDeviceConnector.ContainerDecentralInterfaceRole?.DecentralInterfaceId).ToList();

            List<IIODeviceConnector> connectedConnectors;
            List<IIODeviceConnector> disconnectedConnectors;
            SplitByConnectionState(connectors, out connectedConnectors, out disconnectedConnectors);

            if (disconnectedConnectors.Count == connectors.Count)
                return SetInitialEsObjectOnlyState(connectors);

            // The non-short-circuit | makes both SetESObjectOnlyFlag and
            // HandlePotentialRHDisconnect run, even when the first already reports a change.
            return changes | SetESObjectOnlyFlag(ioDeviceConnector, true) | HandlePotentialRHDisconnect(connectedConnectors);
        }

        /// <summary>
        /// Only connected connectors that are currently flagged are candidates for clearing.
        /// </summary>
        private bool HandlePotentialRHDisconnect(List<IIODeviceConnector> connectedConnectors)
        {
            var criticalConnectors = connectedConnectors.Where(a => a.DeviceItemFeatureRole.IsESObjectOnly).ToList();

            if (!criticalConnectors.Any())
                return false;

            var changes = false;
            foreach (var connector in criticalConnectors)
                changes |= HandleCriticalRHConnector(connector, connectedConnectors);

            return changes;
        }

        /// <summary>
        /// Clears a flagged connector when no other connected connector has a controller interface
        /// in the same station. Example: connected X (station S1, flagged) and Y (station S2) clear
        /// X; if Y were also in S1, X would stay flagged.
        /// </summary>
        private bool HandleCriticalRHConnector(IIODeviceConnector criticalConnector, IEnumerable<IIODeviceConnector> connectedConnectors)
        {
            var assignedControllerInterfaces = connectedConnectors.Where(a => a != criticalConnector).Select(GetControllerInterface).Where(a => a != null);
            var criticalControllerIf = GetControllerInterface(criticalConnector);

            if (assignedControllerInterfaces.Any(a => AssignedToSameStation(criticalControllerIf, a)))
                return false;

            return SetESObjectOnlyFlag(criticalConnector, false);
        }

        /// <summary>
        /// Gathers connectors from every decentral interface of the redundant partner headmodule
        /// plus the connector's own interface. It rechecks the flagged connected ones across both,
        /// then runs the normal disconnect on the own interface.
        /// </summary>
        private bool HandleR1Disconnect(IIODeviceConnector ioDeviceConnector, IDecentralHeadmodule decentralHeadmodule)
        {
            bool changes = false;

            IEnumerable<string> partnerDecentralInterfaceIds = GetPartnerHeadmoduleDecentralInterfaceIds(decentralHeadmodule.RedundantPartnerRole.RedundantPartnerId);
            var connectors = partnerDecentralInterfaceIds.SelectMany(GetIODeviceConnectors).ToList();
            connectors.AddRange(GetIODeviceConnectors(ioDeviceConnector.ContainerDecentralInterfaceRole?.DecentralInterfaceId));

            List<IIODeviceConnector> connectedConnectors;
            List<IIODeviceConnector> disconnectedConnectors;
            SplitByConnectionState(connectors, out connectedConnectors, out disconnectedConnectors);

            // Partner-side clearing runs before the normal disconnect, and | evaluates both calls
            // regardless of the first result.
            return changes | HandlePotentialRHDisconnect(connectedConnectors) | HandleNormalDisconnect(ioDeviceConnector);
        }

        /// <summary>
        /// An empty collection changes nothing; otherwise only the first connector in enumeration
        /// order ends up cleared and every other one is set.
        /// </summary>
        private bool SetInitialEsObjectOnlyState(ICollection<IIODeviceConnector> connectors)
        {
            if (connectors.Count == 0)
                return false;

            var changes = SetESObjectOnlyFlag(connectors.First(), false);

            foreach (var connector in connectors.Skip(1))
                changes |= SetESObjectOnlyFlag(connector, true);

            return changes;
        }

        /// <summary>
        /// A null id yields an empty sequence. Each id is passed through GetConnector without the
        /// null and station filtering that GetAllHPlcConnectors applies.
        /// </summary>
        private IEnumerable<IIODeviceConnector> GetIODeviceConnectors(string decentralInterfaceId)
        {
            if (decentralInterfaceId == null)
                return Enumerable.Empty<IODeviceConnector>();

            var decentralInterface = m_DecentralInterfaceRepository.GetObjectById<IDecentralInterface>(decentralInterfaceId);

            return GetIODeviceConnectors(decentralInterface);
        }

        /// <summary>
        /// The connector lookups run only while the caller iterates, which is why callers
        /// materialize the result with ToList before splitting it.
        /// </summary>
        private IEnumerable<IIODeviceConnector> GetIODeviceConnectors(IDecentralInterface decentralInterface)
        {
            if (decentralInterface == null)
                yield break;

            foreach (var connectorId in decentralInterface.SubordinatedIODeviceConnectorRole.IODeviceConnectorIds)
                yield return GetConnector(connectorId);
        }

        private IIODeviceConnector GetConnector(string id)
        {
            return m_IODeviceConnectorRepository.GetObjectById<IIODeviceConnector>(id);
        }

        private IControllerInterface GetControllerInterface(string id)
        {
            return m_ControllerInterfaceRepository.GetObjectById<IControllerInterface>(id);
        }

        private IControllerInterface GetControllerInterface(IIODeviceConnector connector)
        {
            var controllerInterfaceId = connector?.AssignedControllerInterfaceRole.ControllerInterfaceId;
            return controllerInterfaceId == null ? null : GetControllerInterface(controllerInterfaceId);
        }

        /// <summary>
        /// A null id or a missing partner headmodule gives an empty sequence rather than null, so
        /// callers can apply FirstOrDefault or SelectMany directly.
        /// </summary>
        private IEnumerable<string> GetPartnerHeadmoduleDecentralInterfaceIds(string partnerHeadmoduleId)
        {
            IEnumerable<string> interfaceIds = null;

            if (partnerHeadmoduleId != null)
                interfaceIds = m_DecentralHeadmoduleRepository.GetObjectById<IDecentralHeadmodule>(partnerHeadmoduleId)?.SubordinatedDecentralInterfaceRole.DecentralInterfaceIds;

            return interfaceIds ?? Enumerable.Empty<string>();
        }

        /// <summary>
        /// Returns false when the headmodule cannot be found, leaving the out value null.
        /// </summary>
        private bool IsR1(string decentralHeadmoduleId, out IDecentralHeadmodule decentralHeadmodule)
        {
            decentralHeadmodule = m_DecentralHeadmoduleRepository.GetObjectById<IDecentralHeadmodule>(decentralHeadmoduleId);
            return decentralHeadmodule?.DecentralRedundancyTypeRole.IsR1 ?? false;
        }

        /// <summary>
        /// Returns false when the connector is missing, unassigned or its controller interface
        /// cannot be resolved; otherwise it compares the station ids of the two controller
        /// interfaces.
        /// </summary>
        private bool AssignedToSameStation(string subordinatedIODeviceConnectorId, IControllerInterface controllerInterface)
        {
            var ioDeviceConnector = m_IODeviceConnectorRepository.GetObjectById<IIODeviceConnector>(subordinatedIODeviceConnectorId);

            if (ioDeviceConnector != null && ioDeviceConnector.AssignedControllerInterfaceRole.ControllerInterfaceId != null)
            {
                var cIf = m_ControllerInterfaceRepository.GetObjectById<IControllerInterface>(ioDeviceConnector.AssignedControllerInterfaceRole.ControllerInterfaceId);
                if (cIf != null)
                    return AssignedToSameStation(controllerInterface, cIf);
            }
            return false;
        }

        private bool AssignedToSameStation(IControllerInterface cIf1, IControllerInterface cIf2)
        {
            return cIf1.ContainerCentralStationRole.StationId == cIf2.ContainerCentralStationRole.StationId;
        }

        /// <summary>
        /// Writes only when the value differs and returns the repository's Update result. An
        /// unchanged flag returns false without any update, so callers can OR the results into a
        /// single changes indicator.
        /// </summary>
        private bool SetESObjectOnlyFlag(IIODeviceConnector ioDeviceConnector, bool value)
        {
            if (ioDeviceConnector.DeviceItemFeatureRole.IsESObjectOnly != value)
            {
                ioDeviceConnector.DeviceItemFeatureRole.IsESObjectOnly = value;
                return m_IODeviceConnectorRepository.Update(ioDeviceConnector);
            }

            return false;
        }
        /// <summary>
        /// Classifies each connector by whether a controller interface id is assigned, treating a
        /// null id as disconnected; input order is kept in both lists.
        /// </summary>
        private void SplitByConnectionState(IEnumerable<IIODeviceConnector> connectors, out List<IIODeviceConnector> connected, out List<IIODeviceConnector> disconnected)
        {
            disconnected = new List<IIODeviceConnector>();
            connected = new List<IIODeviceConnector>();

            foreach (var c in connectors)
            {
                if (c.AssignedControllerInterfaceRole.ControllerInterfaceId == null)
                    disconnected.Add(c);
                else
                    connected.Add(c);
            }
        }
    }
}
