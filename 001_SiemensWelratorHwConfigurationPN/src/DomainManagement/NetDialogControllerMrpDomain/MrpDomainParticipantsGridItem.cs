/*
 * This is the abstract base of a row of the MRP participants grid. The constructor reads the
 * interface's MRP role once and builds four thin property adapters bound to the interface core
 * object. Each adapter is read-only when the row is, and all of them share one undo description.
 * The getters read the interface attributes directly, except for the role, which comes from the
 * cached value. The role and ring-port setters write the attribute and then raise
 * ParticipantsGridRebuildRequested. The domain setter writes nothing and raises both events.
 * Subclasses adjust the behaviour by overriding the virtual handlers and properties.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.NetDialogControllerMrpDomain
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Model;
    using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// A row of the participants grid of an MRP domain: one interface with its MRP domain, its MRP role and its
    /// two ring ports, each shown and edited through a property adapter that reads and writes the interface.
    /// </summary>
    internal abstract class MrpDomainParticipantsGridItem
    {
        /// <summary>
        /// These are the names of the interface attributes holding the role (stored as uint) and
        /// the ring port texts.
        /// </summary>
        private const string s_MrpRoleAttribute = "PnMrpRole";
        private const string s_RingPort1Attribute = "PnMrpRingPort1";
        private const string s_RingPort2Attribute = "PnMrpRingPort2";

        /// <summary>
        /// The fields are protected so that subclasses can reach the ring-port adapters, which have
        /// no public property.
        /// </summary>
        protected readonly PropertyAdapterBase m_PropertyAdapterMrpDomain;
        protected readonly PropertyAdapterBase m_PropertyAdapterMrpRole;
        protected readonly PropertyAdapterBase m_PropertyAdapterMrpRingPort1;
        protected readonly PropertyAdapterBase m_PropertyAdapterMrpRingPort2;

        protected MrpDomainParticipantsGridItem(IConfigBase interfaceSubmodule, string name, bool isReadOnly)
        {
            // These three must be set before CreateAdapter runs, because it reads
            // InterfaceSubmodule and IsReadOnly.
            InterfaceSubmodule = interfaceSubmodule;
            Name = name;
            IsReadOnly = isReadOnly;
            // The role is read only once here; an absent attribute gives 0 cast to the enum.
            // Afterwards only SetHandlerMrpRole updates the cached value.
            PnMrpRoleType = (AttributeValues.PnMrpRole)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>(s_MrpRoleAttribute, new AttributeAccessCode(), 0);
            // The adapter names double as the first word of the undo texts built by
            // ParticipantsGridDescriptionProvider.
            m_PropertyAdapterMrpDomain = CreateAdapter("MrpDomainChanged", typeof(object), GetHandlerMrpDomain, SetHandlerMrpDomain);
            m_PropertyAdapterMrpRole = CreateAdapter("MrpRoleChanged", typeof(string), GetHandlerMrpRole, SetHandlerMrpRole);
            // The ring-port getters go through the virtual properties, so an override of Ringport1
            // or Ringport2 also changes what the adapter shows.
            m_PropertyAdapterMrpRingPort1 = CreateAdapter("MrpRingPort1Changed", typeof(string), info => Ringport1, SetHandlerRingPort1);
            m_PropertyAdapterMrpRingPort2 = CreateAdapter("MrpRingPort2Changed", typeof(string), info => Ringport2, SetHandlerRingPort2);
        }

        /// <summary>Raised when a change of the row needs the participants grid built anew.</summary>
        public event System.EventHandler ParticipantsGridRebuildRequested;

        /// <summary>Raised when the row's domain changed, so that the grid of the rings is shown anew.</summary>
        public event System.EventHandler RingsGridRefreshRequested;

        public IConfigBase InterfaceSubmodule { get; }

        public string Name { get; }

        public bool IsReadOnly { get; }

        /// <summary>The MRP role of the interface as the row last read or set it.</summary>
        public AttributeValues.PnMrpRole PnMrpRoleType { get; protected set; }

        public IPropertyAdapter MrpDomainAdapter => m_PropertyAdapterMrpDomain;

        public IPropertyAdapter MrpRoleAdapter => m_PropertyAdapterMrpRole;

        public virtual string Ringport1
        {
            // The getter reads the attribute itself and gives an empty string when it is unset.
            get => InterfaceSubmodule.AttributeAccess.GetAnyAttribute(s_RingPort1Attribute, new AttributeAccessCode(), string.Empty);
            // The setter assigns the adapter's PropertyValue rather than writing the attribute
            // directly.
            set => m_PropertyAdapterMrpRingPort1.PropertyValue = value;
        }

        public virtual string Ringport2
        {
            get => InterfaceSubmodule.AttributeAccess.GetAnyAttribute(s_RingPort2Attribute, new AttributeAccessCode(), string.Empty);
            set => m_PropertyAdapterMrpRingPort2.PropertyValue = value;
        }

        /// <summary>
        /// By default this follows the row's read-only flag.
        /// </summary>
        public virtual bool IsRingportsComboBoxReadonly => IsReadOnly;

        /// <summary>The roles the interface supports, with their display names.</summary>
        public virtual Dictionary<AttributeValues.PnMrpRole, string> SupportedMrpRoles =>
            new[] { AttributeValues.PnMrpRole.NotInRing, AttributeValues.PnMrpRole.Client, AttributeValues.PnMrpRole.Manager, AttributeValues.PnMrpRole.ManagerAuto }
                .ToDictionary(role => role, role => role.ToString());

        /// <summary>The MRP domain the interface belongs to, or null.</summary>
        protected virtual object GetHandlerMrpDomain(PropertyAdapterBase info)
        {
            // This returns the first linked domain whose PnDomainType byte is the media-redundancy
            // type, with 0 read when the attribute is absent; it returns null when there is none.
            return InterfaceSubmodule.ConfigObject.LinkAccess.GetObjectCollection((int)DeviceItemData.Domains)
                .FirstOrDefault(domain => domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", new AttributeAccessCode(), 0) == (byte)AttributeValues.PnDomainType.DomainTypeMediaRedundancy);
        }

        protected virtual object GetHandlerMrpRole(PropertyAdapterBase info)
        {
            return PnMrpRoleType;
        }

        protected virtual void SetHandlerMrpDomain(PropertyAdapterBase adapter, object value)
        {
            // The value is ignored: the grid is rebuilt first, then the rings grid is refreshed.
            RebuildParticipantsGrid();
            RefreshRingsGridWhenMrpDomainChanged();
        }

        protected virtual void SetHandlerMrpRole(PropertyAdapterBase adapter, object value)
        {
            // The value's text is parsed case-insensitively, so "manager" gives Manager. A text
            // naming no role makes Enum.Parse throw, and a null value fails on ToString.
            AttributeValues.PnMrpRole role = (AttributeValues.PnMrpRole)System.Enum.Parse(typeof(AttributeValues.PnMrpRole), value.ToString(), true);
            // The role is written as uint, as the constructor reads it, and the cache is updated
            // only after the write.
            InterfaceSubmodule.AttributeAccess.SetAnyAttribute(s_MrpRoleAttribute, (uint)role);
            PnMrpRoleType = role;
            RebuildParticipantsGrid();
        }

        protected virtual void SetHandlerRingPort1(PropertyAdapterBase adapter, object value)
        {
            // Null becomes an empty string, matching the getter's default.
            InterfaceSubmodule.AttributeAccess.SetAnyAttribute(s_RingPort1Attribute, value?.ToString() ?? string.Empty);
            RebuildParticipantsGrid();
        }

        protected virtual void SetHandlerRingPort2(PropertyAdapterBase adapter, object value)
        {
            InterfaceSubmodule.AttributeAccess.SetAnyAttribute(s_RingPort2Attribute, value?.ToString() ?? string.Empty);
            RebuildParticipantsGrid();
        }

        /// <summary>The texts of the undo entry of a change made in the row.</summary>
        protected virtual void ParticipantsGridDescriptionProvider(PropertyAdapterBase propertyAdapter, ICommand command, out MultiLanguageString simpleDescription, out MultiLanguageString detailedDescription, out MultiLanguageString tooltipText)
        {
            // All three texts are equal: the adapter's name, a space and the row's name, for
            // example "MrpRoleChanged " followed by Name.
            simpleDescription = detailedDescription = tooltipText = new MultiLanguageString(propertyAdapter.PropertyName + " " + Name);
        }

        protected void RebuildParticipantsGrid()
        {
            // With no subscriber, nothing happens.
            ParticipantsGridRebuildRequested?.Invoke(this, System.EventArgs.Empty);
        }

        protected void RefreshRingsGridWhenMrpDomainChanged()
        {
            RingsGridRefreshRequested?.Invoke(this, System.EventArgs.Empty);
        }

        private PropertyAdapterBase CreateAdapter(string name, System.Type type, GetPropertyCallback getHandler, SetPropertyCallback setHandler)
        {
            // The lambda casts the adapter back and forwards to the virtual description provider,
            // so subclasses can change the undo texts for every adapter of the row.
            return new ThinPropertyAdapter(this, InterfaceSubmodule.CoreObject)
            {
                PropertyName = name,
                PropertyType = type,
                ReadOnly = IsReadOnly,
                GetHandler = getHandler,
                SetHandler = setHandler,
                DescriptionProvider = (IPropertyAdapter adapter, ICommand command, out MultiLanguageString simple, out MultiLanguageString detailed, out MultiLanguageString tooltip) =>
                    ParticipantsGridDescriptionProvider((PropertyAdapterBase)adapter, command, out simple, out detailed, out tooltip)
            };
        }
    }
}
