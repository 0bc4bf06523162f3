/*
 * Gives consistency checks for shared IO devices access to data about one interface submodule.
 * PnIoSharedConsistencySupportAspect bundles three helpers, each built for the same submodule on
 * first access and then reused. IoSystemAspect reads the controllers and IO systems the device is
 * assigned to, LocationNavigatorProvider builds message locations, and PnIoSharedInterfaceAspect
 * reads AR counts, shared access data and module assignments. The helpers keep only the submodule,
 * so every query reads the current configuration.
 */
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.IODeviceModule.Model;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.MultiAssignmentChecker
{
    internal class PnIoSharedConsistencySupportAspect : IPnIoSharedConsistencySupportAspect
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        private IIoSystemAspect m_IoSystemAspect;
        private ILocationNavigatorProvider m_LocationNavigatorProvider;
        private IPnIoSharedInterfaceAspect m_SharedInterfaceAspect;

        public PnIoSharedConsistencySupportAspect(ICoreObject interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException(nameof(interfaceSubmodule));
            }
            m_InterfaceSubmodule = interfaceSubmodule;
        }

        /// <summary>
        /// Created on first access and stored in the field, so later calls reuse the same instance;
        /// the two properties below work the same way.
        /// </summary>
        public IIoSystemAspect IOSystem => m_IoSystemAspect ?? (m_IoSystemAspect = new IoSystemAspect(m_InterfaceSubmodule));

        public ILocationNavigatorProvider LocationNavigatorProvider => m_LocationNavigatorProvider ?? (m_LocationNavigatorProvider = new LocationNavigatorProvider(m_InterfaceSubmodule));

        public IPnIoSharedInterfaceAspect SharedDevice => m_SharedInterfaceAspect ?? (m_SharedInterfaceAspect = new PnIoSharedInterfaceAspect(m_InterfaceSubmodule));
    }

    internal class IoSystemAspect : IIoSystemAspect
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        public IoSystemAspect(ICoreObject interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        public bool IsNameExtensionUsed(
            out IEnumerable<(ICoreObject plcIoSystemCo, IConfigBase plcIoControllerBo)>
                PlcIoSystemPairsUsingNameExtension)
        {
            // The out parameter is bound to this list before the loop, so callers receive the
            // filled pairs, or an empty sequence when nothing matches.
            var pairs = new List<(ICoreObject plcIoSystem, IConfigBase plcIoController)>();
            PlcIoSystemPairsUsingNameExtension = pairs;

            // Only device connectors that have a master system are followed, and each is mapped to
            // the matching IO controller connector.
            foreach (var plcConn in DomainObjectFactorySID.FromInterfaceSubmodule(m_InterfaceSubmodule).IoDeviceConnectors
                    .Where(a => a.Mastersystem != null)
                    .Select(a => NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(a.CoreObject)))
            {
                var ioSystemCo = plcConn.GetParent().GetConfigObject();
                var iocontroller = plcConn
                    .GetLinkedObject(DeviceItemData.MasterToMastersystem, GetLinkedObjectsFlags.SearchInSource)
                    .GetConfigObject();

                // A pair is kept only when the controller's UseNameInDeviceController attribute is
                // true, with false passed as the fallback value. The pair holds the parent of the
                // IO system's core object and the controller's config object.
                if (iocontroller.AttributeAccess.GetAnyAttribute("UseNameInDeviceController", new AttributeAccessCode(), false))
                {
                    pairs.Add((ioSystemCo.CoreObject.GetParent(), iocontroller));
                }
            }

            return pairs.Count > 0;
        }

        public IEnumerable<IGrouping<long, long>> GetSendClockGroups()
        {
            // Groups the send clock factors of the controller interfaces this device is connected
            // to, with 0 passed as the fallback factor; connectors without a controller interface
            // are dropped. For factors 32, 32 and 64 the result is two groups: key 32 with two
            // entries and key 64 with one. More than one group means the controllers differ.
            return NavigationUtilities.GetIOConnectors(m_InterfaceSubmodule)
                .Select(ioConn => (ioConn: ioConn, plcInterface: NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(ioConn)?.GetParent()))
                .Where(a => a.plcInterface != null)
                .Select(a => (a, sendClockFactor: a.plcInterface
                    .GetConfigObject().AttributeAccess
                    .GetAnyAttribute("PnIoSendClockFactor", new AttributeAccessCode(), 0L)))
                .GroupBy(a => a.sendClockFactor, a => a.sendClockFactor);
        }
    }

    internal class PnIoSharedInterfaceAspect : IPnIoSharedInterfaceAspect
    {
        private readonly ICoreObject m_InterfaceSubmodule;

        public PnIoSharedInterfaceAspect(ICoreObject interfaceSubmodule)
        {
            m_InterfaceSubmodule = interfaceSubmodule ?? throw new ArgumentNullException(nameof(interfaceSubmodule));
        }

        /// <summary>
        /// Read from the attribute on each access, with 0 passed as the fallback value;
        /// PnIoNumberOfAR below works the same way.
        /// </summary>
        public uint PnIoMaxNumberOfAR => m_InterfaceSubmodule.GetConfigObject().AttributeAccess.
            GetAnyAttribute("PnIoMaxNumberOfAR", new AttributeAccessCode(), (uint) 0);

        public uint PnIoNumberOfAR => m_InterfaceSubmodule.GetConfigObject().AttributeAccess.
            GetAnyAttribute("PnIoNumberOfAR", new AttributeAccessCode(), (uint) 0);

        public ISharedAccessInfo SharedAccessInfo => IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(m_InterfaceSubmodule);

        public bool IsSharedIDeviceCapable => SharedIDeviceService.IsSharedIDeviceCapable(m_InterfaceSubmodule);

        /// <summary>
        /// True when each assigned connector has at least one assigned device item outside the
        /// parking place; with no assigned connectors, All yields true.
        /// </summary>
        public bool AllControllersHaveAssignedModules => IntegratedSharedIAndIoDeviceService.GetAssignedConnectors(m_InterfaceSubmodule).All(connector => GetAssignedDeviceItems(connector).Any());

        public bool HasOutsideOfProjectSubmodule
        {
            get
            {
                // Stays false when the interface neither hosts an I-device nor has a head module.
                var isOutsideOfProject = false;
                var iinterface = DomainObjectFactorySID.FromInterfaceSubmodule(m_InterfaceSubmodule);

                if (iinterface.IsHostingIDevice)
                {
                    isOutsideOfProject = iinterface.LocalSlave.VirtualModules.SelectMany(module => module.VirtualSubmodules).Any(sm => sm.SharedAccess.IsOutsideOfProject);
                }
                else if (iinterface.Headmodule != null)
                {
                    // The facade is resolved by its type name through the working context of the
                    // submodule's context, which is cast to IDlc.
                    var facade = ((IDlc)m_InterfaceSubmodule.Context).WorkingContext.DlcResolver.Get<IHwcnBasicsFacade>("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade");
                    isOutsideOfProject = SharedDeviceUtility.HasSubmoduleAssignedOutsideProject(m_InterfaceSubmodule, facade);
                }

                return isOutsideOfProject;
            }
        }

        private IEnumerable<ICoreObject> GetAssignedDeviceItems(ICoreObject connector)
        {
            // As an iterator, this queries the links only when it is enumerated. The using block
            // disposes the link collection when enumeration ends or stops early, as with Any
            // above. A null collection yields an empty sequence.
            using (var assignments = connector.TryGetLinkedObjects(
                IODeviceModuleData.ArToAssignedDeviceItemsTwo, 
                GetLinkedObjectsFlags.SearchInSource))
            {
                if (assignments == null)
                {
                    yield break;
                }

                foreach (ICoreObject assignedObject in assignments)
                {
                    if (!GeneralUtilities.IsAtParkingPlace(assignedObject))
                    {
                        yield return assignedObject;
                    }
                }
            }
        }
    }
}
