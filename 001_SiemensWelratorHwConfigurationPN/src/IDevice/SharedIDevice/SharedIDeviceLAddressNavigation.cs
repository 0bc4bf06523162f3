using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice
{
    /// <summary>
    /// IDevice specific implementation of LAddressMgr, IO-Controler and Target navigation.
    /// </summary>
    internal class SharedIDeviceLAddressNavigation : ISharedIDeviceLAddressNavigation, ISharedIAndIoDeviceLAddressNavigation
    {

        bool ISharedIAndIoDeviceLAddressNavigation.RequiresSharedNavigation(ICoreObject item, bool pDevNavigation)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return RequiresSharedIDeviceNavigation(DomainObjectFactorySID.Create(item), pDevNavigation);
        }

        IEnumerable<ICoreObject> ISharedIAndIoDeviceLAddressNavigation.FindOwnAddressManagers(ICoreObject startItem, ICoreObject scope, bool pDevNavigation)
        {
            if (startItem == null)
            {
                throw new ArgumentNullException("startItem");
            }

            var startItemSid = DomainObjectFactorySID.Create(startItem);
            // A null scope yields a null wrapper here, which later selects the no-scope path in
            // FindOwnAddressManager.
            var scopeSid = DomainObjectFactorySID.Create(scope);
            // Deferred query: the interface submodule and its connectors are read when the caller
            // enumerates, not when this returns.
            return FindOwnAddressManagers(startItemSid, scopeSid, pDevNavigation).Select(a => a.CoreObject);
        }

        ICoreObject ISharedIAndIoDeviceLAddressNavigation.FindOwnAddressManager(ICoreObject startItem, ICoreObject scope, bool pDevNavigation)
        {
            if (startItem == null)
            {
                throw new ArgumentNullException("startItem");
            }

            var startItemSid = DomainObjectFactorySID.Create(startItem);
            var scopeSid = DomainObjectFactorySID.Create(scope);
            return FindOwnAddressManager(startItemSid, scopeSid, pDevNavigation)?.CoreObject;
        }

        bool ISharedIAndIoDeviceLAddressNavigation.IsCommonItem(ICoreObject item, bool pDevNavigation)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            return IsCommonItem(DomainObjectFactorySID.Create(item), pDevNavigation);
        }

        ICoreObject ISharedIAndIoDeviceLAddressNavigation.FindNoScopeAddressManager(ICoreObject startItem, bool pDevNavigation)
        {
            if (startItem == null)
            {
                throw new ArgumentNullException("startItem");
            }

            var startItemSid = DomainObjectFactorySID.Create(startItem);
            // Goes straight to the strategy, so unlike FindOwnAddressManager with a null scope
            // this never follows an assigned AR or a connector start item.
            return GetStrategy(pDevNavigation).FindNoScopeAddressManager(startItemSid)?.CoreObject;
        }

        /// <summary>
        /// Find address managers of all controllers a given pdev is connected to.
        /// </summary>
        /// <param name="pDevItem">The pdev item for which the controllers are looked up</param>
        /// <returns>A collection of address managers or empty collection if no controllers found.</returns>
        IEnumerable<ICoreObject> ISharedIDeviceLAddressNavigation.FindAllExternalPDevAddressManagers(ICoreObject pDevItem)
        {
            if (pDevItem == null)
            {
                throw new ArgumentNullException("pDevItem");
            }
            return FindAllExternalPDevAddressManagers(DomainObjectFactorySID.Create(pDevItem)).Select(a => a.CoreObject);
        }

        /// <summary>
        /// Determines whether the given item has to be navigated as shared IDevice item.
        /// </summary>
        /// <param name="item">The item to be checked.</param>
        /// <param name="pDevNavigation">the ifs is already the virtual interface module</param>
        /// <returns>True if the navigation strategy is responsible for the item.</returns>
        internal bool RequiresSharedIDeviceNavigation(IDomainObjectSID item, bool pDevNavigation)
        {
            return GetStrategy(pDevNavigation).IsResponsible(item);
        }

        /// <summary>
        /// Find the LAddressManagerVirtualsSID for the given item if existent. The result may either be a list with a single 
        /// item for a non common item (slave, module) of the virtual device or a list of all found item(s) for a common item (e.g. IFS).
        /// </summary>
        /// <param name="startItem">The virtual starting item for which the LAddressManager will be looked up.</param>
        /// <param name="scope">The master system scope (this master system will be preferred as LAddressManager).</param>
        /// <param name="pDevNavigation">the ifs is already the virtual interface module</param>
        /// <returns>The found list virtual address manager or empty list if none was found.</returns>
        internal IEnumerable<IDomainObjectSID> FindOwnAddressManagers(IDomainObjectSID startItem, IDomainObjectSID scope, bool pDevNavigation)
        {
            if (startItem == null)
            {
                throw new ArgumentNullException("startItem");
            }

            // Non-common items resolve to at most one manager, wrapped so callers always get a
            // sequence, never null.
            if (!IsCommonItem(startItem, pDevNavigation))
            {
                var find = FindOwnAddressManager(startItem, scope, pDevNavigation);
                return find == null ? Array.Empty<IDomainObjectSID>() : new[] { find };
            }

            // Common items belong to every controller sharing the device, so all virtual managers
            // of the interface submodule are returned and the scope is ignored.
            var ifs = GetStrategy(pDevNavigation).FindInterfaceSubmodule(startItem);
            return GetAllSharedIDeviceVirtualAms(ifs);
        }

        /// <summary>
        /// Find the LAddressManagerVirtualsSID for the given item if existent.
        /// </summary>
        /// <param name="startItem">The starting item for which the LAddressManager will be looked up.</param>
        /// <param name="scope">The master system scope (this master system will be preferred as LAddressManager).</param>
        /// <param name="pDevNavigation">the ifs is already the virtual interface module</param>
        /// <returns>The found address manager or null if LAddressManager is not supported or not found.</returns>
        internal IDomainObjectSID FindOwnAddressManager(IDomainObjectSID startItem, IDomainObjectSID scope,
            bool pDevNavigation)
        {
            if (startItem == null)
            {
                throw new ArgumentNullException("startItem");
            }

            var navStrategy = GetStrategy(pDevNavigation);
            // With a scope, that scope is tried first; without one, the start item's own links
            // decide.
            return scope == null ? NavigateNoScope(startItem, navStrategy) : NavigateScopeFirst(scope, startItem, navStrategy);
        }

        /// <summary>
        /// Find out if the given item is a sharedIDevice common item e. g. module, slave, hierarchy
        /// </summary>
        /// <param name="item">The item to be checked.</param>
        /// <param name="pDevNavigation">the ifs is already the virtual interface module</param>
        /// <returns>True if it is a shared item.</returns>
        internal bool IsCommonItem(IDomainObjectSID item, bool pDevNavigation)
        {
            return GetStrategy(pDevNavigation).IsCommonItem(item);
        }

        /// <summary>
        /// Return the virtual address managers the pdev is connected to, which are not the pdev's owner itself.
        /// </summary>
        /// <param name="pDevItem">The pdev item to be checked.</param>
        /// <returns>The found LAddressManager virtual sid list or empty list.</returns>
        internal IEnumerable<ILAddressManagerVirtualSID> FindAllExternalPDevAddressManagers(IDomainObjectSID pDevItem)
        {
            // Always uses the PDev strategy, whatever navigation mode the caller is in.
            var ifs = GetStrategy(true).FindInterfaceSubmodule(pDevItem);
            // A missing interface submodule gives an empty sequence rather than null.
            return ifs?.CapableIoDeviceConnectors.SelectMany(a => a.OwnedLAddressManagers).OfType<ILAddressManagerVirtualSID>() ?? Enumerable.Empty<ILAddressManagerVirtualSID>();
        }


        /// <summary>
        /// Strategies are stateless and created lazily once per instance; the lazy init is not
        /// synchronized, so concurrent first calls may build two, which is harmless.
        /// </summary>
        private INavigationStrategy GetStrategy(bool pDevNavigation)
        {
            if (pDevNavigation)
            {
                m_PDevStrategy = m_PDevStrategy ?? new PDevNavigation();
                return m_PDevStrategy;
            }
            m_DefaultStrategy = m_DefaultStrategy ?? new DefaultNavigation();
            return m_DefaultStrategy;
        }

        private INavigationStrategy m_PDevStrategy;
        private INavigationStrategy m_DefaultStrategy;


        /// <summary>
        /// Common part for both strategies.
        /// </summary>
        /// <param name="ifs">The interface submodule used to search into its first connector.</param>
        /// <returns>The found LAddressManagerVirtualSID or null in case the ifs was null or has no connector.</returns>
        private static ILAddressManagerVirtualSID FindFirstVirtualAddressManager(IInterfaceSubmoduleSID ifs)
        {
            // Only the first connector is considered; a device shared by several controllers
            // yields the manager of whichever connector is listed first.
            var ca = ifs?.CapableIoDeviceConnectors.FirstOrDefault();
            return ca == null ? null : ca.OwnedLAddressManagers.OfType<ILAddressManagerVirtualSID>().FirstOrDefault();
        }

        /// <summary>
        /// This function navigates without any scope to am.
        /// </summary>
        /// <param name="startItem">The Item that is started from</param>
        /// <param name="strategy">The Navigation strategy that is used</param>
        /// <returns>The VirtualAdressManager containing the LAddresses</returns>
        protected virtual ILAddressManagerVirtualSID NavigateNoScope(IDomainObjectSID startItem, INavigationStrategy strategy)
        {
            // A connector start item already owns its manager, so no strategy lookup is needed.
            if (startItem is ICapableIoDeviceConnectorSID connector)
            {
                return GetVirtualAmFromConnector(connector);
            }
            if (startItem is ISubmoduleSID sm)
            {
                // A submodule assigned to an AR takes that AR as its implicit scope; otherwise it
                // falls through to the strategy lookup.
                if (sm.AssignedAr != null)
                {
                    return NavigateScopeFirst(sm.AssignedAr, startItem, strategy);
                }
            }
            if (startItem is IRemoteVirtualSlaveSID rvs)
            {
                // Same as for submodules, but the AR is taken from the slave's interface
                // submodule.
                if (rvs.InterfaceSubmodule?.AssignedAr != null)
                {
                    return NavigateScopeFirst(rvs.InterfaceSubmodule.AssignedAr, startItem, strategy);
                }
            }
            return strategy.FindNoScopeAddressManager(startItem);
        }

        private ILAddressManagerVirtualSID NavigateScopeFirst(IDomainObjectSID scopeSID, IDomainObjectSID startItem, INavigationStrategy strategy)
        {
            // A connector scope is handled separately because it can fall back to its own manager
            // when no address tree matches.
            if (scopeSID is ICapableIoDeviceConnectorSID connector)
            {
                return NavigateWithConnectorScope(connector, startItem, strategy);
            }
            var startItemIfs = strategy.FindInterfaceSubmodule(startItem);
            // Without an interface submodule no scope can be matched, so the result is null rather
            // than a fallback.
            if (startItemIfs == null)
            {
                return null;
            }
            if (scopeSID is IMastersystemSID mastersystem)
            {
                // scope = am, target = am root?
                foreach (var icort in mastersystem.IODevices.OfType<ICapableIoDeviceConnectorSID>())
                {
                    var ifs = icort.Parent;
                    if (ifs != null && ifs.CoreObject.Id == startItemIfs.CoreObject.Id)
                    {
                        return GetVirtualAmFromConnector(icort);
                    }
                }
                // A master system scope that does not contain this device gives null; address
                // trees are not tried.
                return null;
            }
            return TryFindScopeViaAddressTrees(startItemIfs, scopeSID);
        }
        private ILAddressManagerVirtualSID NavigateWithConnectorScope(ICapableIoDeviceConnectorSID connector, IDomainObjectSID startItem, INavigationStrategy strategy)
        {
            // scope = icort, private IODevice -> this shared iDevice icort?
            var masterSystem = connector.Mastersystem;
            // A connector not attached to a master system is its own answer.
            if (masterSystem == null)
            {
                return GetVirtualAmFromConnector(connector);
            }
            // basics: startItem.RootAMs intersection mastersystem.RootAMs
            var startItemIfs = strategy.FindInterfaceSubmodule(startItem);
            var ams = TryFindScopeViaAddressTrees(startItemIfs, masterSystem);
            // Address-tree matching takes priority; the scope connector's own manager is only the
            // fallback.
            return ams ?? GetVirtualAmFromConnector(connector);
        }

        private ILAddressManagerVirtualSID TryFindScopeViaAddressTrees(IInterfaceSubmoduleSID startItemIfs, IDomainObjectSID scope)
        {
            var device = scope.Device;
            // A scope without a device or a start item without an interface submodule cannot be
            // matched.
            if ((device == null) || (startItemIfs == null))
            {
                return null;
            }
            // scope = any am or device
            var scopeRootAms = device.LAddressManagers.Where(a => !(a is ILAddressManagerVirtualSID)).Select(ToRootAddressManager).ToArray();
            var allAMs = GetAllSharedIDeviceVirtualAms(startItemIfs).ToArray();
            // Returns the first virtual manager whose root equals any scope root, so with several
            // matches the connector order decides.
            foreach (var virtualAm in allAMs)
            {
                var virtualScope = ToRootAddressManager(virtualAm);
                foreach (var scopeAm in scopeRootAms)
                {
                    if (virtualScope.CoreObject.Id == scopeAm.CoreObject.Id)
                    {
                        return virtualAm;
                    }
                }
            }
            return null;
        }



        private ILAddressManagerVirtualSID GetVirtualAmFromConnector(ICapableIoDeviceConnectorSID connector)
        {
            return connector?.OwnedLAddressManagers.OfType<ILAddressManagerVirtualSID>().FirstOrDefault();
        }

        private static IEnumerable<ILAddressManagerVirtualSID> GetAllSharedIDeviceVirtualAms(IInterfaceSubmoduleSID ifs)
        {
            return ifs?.CapableIoDeviceConnectors.SelectMany(a => a.OwnedLAddressManagers).OfType<ILAddressManagerVirtualSID>() ?? Enumerable.Empty<ILAddressManagerVirtualSID>();
        }

        /// <summary>
        /// Climbs via each manager's central master system to the topmost manager, e.g. am1 -&gt;
        /// ms -&gt; am2 -&gt; ms -&gt; am3 with no further master gives am3. A cycle in these links
        /// would recurse without end.
        /// </summary>
        private static ILAddressManagerSID ToRootAddressManager(ILAddressManagerSID am)
        {
            var master = am.CentralMastersystem;  // am1 -> central ms -> am2 -> .... -> central / am root
            if (master == null)
            {
                return am;
            }
            var amRoot = master.LAddressManager;
            if (amRoot == null)
            {
                return am;
            }
            return ToRootAddressManager(amRoot);
        }

        protected interface INavigationStrategy
        {
            bool IsResponsible(IDomainObjectSID virtualObject);
            IInterfaceSubmoduleSID FindInterfaceSubmodule(IDomainObjectSID startItem);
            bool IsCommonItem(IDomainObjectSID virtualObject);
            ILAddressManagerVirtualSID FindNoScopeAddressManager(IDomainObjectSID startItem);
        }

        private class DefaultNavigation : INavigationStrategy
        {
            public bool IsResponsible(IDomainObjectSID virtualObject)
            {
                if (SharedIDeviceService.IsShareableRemoteVirtualObject(virtualObject))
                {
                    return true;
                }
                // A connector qualifies only if its parent interface submodule is shared-IDevice
                // capable; a connector without parent is not handled.
                return (virtualObject is ICapableIoDeviceConnectorSID icort) && (icort.Parent?.IsSharedIDeviceCapable ?? false);
            }

            public IInterfaceSubmoduleSID FindInterfaceSubmodule(IDomainObjectSID virtualObject)
            {
                switch (virtualObject)
                {
                    case IInterfaceSubmoduleSID ifs: return ifs;
                    case ICapableIoDeviceConnectorSID icort: return icort.Parent;
                    case IVirtualSlaveSID virtualSlave: return virtualSlave.InterfaceSubmodule;
                    case IVirtualModuleSID virtualModule:
                        var virtualSlaveModule = virtualModule.Parent;
                        return virtualSlaveModule?.InterfaceSubmodule;
                    case IVirtualSubmoduleSID virtualSub:
                        var virtualModuleSub = virtualSub.Parent;
                        var virtualSlaveSub = virtualModuleSub?.Parent;
                        return virtualSlaveSub?.InterfaceSubmodule;
                    case ILAddressManagerSID am:
                        // An address manager is resolved through its first owner only; a manager
                        // without owners yields null via the default case.
                        var firstOwner = am.AddressManagerOwners.FirstOrDefault();
                        return FindInterfaceSubmodule(firstOwner);
                    default:
                        return null;
                }
            }

            public bool IsCommonItem(IDomainObjectSID virtualObject)
            {
                // Slaves and modules are common to all sharing controllers; submodules are not, so
                // they resolve to a single manager.
                return virtualObject is IVirtualSlaveSID || virtualObject is IVirtualModuleSID;
            }

            public ILAddressManagerVirtualSID FindNoScopeAddressManager(IDomainObjectSID startItem)
            {
                var ifs = FindInterfaceSubmodule(startItem);
                return FindFirstVirtualAddressManager(ifs);
            }

            public override string ToString()
            {
                return "Default";
            }
        }

        private class PDevNavigation : INavigationStrategy
        {
            public bool IsResponsible(IDomainObjectSID pDevObject)
            {
                // inheritance ordering of the domain obejcts is important
                switch (pDevObject)
                {
                    case IInterfaceSubmoduleSID ifs:
                        // Both flags are required; location of the interface submodule does not
                        // matter.
                        return ifs.IsSharedIDeviceCapable && ifs.IsHostingIDevice; // is a pdev, no matter where the enclosing ifs lies (central, iodevice or iodevicesm) 
                    case IPortSID port:
                        return IsResponsible(port.InterfaceSubmodule);
                    case IVirtualSlaveSID virtualSlave:
                        return virtualSlave.BelongsToSharedIDevice;  // the virtual pdev for the IO-Device mode
                    case IDeviceItemSID ldi:
                        // The property is read for its access only; the result is discarded and
                        // the item is never responsible.
                        _ = ldi.DeviceItemType.Module;       // redundant pair partners or USB stick etc
                        return false;
                    default:
                        return false;
                }
            }

            public IInterfaceSubmoduleSID FindInterfaceSubmodule(IDomainObjectSID pDevObject)
            {
                switch (pDevObject)
                {
                    case IInterfaceSubmoduleSID ifs: return ifs;
                    case IVirtualSlaveSID virtualSlave: return virtualSlave.InterfaceSubmodule;
                    case IVirtualModuleSID virtualModule:
                        var virtualSlaveModule = virtualModule.Parent;
                        return virtualSlaveModule?.InterfaceSubmodule;
                    case IPortSID port: return port.InterfaceSubmodule;
                    default:
                        return null;
                }
            }

            public bool IsCommonItem(IDomainObjectSID virtualObject)
            {
                // PDev items are never common, so FindOwnAddressManagers always resolves them to
                // at most one manager.
                return false;
            }

            public ILAddressManagerVirtualSID FindNoScopeAddressManager(IDomainObjectSID startItem)
            {
                var ifs = FindInterfaceSubmodule(startItem);
                // Without scope a PDev manager is found only when PDev parameterization is
                // decentral; otherwise null.
                return ifs != null && ifs.IsPDevParametrizationDecentral ? FindFirstVirtualAddressManager(ifs) : null;
            }

            public override string ToString()
            {
                return "PDev";
            }
        }

    }
}
