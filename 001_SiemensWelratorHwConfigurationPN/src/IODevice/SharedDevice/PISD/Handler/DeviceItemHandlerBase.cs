using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Common;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Handler
{
    /// <summary>
    /// Basisklasse für einen Verteilerhandler
    /// </summary>
    internal class DeviceItemHandlerBase
    {
        /// <summary>
        /// Maske der Engineering-System-Zustände, die einen laufenden Migrations-Import kennzeichnen
        /// </summary>
        private const int MigrationImportStateMask = 0x27;

        /// <summary>
        /// Alle Module (Submodule) vom HM 
        /// </summary>
        private IList<ICoreObject> m_Submodules;

        /// <summary>
        /// Liefert alle Module (Submodul) des SharedDevice HM
        /// </summary>
        protected IList<ICoreObject> Submodules
        {
            get
            {
                // The list is read once per handler instance and cached. Submodules added or
                // removed later on the same handler are not seen.
                return m_Submodules ?? (m_Submodules = PnNavigationUtility.GetSubmodules(SharedObject, false));
            }
        }

        /// <summary>
        /// SharedAssignmentBrowsingParameterSetter 
        /// </summary>
        private ISharedAssignmentBrowsingParameterSetter m_SharedAssignmentBrowsingParameterSetter;

        /// <summary>
        /// SharedDeviceAddressUpdater 
        /// </summary>
        private ISharedDeviceAddressUpdater m_SharedDeviceAddressUpdater;

        /// <summary>
        /// SharedDeviceAddressUpdater 
        /// </summary>
        protected ISharedDeviceAddressUpdater SharedDeviceAddressUpdater
        {
            get
            {
                if (m_SharedDeviceAddressUpdater == null)
                {
                    m_SharedDeviceAddressUpdater = new SharedDeviceModuleAddressUpdater();
                }
                return m_SharedDeviceAddressUpdater;
            }
            set
            {
                m_SharedDeviceAddressUpdater = value;
            }
        }

        /// <summary>
        /// SharedAssignmentBrowsingParameterSetter 
        /// </summary>
        private ISharedAssignmentBrowsingParameterSetter SharedAssignmentBrowsingParameterSetter
        {
            get
            {
                return m_SharedAssignmentBrowsingParameterSetter ?? (m_SharedAssignmentBrowsingParameterSetter = new SharedAssignmentBrowsingParameterSetter());
            }
        }

        /// <summary>
        /// Das Shared Objekt
        /// </summary>
        protected ICoreObject SharedObject;

        /// <summary>
        /// Der AddressService, der beim Verschieben einer assigneten Slave-IO-Device-Connector verwendet wird
        /// </summary>
        private ISharedIAndIoDeviceLAddressService m_AddressService;

        /// <summary>
        /// Wird das Eltern-Modul bearbeitet falls es eines gibt
        /// </summary>
        protected bool IsModuleHandled;

        /// <summary>
        /// Wird die Einstellung auf untergeordnete Knoten propagiert
        /// </summary>
        protected bool IsPropagateActivated;

        /// <summary>
        /// Handelt es sich um einen laufenden Migrations-Import
        /// </summary>
        protected bool IsMigrationImport;

        /// <summary>
        /// Die Basics-Facade des Shared Objekts
        /// </summary>
        protected IHwcnBasicsFacade Facade;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="isModuleHandled">Wird das Eltern-Modul bearbeitet falls es eines gibt</param>
        /// <param name="isPropagateActivated">Wird die Einstellung auf untergeordnete Knoten propagiert</param>
        public DeviceItemHandlerBase(ICoreObject sharedObject, bool isModuleHandled, bool isPropagateActivated)
        {
            if (sharedObject == null)
            {
                throw new ArgumentNullException("sharedObject");
            }
            SharedObject = sharedObject;
            Facade = sharedObject.LoadHwcnBasicsFacadeDlc();

            IsModuleHandled = isModuleHandled;
            IsPropagateActivated = isPropagateActivated;
            // Any bit of the mask counts as a migration import. For example, a state of 0x04 gives
            // 0x04 & 0x27 = 0x04, which is not 0, so it is a migration import.
            IsMigrationImport = ((int)Facade.EngineeringSystemState & MigrationImportStateMask) != 0;
            m_AddressService = Facade.WorkingContext.DlcResolver.Get<ISharedIAndIoDeviceLAddressService>();
        }

        /// <summary>
        /// Setzt die Shared Zuordnung am übergebenen Modul im Abhängigkeit des Wertes
        /// </summary>
        /// <param name="sharedModule">Das Modul</param>
        /// <param name="assignment">Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist die Zuordnung erfolgreich</returns>
        protected bool SetAssignmentOnModule(IConfigBase sharedModule, SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            // If the attribute cannot be read, the module does not carry a shared assignment. Only
            // the diagnostic visibility is set and the call reports success, with no link,
            // registration or tag changes.
            var getResult = new AttributeAccessCode();
            ((IConfigObject)sharedModule).AttributeAccess.GetAnyAttribute<uint>("SharedIoAssignment", getResult, (uint)SharedIoAssignment.CentralDeviceAssignment);
            if (!getResult.IsOkay)
            {
                SetDiagVisibility(sharedModule.CoreObject, assignment);
                return true;
            }

            ((IConfigObject)sharedModule).AttributeAccess.SetAnyAttribute("SharedIoAssignment", (uint)assignment);

            bool result = true;
            // The leading connector is resolved before the links change. The same id is used for
            // the new link and for moving the address registration, so both point at the same
            // connector.
            var leadingConnectorId = GetLeadingConnectorId(sharedModule.CoreObject, iodeviceConnectorId);
            switch (assignment)
            {
                case SharedIoAssignment.CentralDeviceAssignment:
                    // RemoveLink always returns true, so the old link is always dropped before the
                    // new one is added. This keeps at most one assigned link.
                    if (RemoveLink(sharedModule.CoreObject))
                    {
                        result = AddLink(sharedModule.CoreObject, leadingConnectorId);
                    }
                    break;
                // Assigning to the PI side only removes the link. No connector is linked in that
                // case.
                case SharedIoAssignment.PIAssignment:
                    result = RemoveLink(sharedModule.CoreObject);
                    break;
            }
            // Modules at the parking place keep the link change. They skip address registration,
            // tags and diagnostic visibility.
            if (sharedModule.IsAtParkingPlace())
            {
                return result;
            }
            // During a migration import, registrations, constant tags and addresses are left as
            // they are. Diagnostic visibility is still set.
            if (!IsMigrationImport)
            {
                // den m_AddressService nutzen, da er bei Pn-Shared das Verschieben anhand eines Zuordnungswertes realisiert
                m_AddressService.MoveRegistration(sharedModule, leadingConnectorId);
                SharedDeviceAddressUpdater.UpdateLaddrConstantTags(sharedModule, assignment);
                SharedDeviceAddressUpdater.UpdateAddresses(sharedModule.CoreObject, RewireTagsMode.UpdateLinks);
            }
            SetDiagVisibility(sharedModule.CoreObject, assignment);

            return result;
        }

        /// <summary>
        /// Liefert den IO-Device-Connector, dem das Shared-Modul zugeordnet ist
        /// </summary>
        /// <param name="sharedModule">Shared IO-Module</param>
        /// <returns>IO-Device-Connector oder null</returns>
        protected ICoreObject GetAssignedIODeviceConnector(ICoreObject sharedModule)
        {
            return sharedModule.GetIODeviceConnectorViaAssignedArRelation();
        }

        /// <summary>
        /// Liefert die Shared Zuordnung
        /// </summary>
        /// <param name="sharedModule">Das Shared Objekt</param>
        /// <returns>Shared Zuordnung</returns>
        protected SharedIoAssignment GetSharedIoAssignment(ICoreObject sharedModule)
        {
            // A missing attribute reads as CentralDeviceAssignment. Unconfigured items therefore
            // count as owned by the central device.
            sharedModule.GetAttributeFast<uint>("SharedIoAssignment", typeof(IPersistentExpandoData), out uint assignmentValue, (uint)SharedIoAssignment.CentralDeviceAssignment, false);
            return (SharedIoAssignment)assignmentValue;
        }

        /// <summary>
        /// Abfrage, ob ein IO-Module mit Zuordnungswert 0 vorhanden ist.
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="submodules">Die IO-Module</param>
        /// <param name="hasInterfaceSubmodule">Ist ein Interface vorhanden</param>
        /// <returns>Gibt es ein IO-Module mit dem Wert 0</returns>
        protected bool HasAssignedSubmodule(ICoreObject sharedObject, IEnumerable<ICoreObject> submodules, out bool hasInterfaceSubmodule)
        {
            bool hasInterface = false;
            // Any stops at the first central submodule. Interface submodules after that point are
            // not checked, and they are only counted at all when the shared object is a head
            // module.
            bool result = submodules.Any(submodule =>
            {
                if (sharedObject.IsHeadmodule() && submodule.IsInterfaceSubmodule())
                {
                    hasInterface = true;
                    return false;
                }
                return GetSharedIoAssignment(submodule) == SharedIoAssignment.CentralDeviceAssignment;
            });

            hasInterfaceSubmodule = hasInterface;
            return result;
        }

        /// <summary>
        /// Liefert ein Shared Access Result
        /// </summary>
        /// <param name="iodeviceConnector">Der zugeordnete IO-Device Connector</param>
        /// <param name="assignmentValue">Der Zugriff</param>
        /// <returns>Shared Zuordnung</returns>
        protected SharedAccessResult GetSharedAccessResult(ICoreObject iodeviceConnector, SharedIoAssignment assignmentValue)
        {
            return GetSharedAccessResult(iodeviceConnector != null ? iodeviceConnector.Id : ObjectId.Null, assignmentValue);
        }

        /// <summary>
        /// Liefert ein Shared Access Result
        /// </summary>
        /// <param name="iodeviceConnectorId">Die Id des ieodeviceconnector</param>
        /// <param name="assignmentValue">Der Zugriff</param>
        /// <returns>Shared Zuordnung</returns>
        protected SharedAccessResult GetSharedAccessResult(ObjectId iodeviceConnectorId, SharedIoAssignment assignmentValue)
        {
            return new SharedAccessResult(assignmentValue, iodeviceConnectorId);
        }

        /// <summary>
        /// Setzt die Sichtbarkeit der Diagnoseadresse
        /// </summary>
        /// <param name="module">Das IO-Module</param>
        /// <param name="assignmentValue">Der Zugriff</param>
        protected void SetDiagVisibility(ICoreObject module, SharedIoAssignment assignmentValue)
        {
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }
            // Assignment values other than these two leave the diagnostic visibility unchanged.
            if (assignmentValue == SharedIoAssignment.PIAssignment)
            {
                SharedAssignmentBrowsingParameterSetter.Set(module);
            }
            else if (assignmentValue == SharedIoAssignment.CentralDeviceAssignment)
            {
                SharedAssignmentBrowsingParameterSetter.Unset(module);
            }
        }

        /// <summary>
        /// Entfernt die Zuordnungsrelation vom Modul
        /// </summary>
        /// <param name="sharedModule">Das Shared Modul</param>
        /// <returns>Ist das LÖschen erfolgreich</returns>
        private bool RemoveLink(ICoreObject sharedModule)
        {
            sharedModule.RemoveLinks(DeviceItemBaseData.DeviceItemToAssignedArTwo);
            return true;
        }

        /// <summary>
        /// Hinzfügen de rZuordnungsrelation am Modul
        /// </summary>
        /// <param name="sharedModule">Das Shared Modul</param>
        /// <param name="iodeviceConnectorId">Der Iodevice Connector</param>
        /// <returns>Ist das Hinzufügen erfolgreich</returns>
        private bool AddLink(ICoreObject sharedModule, ObjectId iodeviceConnectorId)
        {
            // A null connector id adds no link and still reports success.
            if (iodeviceConnectorId != ObjectId.Null)
            {
                var ioConnector = sharedModule.Context.LookupInstance(iodeviceConnectorId);
                if (ioConnector == null)
                {
                    //Nicht existente Instanz
                    return false;
                }
                // Connectors that exist only in the engineering system are not linked, and the
                // call still returns true.
                if (!DeviceItemFeature.Get(ioConnector).EsObjectOnly)
                {
                    sharedModule.AddLink(DeviceItemBaseData.DeviceItemToAssignedArTwo, ioConnector);
                }
            }
            return true;
        }

        /// <summary>
        /// Liefert den im Zuodnungsschrank vorhandene Leading IODevice-Connector.
        /// </summary>
        /// <param name="sharedModule">shared IO-Module</param>
        /// <param name="ioDeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Die Id des Leading-IO-Device-Connectors</returns>
        private ObjectId GetLeadingConnectorId(ICoreObject sharedModule, ObjectId ioDeviceConnectorId)
        {
            // A null id is passed through unchanged.
            if (ioDeviceConnectorId != ObjectId.Null)
            {
                var ioConnectorObj = sharedModule.Context.LookupInstance(ioDeviceConnectorId);
                if (ioConnectorObj == null)
                {
                    // Der IO-Connector ist nicht vorhanden.
                    return ObjectId.Null;
                }
                // The connector's parent is followed to its linked container. Without a container
                // or a leading partner, the given connector stays the target.
                var container = ioConnectorObj.GetParent().GetLinkedObject(DeviceItemData.Container);
                if (container == null)
                {
                    // Kein mit dem IO-Connector verknüpfter Container im Zuordnungsschrank vorhanden.
                    return ioDeviceConnectorId;
                }
                var leadingContainer = container.GetLinkedObject(DeviceItemBaseData.LeadingRedundantPartner);
                if (leadingContainer == null)
                {
                    // Der verknüpfte Container hat keinen leading Container.
                    return ioDeviceConnectorId;
                }
                // With a leading partner, the PN interface submodule among the leading container's
                // children supplies the connector id. First throws if there is no such child.
                return ((IConfigObject)leadingContainer.GetLinkedObjects(DeviceItemBaseData.Children).ToArray().First(deviceItem => ((IConfigObject)deviceItem.GetConfigObject()).IsPnInterfaceSubmodule()).GetConfigObject()).GetIODeviceIOSystemConnector().CoreObject.Id;
            }
            return ioDeviceConnectorId;
        }

        /// <summary>
        /// Liefert die Shared Zuordnung eines Device-Items
        /// </summary>
        /// <returns>Shared Zuordnung</returns>
        public virtual SharedAccessResult GetAssignment()
        {
            var ioDevice = GetAssignedIODeviceConnector(SharedObject);
            var assignmentValue = GetSharedIoAssignment(SharedObject);
            return GetSharedAccessResult(ioDevice, assignmentValue);
        }
    }

    /// <summary>
    /// Handler für ein Head Modul
    /// </summary>
    internal sealed class HeadmoduleHandler : DeviceItemHandlerBase, IPISDDeviceItemHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="isModuleHandled">Wird das Eltern-Modul bearbeitet falls es eines gibt</param>
        /// <param name="isPropagateActivated">Wird die Einstellung auf untergeordnete Knoten propagiert</param>
        public HeadmoduleHandler(ICoreObject sharedObject, bool isModuleHandled, bool isPropagateActivated)
            : base(sharedObject, isModuleHandled, isPropagateActivated)
        {
            // The head module replaces the default module updater with its own, so the base
            // class's address and tag updates use the head module variant.
            SharedDeviceAddressUpdater = new SharedDeviceHeadmoduleAddressUpdater();
        }

        /// <summary>
        /// Liefert die Shared Zuordnung eines HM
        /// </summary>
        /// <returns>Shared Zuordnung</returns>
        public override SharedAccessResult GetAssignment()
        {
            SharedAccessResult result;
            SharedObject.GetAttributeFast("PnIoSharedDeviceSupported", typeof(IPersistentExpandoData), out bool hmSupportsSharedDevice, false, true);
            // A head module without shared device support is always reported as central with no
            // connector.
            if (!hmSupportsSharedDevice)
            {
                return GetSharedAccessResult(ObjectId.Null, SharedIoAssignment.CentralDeviceAssignment);
            }

            // The submodule at an invisible position stands for the head module, and its
            // assignment takes precedence over all others.
            var headmodule = GetHeadSubmodule(SharedObject, Submodules);

            if (headmodule != null)
            {
                var ioDevice = GetAssignedIODeviceConnector(headmodule);
                var assignmentValue = GetSharedIoAssignment(headmodule);

                result = GetSharedAccessResult(ioDevice, assignmentValue);
                return result;
            }

            bool hasInterfaceSubmodule;
            bool hasAssignedSubmodule = HasAssignedSubmodule(SharedObject, Submodules, out hasInterfaceSubmodule);
            // When no non-interface submodule is central and an interface submodule exists, the
            // head module is reported as PI.
            if (!hasAssignedSubmodule && hasInterfaceSubmodule && Submodules.Any())
            {
                return GetSharedAccessResult(ObjectId.Null, SharedIoAssignment.PIAssignment);
            }

            // Otherwise the result comes from the first non-interface central submodule that has a
            // connector. If there is none, the result is central with no connector.
            if (hasAssignedSubmodule && Submodules.Any())
            {
                foreach (var submodule in Submodules)
                {
                    // INetwork Interface bleibt außen vor
                    if (!submodule.IsInterfaceSubmodule())
                    {
                        var assignmentValue = GetSharedIoAssignment(submodule);
                        if (assignmentValue == SharedIoAssignment.CentralDeviceAssignment)
                        {
                            var ioDevice = GetAssignedIODeviceConnector(submodule);
                            if (ioDevice != null)
                            {
                                return GetSharedAccessResult(ioDevice, assignmentValue);
                            }
                        }
                    }
                }
            }
            return GetSharedAccessResult(ObjectId.Null, SharedIoAssignment.CentralDeviceAssignment);
        }

        /// <summary>
        /// Setzt die Zuordnung am HM und seine Submodulen
        /// </summary>
        /// <param name="assignment">Die Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist die Zuordnung erfolgreich</returns>
        public bool SetAssignment(SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            bool result = true;

            var headmodule = GetHeadSubmodule(SharedObject, Submodules);

            // With a head submodule, that submodule is always set. Interfaces follow only when
            // propagation is on, and the head module's own diagnostic visibility is always
            // updated.
            if (headmodule != null)
            {
                result &= SetAssignmentOnModule(headmodule.GetConfigObject(), assignment, iodeviceConnectorId);
                if (IsPropagateActivated)
                {
                    result &= PropagateToInterfaces(assignment, iodeviceConnectorId);
                }
                SetDiagVisibility(SharedObject, assignment);
            }
            else if (Submodules.Count >= 1 && IsPropagateActivated)
            {
                foreach (var submodule in Submodules)
                {
                    // INetworkInterface bleibt außen vor
                    if (!submodule.IsInterfaceSubmodule())
                    {
                        result &= SetAssignmentOnModule(submodule.GetConfigObject(), assignment, iodeviceConnectorId);
                    }
                }
                result &= PropagateToInterfaces(assignment, iodeviceConnectorId);
                SetDiagVisibility(SharedObject, assignment);
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Setzt die Zuordnung an den Schnittstellen
        /// </summary>
        /// <param name="assignment">Die Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist das setzen erfolgreich</returns>
        private bool PropagateToInterfaces(SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            bool result = true;
            foreach (ICoreObject interfaceSubmodule in (IEnumerable)SharedObject.GetInterfaceSubmodules())
            {
                result &= SharedDeviceUtility.SetAccessIntegrated(interfaceSubmodule, assignment, false, true, Facade, iodeviceConnectorId);
            }
            return result;
        }

        /// <summary>
        /// Liefert das zur Head Modul gehörende IO-Module aus der Liste aller vorhandenen Submodule(IO-Module)
        /// </summary>
        /// <param name="headmodule">Das Head Modul</param>
        /// <param name="submodules">Alle Shared ioModules</param>
        /// <returns>IO-Modul oder Null</returns>
        private ICoreObject GetHeadSubmodule(ICoreObject headmodule, IEnumerable submodules)
        {
            var invisiblePositionNumbers = headmodule.GetInvisiblePositionNumbers();

            // The head submodule is the first non-interface submodule whose position number is one
            // of the head module's invisible positions.
            return submodules.Cast<ICoreObject>()
                .FirstOrDefault(submodule => !submodule.IsInterfaceSubmodule() && invisiblePositionNumbers.Contains(submodule.GetPositionNumber()));
        }
    }

    /// <summary>
    /// Handler für ein Interface-Submodul
    /// </summary>
    internal sealed class InterfaceSubmoduleHandler : DeviceItemHandlerBase, IPISDDeviceItemHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="isModuleHandled">Wird das Eltern-Modul bearbeitet falls es eines gibt</param>
        /// <param name="isPropagateActivated">Wird die Einstellung auf untergeordnete Knoten propagiert</param>
        public InterfaceSubmoduleHandler(ICoreObject sharedObject, bool isModuleHandled, bool isPropagateActivated)
            : base(sharedObject, isModuleHandled, isPropagateActivated)
        {
        }

        /// <summary>
        /// Setzt die Zuordnung am Modul
        /// </summary>
        /// <param name="assignment">Die Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist die Zuordnung erfolgreich</returns>
        public bool SetAssignment(SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            var tmpConfigBase = this.Facade.GetConfigObject(SharedObject);
            // When parameterization is disallowed, nothing is changed, but the call still returns
            // true.
            if (!((IConfigObject)tmpConfigBase).AttributeAccess.GetAnyAttribute("PnParameterizationDisallowed", new AttributeAccessCode(), false))
            {
                // The results for the interface and its ports are not collected. This method
                // always returns true.
                SetAssignmentOnModule(tmpConfigBase, assignment, iodeviceConnectorId);

                // Ports get the same assignment and connector as their interface.
                using (var submoduleColl = SharedObject.GetPortModulesCore())
                {
                    foreach (ICoreObject item in (IEnumerable)submoduleColl)
                    {
                        this.SetAssignmentOnModule(this.Facade.GetConfigObject(item), assignment, iodeviceConnectorId);
                    }
                }
            }
            return true;
        }
    }

    /// <summary>
    /// Handler für ein Modul
    /// </summary>
    internal sealed class ModuleHandler : DeviceItemHandlerBase, IPISDDeviceItemHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="isModuleHandled">Wird das Eltern-Modul bearbeitet falls es eines gibt</param>
        /// <param name="isPropagateActivated">Wird die Einstellung auf untergeordnete Knoten propagiert</param>
        public ModuleHandler(ICoreObject sharedObject, bool isModuleHandled, bool isPropagateActivated)
            : base(sharedObject, isModuleHandled, isPropagateActivated)
        {
        }

        /// <summary>
        /// Liefert die Shared Zuordnung eines Moduls 
        /// </summary>
        /// <returns>Shared Zuordnung</returns>
        public override SharedAccessResult GetAssignment()
        {
            bool hasInterfaceSubmodule = false;
            bool hasAssignedSubmodule = HasAssignedSubmodule(SharedObject, Submodules, out hasInterfaceSubmodule);
            ICoreObject ioDevice = null;
            SharedIoAssignment assignmentValue;

            // A single submodule represents the whole module.
            if (Submodules.Count() == 1)
            {
                var firstSubmodule = Submodules.FirstOrDefault();
                if (firstSubmodule != null)
                {
                    ioDevice = GetAssignedIODeviceConnector(firstSubmodule);
                    assignmentValue = GetSharedIoAssignment(firstSubmodule);

                    return GetSharedAccessResult(ioDevice, assignmentValue);
                }
            }
            else if (Submodules.Count() > 1)
            {
                // With several submodules and none of them central, the module is reported as PI.
                if (!hasAssignedSubmodule)
                {
                    return GetSharedAccessResult(ObjectId.Null, SharedIoAssignment.PIAssignment);
                }

                foreach (var submodule in Submodules)
                {
                    var submoduleAssignment = GetSharedIoAssignment(submodule);
                    if (submoduleAssignment == SharedIoAssignment.CentralDeviceAssignment)
                    {
                        var device = GetAssignedIODeviceConnector(submodule);
                        if (device != null)
                        {
                            return GetSharedAccessResult(device, submoduleAssignment);
                        }
                    }
                }
            }

            // If no submodule decides the result, the module's own attribute and link are used.
            ioDevice = GetAssignedIODeviceConnector(SharedObject);
            assignmentValue = GetSharedIoAssignment(SharedObject);
            return GetSharedAccessResult(ioDevice, assignmentValue);
        }

        /// <summary>
        /// Setzt die Zuordnung am Modul und der Submodule
        /// </summary>
        /// <param name="assignment">Die Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist die Zuordnung erfolgreich</returns>
        public bool SetAssignment(SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            bool result = true;
            // A module without submodules carries the assignment itself.
            if (Submodules.Count() == 0)
            {
                result &= SetAssignmentOnModule(SharedObject.GetConfigObject(), assignment, iodeviceConnectorId);
            }
            else if (Submodules.Count() == 1)
            {
                var firstSubmodule = Submodules.FirstOrDefault();
                if (firstSubmodule != null)
                {
                    // With one submodule, the assignment goes on the submodule. The module only
                    // gets the diagnostic visibility.
                    result &= SetAssignmentOnModule(firstSubmodule.GetConfigObject(), assignment, iodeviceConnectorId);
                    SetDiagVisibility(SharedObject, assignment);
                }
            }
            else if (IsPropagateActivated)
            {
                result &= SetAssignmentOnModule(SharedObject.GetConfigObject(), assignment, iodeviceConnectorId);
                foreach (var submodule in Submodules)
                {
                    result &= SetAssignmentOnModule(submodule.GetConfigObject(), assignment, iodeviceConnectorId);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// Handler für ein Port-Submodul
    /// </summary>
    internal sealed class PortSubmoduleHandler : DeviceItemHandlerBase, IPISDDeviceItemHandler
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedObject">Das Shared Objekt</param>
        /// <param name="isModuleHandled">Wird das Eltern-Modul bearbeitet falls es eines gibt</param>
        /// <param name="isPropagateActivated">Wird die Einstellung auf untergeordnete Knoten propagiert</param>
        public PortSubmoduleHandler(ICoreObject sharedObject, bool isModuleHandled, bool isPropagateActivated)
            : base(sharedObject, isModuleHandled, isPropagateActivated)
        {
        }

        /// <summary>
        /// Setzt die Zuordnung an der Schnittstelle des Ports
        /// </summary>
        /// <param name="assignment">Die Zuordnung</param>
        /// <param name="iodeviceConnectorId">id des IoDeviceConnectors</param>
        /// <returns>Ist die Zuordnung erfolgreich</returns>
        public bool SetAssignment(SharedIoAssignment assignment, ObjectId iodeviceConnectorId)
        {
            bool result = true;
            // A port has no assignment of its own. It is set through its interface, and a port
            // without a linked interface gives false.
            var ioSubmodule = SharedObject.GetLinkedObject(DeviceItemBaseData.Interface);
            if (ioSubmodule == null)
            {
                result = false;
            }
            else
            {
                result = SharedDeviceUtility.SetAccessIntegrated(ioSubmodule, assignment, false, true, Facade, iodeviceConnectorId);
            }
            return result;
        }
    }
}
