/*
 * Keeps shared-access property adapters in step with the IO device connectors passed in and with
 * the controllers those devices are assigned to. OnEditPrepare records the IDs of the controllers
 * reached through each connector's master system. It then hooks link-created, link-deleted and
 * DeviceItemFeatures changes on each device, plus Name changes on each recorded controller;
 * OnPrepareRemove unhooks the extension's own handlers again.
 * CreateIntegratedSharedAccessPropertyAdapter builds adapters that share one event strategy per
 * shared object and attach their handlers to the same sources. When an assignment or the
 * ES-object-only flag changes, every strategy is invalidated, ReloadAccessList is raised and the
 * controller subscriptions are rebuilt from a fresh ID list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Flyweight;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Provider;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using static Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.SharedDevicePropertyAdapterHelper;
using Siemens.Automation.ObjectFrame;
using DeviceItemFeatures = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.DeviceItemFeatures;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice
{
    internal class IntegratedSharedDeviceAcfExtension
    {
        private readonly IConfigBase m_SharedObject;
        /// <summary>
        /// Either supplied by the constructor or created on first adapter request; OnEditPrepare
        /// invalidates it so cached data is rebuilt.
        /// </summary>
        private IAdapterFlyweight m_AdapterFlyweight;
        private readonly IList<ICoreObject> m_IoDeviceConnectors;
        /// <summary>
        /// Stays null until OnEditPrepare runs, and while null the controller register and
        /// unregister methods do nothing. Unregistering walks this same list, so it must still hold
        /// the IDs that were registered; ResetEvents replaces it only between an unregister and a
        /// register.
        /// </summary>
        private IList<string> m_AssignedCpuIds;
        /// <summary>
        /// One strategy per shared object, so repeated adapter creation for the same object reuses
        /// the first stored strategy; all stored strategies are invalidated together.
        /// </summary>
        private readonly Dictionary<ICoreObject, ISharedDeviceEventStrategy> m_EventStrategies;
        private readonly IIODeviceConnectorUtility m_IODeviceConnectorUtility;

        internal event ConfigObjectEventHandler ReloadAccessList;

        internal IntegratedSharedDeviceAcfExtension(IConfigBase sharedObject, IEnumerable<ICoreObject> ioDevices, IAdapterFlyweight adapterFlyweight = null, 
            IIODeviceConnectorUtility ioDeviceConnectorUtility = null)
        {
            m_SharedObject = sharedObject ?? throw new ArgumentNullException(nameof(sharedObject));
            // If the sequence is not an IList, the field is null, and OnEditPrepare and
            // OnPrepareRemove return early without touching any events.
            m_IoDeviceConnectors = ioDevices as IList<ICoreObject>;
            m_EventStrategies = new Dictionary<ICoreObject, ISharedDeviceEventStrategy>();
            m_AdapterFlyweight = adapterFlyweight;
            m_IODeviceConnectorUtility = ioDeviceConnectorUtility ?? new IODeviceConnectorUtility();
        }

        internal void OnEditPrepare()
        {
            if (m_IoDeviceConnectors == null)
                return;

            // Must come before RegisterAssignedControllerChangedEvents, which reads this list to
            // find the controllers to hook.
            m_AssignedCpuIds = CollectCpuIds();

            m_AdapterFlyweight?.Invalidate();

            RegisterIODeviceObjectEvents(m_IoDeviceConnectors, IntegratedIODeviceEvents_LinkCreated,
                IntegratedIODeviceEvents_LinkDeleted, IntegratedIODeviceEvents_AttributeChanged);

            RegisterAssignedControllerChangedEvents(CPU_ObjectChanged);
        }

        internal void OnPrepareRemove()
        {
            // An empty list means nothing was registered, so there is nothing to unregister.
            if (m_IoDeviceConnectors == null || m_IoDeviceConnectors.Count <= 0)
                return;

            UnregisterIODeviceObjectEvents(m_IoDeviceConnectors, IntegratedIODeviceEvents_LinkCreated,
                IntegratedIODeviceEvents_LinkDeleted, IntegratedIODeviceEvents_AttributeChanged);

            UnregisterAssignedControllerChangedEvents(CPU_ObjectChanged);
        }

        internal IntegratedSharedAccessThinPropertyAdapter CreateIntegratedSharedAccessPropertyAdapter(ICoreObject sharedObject, object owner)
        {
            if (m_AdapterFlyweight == null)
            {
                // Lazily builds the flyweight from the shared object's own context when none was
                // supplied.
                var integratedSharedDeviceRepositoryProvider = new IntegratedSharedDeviceRepositoryProvider(m_SharedObject.CoreObject.Context);
                m_AdapterFlyweight = new AdapterFlyweight(m_SharedObject.CoreObject, integratedSharedDeviceRepositoryProvider);
            }

            // A new strategy is built on every call, but it is kept only when no strategy is
            // stored yet for sharedObject.
            var eventStrategy = new IODeviceSharedAssignmentEventStrategy(m_AdapterFlyweight);

            if (m_EventStrategies.TryGetValue(sharedObject, out var value))
            {
                // A stored strategy of another type makes this cast yield null, and the method
                // then returns null with no adapter and no subscriptions.
                eventStrategy = value as IODeviceSharedAssignmentEventStrategy;
            }
            else
            {
                m_EventStrategies.Add(sharedObject, eventStrategy);
            }

            if (eventStrategy == null)
                return null;

            var integratedSharedAdapter = new IntegratedSharedAccessThinPropertyAdapter(owner, sharedObject, eventStrategy);

            // The adapter uses one handler for both created and deleted links. It is hooked on the
            // same connectors as the extension's own handlers.
            RegisterIODeviceObjectEvents(m_IoDeviceConnectors, integratedSharedAdapter.IODevice_LinkChanged,
                integratedSharedAdapter.IODevice_LinkChanged, integratedSharedAdapter.IODevice_AttributeChanged);

            // Uses the current m_AssignedCpuIds, so before OnEditPrepare no controller events are
            // hooked for the adapter.
            RegisterAssignedControllerChangedEvents(integratedSharedAdapter.AssignedController_ObjectChanged);

            return integratedSharedAdapter;
        }

        /// <summary>
        /// Strategies are invalidated before ReloadAccessList fires, so listeners that reload read
        /// fresh data. ResetEvents runs last because the change may have moved a device to another
        /// controller.
        /// </summary>
        internal void InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(object sender, ConfigObjectEventArgs e)
        {
            foreach (var pair in m_EventStrategies)
            {
                pair.Value?.Invalidate();
            }

            ReloadAccessList?.Invoke(sender, e);

            ResetEvents();
        }

        private void IntegratedIODeviceEvents_LinkCreated(object sender, ConfigObjectEventArgs e)
        {
            // Only link creations the helper classifies as assignments trigger a reload; all other
            // new links are ignored.
            if (!IsAssignedEvent(e))
                return;

            InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
        }

        private void IntegratedIODeviceEvents_LinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            if (!IsUnassignedEvent(e))
                return;

            InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
        }

        private void IntegratedIODeviceEvents_AttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e is not ObjectChangedEventArgs objectChangedEventArgs)
                return;

            if (objectChangedEventArgs.Attribute != "DeviceItemFeatures")
                return;

            // Compares only the ES-object-only bit. For example, if the old features had it set
            // and the object still reports EsObjectOnly true, only other bits changed and no
            // reload happens.
            var oldValue = ((DeviceItemFeatures)objectChangedEventArgs.OldValue).HasFlag(DeviceItemFeatures.ESObjectOnly);

            if (DeviceItemFeature.Get(objectChangedEventArgs.ConfigObject.CoreObject).EsObjectOnly == oldValue)
                return;

            InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
        }

        private static bool IsAssignedEvent(ConfigObjectEventArgs e)
        {
            return SharedDevicePropertyAdapterHelper.IsAssignedEvent(e);
        }

        private static bool IsUnassignedEvent(ConfigObjectEventArgs e)
        {
            return SharedDevicePropertyAdapterHelper.IsUnassignedEvent(e);
        }

        private void ResetEvents()
        {
            // Unhooks using the old list before collecting a new one; otherwise a controller that
            // lost its device keeps the handler. For example, a move from controller A to B
            // unhooks A, collects [B] and hooks B.
            UnregisterAssignedControllerChangedEvents(CPU_ObjectChanged);
            m_AssignedCpuIds = CollectCpuIds();
            RegisterAssignedControllerChangedEvents(CPU_ObjectChanged);
        }

        private List<string> CollectCpuIds()
        {
            List<string> currentControllerIds = new List<string>();
            foreach (var ioDevice in m_IoDeviceConnectors)
            {
                // Connectors with no master system or no linked target are skipped. The ID is
                // added once per device, so two devices on one controller give that ID twice.
                if (m_IODeviceConnectorUtility.GetMastersystemFromIODeviceConnector(ioDevice)?.GetLinkedObject(DeviceItemData.Target) is { } cpu)
                    currentControllerIds.Add(cpu.Id.ToString());
            }

            return currentControllerIds;
        }

        private void CPU_ObjectChanged(object sender, ConfigObjectEventArgs e)
        {
            // The direct cast throws for argument types other than ObjectChangedEventArgs; the
            // pattern below then keeps only Name changes.
            var objectChangedEventArgs = (ObjectChangedEventArgs)e;
            if (objectChangedEventArgs is not { Attribute: "Name" })
                return;

            // A rename leaves the set of assigned controllers unchanged, so only the strategies
            // are invalidated: no reload event and no re-subscription.
            foreach (var pair in m_EventStrategies)
            {
                pair.Value?.Invalidate();
            }
        }

        private void RegisterAssignedControllerChangedEvents(ConfigObjectEventHandler configObjectEventHandler)
        {
            if (m_AssignedCpuIds is null)
                return;

            foreach (var controllerId in m_AssignedCpuIds)
            {
                // IDs are stored as strings and parsed back; controllers that no longer resolve to
                // a config object are skipped.
                var coreObject = m_SharedObject.ConfigObject.CoreObject.Context.LookupInstance(ObjectId.Parse(controllerId));
                if (coreObject?.GetConfigObject() is not { } assignedController)
                    continue;

                assignedController.Events.RegisterAttributeChanged("Name",
                    configObjectEventHandler);
            }
        }

        private void UnregisterAssignedControllerChangedEvents(ConfigObjectEventHandler configObjectEventHandler)
        {
            if (m_AssignedCpuIds is null)
                return;

            foreach (var controllerId in m_AssignedCpuIds)
            {
                // Resolves the IDs the same way as registration, so it can only detach what
                // registration could attach.
                var coreObject = m_SharedObject.ConfigObject.CoreObject.Context.LookupInstance(ObjectId.Parse(controllerId));
                if (coreObject?.GetConfigObject() is not { } assignedController)
                    continue;

                assignedController.Events.UnregisterAttributeChanged("Name",
                    configObjectEventHandler);
            }
        }

        private void RegisterIODeviceEvent(ICoreObject ioDeviceConnector, ConfigObjectEventHandler createHandler, ConfigObjectEventHandler deleteHandler,
            ConfigObjectEventHandler attributeChangedHandler)
        {
            // Connectors without a config object are skipped silently.
            var ioDevice = ioDeviceConnector.GetConfigObject();
            
            if (ioDevice is null)
                return;

            ioDevice.LinkAccess.Events.LinkCreated += createHandler;
            ioDevice.LinkAccess.Events.LinkDeleted += deleteHandler;
            // Only DeviceItemFeatures changes are observed, matching the filter in
            // IntegratedIODeviceEvents_AttributeChanged.
            ioDevice.AttributeAccess.Events.RegisterAttributeChanged("DeviceItemFeatures", attributeChangedHandler);
        }

        private void UnregisterIODeviceEvent(ICoreObject ioDeviceConnector, ConfigObjectEventHandler createHandler, ConfigObjectEventHandler deleteHandler,
            ConfigObjectEventHandler attributeChangedHandler)
        {
            var ioDevice = ioDeviceConnector.GetConfigObject();

            if (ioDevice is null)
                return;

            ioDevice.LinkAccess.Events.LinkCreated -= createHandler;
            ioDevice.LinkAccess.Events.LinkDeleted -= deleteHandler;
            ioDevice.AttributeAccess.Events.UnregisterAttributeChanged("DeviceItemFeatures", attributeChangedHandler);
        }

        /// <summary>
        /// Shared by the extension and its adapters, each passing its own handlers; a null or empty
        /// collection registers nothing.
        /// </summary>
        private void RegisterIODeviceObjectEvents(ICollection<ICoreObject> ioDevices, ConfigObjectEventHandler createHandler, ConfigObjectEventHandler deleteHandler,
            ConfigObjectEventHandler attributeChangedHandler)
        {
            if (ioDevices == null || ioDevices.Count <= 0)
                return;

            foreach (var ioDevice in ioDevices)
            {
                RegisterIODeviceEvent(ioDevice, createHandler, deleteHandler, attributeChangedHandler);
            }
        }

        /// <summary>
        /// Needs the same delegate instances that were registered, or the handlers stay attached.
        /// </summary>
        private void UnregisterIODeviceObjectEvents(ICollection<ICoreObject> ioDevices, ConfigObjectEventHandler createHandler, ConfigObjectEventHandler deleteHandler,
            ConfigObjectEventHandler attributeChangedHandler)
        {
            if (ioDevices == null || ioDevices.Count <= 0)
                return;

            foreach (var device in ioDevices)
            {
                UnregisterIODeviceEvent(device, createHandler, deleteHandler, attributeChangedHandler);
            }
        }
    }
}
