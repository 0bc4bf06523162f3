/*
 * Decides, before an interface submodule is assigned to a new set of IO controllers, whether its
 * existing IO devices must first be disconnected from their master systems, and disconnects them
 * if so. The static Prepare entry unpacks a method call, builds an AssignmentPreparator and runs
 * the instance Prepare. The instance Prepare combines several checks over facts gathered by the
 * nested repository. The repository computes each fact on first access and keeps it for the
 * object's lifetime, so one preparator works from the project state it read first. Disconnection
 * goes back through the facade as a "DisconnectFromMastersystem" method call on each IO device.
 */
using Siemens.Automation.Basics.Util;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using System;
using System.Collections.Generic;
using System.Linq;

using IList_ICoreObject = System.Collections.Generic.IList<Siemens.Automation.ObjectFrame.ICoreObject>;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>
    /// Meant for one assignment attempt, because the repository caches most facts after the first
    /// read and does not refresh them.
    /// </summary>
    internal sealed class AssignmentPreparator : IAssignmentPreparator
    {
        /// <summary>
        /// Lazy, so the facade is loaded and the repository built only when Prepare first reads
        /// repository.Value, not in the constructor.
        /// </summary>
        private readonly Lazy<AssignmentPreparatorRepository> repository;
        /// <summary>
        /// Passed unchanged into every DisconnectFromMastersystem call as
        /// IsMasterSystemReassignInProgress.
        /// </summary>
        private readonly bool m_IsReassignInProgress;

        /// <summary>
        /// ReturnValue stays false when there is no interface submodule or when the Masters
        /// argument is not an IList of core objects. It becomes true once preparation has run,
        /// whether or not anything was disconnected.
        /// </summary>
        public static void Prepare(IMethodData methodData)
        {
            methodData.ReturnValue = false;

            ICoreObject ifSubmoduleIoDevice = methodData.ConfigObject.CoreObject;
            if (null == ifSubmoduleIoDevice)
            {
                // null = assignment is not possible because IO-Device ist not created yet
                return;
            }

            IList_ICoreObject ioControllers = methodData.Arguments["Masters"] as IList_ICoreObject;
            if (null == ioControllers)
            {
                return;
            }
            // The cast to bool? lets a null Reassign value count as false; a boxed value of any
            // other type would make the cast throw.
            var isReassignInProgress = ((bool?)(methodData.Arguments["Reassign"])).GetValueOrDefault(false);
            AssignmentPreparator preparator = new AssignmentPreparator(ifSubmoduleIoDevice, ioControllers, isReassignInProgress);
            preparator.Prepare();

            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Null checks run here at once, even though the lazy repository only uses the arguments
        /// later.
        /// </summary>
        public AssignmentPreparator(ICoreObject ifSubmodule, IList<ICoreObject> masters, bool isReassignInProgress = false)
        {
            if (null == ifSubmodule) throw new ArgumentNullException("ifSubmodule");
            if (null == masters) throw new ArgumentNullException("masters");
            repository = new Lazy<AssignmentPreparatorRepository>(() => new AssignmentPreparatorRepository(ifSubmodule, ifSubmodule.LoadHwcnBasicsFacadeDlc(), masters));
            m_IsReassignInProgress = isReassignInProgress;
        }

        /// <summary>
        /// Nothing happens unless the submodule has two or more IO devices. Then all of them are
        /// disconnected when the S2 conditions fail and either the assignment cannot be kept as a
        /// project-integrated shared device or the repository classes it as legacy. The S2
        /// conditions fail when any controller value is below 16 or when the controllers span more
        /// than one station. Example: new controllers in stations A and B give two container ids,
        /// but a shareable device on the same subnet S as both controllers is kept unless
        /// IsLegacyScenario holds.
        /// </summary>
        public void Prepare()
        {
            if (1 < repository.Value.IODevices.Count)
            {
                // Evaluation short-circuits left to right, so each repository property is
                // initialized only if evaluation reaches it.
                if (!IsS2ConnectionAcceptable() || IsCaseOfS2ConfigChange() || (1 < repository.Value.AllAssignedContainerIds.Count && !IsInSameSubnet()))
                {
                    if (!IsPossibleProjectIntegratedShareDeviceAssignment() || repository.Value.IsLegacyScenario)
                    {
                        DisconnectIoDevices(repository.Value.IODevices);
                    }
                }
            }
        }

        /// <summary>
        /// True only when every new controller's subnet equals the device's subnet. Controllers
        /// without a subnet are absent from CentralSubnetIds and are not compared.
        /// </summary>
        private bool IsInSameSubnet()
        {
            if (0 == repository.Value.CentralSubnetIds.Count)
            {
                // do the S2 return check if device has no AR
                return false;
            }
            foreach (ObjectId centralSubnetId in repository.Value.CentralSubnetIds)
            {
                if (centralSubnetId != repository.Value.DecentralSubnetId)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A null list is ignored; each entry is disconnected in list order.
        /// </summary>
        private void DisconnectIoDevices(IList<ICoreObject> ioDevices)
        {
            if (null == ioDevices)
            {
                return;
            }
            foreach (ICoreObject ioDevice in ioDevices)
            {
                DisconnectIoDevice(ioDevice);
            }
        }

        /// <summary>
        /// A device with no config object, or a facade that yields no method data, is skipped
        /// without error.
        /// </summary>
        private void DisconnectIoDevice(ICoreObject ioDevice)
        {
            if (null == ioDevice)
            {
                throw new ArgumentNullException("ioDevice");
            }

            IConfigObject ioDeviceCfgObject = repository.Value.Facade.GetConfigObject(ioDevice);
            if (null == ioDeviceCfgObject)
            {
                return;
            }

            IMethodData methodData = repository.Value.Facade.CreateMethodData();
            if (null == methodData)
            {
                return;
            }

            methodData.Name = "DisconnectFromMastersystem";
            // Check false and KeepRtClass true are the same for every disconnect made here; only
            // the reassign flag varies.
            methodData.Arguments["Check"] = false;
            methodData.Arguments["KeepRtClass"] = true;
            methodData.Arguments["IsMasterSystemReassignInProgress"] = m_IsReassignInProgress;

            ioDeviceCfgObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// True when no controller value is below 16, and also when there are no new controllers. A
        /// controller without the attribute reads -1 and so makes the result false.
        /// </summary>
        private bool IsS2ConnectionAcceptable()
        {
            foreach (var ctrlPnIoRedConfigSup in repository.Value.ControllerPnIoRedConfigSupportedList)
            {
                if (ctrlPnIoRedConfigSup < 16)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when the new controllers and the controllers currently serving the IO devices
        /// together belong to more than one distinct station.
        /// </summary>
        private bool IsCaseOfS2ConfigChange()
        {
            return 1 < repository.Value.AllAssignedContainerIds.Count;
        }

        /// <summary>
        /// A device that is not shareable gives false, and a single station gives true. Otherwise
        /// the distinct controller subnets decide: none gives true, two or more give false, and
        /// exactly one gives true when the device has no subnet or has that same subnet. Example:
        /// controllers on S and S with the device on S give true; controllers on S and T give
        /// false.
        /// </summary>
        private bool IsPossibleProjectIntegratedShareDeviceAssignment()
        {
            if (!repository.Value.IsProjectIntegratedSharedDeviceCapable)
            {
                return false;
            }

            if (1 == repository.Value.AllAssignedContainerIds.Count)
            {
                return true;
            }

            var centralSubnetIds = repository.Value.CentralSubnetIds.Distinct().ToList();
            if (0 == centralSubnetIds.Count)
            {
                return true;
            }
            if (1 < centralSubnetIds.Count)
            {
                return false;
            }
            if (ObjectId.Null == repository.Value.DecentralSubnetId)
            {
                return true;
            }
            return centralSubnetIds.First() == repository.Value.DecentralSubnetId;
        }

        /// <summary>
        /// Holds the inputs and computes each fact Prepare needs on the first read of its property,
        /// caching the result in the matching field.
        /// </summary>
        private sealed class AssignmentPreparatorRepository
        {
            private readonly static RelationId m_logicalContainerRelId = BaseDeviceItemData.LogicalContainer;
            private readonly ICoreObject m_IfSubmodule;
            /// <summary>
            /// Null until IsProjectIntegratedSharedDeviceCapable is first read; the nullable type
            /// marks the not-yet-computed state.
            /// </summary>
            bool? m_IsDeviceProjectIntegratedSharedDeviceCapable;

            private readonly IHwcnBasicsFacade m_Facade;
            private readonly IList<ICoreObject> m_NewAssignedControllers;
            private ObjectId m_decentralSubnetId;
            private IList<ObjectId> m_centralSubnetIds;
            private IList<ObjectId> m_AllAssignedContainerIds;
            private IList<ICoreObject> m_IODevices;
            private IList<int> m_ControllerPnIoRedConfigSupported;

            /// <summary>
            /// ObjectId.Null also serves as the not-computed marker, so when the submodule has no
            /// subnet the lookup reruns on every read and the result stays Null.
            /// </summary>
            internal ObjectId DecentralSubnetId
            {
                get
                {
                    if (ObjectId.Null == m_decentralSubnetId)
                    {
                        m_decentralSubnetId = InitializeDecentralSubnetId();
                    }
                    return m_decentralSubnetId;
                }
            }

            internal IList<ObjectId> CentralSubnetIds
            {
                get
                {
                    if (null == m_centralSubnetIds)
                    {
                        m_centralSubnetIds = InitializeCentralSubnetId();
                    }
                    return m_centralSubnetIds;
                }
            }

            internal IList<ObjectId> AllAssignedContainerIds
            {
                get
                {
                    if (null == m_AllAssignedContainerIds)
                    {
                        m_AllAssignedContainerIds = InitializeAllAssignedContainerIds();
                    }
                    return m_AllAssignedContainerIds;
                }
            }

            internal IList<ICoreObject> IODevices
            {
                get
                {
                    if (null == m_IODevices)
                    {
                        m_IODevices = InitializeIODevices();
                    }
                    return m_IODevices;
                }
            }

            /// <summary>
            /// Holds one value per new controller, in order. The list ends after the first value
            /// below 16, so such a value can only be its last element.
            /// </summary>
            internal IList<int> ControllerPnIoRedConfigSupportedList
            {
                get
                {
                    if (null == m_ControllerPnIoRedConfigSupported)
                    {
                        m_ControllerPnIoRedConfigSupported = InitializeControllerPnIoRedConfigSupported();
                    }
                    return m_ControllerPnIoRedConfigSupported;
                }
            }

            private IList<int> InitializeControllerPnIoRedConfigSupported()
            {
                List<int> ctrlPnIoRedCfgSupps = new List<int>();
                foreach (var iocCon in m_NewAssignedControllers)
                {
                    // A controller without the attribute yields -1, which is below 16 and ends the
                    // loop.
                    var pnIoRedCfgSupp = iocCon.GetConfigObject().AttributeAccess.GetAnyAttribute<int>("PnioRedConfigSupported", new AttributeAccessCode(), -1);
                    ctrlPnIoRedCfgSupps.Add(pnIoRedCfgSupp);

                    if (pnIoRedCfgSupp < 16)
                    {
                        break;
                    }
                }
                return ctrlPnIoRedCfgSupps;
            }

            internal IHwcnBasicsFacade Facade { get { return m_Facade; } }

            internal bool IsProjectIntegratedSharedDeviceCapable
            {
                get
                {
                    if (null == m_IsDeviceProjectIntegratedSharedDeviceCapable)
                    {
                        m_IsDeviceProjectIntegratedSharedDeviceCapable = IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(m_IfSubmodule);
                    }
                    return (bool)m_IsDeviceProjectIntegratedSharedDeviceCapable;
                }
            }

            /// <summary>
            /// Computed fresh on every read. It can be true only for a single new controller, or
            /// for two new controllers on the same device, and only when the submodule has exactly
            /// one connector that has a master system and is not IsEsObjectOnly.
            /// </summary>
            internal bool IsLegacyScenario
            {
                get
                {
                    // Any count other than 1 returns false, and so does a count of 2 when the two
                    // controllers are on different devices; zero controllers also give false.
                    if (!(2 == m_NewAssignedControllers.Count && m_NewAssignedControllers[0].GetDevice() == m_NewAssignedControllers[1].GetDevice())
                        && 1 != m_NewAssignedControllers.Count)
                    {
                        return false;
                    }

                    IEnumerable<IIoDeviceConnectorSID> ioDeviceConnectors = DomainObjectFactorySID.FromInterfaceSubmodule(m_IfSubmodule).IoDeviceConnectors.
                        Where(c => null != c.Mastersystem && !c.IsEsObjectOnly);

                    if (ioDeviceConnectors.Count() != 1)
                    {
                        return false;
                    }
                    // True if either that connector's current master system or the first new
                    // controller does not belong to an integrated-shared-capable target; false
                    // only when both do.
                    if (!IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(ioDeviceConnectors.First().Mastersystem.CoreObject))
                    {
                        return true;
                    }
                    if (!IntegratedSharedIAndIoDeviceService.BelongsToIntegratedSharedCapableTarget(m_NewAssignedControllers[0]))
                    {
                        return true;
                    }

                    return false;
                }
            }

            /// <summary>
            /// Subnet of the device-side interface submodule, or ObjectId.Null when none is found.
            /// </summary>
            private ObjectId InitializeDecentralSubnetId()
            {
                ICoreObject iSub = GetSubnet(m_IfSubmodule);
                if (null != iSub)
                {
                    return iSub.Id;
                }
                return ObjectId.Null;
            }

            /// <summary>
            /// One entry per new controller that has a subnet, in order. Duplicates are kept, which
            /// is why IsPossibleProjectIntegratedShareDeviceAssignment applies Distinct.
            /// </summary>
            private IList<ObjectId> InitializeCentralSubnetId()
            {
                List<ObjectId> subnetIds = new List<ObjectId>();
                foreach (ICoreObject controller in m_NewAssignedControllers)
                {
                    ICoreObject iSubAssigned = GetSubnet(controller);
                    if (null != iSubAssigned)
                    {
                        subnetIds.Add(iSubAssigned.Id);
                    }
                }

                return subnetIds;
            }

            /// <summary>
            /// Collects distinct station ids from the new controllers and from the controllers now
            /// connected to each IO device, so a count of 1 means all of them sit in one station.
            /// Example: new controllers in station A and a device served from station B give [A,
            /// B].
            /// </summary>
            private IList<ObjectId> InitializeAllAssignedContainerIds()
            {
                IList<ObjectId> stations = new List<ObjectId>();

                if (null != m_NewAssignedControllers)
                {
                    foreach (ICoreObject controller in m_NewAssignedControllers)
                    {
                        ObjectId stationId = GetStationIdFromCentralInterface(controller);
                        AddIdToStationList(stations, stationId);
                    }
                }

                // Reading IODevices here may start its own lazy initialization.
                foreach (ICoreObject ioDevice in IODevices)
                {
                    ICoreObject ctrlIoConnector = ioDevice.GetIOControllerConnectorFromIODeviceConnector();
                    if (null != ctrlIoConnector)
                    {
                        // The parent of the controller connector is used as the central interface
                        // whose logical container gives the station.
                        ObjectId stationId = GetStationIdFromCentralInterface(ctrlIoConnector.GetParent());
                        AddIdToStationList(stations, stationId);
                    }
                }

                return stations;
            }

            /// <summary>
            /// Falls back to an empty list only when the submodule reference is null.
            /// </summary>
            private IList<ICoreObject> InitializeIODevices()
            {
                IList<ICoreObject> devices = new List<ICoreObject>();
                if (null != m_IfSubmodule)
                {
                    devices = m_IfSubmodule.GetIODevices();
                }
                return devices;
            }

            /// <summary>
            /// Finds the interface's node without climbing to parent levels and then asks that node
            /// for its subnet; null when no node is found.
            /// </summary>
            private ICoreObject GetSubnet(ICoreObject interfaceSubmodule)
            {
                ICoreObject subnetCO = null;
                ICoreObject node = NavigationUtilities.GetNode(interfaceSubmodule.GetConfigObject(), NavigationUtilities.TraverseUplevel.NONE)?.CoreObject;
                if (null != node)
                {
                    subnetCO = node.GetSubnet();
                }
                return subnetCO;
            }

            /// <summary>
            /// The station is the object linked through the logical-container relation.
            /// </summary>
            private ObjectId GetStationIdFromCentralInterface(ICoreObject centralIf)
            {
                return centralIf.GetLinkedObject(m_logicalContainerRelId).Id;
            }

            /// <summary>
            /// Keeps the list free of duplicates with a linear Contains check.
            /// </summary>
            private void AddIdToStationList(ICollection<ObjectId> stations, ObjectId id)
            {
                if (!stations.Contains(id))
                {
                    stations.Add(id);
                }
            }

            /// <summary>
            /// Stores references only; every lookup waits until a property is first read.
            /// </summary>
            internal AssignmentPreparatorRepository(ICoreObject ifSubmodule, IHwcnBasicsFacade facade, IList<ICoreObject> masters)
            {
                m_IfSubmodule = ifSubmodule;
                m_Facade = facade;
                m_NewAssignedControllers = masters;
            }
        }
    }
}
