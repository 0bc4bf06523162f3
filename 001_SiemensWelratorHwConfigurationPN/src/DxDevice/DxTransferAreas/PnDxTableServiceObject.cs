/*
 * Holds one row of a PROFINET direct-data-exchange transfer-area table in a domain grid, wrapping
 * a config object and the PnDxAttributeSet that describes it. The constructor sorts the config
 * object into one of three roles: direct data exchange, address object or receiver. DataElement,
 * IsReadOnly and GetService answer from whichever role is filled. Properties come from per-column
 * PnDxPropertyAdapter instances, which are built lazily, with an optional base property container
 * consulted first. Data-binding subscribers to ObjectChanged are reached by hooking OnChanged onto
 * ObjectChangedEvent through a reference counter. SetSelectionCommand scrolls the owning grid to
 * this row and selects it, and Dispose tears down the adapters and the child row collection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
    /// <summary>
    /// Most grid-object members answer with fixed values; the members that do real work forward to
    /// the held config object, the owning table collection or the grid.
    /// </summary>
    internal class PnDxTableServiceObject : IDomainGridObject, IDomainGridObjectEvents, IServiceProvider, IPropertyContainer, IDisposable
    {
        /// <summary>The current item that marks the table's empty row (as the table collection builds it).</summary>
        internal const string c_EmptyRow = "EmptyRow";

        private int m_SuspendEventCounter;
        /// <summary>
        /// Attribute set for the row; GetService reads its CurrentItem to decide which core object
        /// a receiver row exposes.
        /// </summary>
        private PnDxAttributeSet m_DataElement;
        private PnDxTableServiceCollection m_TableServiceCollection;
        private PnDxTableServiceCollection m_ChildViewServiceCollection;
        /// <summary>
        /// When the constructor runs with non-null arguments, exactly one of these three
        /// config-object fields is set and the other two are null.
        /// </summary>
        private IConfigBase m_DirectDataExchange;
        private IConfigBase m_AddressObject;
        private IConfigBase m_Receiver;
        /// <summary>
        /// Set when a handler is added to ObjectDeletedEvent and cleared when one is removed.
        /// </summary>
        private bool m_Assigned;
        /// <summary>
        /// Counts RegisterDataBindingEvent calls minus UnregisterDataBindingEvent calls; OnChanged
        /// stays hooked to ObjectChangedEvent only while the count is above zero.
        /// </summary>
        private long m_DataBindingEventsRegisteredCounter;
        private Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ConfigPropertyContainer m_PropertyContainer;
        private Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.ConfigPropertyContainer m_BasePropertyContainer;

        private Dictionary<String, PnDxPropertyAdapter> m_PropertyAdapter;
        /// <summary>
        /// Lazily built cache of adapters keyed by column name.
        /// </summary>
        private Dictionary<String, PnDxPropertyAdapter> PropertyAdapter
        {
            get
            {
                PnDxTableColumns columns = new PnDxTableColumns();
                // The dictionary is built on first access only; Dispose sets it back to null, so a
                // later access builds a fresh set.
                if (m_PropertyAdapter == null)
                {
                    m_PropertyAdapter = new Dictionary<String, PnDxPropertyAdapter>();
                    foreach (String key in columns.Columns)
                    {
                        // Each adapter receives this row as its owner plus its column key, so it
                        // can resolve its value through this object.
                        m_PropertyAdapter[key] = new PnDxPropertyAdapter(this, key);
                    }
                }
                return m_PropertyAdapter;
            }
        }

        /// <summary>
        /// Lookup order: the base property container, when present, wins over a column adapter of
        /// the same name. A name found in neither returns null.
        /// </summary>
        public IPropertyAdapter this[String name]
        {
            get
            {
                PnDxPropertyAdapter adapter;
                IPropertyAdapter property = null;
                if (m_BasePropertyContainer != null)
                {
                    property = m_BasePropertyContainer[name];
                }
                if (property != null)
                {
                    return property;
                }

                if (this.PropertyAdapter.TryGetValue(name, out adapter))
                {
                    return adapter;
                }
                else
                {
                    return null;
                }
            }
        }
        /// <summary>
        /// Returns a new list of the adapter keys, so callers can change it without touching the
        /// cache.
        /// </summary>
        public System.Collections.Generic.IList<String> Properties
        {
            get
            {
                return new System.Collections.Generic.List<string>(this.PropertyAdapter.Keys);
            }
        }
        /// <summary>
        /// Exposes the raw delegate, which is null while nothing is subscribed to
        /// ObjectChangedEvent.
        /// </summary>
        public DomainGridObjectEventHandler DxObjectChangedEvent
        {
            get
            {
                return m_ObjectChangedEvent;
            }

        }
        /// <summary>
        /// Exposes the raw delegate, which is null while nothing is subscribed to
        /// ObjectDeletedEvent.
        /// </summary>
        public DomainGridObjectEventHandler DxObjectDeletedEvent
        {
            get
            {
                return m_ObjectDeletedEvent;
            }

        }
        public PnDxTableServiceCollection ChildViewServiceCollection
        {
            get
            {
                return m_ChildViewServiceCollection;
            }
        }
        public PnDxTableServiceCollection TableServiceCollection
        {
            get
            {
                return m_TableServiceCollection;
            }
        }


        /// <summary>
        /// Returns the attribute set, whereas DataElement returns the config object.
        /// </summary>
        public PnDxAttributeSet GetDataElement
        {
            get
            {
                return m_DataElement;
            }
        }
        /// <summary>
        /// Returns the same collection as ChildViewServiceCollection.
        /// </summary>
        public PnDxTableServiceCollection Children
        {
            get
            {
                return m_ChildViewServiceCollection;
            }
        }


        /// <summary>
        /// When the config object or the attribute set is null, the constructor returns at once and
        /// leaves every field at its default, so DataElement is null and IsReadOnly is false.
        /// </summary>
        public PnDxTableServiceObject(IConfigBase virtualSubmodule, PnDxTableServiceCollection tableServiceCollection, PnDxAttributeSet attributeSet)
        {
            if (virtualSubmodule == null)
            {
                return;
            }
            if (attributeSet == null)
            {
                return;
            }
            m_TableServiceCollection = tableServiceCollection;
            // The role is chosen from the config object's runtime type name. "IConfigBase" makes a
            // direct-data-exchange row, "AddressObject" makes an address-object row, and any other
            // name makes a receiver row.
            if (virtualSubmodule.ConfigObjectType.Name == "IConfigBase")
            {
                m_DirectDataExchange = virtualSubmodule;
                m_AddressObject = null;
                m_Receiver = null;
                m_DataElement = attributeSet;
            }
            else if (virtualSubmodule.ConfigObjectType.Name == "AddressObject")
            {
                m_AddressObject = virtualSubmodule;
                m_DirectDataExchange = null;
                m_Receiver = null;
            }
            else
            {
                m_AddressObject = null;
                m_DirectDataExchange = null;
                m_Receiver = virtualSubmodule;
            }
            // The attribute set is stored in every branch, including the first, which already
            // assigned it.
            m_DataElement = attributeSet;
        }

        //IDomainGridObject

        public Boolean IsCategory
        {
            get
            {
                return false;
            }
        }
        public void SetAttributeState(String attributeId, Int64 state)
        { }
        public String GetTooltip(String attributeId)
        {
            return "";
        }
        public void SetTooltip(String attributeId, String toolTipText)
        { }
        public String GetCascadedTooltip(String attributeId)
        {
            return "";
        }
        public long GetAttributeState(String attributeId)
        {
            return 0L;
        }
        /// <summary>
        /// The grid identifies this row by its config object, as chosen by DataElement.
        /// </summary>
        public Object Id
        {
            get
            {
                return DataElement;
            }
        }
        public Object GetAttribute(String attributeId)
        {
            return null;
        }
        public Boolean IsAttributeSupported(String attributeId)
        {
            return true;
        }
        public IDomainGridObject ParentItem
        {
            get
            {
                return null;
            }
        }
        public Boolean IsStructured
        {
            get
            {
                return false;
            }
        }
        public Boolean IsStructureReadOnly
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Only receiver rows are read-only; direct-data-exchange and address-object rows are
        /// editable.
        /// </summary>
        public Boolean IsReadOnly
        {
            get
            {
                if (m_Receiver != null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        public void Delete()
        { }
        public IDomainGridObjectCollection GetChildren(String policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }
        public Boolean IsAttributeReadOnly(String attributeId)
        {
            return false;
        }
        public Boolean IsRoot
        {
            get
            {
                return true;
            }
        }
        public ICommand PrepareChangeCommand()
        {
            return null;
        }
        /// <summary>
        /// The value is not stored; the owning collection is asked to refresh, with -1 passed
        /// instead of a row index.
        /// </summary>
        public void SetStringAttribute(String attributeId, String value)
        {
            m_TableServiceCollection.RefreshGridRow(-1);
        }
        public Type GetAttributeType(String attributeId)
        {
            return null;
        }
        public long ErrorState
        {
            get
            {
                return 0L;
            }
        }
        public Boolean IsEmptyRow
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the hardware structure domain of the interface submodule
        /// </summary>
        public static IConfigBase GetSyncDomainOfInterface(IConfigObject interfaceSubmodule)
        {
            // A null interface submodule throws, while an interface with no linked domains simply
            // yields null.
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }
            // Walks the domains linked to the interface submodule and returns the first one whose
            // type is the hardware-structure domain.
            IConfigObjectCollection domainCollection = interfaceSubmodule.LinkAccess.GetObjectCollection(DeviceItemData.Domains);
            if (domainCollection != null)
            {
                foreach (IConfigBase domain in domainCollection)
                {
                    // PnDomainType is read as a byte with 0 as the fallback. The first domain
                    // whose value equals HwStructure ends the search, so later matches are
                    // ignored.
                    if (((IConfigObject)domain).AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), (byte)0) == Convert.ToByte(AttributeValues.PnDomainType.HwStructure))
                    {
                        return domain;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Every attribute id gets the same one-entry list holding "DX".
        /// </summary>
        public IList GetSupportedAttributeValues(String attributeId)
        {
            return GetDxAttributes();

        }
        private IList GetDxAttributes()
        {
            ArrayList str = new ArrayList();
            str.Add("DX");

            return str;
        }

        /// <summary>
        /// The attribute id is ignored and the same fixed text is returned for every column.
        /// </summary>
        public String GetStringAttribute(String attributeId)
        {
            return GetDxStringAttribute();
        }

        private string GetDxStringAttribute()
        {
            return "Not defined";
        }

        public void SetAttribute(String attributeId, Object value)
        {
        }

        /// <summary>
        /// Precedence follows the constructor's roles: direct data exchange, then address object,
        /// then receiver, otherwise null.
        /// </summary>
        public IConfigBase DataElement
        {
            get
            {
                if (m_DirectDataExchange != null)
                {
                    return m_DirectDataExchange;
                }
                else if (m_AddressObject != null)
                {
                    return m_AddressObject;
                }
                else if (m_Receiver != null)
                {
                    return m_Receiver;
                }
                else
                {
                    return null;
                }
            }
        }

        private DomainGridObjectEventHandler m_ObjectChangedEvent;
        /// <summary>
        /// Explicit add and remove combine delegates into the backing field; removing a handler
        /// that was never added leaves the field unchanged.
        /// </summary>
        public event DomainGridObjectEventHandler ObjectChangedEvent
        {
            add
            {
                m_ObjectChangedEvent = (DomainGridObjectEventHandler)MulticastDelegate.Combine(m_ObjectChangedEvent, value);
            }
            remove
            {
                m_ObjectChangedEvent = (DomainGridObjectEventHandler)MulticastDelegate.Remove(m_ObjectChangedEvent, value);
            }
        }

        /// <summary>
        /// Repeated subscriptions keep the flag set without further effect.
        /// </summary>
        private void Assign()
        {
            if (m_Assigned)
                return;
            m_Assigned = true;
        }

        /// <summary>
        /// Drops the attribute set reference. Because the remove accessor calls this on every
        /// unsubscribe, it runs even while other delete handlers remain attached.
        /// </summary>
        private void Disassign()
        {
            if (m_Assigned == false)
                return;
            m_DataElement = null;
            m_Assigned = false;
        }

        private DomainGridObjectEventHandler m_ObjectDeletedEvent;
        /// <summary>
        /// Adding a handler marks the row as assigned; removing one unassigns it and clears
        /// m_DataElement.
        /// </summary>
        public event DomainGridObjectEventHandler ObjectDeletedEvent
        {
            add
            {
                m_ObjectDeletedEvent = (DomainGridObjectEventHandler)MulticastDelegate.Combine(m_ObjectDeletedEvent, value);

                Assign();
            }
            remove
            {
                m_ObjectDeletedEvent = (DomainGridObjectEventHandler)MulticastDelegate.Remove(m_ObjectDeletedEvent, value);
                Disassign();
            }
        }


        /// <summary>
        /// Each call raises the suspend counter by one.
        /// </summary>
        public void SuspendEvents()
        {
            m_SuspendEventCounter++;
        }

        public void ResumeEvents()
        { }

        private Boolean m_Disposed = false;
        /// <summary>
        /// Only the disposing path does any work, and m_Disposed turns repeated calls into no-ops.
        /// Teardown runs in order: adapter handlers, the adapter cache, the property container, the
        /// child rows and their collection, and finally every reference.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                if (m_Disposed) return;
                foreach (PnDxPropertyAdapter adapter in this.PropertyAdapter.Values)
                {
                    if (adapter != null)
                    {
                        EventHandler<PropertyAdapterUpdateEventArgs> propertyChangedEvent;
                        // Each adapter hands back its current PropertyChanged delegate, which is
                        // then removed from that adapter so it stops holding subscribers.
                        propertyChangedEvent = adapter.GetPropertyChangedEvent();
                        if (propertyChangedEvent != null)
                        {
                            adapter.PropertyChanged -= propertyChangedEvent;
                        }
                    }
                }
                this.PropertyAdapter.Clear();
                m_PropertyAdapter = null;
                if (m_PropertyContainer != null)
                {
                    m_PropertyContainer.Dispose();
                    m_PropertyContainer = null;
                }
                if (m_ChildViewServiceCollection != null)
                {
                    int count = this.m_ChildViewServiceCollection.Count;
                    for (int i = 0; i < count; i++)
                    {
                        PnDxTableServiceObject serviceObject = this.m_ChildViewServiceCollection[i] as PnDxTableServiceObject;
                        if (serviceObject != null)
                        {
                            // Drains this row's own data-binding counter to zero, unhooking
                            // OnChanged, before the child row is disposed; for every child after
                            // the first the counter is already zero.
                            while (m_DataBindingEventsRegisteredCounter > 0)
                            {
                                UnregisterDataBindingEvent();
                            }
                            serviceObject.Dispose();
                        }
                    }
                    // The child collection is detached before it is disposed and its reference is
                    // dropped.
                    m_ChildViewServiceCollection.Detach();
                    m_ChildViewServiceCollection.Dispose();
                    m_ChildViewServiceCollection = null;
                }
                this.m_TableServiceCollection = null;
                this.m_DirectDataExchange = null;
                this.m_DataElement = null;
                this.m_ObjectChangedEvent = null;
                this.m_ObjectDeletedEvent = null;
                this.m_AddressObject = null;
                this.m_Receiver = null;
                this.m_ObjectChangedEventPropertyContainer = null;
                this.m_BasePropertyContainer = null;
                m_Disposed = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // Disposal already ran, so finalization is suppressed.
            GC.SuppressFinalize(this);
        }


        public Object GetService(Type serviceType)
        {
            // For ICoreObject this returns the core object of whichever config object the row
            // holds. A receiver whose attribute set has CurrentItem "IDevice" is special. If it is
            // an interface submodule with a linked VirtualSlave, the first slave's core object is
            // returned. Otherwise the receiver's own CoreObject is returned.
            if (serviceType == typeof(ICoreObject))
            {
                if (m_DirectDataExchange != null)
                    return m_DirectDataExchange.CoreObject;
                if (m_AddressObject != null)
                    return m_AddressObject.CoreObject;
                if (m_Receiver != null)
                {
                    if (GetDataElement.CurrentItem == "IDevice")
                    {
                        if (DeviceItemType.IsInterfaceSubmodule((IConfigObject)m_Receiver))
                        {
                            IConfigObjectCollection deviceItemCollection = ((IConfigObject )m_Receiver).LinkAccess.GetObjectCollection(DeviceItemBaseData.VirtualSlave);
                            if (deviceItemCollection != null && deviceItemCollection.Count > 0)
                            {
                                return deviceItemCollection[0].CoreObject;
                            }
                        }
                        return m_Receiver.CoreObject;
                    }
                    else
                    {
                        return m_Receiver.CoreObject;
                    }
                }
            }
            // The row serves as its own property container. Any other service type, or ICoreObject
            // on a row with no config object, yields null.
            if (serviceType == typeof (IPropertyContainer))
            {
                return this;
            }
            return null;
        }


        public IConfigBase GetConfigBaseObject()
        {
            return null;
        }

        /// <summary>
        /// Only core objects of type DeviceItemBaseData are turned into an IDeviceItem through the
        /// table service's facade; anything else returns null.
        /// </summary>
        public IDeviceItem GetIDeviceItemObject(ICoreObject coreObject)
        {
            if ((coreObject != null) && (coreObject.IsTypeOf("Siemens.Welrator.HwConfiguration.Model.DeviceItemBaseData")))
            {
                return (IDeviceItem)GetServiceCollection().PnDxTableService.GetHwcnBasicsFacade().GetSmartConfigObject(coreObject, typeof(IDeviceItem));
            }
            return null;
        }

        public IDeviceItem GetHeaderModul(ICoreObject dropObject)
        {
            // A null drop object short-circuits to null before the type check.
            if (dropObject == null)
            {
                return null;
            }
            return GetIDeviceItemObject(dropObject);
        }

        public IConfigBase GetDirectDataExchange()
        {
            return m_DirectDataExchange;
        }

        public IConfigBase GetReceiver()
        {
            return m_Receiver;
        }

        public PnDxTableServiceCollection GetServiceCollection()
        {
            return m_TableServiceCollection;
        }

        public void RegisterDataBindingEvent() 
        {
            // Post-increment means only the first registration (0 to 1) hooks OnChanged; for
            // example, a second call moves the count from 1 to 2 and subscribes nothing.
            if (m_DataBindingEventsRegisteredCounter++ == 0) //register events only when necessary
            {
                this.ObjectChangedEvent += (OnChanged);
            }
        }
        public void UnregisterDataBindingEvent() 
        {
            // Pre-decrement means only the call that brings the count from 1 to 0 unhooks
            // OnChanged; for example, going from 2 to 1 leaves the hook in place.
            if (--m_DataBindingEventsRegisteredCounter == 0)
        {
                this.ObjectChangedEvent -= (OnChanged);
            }
        }

        private EventHandler m_ObjectChangedEventPropertyContainer;
        /// <summary>
        /// The first subscriber triggers RegisterDataBindingEvent and removing the last one
        /// triggers UnregisterDataBindingEvent, so the counter moves by one for the whole set of
        /// ObjectChanged subscribers.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add
            {
                if (m_ObjectChangedEventPropertyContainer == null)
                {
                    RegisterDataBindingEvent();
                }
                m_ObjectChangedEventPropertyContainer += (value);
            }

            remove
            {
                if (m_ObjectChangedEventPropertyContainer != null)
                {
                    m_ObjectChangedEventPropertyContainer -= (value);
                    if (m_ObjectChangedEventPropertyContainer == null)
                    {
                        UnregisterDataBindingEvent();
                    }
                }
            }

        }
        /// <summary>
        /// Forwards a grid change to ObjectChanged subscribers, sending this row as the sender and
        /// empty EventArgs.
        /// </summary>
        private void OnChanged(Object sender, DomainGridObjectEventArgs e)
        {
            // Copying the delegate into a local first means the null check and the call see the
            // same invocation list, even if a handler is removed in between.
            EventHandler DataBindingChangedEventHandler = m_ObjectChangedEventPropertyContainer;
            if (DataBindingChangedEventHandler != null)
            {
                DataBindingChangedEventHandler(this, new EventArgs());
            }
        }

        public Object GetPropertyValue()
        {
            return null;
        }


        /// <summary>
        /// Returns -1 when the associated grid is not an IDomainGrid or the scroll command is
        /// cancelled, and 0 otherwise. The method also returns 0 without acting when the table
        /// service, its grid context or the associated grid is missing.
        /// </summary>
        public Int32 SetSelectionCommand(IConfigObject dxMark)
        {
            if (m_TableServiceCollection.PnDxTableService != null
                && m_TableServiceCollection.PnDxTableService.GetDomainGridContext() != null
                && m_TableServiceCollection.PnDxTableService.GetDomainGridContext().AssociatedDomainGrid != null)
            {
                Siemens.Automation.DomainServices.DomainGrid.IDomainGrid domainGrid = m_TableServiceCollection.PnDxTableService.GetDomainGridContext().AssociatedDomainGrid as Siemens.Automation.DomainServices.DomainGrid.IDomainGrid;
                if (domainGrid == null)
                {
                    return -1;
                }
                // The DomainGrid.ScrollToGridItem command receives this row both as a
                // CoreObjectSelection of its config object and as the "GridItem" argument, with
                // "SetSelection" set to "true".
                ICommand command = m_TableServiceCollection.PnDxTableService.GetCommandProcessor().CreateCommand("DomainGrid.ScrollToGridItem");
                command.CommandTarget = domainGrid;
                CoreObjectSelection selectedGridItem = new CoreObjectSelection(this.DataElement.CoreObject, null);
                command.CommandObjects = new ArrayList(1);
                command.CommandObjects.Add(selectedGridItem);
                command.Arguments.Add("GridItem", this);
                command.Arguments.Add("SetSelection", "true");

                if (m_TableServiceCollection.PnDxTableService.GetCommandProcessor().Execute(command).CommandResult.ReturnCode == CommandReturnCodes.Cancelled)
                {
                    return -1;
                }
                IServiceProvider domainGridServiceProvider = domainGrid as IServiceProvider;
                if (domainGridServiceProvider != null)
                {
                    // The grid's local selection provider is stored on the table service and then
                    // read back through it for the selection steps.
                    m_TableServiceCollection.PnDxTableService.SetServiceProviderObject(domainGridServiceProvider.GetService(
                        typeof(ILocalSelectionProvider)) as ILocalSelectionProvider);

                    if (m_TableServiceCollection.PnDxTableService.GetServiceProviderObject() != null)
                    {
                        // The same list instance is handed to the provider empty first, and again
                        // after the new selection is added to it.
                        IList components = new ArrayList();

                        m_TableServiceCollection.PnDxTableService.GetServiceProviderObject().SetSelectedComponents(components);
                        CoreObjectSelection selection;
                        // With no dxMark the row's own core object is selected; otherwise the
                        // mark's core object is selected. Either way the parent is passed
                        // alongside it.
                        if (dxMark == null)
                        {
                            selection = new CoreObjectSelection(this.DataElement.CoreObject, this.DataElement.CoreObject.GetParent());
                        }
                        else
                        {
                            selection = new CoreObjectSelection(dxMark.ConfigObject.CoreObject, dxMark.ConfigObject.CoreObject.GetParent());
                        }
                        components.Add(selection);
                        m_TableServiceCollection.PnDxTableService.GetServiceProviderObject().SetSelectedComponents(components);

                        // Focus moves to the grid control only after the selection has been set.
                        if (domainGrid.GetBaseControl() != null)
                        {
                            domainGrid.GetBaseControl().Focus();
                        }
                    }
                }
            }

            return 0;
        }

    }
}
