/*
 * Exposes the shared I/O assignment of a sharable device item as a property of type nullable
 * SharedAccessResult. Values are read and written live through SharedDeviceUtility, and a type
 * converter built on the interface submodule turns them into display values. When the first
 * PropertyChanged subscriber arrives, the adapter watches a chain of objects: the device item
 * itself, the link access of the I/O device connector it is assigned to, and the Name attribute of
 * that connector's master system target. Each handler re-registers the parts of the chain that
 * depend on what changed and then refreshes the property. All watches are released when the last
 * subscriber leaves. Subclasses must call Initialize before any member is used.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters.ValidationService;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Helpers.PropertyAdapters
{
    internal abstract class SharedIoAssignmentPropertyAdapter : PropertyAdapterBase
    {
        /// <summary>
        /// Supplies the connector list that AssignedConnector searches, and is the basis for the
        /// converter and the validator.
        /// </summary>
        private IInterfaceSubmoduleSID m_InterfaceSubmoduleSid;
        /// <summary>
        /// True from the first PropertyChanged subscription until the last one is removed; it
        /// guards against attaching the watches twice.
        /// </summary>
        private bool m_EventsAreAttached;
        /// <summary>
        /// The three m_Attached fields record the exact objects subscribed to, so unregistering
        /// detaches from those objects even if the assignment has since moved.
        /// </summary>
        private IConfigObject m_AttachedSharableDeviceItem;
        private IConfigObject m_AttachedConnector;
        private ICoreObject m_AttachedTarget;
        /// <summary>
        /// A local copy of the subscriber list, kept only so the remove accessor can tell when it
        /// has become empty; the base event keeps its own list.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_Subscribers;

        /// <summary>
        /// Both arguments must be non-null. selectedObject is also cast to IConfigObject, so a
        /// value that does not implement that interface fails here with an InvalidCastException.
        /// </summary>
        protected void Initialize(IConfigBase selectedObject, IInterfaceSubmoduleSID interfaceSubmoduleSid)
        {
            if (selectedObject == null)
                throw new ArgumentNullException("selectedObject");
            if (interfaceSubmoduleSid == null)
                throw new ArgumentNullException("interfaceSubmoduleSid");
            this.PropertyName = "SharedIoAssignmentAdapter";
            this.DescriptionProvider = new DescriptionProviderCallback(SharedDevicePropertyAdapterHelper.SharedAccessDescriptionProvider);
            this.SharableDeviceItem = (IConfigObject)selectedObject;
            this.CoreObject = selectedObject.ConfigObject.CoreObject;
            this.m_InterfaceSubmoduleSid = interfaceSubmoduleSid;
            this.PropertyType = typeof(SharedAccessResult?);
            this.TypeConverter = (TypeConverter)new InterfaceSubmoduleBasedTypeConverter(interfaceSubmoduleSid);
            this.PropertyValidateValueService = (IPropertyValidateValue)new SharedIoAssignmentValidator(interfaceSubmoduleSid.ConfigObject);
        }

        /// <summary>
        /// Refreshes with LiveUpdate. Only the handler for the assignment and its links uses this;
        /// controller changes use the full refresh in UpdateController.
        /// </summary>
        protected void FirePropertyChangedEvent()
        {
            ((PropertyAdapterBase)this).Refresh(PropertyChangedReason.LiveUpdate, true);
        }

        /// <summary>
        /// True while the object is being deleted or after it has been deleted. Callers then return
        /// null or skip subscribing instead of reading its attributes.
        /// </summary>
        protected static bool KeepYourHandsOff(ICoreObject coreObject)
        {
            if (!coreObject.IsDeleting)
                return coreObject.IsDeleted;
            return true;
        }

        /// <summary>
        /// Looks up the connector ID in the current assignment and searches the interface
        /// submodule's connectors for it one by one. It returns null when the ID is ObjectId.Null
        /// or matches none of them.
        /// </summary>
        protected virtual IIoDeviceConnectorSID AssignedConnector
        {
            get
            {
                ObjectId id = this.AssignmentValue.AssignedIODeviceConnectorId;
                if (id == ObjectId.Null)
                    return (IIoDeviceConnectorSID)null;
                foreach (IIoDeviceConnectorSID iioDeviceConnectorSid in this.m_InterfaceSubmoduleSid.IoDeviceConnectors)
                {
                    if (iioDeviceConnectorSid.CoreObject.Id == id)
                        return iioDeviceConnectorSid;
                }
                return (IIoDeviceConnectorSID)null;
            }
        }

        /// <summary>
        /// Not cached: every read queries the device item's core object again, so callers always
        /// see the stored assignment.
        /// </summary>
        protected virtual SharedAccessResult AssignmentValue
        {
            get
            {
                return SharedDeviceUtility.GetAccessIntegrated(this.SharableDeviceItem.ConfigObject.CoreObject);
            }
            set
            {
                // The setter writes both the assignment kind and the connector ID, so one
                // SharedAccessResult keeps the two in step.
                SharedDeviceUtility.SetAccessIntegrated(this.SharableDeviceItem.ConfigObject.CoreObject, value.AssignmentValue, false, true, this.SharableDeviceItem.ConfigObject.HwcnBasicsFacade, value.AssignedIODeviceConnectorId);
            }
        }

        protected virtual IConfigObject SharableDeviceItem { get; private set; }

        /// <summary>
        /// The first add registers the watches in dependency order: the device item first, then the
        /// connector it points to, then that connector's controller.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                if (!this.m_EventsAreAttached)
                {
                    this.m_EventsAreAttached = true;
                    this.UpdateAssignmentChangedEventRegistration();
                    this.UpdateConnectorEventRegistration();
                    this.UpdateControllerEventRegistration();
                }
                this.m_Subscribers = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Combine(this.m_Subscribers, value);
                base.PropertyChanged += value;
            }
            remove
            {
                base.PropertyChanged -= value;
                this.m_Subscribers = (EventHandler<PropertyAdapterUpdateEventArgs>)Delegate.Remove(this.m_Subscribers, value);
                // Detaches only when the watches are attached and no subscriber is left, and
                // releases them in the reverse order of registration.
                if (!this.m_EventsAreAttached || this.m_Subscribers != null)
                    return;
                this.m_EventsAreAttached = false;
                this.UnregisterControllerEvents();
                this.UnregisterConnectorEvents();
                this.UnregisterAssignmentChangedEvents();
            }
        }

        /// <summary>
        /// Returns null for a deleted item, and for an unknown assignment while the property is
        /// disabled. Otherwise it converts the stored value into the display form.
        /// </summary>
        public override object PropertyValue
        {
            get
            {
                if (SharedIoAssignmentPropertyAdapter.KeepYourHandsOff(this.CoreObject))
                    return (object)null;
                SharedAccessResult assignmentValue = this.AssignmentValue;
                if (assignmentValue.IsUnknown && !this.Enable)
                    return (object)null;
                return this.TypeConverter.ConvertFrom((object)assignmentValue);
            }
            set
            {
                base.PropertyValue = value;
            }
        }

        /// <summary>
        /// Converts the display value back to a SharedAccessResult and stores it through
        /// AssignmentValue directly, without going through the base PropertyValue setter.
        /// </summary>
        public override void SetValueWithoutCommand(object value)
        {
            this.AssignmentValue = (SharedAccessResult)this.TypeConverter.ConvertTo((ITypeDescriptorContext)null, (System.Globalization.CultureInfo)null, value, typeof(SharedAccessResult));
        }

        /// <summary>
        /// A new assignment can point to a different connector, so the connector and controller
        /// watches are moved before the refresh. Later events then come from the newly assigned
        /// objects.
        /// </summary>
        private void OnAssignmentAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            if (!(((ObjectChangedEventArgs)e).Attribute == "SharedIoAssignment"))
                return;
            this.UpdateConnectorEventRegistration();
            this.UpdateControllerEventRegistration();
            this.FirePropertyChangedEvent();
        }

        private void OnVirtualSubmoduleLinkChanged(object sender, ConfigObjectEventArgs e)
        {
            if (!SharedDevicePropertyAdapterHelper.IsAccessChanged(e))
                return;
            this.FirePropertyChangedEvent();
        }

        /// <summary>
        /// The controller watch is renewed on every connector link event, because the master system
        /// may have changed. A full refresh and an assignment re-registration happen only when the
        /// helper reports an I/O device link change.
        /// </summary>
        private void OnConnectorLinkChanged(object sender, ConfigObjectEventArgs e)
        {
            this.UpdateControllerEventRegistration();
            if (!SharedDevicePropertyAdapterHelper.IODevice_LinkChanged(sender, e))
                return;
            this.UpdateController();
            this.UpdateAssignmentChangedEventRegistration();
        }

        /// <summary>
        /// Refreshes only when the helper accepts the name change on the assigned controller.
        /// </summary>
        private void OnControllerNameChanged(object sender, ConfigObjectEventArgs e)
        {
            if (!SharedDevicePropertyAdapterHelper.AssignedController_ObjectChanged(sender, e))
                return;
            this.UpdateController();
        }

        private void UpdateController()
        {
            ((PropertyAdapterBase)this).Refresh(PropertyChangedReason.All, true);
        }

        /// <summary>
        /// Unregistering first ensures the handlers are never attached twice to the same item.
        /// </summary>
        private void UpdateAssignmentChangedEventRegistration()
        {
            this.UnregisterAssignmentChangedEvents();
            this.RegisterAssignmentChangedEvents();
        }

        /// <summary>
        /// Returns false and attaches nothing when there is no device item or it is being deleted.
        /// In that case m_AttachedSharableDeviceItem stays null.
        /// </summary>
        protected virtual bool RegisterAssignmentChangedEvents()
        {
            IConfigObject sharableDeviceItem = this.SharableDeviceItem;
            if (sharableDeviceItem == null || SharedIoAssignmentPropertyAdapter.KeepYourHandsOff(sharableDeviceItem.ConfigObject.CoreObject))
                return false;
            this.m_AttachedSharableDeviceItem = sharableDeviceItem;
            this.m_AttachedSharableDeviceItem.Events.LinkCreated += new ConfigObjectEventHandler(this.OnVirtualSubmoduleLinkChanged);
            this.m_AttachedSharableDeviceItem.Events.LinkDeleted += new ConfigObjectEventHandler(this.OnVirtualSubmoduleLinkChanged);
            this.m_AttachedSharableDeviceItem.Events.RegisterAttributeChanged("SharedIoAssignment", new ConfigObjectEventHandler(this.OnAssignmentAttributeChanged));
            return true;
        }

        /// <summary>
        /// Clears the field before detaching, so a second call returns early.
        /// </summary>
        protected virtual void UnregisterAssignmentChangedEvents()
        {
            if (this.m_AttachedSharableDeviceItem == null)
                return;
            IConfigObject attachedSharableDeviceItem = this.m_AttachedSharableDeviceItem;
            this.m_AttachedSharableDeviceItem = (IConfigObject)null;
            attachedSharableDeviceItem.Events.LinkCreated -= new ConfigObjectEventHandler(this.OnVirtualSubmoduleLinkChanged);
            attachedSharableDeviceItem.Events.LinkDeleted -= new ConfigObjectEventHandler(this.OnVirtualSubmoduleLinkChanged);
            attachedSharableDeviceItem.Events.UnregisterAttributeChanged("SharedIoAssignment", new ConfigObjectEventHandler(this.OnAssignmentAttributeChanged));
        }

        /// <summary>
        /// Subscribes to the connector's LinkAccess object rather than the connector itself.
        /// Nothing is attached when no connector is assigned.
        /// </summary>
        private void UpdateConnectorEventRegistration()
        {
            this.UnregisterConnectorEvents();
            IIoDeviceConnectorSID assignedConnector = this.AssignedConnector;
            if (assignedConnector == null)
                return;
            this.m_AttachedConnector = (IConfigObject)assignedConnector.ConfigObject;
            ((IConfigObject)this.m_AttachedConnector.LinkAccess).Events.LinkCreated += new ConfigObjectEventHandler(this.OnConnectorLinkChanged);
            ((IConfigObject)this.m_AttachedConnector.LinkAccess).Events.LinkDeleted += new ConfigObjectEventHandler(this.OnConnectorLinkChanged);
        }

        private void UnregisterConnectorEvents()
        {
            if (this.m_AttachedConnector == null)
                return;
            IConfigObject attachedConnector = this.m_AttachedConnector;
            this.m_AttachedConnector = (IConfigObject)null;
            ((IConfigObject)attachedConnector.LinkAccess).Events.LinkCreated -= new ConfigObjectEventHandler(this.OnConnectorLinkChanged);
            ((IConfigObject)attachedConnector.LinkAccess).Events.LinkDeleted -= new ConfigObjectEventHandler(this.OnConnectorLinkChanged);
        }

        /// <summary>
        /// Follows the chain from item to connector to master system to target. If any link is
        /// missing or the item is being deleted, no controller watch remains.
        /// </summary>
        private void UpdateControllerEventRegistration()
        {
            this.UnregisterControllerEvents();
            if (SharedIoAssignmentPropertyAdapter.KeepYourHandsOff(this.CoreObject))
                return;
            IIoDeviceConnectorSID assignedConnector = this.AssignedConnector;
            if (assignedConnector == null)
                return;
            IMastersystemSID mastersystem = assignedConnector.Mastersystem;
            if (mastersystem == null)
                return;
            // If the target is null, m_AttachedTarget is null as well, so
            // UnregisterControllerEvents has nothing to detach.
            this.m_AttachedTarget = mastersystem.CoreObject.GetTarget();
            if (this.m_AttachedTarget == null)
                return;
            ((IConfigObject)this.m_AttachedTarget.GetConfigObject()).Events.RegisterAttributeChanged("Name", new ConfigObjectEventHandler(this.OnControllerNameChanged));
        }

        private void UnregisterControllerEvents()
        {
            if (this.m_AttachedTarget == null)
                return;
            ICoreObject attachedTarget = this.m_AttachedTarget;
            this.m_AttachedTarget = (ICoreObject)null;
            ((IConfigObject)attachedTarget.GetConfigObject()).Events.UnregisterAttributeChanged("Name", new ConfigObjectEventHandler(this.OnControllerNameChanged));
        }
    }
}
