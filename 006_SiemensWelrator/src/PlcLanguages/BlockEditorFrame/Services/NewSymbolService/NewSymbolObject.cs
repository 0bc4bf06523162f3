/*
 * Holds one symbol being defined for a block editor (name, section, address, data type, tag table,
 * comment), tracks which of these are invalid, and exposes the values to a domain grid through
 * string-keyed property adapters. Validity setters raise IsValidChanged, and address reservation
 * goes through the owning INewSymbolService only for block-interface sections. UpdateProperties
 * records attribute ids between a suspend and a resume, and the resume raises ObjectChangedEvent.
 * OnChanged is attached to that event once the first IPropertyContainer.ObjectChanged handler
 * arrives; it forwards to those listeners and refreshes the adapters named in the event. The
 * IServiceProvider side returns this same instance for the three grid interfaces.
 */
using System.Linq;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Lang.Block.CompilerInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities;
using Enumeration = Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Enumeration;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService
{
    /// <summary>
    /// Most IDomainGridObject members return fixed values or do nothing; only string get and set of
    /// attributes do real work, by routing through the property adapters.
    /// </summary>
    public sealed class NewSymbolObject : INewSymbolObject, IDomainGridObject, IDomainGridObjectEvents, IPropertyContainer, IServiceProvider
    {
        readonly INewSymbolService m_Service;
        readonly IIdent m_Ident;

        /// <summary>
        /// One bit per property that currently fails validation, so several can be invalid at once;
        /// for example an invalid Name and Address give 1 | 8 = 9.
        /// </summary>
        [Flags]
        enum InvalidProperties
        {
            None = 0,
            Name = 1,
            Section = 2,
            Datatype = 4,
            Address = 8
        }
        /// <summary>
        /// Starts at None, so a new object counts as valid until a validity setter marks something
        /// invalid.
        /// </summary>
        InvalidProperties m_InvalidProperties = InvalidProperties.None;
        string m_Address;
        /// <summary>
        /// Nesting depth of suspend calls; delayed events are fired only when a resume brings it
        /// back to zero.
        /// </summary>
        int m_SuspendEventCounter;
        /// <summary>
        /// Set when a change is recorded while events are suspended, cleared just before the change
        /// event fires and when the last change handler is removed.
        /// </summary>
        bool m_ChangedEventDelayed;
        bool m_DeletedEventDelayed = false;
        bool m_AllAttributesModified;
        /// <summary>
        /// Attribute ids gathered between suspend and resume; created on the first UpdateProperties
        /// call and emptied after each flush.
        /// </summary>
        StringCollection m_ModifiedAttributes;
        Dictionary<string, IPropertyAdapterRaiseEvent> m_PropertyAdapters;

        /// <summary>
        /// Both arguments are required. The defaults give an undefined operand type rather than
        /// null, so AddressType, ReserveAddress and InitializeAddress can read DataType.TypeClass
        /// right away.
        /// </summary>
        public NewSymbolObject(INewSymbolService newSymbolService, IIdent ident)
        {
            if (newSymbolService == null)
            {
                throw new System.ArgumentNullException(nameof(newSymbolService));
            }
            if (ident == null)
            {
                throw new System.ArgumentNullException(nameof(ident));
            }

            m_Service = newSymbolService;
            m_Ident = ident;

            PossibleTagTables = new List<ICoreObject>();
            Comment = string.Empty;
            DataType = TypeSystemUtilities.CreateUndefOperandSoftwareType();
            Address = string.Empty;
            Name = string.Empty;
        }

        public event EventHandler IsValidChanged;

        public INewSymbolService Service => m_Service;

        public IIdent Ident => m_Ident;

        /// <summary>
        /// True only while no bit in m_InvalidProperties is set.
        /// </summary>
        public bool IsValid => m_InvalidProperties == InvalidProperties.None;

        public bool IsValidName
        {
            get
            {
                return !m_InvalidProperties.HasAnyFlag(InvalidProperties.Name);
            }
            set
            {
                // A set bit means invalid, so the flag is updated with the negated value;
                // IsValidChanged is raised on every set, even when the flag did not change.
                Enumeration.UpdateFlag(ref m_InvalidProperties, InvalidProperties.Name, !value);
                OnIsValidChanged();
            }
        }

        public bool IsValidAddress
        {
            get
            {
                return !m_InvalidProperties.HasAnyFlag(InvalidProperties.Address);
            }
            set
            {
                Enumeration.UpdateFlag(ref m_InvalidProperties, InvalidProperties.Address, !value);
                OnIsValidChanged();
            }
        }

        public bool IsValidDatatype
        {
            get
            {
                return !m_InvalidProperties.HasAnyFlag(InvalidProperties.Datatype);
            }
            set
            {
                Enumeration.UpdateFlag(ref m_InvalidProperties, InvalidProperties.Datatype, !value);
                OnIsValidChanged();
            }
        }

        public bool IsValidSection
        {
            get
            {
                return !m_InvalidProperties.HasAnyFlag(InvalidProperties.Section);
            }
            set
            {
                Enumeration.UpdateFlag(ref m_InvalidProperties, InvalidProperties.Section, !value);
                OnIsValidChanged();
            }
        }

        public string Name { get; set; }

        public Section Section { get; set; }

        public string Address
        {
            get
            {
                return m_Address;
            }
            set
            {
                m_Address = value;
            }
        }

        public ISplSwType DataType { get; set; }

        /// <summary>
        /// Derived from the data type: counters map to counter addresses, timers to timer
        /// addresses, and every other class, including an undefined type, maps to memory addresses.
        /// </summary>
        public AddressType AddressType
        {
            get
            {
                switch (DataType.TypeClass)
                {
                    case TypeClass.Counter:
                        return AddressType.CounterAddress;

                    case TypeClass.Timer:
                        return AddressType.TimerAddress;

                    default:
                        return AddressType.MemoryAddress;
                }
            }
        }

        public ICoreObject TagTable { get; set; }

        public string Comment { get; set; }

        public IEnumerable<Section> PossibleSections { get; set; }

        public IEnumerable<ICoreObject> PossibleTagTables { get; set; }

        public PossibleTypes PossibleTypes { get; set; }

        /// <summary>
        /// Does nothing while any property is invalid. Only the five block-interface sections
        /// reserve an address; the type class name is passed as a string.
        /// </summary>
        public void ReserveAddress()
        {
            if (!IsValid)
                return;

            switch (Section)
            {
                case Section.Input:
                case Section.Output:
                case Section.InOut:
                case Section.Static:
                case Section.Temp:
                    Service.ReserveAddress(Address, DataType.TypeClass.ToString());
                    break;
            }
        }

        /// <summary>
        /// Unlike ReserveAddress there is no validity check here, so an address is released for the
        /// same five sections whatever the flags say.
        /// </summary>
        public void UnreserveAddress()
        {
            switch (Section)
            {
                case Section.Input:
                case Section.Output:
                case Section.InOut:
                case Section.Static:
                case Section.Temp:
                    Service.UnreserveAddress(Address, DataType.TypeClass.ToString());
                    break;
            }
        }

        /// <summary>
        /// For a global section the current tag table is kept if it is in PossibleTagTables;
        /// otherwise the first possible table is taken, or null if the list is empty. Non-global
        /// sections never carry a tag table.
        /// </summary>
        public void InitializeTagTable()
        {
            if (Section.IsGlobal())
            {
                if (!PossibleTagTables.Contains(TagTable))
                {
                    TagTable = PossibleTagTables.FirstOrDefault();
                }
            }
            else
            {
                TagTable = null;
            }
        }

        /// <summary>
        /// Prefers an address fitting the ident. Failing that, interface sections keep the typed
        /// address if it belongs to the chosen section, or take the next unused one. An undefined
        /// or unknown data type, or no free address, leaves Address unchanged. Other sections clear
        /// it.
        /// </summary>
        public void InitializeAddress()
        {
            if (!TryInitializeAddressFromIdent())
            {
                switch (Section)
                {
                    case Section.Input:
                    case Section.Output:
                    case Section.InOut:
                    case Section.Static:
                    case Section.Temp:

                        // An undefined type class skips the lookup entirely, and the data type
                        // service may still return null for a name it does not know.
                        var dataType = DataType.TypeClass != TypeClass.Undef ? Service.DataTypeService.GetDataType(DataType.Name) : null;

                        if (dataType != null)
                        {
                            var desiredAddressDescr = Service.AddressService.GetAddressDescriptor(Address, dataType);

                            // The typed address is kept only if it parses for this data type and
                            // its section matches; for example an address that resolves to Output
                            // while Section is Input falls through to the next unused address.
                            if (desiredAddressDescr != null && Service.AddressService.GetAddressSection(desiredAddressDescr) == Section)
                            {
                                Service.ReservedAddresses.Add(desiredAddressDescr, dataType);
                            }
                            else
                            {
                                // Get the next address for the selected datatype
                                var nextAddr = Service.AddressService.GetNextUnusedAddresses(Section.ToAddressType(), new[] { dataType }).SingleOrDefault();
                                // SingleOrDefault is used because one data type is requested; a
                                // null result leaves the previous Address text in place.
                                if (nextAddr != null)
                                {
                                    Service.ReservedAddresses.Add(nextAddr, dataType);
                                    Address = Service.AddressService.GetAddressString(nextAddr);
                                }
                            }
                        }

                        break;

                    default:
                        Address = string.Empty;
                        break;
                }
            }

            // Runs on every path, including when the ident supplied the address, so the grid
            // always refreshes the Address cell.
            UpdateProperties(nameof(Address));
        }


        /// <summary>
        /// The keys are the grid's attribute ids and are case-sensitive: nameof matches Name,
        /// Section, Address and Comment, but the data type and tag table entries must be looked up
        /// as "Datatype" and "Tagtable".
        /// </summary>
        private Dictionary<string, IPropertyAdapterRaiseEvent> CreatePropertyAdapters()
        {
            return new Dictionary<string, IPropertyAdapterRaiseEvent>
            {
                ["Name"] = new NamePropertyAdapter(this),
                ["Section"] = new SectionPropertyAdapter(this),
                ["Address"] = new AddressPropertyAdapter(this),
                ["Datatype"] = new DataTypePropertyAdapter(this),
                ["Tagtable"] = new TagTablePropertyAdapter(this),
                ["Comment"] = new CommentPropertyAdapter(this),
            };
        }

        private void OnIsValidChanged()
        {
            IsValidChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true and sets Address only when the service finds an address from the ident that
        /// fits the current section and data type.
        /// </summary>
        private bool TryInitializeAddressFromIdent()
        {
            var desiredAddress = Service.IdentAddressAccess.TryGetAddressIfFitting(Ident, Section, DataType);

            if (desiredAddress != null)
            {
                Address = desiredAddress;
                return true;
            }

            return false;
        }

        #region IDomainGridObject

        private event DomainGridObjectEventHandler m_ObjectChangedEvent4DomainGridObject;
        private event DomainGridObjectEventHandler m_ObjectDeletedEvent4DomainGridObject;
        private event EventHandler m_ObjectChangedEvent4PropertyContainer;

        /// <summary>
        /// Builds the adapter dictionary on first use and then reuses it, so each adapter instance
        /// lives as long as this object.
        /// </summary>
        private Dictionary<string, IPropertyAdapterRaiseEvent> PropertyAdapters
        {
            get
            {
                if (m_PropertyAdapters == null)
                {
                    m_PropertyAdapters = CreatePropertyAdapters();
                }

                return m_PropertyAdapters;
            }
        }

        /// <summary>
        /// Notifies container listeners first, then raises PropertyChanged on the adapter of each
        /// listed attribute. A tag table change also refreshes Section and Address, and a null
        /// attribute list refreshes every adapter. For example, UpdateProperties("Address") ends
        /// with only the Address adapter refreshed.
        /// </summary>
        private void OnChanged(object sender, DomainGridObjectEventArgs e)
        {
            if (m_ObjectChangedEvent4PropertyContainer != null)
            {
                m_ObjectChangedEvent4PropertyContainer(this, new EventArgs());
            }

            if (e.Attributes != null)
            {
                foreach (string attributeId in e.Attributes)
                {
                    if (PropertyAdapters.TryGetValue(attributeId, out var propertyAdapter))
                    {
                        if (propertyAdapter != null)
                            propertyAdapter.RaisePropertyChanged();
                    }

                    if (attributeId == "Tagtable")
                    {
                        PropertyAdapters.TryGetValue(nameof(Section), out propertyAdapter);
                        if (propertyAdapter != null)
                            propertyAdapter.RaisePropertyChanged();

                        PropertyAdapters.TryGetValue(nameof(Address), out propertyAdapter);
                        if (propertyAdapter != null)
                            propertyAdapter.RaisePropertyChanged();
                    }
                }
            }
            else
            {
                foreach (var propertyAdapter in PropertyAdapters.Values)
                {
                    if (propertyAdapter != null)
                        propertyAdapter.RaisePropertyChanged();
                }
            }
        }

        /// <summary>
        /// Register for the data binding event
        /// </summary>
        public void RegisterDataBindingEvent()
        {
            // Reference count so OnChanged is attached only once, however many callers register;
            // each registration needs a matching unregistration.
            if (m_DataBindingEventsRegisteredCounter++ == 0)
            {
                ((IDomainGridObjectEvents)this).ObjectChangedEvent += OnChanged;
            }
        }

        public void UnregiserDataBindingEvent()
        {
            // Detaches OnChanged only when the last registration is undone.
            if (--m_DataBindingEventsRegisteredCounter == 0)
            {
                ((IDomainGridObjectEvents)this).ObjectChangedEvent -= OnChanged;
            }
        }

        /// <summary>
        /// The first container handler turns on data binding and removing the last one turns it
        /// off, so OnChanged runs only while someone is listening.
        /// </summary>
        event EventHandler IPropertyContainer.ObjectChanged
        {
            add
            {
                if (m_ObjectChangedEvent4PropertyContainer == null)
                {
                    RegisterDataBindingEvent();
                }

                m_ObjectChangedEvent4PropertyContainer += value;
            }
            remove
            {
                if (m_ObjectChangedEvent4PropertyContainer != null)
                {
                    m_ObjectChangedEvent4PropertyContainer -= value;

                    if (m_ObjectChangedEvent4PropertyContainer == null)
                    {
                        UnregiserDataBindingEvent();
                    }
                }
            }
        }

        IList<string> IPropertyContainer.Properties =>
            // Return a copy to avoid changes
            new List<string>(PropertyAdapters.Keys);

        /// <summary>
        /// An unknown property name yields null instead of throwing.
        /// </summary>
        IPropertyAdapter IPropertyContainer.this[string name]
        {
            get
            {
                return PropertyAdapters.TryGetValue(name, out var propertyAdapter) ? propertyAdapter : null;
            }
        }

        long m_DataBindingEventsRegisteredCounter;

        #region IDomainGridObjectEvents

        /// <summary>
        /// When the last change handler goes away, a pending delayed change is dropped rather than
        /// fired later.
        /// </summary>
        event DomainGridObjectEventHandler IDomainGridObjectEvents.ObjectChangedEvent
        {
            add
            {
                m_ObjectChangedEvent4DomainGridObject += value;
            }
            remove
            {
                m_ObjectChangedEvent4DomainGridObject -= value;
                if (m_ObjectChangedEvent4DomainGridObject == null)
                {
                    m_ChangedEventDelayed = false;
                }
            }
        }

        /// <summary>
        /// Likewise, removing the last delete handler drops a pending delete notification.
        /// </summary>
        event DomainGridObjectEventHandler IDomainGridObjectEvents.ObjectDeletedEvent
        {

            add
            {
                m_ObjectDeletedEvent4DomainGridObject += value;
            }
            remove
            {
                m_ObjectDeletedEvent4DomainGridObject -= value;
                if (m_ObjectDeletedEvent4DomainGridObject == null)
                {
                    m_DeletedEventDelayed = false;
                }
            }
        }

        /// <summary>
        /// Calls nest; every suspend must be paired with a resume or delayed events never fire.
        /// </summary>
        void IDomainGridObjectEvents.SuspendEvents()
        {
            SuspendEventsCore();
        }

        void IDomainGridObjectEvents.ResumeEvents()
        {
            ResumeEventsCore();
        }

        #endregion IDomainGridObjectEvents

        #region IDomainGridObject

        void IDomainGridObject.Delete()
        {
        }

        long IDomainGridObject.ErrorState
        {
            get
            {
                return 0;
            }
        }

        object IDomainGridObject.GetAttribute(string attributeId)
        {
            return 0;
        }

        long IDomainGridObject.GetAttributeState(string attributeId)
        {
            return 0;
        }

        public Type GetAttributeType(string attributeId)
        {
            return null;
        }

        IDomainGridObjectCollection IDomainGridObject.GetChildren(string policy, IDomainGridObjectCollectionContext domainGridContext)
        {
            return null;
        }

        /// <summary>
        /// Reads the adapter's value and formats it with the adapter's TypeConverter; an unknown
        /// attribute id gives an empty string.
        /// </summary>
        string IDomainGridObject.GetStringAttribute(string attributeId)
        {
            if (PropertyAdapters.TryGetValue(attributeId, out var propertyAdapter))
            {
                return propertyAdapter.TypeConverter.ConvertToString(propertyAdapter.PropertyValue);
            }
            return string.Empty;
        }

        System.Collections.IList IDomainGridObject.GetSupportedAttributeValues(string attributeId)
        {
            return null;
        }

        string IDomainGridObject.GetTooltip(string attributeId)
        {
            return null;
        }

        string IDomainGridObject.GetCascadedTooltip(string attributeId)
        {
            return null;
        }

        object IDomainGridObject.Id => 0;

        bool IDomainGridObject.IsAttributeReadOnly(string attributeId)
        {
            return false;
        }

        bool IDomainGridObject.IsAttributeSupported(string attributeId)
        {
            return true;
        }

        bool IDomainGridObject.IsCategory => false;

        bool IDomainGridObject.IsReadOnly => false;

        bool IDomainGridObject.IsRoot => false;

        bool IDomainGridObject.IsStructureReadOnly => false;

        bool IDomainGridObject.IsStructured => false;

        IDomainGridObject IDomainGridObject.ParentItem => null;

        bool IDomainGridObject.IsEmptyRow => false;

        void IDomainGridObject.SetAttribute(string attributeId, object value)
        {
        }

        void IDomainGridObject.SetAttributeState(string attributeId, long state)
        {
        }

        /// <summary>
        /// Parses the text with the adapter's TypeConverter and stores it through the adapter;
        /// unknown attribute ids are ignored.
        /// </summary>
        void IDomainGridObject.SetStringAttribute(string attributeId, string value)
        {
            if (PropertyAdapters.TryGetValue(attributeId, out var propertyAdapter))
            {
                propertyAdapter.PropertyValue = propertyAdapter.TypeConverter.ConvertFromString(value);
            }
        }

        void IDomainGridObject.SetTooltip(string attributeId, string tooltipText)
        {
        }
        #endregion IDomainGridObject

        #endregion IDomainGridObject

        #region IServiceProvider
        /// <summary>
        /// Returns the same instance for the three grid interfaces and null for any other type,
        /// INewSymbolObject included.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IDomainGridObject))
            {
                return this;
            }

            if (serviceType == typeof(IDomainGridObjectEvents))
            {
                return this;
            }
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }

            return null;
        }
        #endregion IServiceProvider

        #region DomainGridObjectEvents

        private void SuspendEventsCore()
        {
            m_SuspendEventCounter++;
        }

        /// <summary>
        /// Only the resume that brings the counter to zero flushes; the pending change is fired
        /// with the gathered ids, then a pending delete.
        /// </summary>
        private void ResumeEventsCore()
        {
            m_SuspendEventCounter--;
            if (m_SuspendEventCounter == 0)
            {
                if (m_ChangedEventDelayed)
                {
                    if (m_AllAttributesModified)
                    {
                        // clear attributes name now because  "OnChanged" could set  m_ChangedEventDelayed to true again
                        m_ChangedEventDelayed = false;
                        m_ObjectChangedEvent4DomainGridObject?.Invoke(this, new DomainGridObjectEventArgs(this, m_ModifiedAttributes));
                    }
                    else
                    {
                        // clear attributes name now because  "OnChanged" could set  m_ChangedEventDelayed to true again
                        m_ChangedEventDelayed = false;
                        m_ObjectChangedEvent4DomainGridObject?.Invoke(this, new DomainGridObjectEventArgs(this, m_ModifiedAttributes));
                    }
                    // Emptied only after the handlers have run, so they see the full id list while
                    // handling the event and the next batch starts empty.
                    m_ModifiedAttributes.Clear();
                }

                if (m_DeletedEventDelayed)
                {
                    // Cleared before invoking for the same reason as the change flag: a handler
                    // may start a new delayed cycle.
                    m_DeletedEventDelayed = false;
                    m_ObjectDeletedEvent4DomainGridObject?.Invoke(this, new DomainGridObjectEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Wraps the change in its own suspend and resume. With no outer suspend the change event
        /// fires immediately; inside a SuspendEvents block the ids pile up and fire once. For
        /// example, suspend, UpdateProperties("Name"), UpdateProperties("Address"), resume moves
        /// the counter 1→2→1→2→1→0 and raises one event carrying Name and Address.
        /// </summary>
        public void UpdateProperties(params string[] attributeIds)
        {
            SuspendEventsCore();
            m_AllAttributesModified = true;
            m_ChangedEventDelayed = true;
            // Any pending delete flag is cleared here, so the flush this call triggers raises only
            // a change event.
            m_DeletedEventDelayed = false;
            if (m_ModifiedAttributes == null)
            {
                m_ModifiedAttributes = new StringCollection();
            }

            // A null argument adds no ids, but the change event is still raised with the ids
            // gathered so far.
            if (attributeIds != null)
            {
                m_ModifiedAttributes.AddRange(attributeIds);
            }

            ResumeEventsCore();
        }
        #endregion DomainGridObjectEvents
    }
}
