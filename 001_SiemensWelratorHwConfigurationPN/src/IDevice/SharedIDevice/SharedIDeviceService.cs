/*
 * Answers shared-IDevice questions about an interface submodule, its virtual slaves and
 * submodules, and its I/O device connectors, and keeps their shared I/O assignments in step. The
 * explicit interface members check their arguments, wrap the core object through
 * DomainObjectFactorySID, and pass the wrapper to the internal static helpers, which also serve
 * other callers directly. A remote virtual submodule keeps its assignment through
 * SharedDeviceUtility's integrated access calls. A local one keeps a "VirtualSharedIoAssignment"
 * attribute, which is copied to its partner and mirrored from or to the opposite virtual
 * submodule. Connector, mastersystem and station links are followed to decide PDev assignment, PLC
 * assignment and which controllers can be assigned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using AttributeUtilities =
    Siemens.Welrator.HwConfiguration.Basics.Utilities.AttributeUtilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
	/// <summary>
	/// Holds no state; every member reads or writes the object model through the SID wrappers, so
	/// instance and static entry points behave the same.
	/// </summary>
	[Internal]
    internal class SharedIDeviceService : ISharedIDeviceServiceInternal
    {
        bool ISharedIDeviceServiceInternal.IsAssignedToPlc(ICoreObject virtualSubmodule, ICoreObject plcScope)
        {
            return IsAssignedToPlc(virtualSubmodule, plcScope);
        }

        /// <summary>
        /// Repeats the static GetSharedIDeviceCapableIoDeviceConnectors below: it throws for a
        /// non-interface submodule and yields no connectors when the submodule is not
        /// shared-IDevice capable.
        /// </summary>
        IEnumerable<ICoreObject> ISharedIDeviceServiceInternal.GetSharedIDeviceCapableIoDeviceConnectors(ICoreObject interfaceSubmodule)
        {
            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("Is not an interface submodule", nameof(interfaceSubmodule));
            }

            return !ifsSid.IsSharedIDeviceCapable
                ? Enumerable.Empty<ICoreObject>()
                : ifsSid.CapableIoDeviceConnectors.Select(a => a.CoreObject);
        }

        bool ISharedIDeviceServiceInternal.IsSharedIDeviceCapable(ICoreObject interfaceSubmodule)
        {
            return IsSharedIDeviceCapable(interfaceSubmodule);
        }

        /// <summary>
        /// DomainObjectFactorySID.Create may yield a wrapper of any kind; only virtual slaves,
        /// modules and submodules can return true, and anything else, including null, falls to the
        /// default case.
        /// </summary>
        bool ISharedIDeviceServiceInternal.IsShareableVirtualObject(ICoreObject coreObject)
        {
            return IsShareableVirtualObject(DomainObjectFactorySID.Create(coreObject));
        }

        bool ISharedIDeviceServiceInternal.IsShareableRemoteVirtualObject(ICoreObject virtualSlaveModuleOrSubmodule)
        {
            return IsShareableRemoteVirtualObject(DomainObjectFactorySID.Create(virtualSlaveModuleOrSubmodule));
        }

        /// <summary>
        /// A null argument and a non-remote-slave argument each throw here; the static overload it
        /// calls has no null check of its own.
        /// </summary>
        public bool IsRemoteVirtualSlaveConnected(ICoreObject remoteVirtualSlave)
        {
            if (remoteVirtualSlave == null)
            {
                throw new ArgumentNullException("remoteVirtualSlave");
            }

            IRemoteVirtualSlaveSID rmsSid = DomainObjectFactorySID.FromRemoteVirtualSlave(remoteVirtualSlave);
            if (rmsSid == null)
            {
                throw new ArgumentException("Is not a  remote virtual slave", nameof(remoteVirtualSlave));
            }

            return IsRemoteVirtualSlaveConnected(rmsSid);
        }

        bool ISharedIDeviceServiceInternal.IsPDevAssignedToPlc(ICoreObject interfaceSubmodule, ICoreObject scope)
        {
            return IsPDevAssignedToPlc(interfaceSubmodule, scope);
        }

        bool ISharedIDeviceServiceInternal.IsPDevEnabled(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("must be an interface submodule", nameof(interfaceSubmodule));
            }

            return ifsSid.IsPDevParametrizationDecentral;
        }

        /// <summary>
        /// Returns true in three cases: PDev parametrization is not decentral, the shared access
        /// info has no assigned connector, or the assigned connector has no mastersystem. It is
        /// false only when a decentral PDev is assigned to a connector that is wired to a
        /// mastersystem.
        /// </summary>
        public bool IsPDevDisconnectedOrDisconnecting(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("must be an interface submodule", nameof(interfaceSubmodule));
            }

            if (!ifsSid.IsPDevParametrizationDecentral)
            {
                return true;
            }

            ISharedAccessInfo sharedAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(interfaceSubmodule);
            return sharedAccessInfo.AssignedIODeviceConnector == null || DomainObjectFactorySID.FromIoDeviceConnector(sharedAccessInfo.AssignedIODeviceConnector).Mastersystem == null;
        }

        /// <summary>
        /// Null-tolerant: a null argument or an object that is not a submodule gives false instead
        /// of throwing.
        /// </summary>
        bool ISharedIDeviceServiceInternal.IsPDEVSubModule(ICoreObject submodule)
        {
            return DomainObjectFactorySID.Create<ISubmoduleSID>(submodule)?.IsPDevSubmodule ?? false;
        }

        /// <summary>
        /// Only writes the flag; the follow-up work of OnPDevDecentralChanged is not started from
        /// here.
        /// </summary>
        void ISharedIDeviceServiceInternal.SetPDev(ICoreObject interfaceSubmodule, bool value)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("must be an interface submodule", nameof(interfaceSubmodule));
            }

            ifsSid.IsPDevParametrizationDecentral = value;
        }

        void ISharedIDeviceServiceInternal.SelectPDevConnector(ICoreObject ioDeviceConnector)
        {
            if (ioDeviceConnector == null)
            {
                throw new ArgumentNullException(nameof(ioDeviceConnector));
            }

            // Only SharedIDevice-capable connectors can be wrapped this way, so an ordinary
            // connector ends up as NotImplementedException rather than ArgumentException.
            ICapableIoDeviceConnectorSID connectorSid = DomainObjectFactorySID.Create<ICapableIoDeviceConnectorSID>(ioDeviceConnector);
            if (connectorSid == null)
            {
                throw new NotImplementedException("Method SelectPDevConnector can only handle SharedIDevice-capable connectors");
            }

            SelectPDevConnector(connectorSid);
        }

        ICoreObject ISharedIDeviceServiceInternal.GetExplicitPDevAssignedMastersystem(ICoreObject pDevItem)
        {
            if (pDevItem == null)
            {
                throw new ArgumentNullException(nameof(pDevItem));
            }

            return GetExplicitPDevAssignedMastersystem(DomainObjectFactorySID.Create<ISubmoduleSID>(pDevItem))?.CoreObject;
        }

        /// <summary>
        /// Returns the mastersystem of the AR assigned to a PDev submodule; a null wrapper, a
        /// non-PDev submodule, or a missing assigned AR each give null.
        /// </summary>
        internal static IMastersystemSID GetExplicitPDevAssignedMastersystem([CanBeNull] ISubmoduleSID submoduleSid)
        {
            if (submoduleSid == null)
            {
                return null;
            }

            if (!submoduleSid.IsPDevSubmodule)
            {
                return null;
            }

            return submoduleSid.AssignedAr?.Mastersystem;
        }

		internal static bool IsSharedIDeviceUseCase(ICoreObject remoteVirtualSlave)
        {
            if (remoteVirtualSlave == null)
            {
                throw new ArgumentNullException("remoteVirtualSlave");
            }

			// The factory returns null for objects that are not remote virtual slaves, so the
			// throw expression turns that into an ArgumentException before the overload runs.
			return IsSharedIDeviceUseCase(DomainObjectFactorySID.FromRemoteVirtualSlave(remoteVirtualSlave) ?? throw new ArgumentException("Is not a remotevirtual slave", nameof(remoteVirtualSlave)));
        }

		/// <summary>
		/// Unlike the ICoreObject overload, a null slave gives false here instead of throwing.
		/// </summary>
		internal static bool IsSharedIDeviceUseCase(IRemoteVirtualSlaveSID remoteVirtualSlave)
        {
            if (remoteVirtualSlave == null)
            {
                return false;
            }

			// A slave with no interface submodule, or one whose interface submodule is not
			// shared-IDevice capable, can never be a shared-IDevice use case.
			IInterfaceSubmoduleSID ifsSid = remoteVirtualSlave.InterfaceSubmodule;
			if (ifsSid == null || !ifsSid.IsSharedIDeviceCapable)
			{
				return false;
			}

            // Counts distinct, non-null mastersystem ids across the capable connectors; the use
            // case needs connectors wired to at least two different controllers. Example:
            // connectors on mastersystems A, A and B give 2 distinct ids, so true; a connector
            // with no mastersystem contributes null, which is removed by the filter and so
            // is not counted.
            return ifsSid.CapableIoDeviceConnectors.Select(a => a.Mastersystem?.CoreObject.Id).Where(a => a != null && a != ObjectId.Null).Distinct().Count() > 1;
        }

		/// <summary>
		/// True when at least one I/O device connector of the slave's interface submodule has a
		/// mastersystem; a missing interface submodule is treated as having no connectors, so it
		/// gives false.
		/// </summary>
		internal static bool IsRemoteVirtualSlaveConnected(IRemoteVirtualSlaveSID remoteVirtualSlave)
        {
            return (remoteVirtualSlave.InterfaceSubmodule?.IoDeviceConnectors ?? Enumerable.Empty<IIoDeviceConnectorSID>()).Any(a => a.Mastersystem != null);
        }

        /// <summary>
        /// Reads the BelongsToSharedIDevice flag of the object itself for slaves, modules and
        /// submodules alike, whether they are local or remote.
        /// </summary>
        internal static bool IsShareableVirtualObject(IDomainObjectSID domainObject)
        {
            switch (domainObject)
            {
                case IVirtualSlaveSID vs:
                    return vs.BelongsToSharedIDevice;
                case IVirtualModuleSID vm:
                    return vm.BelongsToSharedIDevice;
                case IVirtualSubmoduleSID vsm:
                    return vsm.BelongsToSharedIDevice;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Walks up from submodule to slave, or from module to parent, and takes the flag only from
        /// a remote virtual slave. Example: a virtual submodule whose slave is local reaches the
        /// default case and gives false even if its own flag is set.
        /// </summary>
        internal static bool IsShareableRemoteVirtualObject(IDomainObjectSID domainObject)
        {
            switch (domainObject)
            {
                case IRemoteVirtualSlaveSID vs:
                    return vs.BelongsToSharedIDevice;
                case IVirtualModuleSID vm:
                    return IsShareableRemoteVirtualObject(vm.Parent);
                case IVirtualSubmoduleSID vsm:
                    return IsShareableRemoteVirtualObject(vsm.VirtualSlave);
                default:
                    return false;
            }
        }

        /// <summary>
        /// The remote case is tested before the local one, so an object matching the remote slave
        /// type is never counted as local; modules and submodules take the answer of their slave or
        /// parent.
        /// </summary>
        internal static bool IsLocalVirtualObject(IDomainObjectSID domainObject)
        {
            switch (domainObject)
            {
                case IRemoteVirtualSlaveSID _:
                    return false;
                case ILocalVirtualSlaveSID _:
                    return true;
                case IVirtualModuleSID vm:
                    return IsLocalVirtualObject(vm.Parent);
                case IVirtualSubmoduleSID vsm:
                    return IsLocalVirtualObject(vsm.VirtualSlave);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Runs lazily: nothing is evaluated until the result is enumerated, and an interface
        /// submodule that is not hosting a shared IDevice yields nothing.
        /// </summary>
        internal static IEnumerable<ISubmoduleSID> GetShareableSubmodules(IInterfaceSubmoduleSID ifs, bool remote = true)
        {
            if (!ifs.IsHostingSharedIDevice) yield break;

            // return PD if parametrization is decentral
            if (ifs.IsPDevParametrizationDecentral)
			{
				// With decentral PDev parametrization the interface submodule comes first, then
				// each of its ports, then the virtual submodules. Example: two ports and three
				// virtual submodules give six items.
				yield return ifs;
				foreach (IPortSID port in ifs.Ports)
				{
					yield return port;
				}
			}

            // return virtual IDevice
            IVirtualSlaveSID virtualSlaveSid = remote ? ifs.RemoteSlave : ifs.LocalSlave;
			// Flattens every virtual module of the chosen slave into its virtual submodules; the
			// remote flag picks the remote slave by default and the local slave when false.
			foreach (IVirtualSubmoduleSID virtualSubmodule in virtualSlaveSid.VirtualModules.SelectMany(a => a.VirtualSubmodules))
			{
				yield return virtualSubmodule;
			}
		}

        /// <summary>
        /// Throws for null and for objects that are not interface submodules; otherwise returns the
        /// capability flag unchanged.
        /// </summary>
        internal static bool IsSharedIDeviceCapable(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("Is not an interface submodule", nameof(interfaceSubmodule));
            }

            return ifsSid.IsSharedIDeviceCapable;
        }

        /// <summary>
        /// Each access builds a new manager, so no manager state carries over from one call to the
        /// next.
        /// </summary>
        internal static ISharedIDeviceModelManager ModelManager => new SharedIDeviceModelManager();

        /// <summary>
        /// The model manager is always told about the change first; the steps after it only
        /// re-apply the integrated assignment when every guard passes.
        /// </summary>
        internal static void OnPDevDecentralChanged(IInterfaceSubmoduleSID interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            ModelManager.OnPDevDecentralChanged(interfaceSubmodule);

            // The re-assignment is only needed when a shared IDevice is hosted, PDev is decentral,
            // no AR is assigned yet and the current SharedIoAssignment is NotEmpty; any other
            // state returns unchanged.
            if (!interfaceSubmodule.IsHostingSharedIDevice)
            {
                return;
            }

            if (!interfaceSubmodule.IsPDevParametrizationDecentral)
            {
                return;
            }

            if (interfaceSubmodule.AssignedAr != null)
            {
                return;
            }

            if (interfaceSubmodule.SharedIoAssignment.Value != AttributeValues.SharedIoAssignment.NotEmpty)
            {
                return;
            }

            // The default connector is cast to the capable connector type, and nothing is written
            // when it is not wired to a mastersystem.
            ICapableIoDeviceConnectorSID capableIoDeviceConnectorSid = (ICapableIoDeviceConnectorSID)interfaceSubmodule.DefaultIoDeviceConnector;
            if (capableIoDeviceConnectorSid.Mastersystem == null)
            {
                return;
            }

            ObjectId oldIoDeviceConnectorId = capableIoDeviceConnectorSid?.CoreObject.Id ?? ObjectId.Null;
            // Re-applies the NotEmpty assignment on the interface submodule, passing the default
            // connector's id as the connector to assign.
            SharedDeviceUtility.SetAccessIntegrated(interfaceSubmodule.CoreObject, AttributeValues.SharedIoAssignment.NotEmpty, false, true, interfaceSubmodule.HwcnBasicsFacade, oldIoDeviceConnectorId);
        }

        internal static IEnumerable<ICoreObject> GetSharedIDeviceCapableIoDeviceConnectors(ICoreObject interfaceSubmodule)
        {
            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule);
            if (ifsSid == null)
            {
                throw new ArgumentException("Is not an interface submodule", nameof(interfaceSubmodule));
            }

            // Capability is checked first, so a non-capable interface submodule returns an empty
            // sequence even when it has connectors.
            return !ifsSid.IsSharedIDeviceCapable
                ? Enumerable.Empty<ICoreObject>()
                : ifsSid.CapableIoDeviceConnectors.Select(a => a.CoreObject);
        }

		/// <summary>
		/// All three DeviceItemType flags must hold; an item whose type cannot be resolved gives
		/// false because TypeIsValid is tested first.
		/// </summary>
		internal static bool IsVirtualSubmodule(ICoreObject deviceItem)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(deviceItem);
            return deviceItemType.TypeIsValid && deviceItemType.Submodule && deviceItemType.Virtual;
        }

        /// <summary>
        /// The &amp;&amp; short-circuits, so the shared access info is only read when PDev
        /// parametrization is decentral; a null scope is passed on to IsAssignedTo unchanged.
        /// </summary>
        internal static bool IsPDevAssignedToPlc(ICoreObject interfaceSubmodule, ICoreObject scope = null)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule) ?? throw new ArgumentException("Is not an interface submodule", nameof(interfaceSubmodule));
            return ifsSid.IsPDevParametrizationDecentral &&
                   IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(interfaceSubmodule).IsAssignedTo(scope, false);
        }

        /// <summary>
        /// A connector with ObjectId.Null as its id selects the Empty assignment and any other id
        /// selects NotEmpty; in both cases the id is written together with the assignment on the
        /// connector's parent interface submodule.
        /// </summary>
        internal static void SelectPDevConnector(ICapableIoDeviceConnectorSID ioDeviceConnectorSid)
        {
            IInterfaceSubmoduleSID ifsSid = ioDeviceConnectorSid.Parent;

            AttributeValues.SharedIoAssignment config = ioDeviceConnectorSid.CoreObject.Id == ObjectId.Null
                ? AttributeValues.SharedIoAssignment.Empty
                : AttributeValues.SharedIoAssignment.NotEmpty;

            SharedDeviceUtility.SetAccessIntegrated(ifsSid.CoreObject, config, false, true, ifsSid.ConfigObject.HwcnBasicsFacade, ioDeviceConnectorSid.CoreObject.Id);
        }

        /// <summary>
        /// Only remote virtual submodules that belong to a shared IDevice are checked; every other
        /// virtual submodule counts as assigned and gives true.
        /// </summary>
        internal static bool IsAssignedToPlc(ICoreObject virtSubModule, ICoreObject scope)
        {
            if (virtSubModule == null)
            {
                throw new ArgumentNullException(nameof(virtSubModule));
            }

            if (!IsSharedIDeviceEnabledForVirtualSubmodule(virtSubModule, out IVirtualSubmoduleSID virtSubModuleSid))
            {
                return true;
            }

            // check I/O device assignment
            AttributeValues.SharedAccessResult sharedAccess = SharedDeviceUtility.GetAccessIntegrated(virtSubModule);
            if (sharedAccess.AssignmentValue == AttributeValues.SharedIoAssignment.Empty)
            {
                // module can never be assigned to a PLC if assigned an empty I/O device
                return false;
            }

            // A submodule without an assigned AR is treated as assigned to any PLC.
            ICapableIoDeviceConnectorSID ioDeviceConnectorSid = virtSubModuleSid.AssignedAr;
            if (ioDeviceConnectorSid == null)
            {
                return true;
            }

            // if not more than one I/O device is present assignment check can be skipped
            IEnumerable<IIoDeviceConnectorSID> ioDeviceConnectorSids = virtSubModuleSid.VirtualSlave.InterfaceSubmodule.IoDeviceConnectors;
            // Without a scope the answer is only defined while the interface submodule has at most
            // one I/O device connector; with two or more, the null scope throws. Example: one
            // connector gives true, two connectors throw.
            if (scope == null)
            {
                if (ioDeviceConnectorSids.Count() > 1)
                {
                    throw new ArgumentNullException(nameof(scope));
                }

                return true;
            }

            // check if assigned mastersystem is connected to scope
            return IntegratedSharedIAndIoDeviceService.IsConnectedTo(ioDeviceConnectorSid.CoreObject, scope);
        }

        /// <summary>
        /// Counts as assigned unless the submodule is a shared-IDevice remote virtual submodule
        /// whose integrated assignment is Empty; the scope and AR checks of IsAssignedToPlc are
        /// left out.
        /// </summary>
        internal static bool IsAssignedInsideProject(ICoreObject virtSubModule)
        {
            if (!IsSharedIDeviceEnabledForVirtualSubmodule(virtSubModule, out IVirtualSubmoduleSID _))
            {
                return true;
            }

            // check I/O device assignment
            AttributeValues.SharedAccessResult sharedAccess = SharedDeviceUtility.GetAccessIntegrated(virtSubModule);
            return sharedAccess.AssignmentValue != AttributeValues.SharedIoAssignment.Empty;
        }

        /// <summary>
        /// Throws for null and for objects that are not virtual submodules, so callers always get a
        /// wrapper in the out parameter when this returns.
        /// </summary>
        private static bool IsSharedIDeviceEnabledForVirtualSubmodule(ICoreObject virtSubModule, out IVirtualSubmoduleSID virtualSubmoduleSid)
        {
            virtualSubmoduleSid = null;

            if (virtSubModule == null)
            {
                throw new ArgumentNullException(nameof(virtSubModule));
            }

            virtualSubmoduleSid = DomainObjectFactorySID.FromVirtualSubmodule(virtSubModule);
            if (virtualSubmoduleSid == null)
            {
                throw new ArgumentException("Is not a virtual submodule", nameof(virtSubModule));
            }

            // True only when the slave is remote and the submodule belongs to a shared IDevice;
            // local virtual submodules always give false.
            return virtualSubmoduleSid.VirtualSlave is IRemoteVirtualSlaveSID &&
                   virtualSubmoduleSid.BelongsToSharedIDevice;
        }

        /// <summary>
        /// Returns null when the interface submodule has no remote slave or the slave has no
        /// virtual submodule at the given position number.
        /// </summary>
        internal static ICoreObject GetRemoteVirtualModuleCoreObjectFromInterfaceSubmodule(IConfigObject interfaceSubmodule, int positionNumber)
        {
            IRemoteVirtualSlaveSID rmvs = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule.ConfigObject).RemoteSlave;
            if (rmvs == null)
            {
                return null;
            }

            return rmvs.GetVirtualSubmodule(positionNumber)?.ConfigObject.CoreObject;
        }

        /// <summary>
        /// Same lookup as the remote variant but on the local slave; positions that are not found
        /// give null.
        /// </summary>
        internal static ICoreObject GetLocalVirtualModuleCoreObjectFromInterfaceSubmodule(IConfigBase interfaceSubmodule, int positionNumber)
        {
            ILocalVirtualSlaveSID lcvs = DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule.ConfigObject).LocalSlave;
            if (lcvs == null)
            {
                return null;
            }

            return lcvs.GetVirtualSubmodule(positionNumber)?.ConfigObject.CoreObject;
        }

        /// <summary>
        /// Returns null only when the object is not an interface submodule; otherwise it returns a
        /// list, which may be empty.
        /// </summary>
        internal static IList<IControllerHeadmodule> GetAssignableControllersFromInterfaceSubmodule(ICoreObject interfaceSubmodule)
        {
            List<IControllerHeadmodule> assignedCpus = null;
            if (DomainObjectFactorySID.FromInterfaceSubmodule(interfaceSubmodule) is IInterfaceSubmoduleSID ifsSid)
            {
                assignedCpus = new List<IControllerHeadmodule>();
                IEnumerable<ICapableIoDeviceConnectorSID> capableIoDeviceConnectorSids = ifsSid.CapableIoDeviceConnectors;
                ICapableIoDeviceConnectorSID[] capableIoDeviceConnectorSidsArray = capableIoDeviceConnectorSids as ICapableIoDeviceConnectorSID[] ?? capableIoDeviceConnectorSids.ToArray();
                // With exactly one capable connector it is added without the use-case relevance
                // check; with zero or several, only connectors whose mastersystem exists and is
                // relevant for the integrated shared device use case are added.
                if (capableIoDeviceConnectorSidsArray.Count() == 1)
                {
                    AddAssignedCpuInfo(assignedCpus, capableIoDeviceConnectorSidsArray.First());
                }
                else
                {
                    foreach (ICapableIoDeviceConnectorSID connectorSid in capableIoDeviceConnectorSidsArray)
                    {
                        IMastersystemSID mastersystemSid = connectorSid.Mastersystem;
                        if (mastersystemSid != null && IntegratedSharedIAndIoDeviceService.IsIntegratedSharedDeviceUseCaseRelevantMastersystem(mastersystemSid.CoreObject))
                        {
                            AddAssignedCpuInfo(assignedCpus, connectorSid);
                        }
                    }
                }
            }

            if (assignedCpus == null)
            {
                return null;
            }

            // filter escontroller objects that don't specify the dip level
            return assignedCpus.Where(a => !a.EsObjectOnly).ToList();
        }

        /// <summary>
        /// Adds nothing when the connector has no mastersystem or when the mastersystem's station
        /// has no CPU among its logical elements.
        /// </summary>
        private static void AddAssignedCpuInfo(ICollection<IControllerHeadmodule> assignedCpus, IIoDeviceConnectorSID connector)
        {
            IMastersystemSID mastersystemSid = connector.Mastersystem;
            if (mastersystemSid == null)
            {
                return;
            }

            IDeviceItemData deviceItemAttr = connector.CoreObject.GetAttributeSet(typeof(IDeviceItemData), false) as IDeviceItemData;
            // A connector without the device item attribute set keeps features at 0, so the 65536
            // bit test gives false.
            long deviceFeatures = 0;
            if (deviceItemAttr != null)
            {
                deviceFeatures = deviceItemAttr.DeviceItemFeatures;
            }

            bool isESLinkCpu = (deviceFeatures & 65536L) != 0;
            // Takes the first linked logical element of the station that DeviceItemType reports as
            // a CPU; its name and id, together with the connector id, form the entry.
            ICoreObject cpuItem = IntegratedSharedIAndIoDeviceService.GetLinkedObjects(mastersystemSid.CoreObject.GetStationFromMastersystem(), DeviceItemData.LogicalElements).FirstOrDefault(DeviceItemType.IsCpu);
            if (cpuItem == null)
            {
                return;
            }

            assignedCpus.Add(new ControllerHeadmodule(cpuItem.GetName(), cpuItem.Id.ToString(), connector.CoreObject.Id.ToString(), isESLinkCpu));
        }

        /// <summary>
        /// Throws for null and reports a non-virtual submodule as NotImplementedException, then
        /// uses the wrapper overload.
        /// </summary>
        internal static AttributeValues.SharedAccessResult GetSynchronizedAssignment(ICoreObject virtualSubmodule)
        {
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(virtualSubmodule));
            }

            IVirtualSubmoduleSID virtSubModSid = DomainObjectFactorySID.FromVirtualSubmodule(virtualSubmodule);
            if (virtSubModSid == null)
            {
                throw new NotImplementedException("Method GetSynchronizedAssignment can only handle virtual submodules");
            }

            return GetSynchronizedAssignment(virtSubModSid);
        }

        internal static AttributeValues.SharedAccessResult GetSynchronizedAssignment(IVirtualSubmoduleSID virtualSubmoduleSid)
        {
            if (virtualSubmoduleSid == null)
            {
                throw new ArgumentNullException(nameof(virtualSubmoduleSid));
            }

            // When the interface submodule hosts no shared IDevice, or the slave is remote, the
            // submodule's own integrated access is the answer.
            if (!virtualSubmoduleSid.VirtualSlave.InterfaceSubmodule.IsHostingSharedIDevice)
            {
                return SharedDeviceUtility.GetAccessIntegrated(virtualSubmoduleSid.CoreObject);
            }

            if (virtualSubmoduleSid.VirtualSlave is IRemoteVirtualSlaveSID)
            {
                return SharedDeviceUtility.GetAccessIntegrated(virtualSubmoduleSid.CoreObject);
            }

            // check assignments of remote virtual submodule
            IConfigBase vsmBase = virtualSubmoduleSid.ConfigObject;
            // A local submodule takes its answer from the opposite virtual submodule when one
            // exists.
            IConfigBase oppositeVsmBase = vsmBase.GetOppositeVirtualSubmodule();
            if (oppositeVsmBase != null)
            {
                return SharedDeviceUtility.GetAccessIntegrated(oppositeVsmBase.CoreObject);
            }
            else
            {
                // With no opposite, the answer is the stored "VirtualSharedIoAssignment" value,
                // which defaults to 0 when the read fails, together with ObjectId.Null as
                // connector id.
                AttributeAccessCode sharedAccessCode = new AttributeAccessCode();
                return new AttributeValues.SharedAccessResult((AttributeValues.SharedIoAssignment)vsmBase.AttributeAccess.GetAnyAttribute<uint>("VirtualSharedIoAssignment", sharedAccessCode, 0u), ObjectId.Null);
            }
        }

        /// <summary>
        /// Wraps the core object and throws ArgumentException when it is not a virtual submodule; a
        /// null argument is passed on to the factory unchecked.
        /// </summary>
        internal static bool SetSynchronizedAssignment(ICoreObject virtualSubmodule, AttributeValues.SharedAccessResult sharedAccess)
        {
            IVirtualSubmoduleSID virtSubModSid = DomainObjectFactorySID.FromVirtualSubmodule(virtualSubmodule);
            if (virtSubModSid == null)
            {
                throw new ArgumentException("Passed parameter is not a virtual submodule", nameof(virtualSubmodule));
            }

            return SetSynchronizedAssignment(virtSubModSid, sharedAccess);
        }

        /// <summary>
        /// Remote submodules are written directly; local ones write through to the opposite remote
        /// submodule and then store the value in their own attribute and in their partner's
        /// attribute.
        /// </summary>
        internal static bool SetSynchronizedAssignment(IVirtualSubmoduleSID virtualSubmodule, AttributeValues.SharedAccessResult sharedAccess)
        {
            if (virtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(virtualSubmodule));
            }

            // direct setting allowed for remote virtual submodules
            if (virtualSubmodule.VirtualSlave is IRemoteVirtualSlaveSID)
            {
                return SharedDeviceUtility.SetAccessIntegrated(virtualSubmodule.CoreObject, sharedAccess.AssignmentValue, false, true, virtualSubmodule.HwcnBasicsFacade, sharedAccess.AssignedIODeviceConnectorId);
            }

            IConfigBase vsmBase = virtualSubmodule.ConfigObject;
            IConfigBase oppositeVsmBase = vsmBase.GetOppositeVirtualSubmodule();

            // A missing opposite submodule counts as success, so the local attribute is still
            // written in that case.
            bool retVal = oppositeVsmBase == null ||
                          SharedDeviceUtility.SetAccessIntegrated(oppositeVsmBase.CoreObject, sharedAccess.AssignmentValue, false, true, virtualSubmodule.HwcnBasicsFacade, sharedAccess.AssignedIODeviceConnectorId);

            if (retVal)
            {
                // set sync value in all virtual submodules
                AttributeAccessCode accessCode = vsmBase.AttributeAccess.SetAnyAttribute<uint>("VirtualSharedIoAssignment", (uint)sharedAccess.AssignmentValue);

                // The partner write is not checked; the result reflects the opposite write and the
                // local attribute write only.
                IVirtualSubmoduleSID partnerSid = DomainObjectFactorySID.FromVirtualSubmodule(vsmBase)?.Partner;
                partnerSid?.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("VirtualSharedIoAssignment", (uint)sharedAccess.AssignmentValue);

                retVal = accessCode.IsOkay;
            }

            return retVal;
        }

        /// <summary>
        /// Submodules that do not belong to a shared IDevice are left unchanged.
        /// </summary>
        internal static void InitializeAssignment(ICoreObject localVirtualSubmodule, AttributeValues.SharedAccessResult? sharedAccess = null)
        {
            if (localVirtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(localVirtualSubmodule));
            }

            IVirtualSubmoduleSID virtSubModSid = DomainObjectFactorySID.FromVirtualSubmodule(localVirtualSubmodule);
			if (virtSubModSid == null)
			{
				throw new ArgumentException("must be a virtual submodule", nameof(localVirtualSubmodule));
			}

			if (!virtSubModSid.BelongsToSharedIDevice)
			{
				return;
			}

			if (sharedAccess != null)
            {
                SetSynchronizedAssignment(virtSubModSid, sharedAccess.Value);
            }
            else
            {
                IInterfaceSubmoduleSID ifsSid = virtSubModSid.VirtualSlave.InterfaceSubmodule;
                // Without an explicit value the assignment becomes NotEmpty on the default
                // connector, or on ObjectId.Null when the interface submodule has no default
                // connector.
                ObjectId defaultIoDeviceConnectorId = ifsSid.DefaultIoDeviceConnector?.CoreObject.Id ?? ObjectId.Null;
                SetSynchronizedAssignment(virtSubModSid, new AttributeValues.SharedAccessResult(AttributeValues.SharedIoAssignment.NotEmpty, defaultIoDeviceConnectorId));
            }
        }

        /// <summary>
        /// Does nothing when the interface submodule is not hosting a shared IDevice; both
        /// arguments are checked for null first.
        /// </summary>
        internal static void SynchronizeLocalAssignmentToRemote(IConfigBase localVirtualSubmodule, IConfigBase remoteVirtualSubmodule)
        {
            if (localVirtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(localVirtualSubmodule));
            }

            if (remoteVirtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(remoteVirtualSubmodule));
            }

            IVirtualSubmoduleSID localVsmSid = DomainObjectFactorySID.FromVirtualSubmodule(localVirtualSubmodule);
            if (localVsmSid == null)
            {
                throw new ArgumentException("must be a virtual submodule", nameof(localVirtualSubmodule));
            }

            IInterfaceSubmoduleSID ifsSid = localVsmSid.VirtualSlave.InterfaceSubmodule;

            if (!ifsSid.IsHostingSharedIDevice)
            {
                return;
            }

            AttributeAccessCode accessCode = new AttributeAccessCode();

            // get assigned I/O device
            AttributeValues.SharedIoAssignment assignedIoDevice = (AttributeValues.SharedIoAssignment)localVirtualSubmodule.AttributeAccess.GetAnyAttribute<uint>("VirtualSharedIoAssignment", accessCode, 0u);
            ObjectId assignedIoDevConnectorId = ObjectId.Null;
            // The connector id is only filled for NotEmpty; every other assignment keeps
            // ObjectId.Null.
            if (assignedIoDevice == AttributeValues.SharedIoAssignment.NotEmpty)
            {
                assignedIoDevConnectorId = ifsSid.DefaultIoDeviceConnector?.CoreObject.Id ?? ObjectId.Null;
            }

            // set to remote virtual submodule
            SharedDeviceUtility.SetAccessIntegrated(remoteVirtualSubmodule.CoreObject, assignedIoDevice, false, true, remoteVirtualSubmodule.ConfigObject.HwcnBasicsFacade, assignedIoDevConnectorId);
        }

        /// <summary>
        /// The hosting check runs before the remote check, so a local submodule on a non-hosting
        /// interface submodule returns quietly instead of throwing.
        /// </summary>
        public static void SynchronizeRemoteAssignmentToLocal(IConfigBase remoteVirtualSubmodule)
        {
            if (remoteVirtualSubmodule == null)
            {
                throw new ArgumentNullException(nameof(remoteVirtualSubmodule));
            }

            IVirtualSubmoduleSID rmvsmSid = DomainObjectFactorySID.FromVirtualSubmodule(remoteVirtualSubmodule);
            if (rmvsmSid == null)
            {
                throw new ArgumentException("must be a virtual submodule", nameof(remoteVirtualSubmodule));
            }

            IVirtualSlaveSID virtualSlaveSid = rmvsmSid.VirtualSlave;

            IInterfaceSubmoduleSID ifsSid = virtualSlaveSid.InterfaceSubmodule;
            if (!ifsSid.IsHostingSharedIDevice)
            {
                return;
            }

            if (!(virtualSlaveSid is IRemoteVirtualSlaveSID))
            {
                throw new ArgumentException("must be a remote virtual submodule", nameof(remoteVirtualSubmodule));
            }

            // copy remote assignments to local virtual submodule
            AttributeValues.SharedAccessResult sharedAccessResult = SharedDeviceUtility.GetAccessIntegrated(remoteVirtualSubmodule.CoreObject);

            // With no opposite local submodule there is nothing to copy to, and the read remote
            // assignment is dropped.
            IConfigBase oppositeVsmBase = remoteVirtualSubmodule.GetOppositeVirtualSubmodule();
            if (oppositeVsmBase == null)
            {
                return;
            }

            // Only the assignment value is copied to the local side and its partner; the connector
            // id of the remote assignment is not stored.
            oppositeVsmBase.AttributeAccess.SetAnyAttribute<uint>("VirtualSharedIoAssignment", (uint)sharedAccessResult.AssignmentValue);

            IVirtualSubmoduleSID partnerSid = DomainObjectFactorySID.FromVirtualSubmodule(oppositeVsmBase)?.Partner;
            partnerSid?.ConfigObject.AttributeAccess.SetAnyAttribute<uint>("VirtualSharedIoAssignment", (uint)sharedAccessResult.AssignmentValue);
        }

        /// <summary>
        /// Returns false when the object is not a virtual submodule, has no slave or interface
        /// submodule, or the interface submodule hosts no shared IDevice.
        /// </summary>
        internal static bool IsSynchronizedAssignmentEnabled(ICoreObject module)
        {
            if (module == null)
            {
                throw new ArgumentNullException(nameof(module));
            }

            IVirtualSubmoduleSID virtSubModSid = DomainObjectFactorySID.FromVirtualSubmodule(module);
            IInterfaceSubmoduleSID ifsSid = virtSubModSid?.VirtualSlave?.InterfaceSubmodule;

            if (ifsSid != null && ifsSid.IsHostingSharedIDevice)
            {
                // for ISD protected local virtual submodules synchronized assignment has to be disabled
                if (virtSubModSid.VirtualSlave is ILocalVirtualSlaveSID)
                {
                    // A local submodule whose "VirtualSharedIoAssignment" attribute cannot be read
                    // returns false; the value read is not used, only the access code.
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    virtSubModSid.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("VirtualSharedIoAssignment", accessCode, 0u);
                    if (!accessCode.IsOkay)
                    {
                        return false;
                    }

                    // For local submodules the enabled check moves to the opposite remote
                    // submodule; remote submodules are checked themselves.
                    module = virtSubModSid.ConfigObject.GetOppositeVirtualSubmodule()?.CoreObject;
                }
                else
                {
                    module = virtSubModSid.CoreObject;
                }

                // A local submodule without an opposite counts as enabled; otherwise
                // synchronization is enabled only when SharedDeviceUtility does not report the
                // module as disabled.
                return module == null || !SharedDeviceUtility.IsModuleDisabled(module, ifsSid.ConfigObject.HwcnBasicsFacade, null); // disable sync for disabled modules
            }

            return false;
        }
    }
}
