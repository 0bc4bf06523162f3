/*
 * Shows one interface member of a block as a read-only set of named properties. Either constructor
 * fixes the member and its browsable wrapper, builds one getter-backed adapter per advertised
 * name, and then fetches the member's structure-item property container. Name lookups are served
 * by those adapters, except names carrying the IStructureItem prefix, which go to the structure
 * container. IpiPropertyAdapter runs its getter on every read and rejects writes.
 * IpiCommentPropertyAdapter adds a change notification when the editing culture switches. Offsets
 * are shown as byte.bit, summed from relative bit offsets up the parent chain.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.StructureProvider;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;

namespace Siemens.Welrator.PlcLanguages.BlockInterface.Ipi
{
    class BrowsableIpiMemberPropertyContainer : IPropertyContainer
    {
        /// <summary>
        /// The member that every IpiMember-based adapter reads from; both constructors assign it
        /// before any adapter is built.
        /// </summary>
        private readonly IpiMember m_InterfaceMember;
        /// <summary>
        /// Browsable wrapper of the same member, read by the Icon, FinalIcon and DisplayReadOnly
        /// adapters.
        /// </summary>
        private readonly UnifiedBrowsable m_InterfaceMemberAdapter;
        /// <summary>
        /// Holds one adapter per advertised name; FindAdapter searches it linearly and returns the
        /// first match.
        /// </summary>
        private readonly IList<IPropertyAdapter> m_Adapters;

        /// <summary>
        /// Names advertised by Properties. These are the same ten names CreatePropertyAdapter
        /// registers, so a name added to only one list is either advertised with no adapter behind
        /// it (lookup returns null) or reachable but never listed.
        /// </summary>
        private static readonly IList<String> s_adapterNames = new List<String>{
            "Icon",
            "FinalIcon",
            "PlcLanguages.BlockInterfaceService.Name",
            "PlcLanguages.BlockInterfaceService.Type",
            "PlcLanguages.BlockInterfaceService.Offset",
            "PlcLanguages.BlockInterfaceService.HmiVisible",
            "PlcLanguages.BlockInterfaceService.HmiAccessible",
            "PlcLanguages.BlockInterfaceService.HmiWritable",
            "PlcLanguages.BlockInterfaceService.Comment",
            "DisplayReadOnly"
        };

        /// <summary>
        /// Property container of the member's IStructureItem service; it supplies the extra names
        /// appended by Properties and answers lookups whose name contains the IStructureItem
        /// prefix.
        /// </summary>
        private readonly IPropertyContainer m_StructureProviderPropertyContainer;

        /// <summary>
        /// Expects a browsable whose Member is a MemberStructureDataUsingIPIMember; any other
        /// member type fails the cast with InvalidCastException.
        /// </summary>
        public BrowsableIpiMemberPropertyContainer(UnifiedBrowsable interfaceMember)
        {
            if (interfaceMember == null)
            {
                throw new ArgumentNullException(nameof(interfaceMember), "The parameter must not be null!");
            }
            m_InterfaceMemberAdapter = interfaceMember;
            m_InterfaceMember = ((MemberStructureDataUsingIPIMember)interfaceMember.Member).Member;

            m_Adapters = new List<IPropertyAdapter>();
            // Runs after both fields are assigned, because each adapter captures the field value
            // when it is created; built earlier, the adapters would hold null owners.
            CreatePropertyAdapter();

            // Resolves the container in two steps: first the structure item from the member's
            // services, then the property container from that item.
            IStructureItem interfaceMemberAsStructureItem = (IStructureItem)m_InterfaceMember.GetService(typeof(IStructureItem));
            m_StructureProviderPropertyContainer = (IPropertyContainer)interfaceMemberAsStructureItem.GetService(typeof(IPropertyContainer));
        }

        public BrowsableIpiMemberPropertyContainer(IpiMember interfaceMember)
        {
            if (interfaceMember == null)
            {
                throw new ArgumentNullException(nameof(interfaceMember), "The parameter must not be null!");
            }
            m_InterfaceMember = interfaceMember;
            // Wraps the member in browsable structure data so that the icon adapters have a
            // UnifiedBrowsable to work on, just as with the other constructor.
            m_InterfaceMemberAdapter = UnifiedBrowsable.CreateBrowsableMember(MemberStructureDataUsingIPIMember.Create(interfaceMember, Lang.BlockInterface.MemberStructureData.MsdViewElements.Browsable));

            m_Adapters = new List<IPropertyAdapter>();
            CreatePropertyAdapter();

            IStructureItem interfaceMemberAsStructureItem = (IStructureItem)m_InterfaceMember.GetService(typeof(IStructureItem));
            m_StructureProviderPropertyContainer = (IPropertyContainer)interfaceMemberAsStructureItem.GetService(typeof(IPropertyContainer));
        }

        private void CreatePropertyAdapter()
        {
            // The first three adapters read the browsable wrapper and the rest read the IpiMember.
            // Each getter runs on every PropertyValue read, so values follow the member's current
            // state.
            m_Adapters.Add(new IpiPropertyAdapter<ImageResource, UnifiedBrowsable>(m_InterfaceMemberAdapter, "Icon", GetIcon));
            m_Adapters.Add(new IpiPropertyAdapter<ImageResource, UnifiedBrowsable>(m_InterfaceMemberAdapter, "FinalIcon", GetFinalIcon));
            // Reports the string "true" for every member.
            m_Adapters.Add(new IpiPropertyAdapter<string, UnifiedBrowsable>(m_InterfaceMemberAdapter, "DisplayReadOnly", delegate (UnifiedBrowsable arg) { return "true"; }));

            m_Adapters.Add(new IpiPropertyAdapter<string, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.Name", GetName));
            m_Adapters.Add(new IpiPropertyAdapter<string, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.Type", GetTypeName));
            m_Adapters.Add(new IpiCommentPropertyAdapter(m_InterfaceMember));
            m_Adapters.Add(new IpiPropertyAdapter<string, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.Offset", GetOffset));
            m_Adapters.Add(new IpiPropertyAdapter<bool, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.HmiVisible", member => member.IsHmiVisible));
            m_Adapters.Add(new IpiPropertyAdapter<bool, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.HmiAccessible", member => member.IsHmiAccessible));
            // HmiWritable is the inverse of IsHmiReadonly, so a read-only member reports false.
            m_Adapters.Add(new IpiPropertyAdapter<bool, IpiMember>(m_InterfaceMember, "PlcLanguages.BlockInterfaceService.HmiWritable", member => !member.IsHmiReadonly));
        }

        private ImageResource GetIcon(UnifiedBrowsable arg)
        {
            return arg.GetBrowsableType().GetIcon();
        }

        private ImageResource GetFinalIcon(UnifiedBrowsable arg)
        {
            // Loads the icon service by name through the working context on each call and asks it
            // for the icon of the whole browsable.
            var iconService = (IIconService)arg.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.IconService");
            return iconService.GetIcon(arg);
        }

        private static string GetName(IpiMember member)
        {
            return member.RelativeName;
        }

        private static string GetTypeName(IpiMember member)
        {
            return member.TypeData.DisplayName;
        }

        /// <summary>
        /// Returns null when CanShowOffsets rejects the member. Otherwise it formats the absolute
        /// bit offset as byte.bit: for 35 bits, 35 / 8 = 4 and 35 % 8 = 3, giving "4.3".
        /// </summary>
        private static string GetOffset(IpiMember arg)
        {
            if (!CanShowOffsets(arg))
            {
                return null;
            }

            int absoluteOffset = CalculateAbsoluteOffset(arg);

            return (absoluteOffset / 8) + "." + (absoluteOffset % 8);
        }

        /// <summary>
        /// Decides in order: members below a classic PLC show offsets; otherwise an optimized view
        /// or a missing instance proxy hides them, and the loop hides them when any enclosing
        /// multi-instance has an optimized type.
        /// </summary>
        private static bool CanShowOffsets(IpiMember arg)
        {
            if (arg.IpiMemberView.BelowClassicPLC)
            {
                return true;
            }

            // optimized blocks do not produce a blockstack
            if (arg.IpiMemberView.IsOptimized)
            {
                return false;
            }

            // instances of FCs & FBs do not have a memberview that represents the multiinstance (multi instances are a converted variant of instances)
            if (arg.IpiMemberView.InstanceProxy == null)
            {
                return false;
            }

            // go up in search for multiinstances and check if they are optimized -> OBs do not have a blockstack
            IpiMember multiInstanceMember = arg;
            // Each pass finds the next multi-instance member above the current one, tests its
            // type, and continues from that member's parent. The loop ends when no multi-instance
            // member is found or the parent is not an IpiMember.
            do
            {
                multiInstanceMember = multiInstanceMember.GetMultiInstanceMember();
                if (multiInstanceMember != null)
                {
                    // OBs do not have a blockstack
                    if (multiInstanceMember.TypeData.ExternalType.TypeProxy.IsOptimized)
                    {
                        return false;
                    }
                    multiInstanceMember = multiInstanceMember.Parent as IpiMember;
                }
            }
            while (multiInstanceMember != null);

            return true;
        }

        /// <summary>
        /// Adds the RelativeBitoffset of the member and of each IpiMember ancestor, stopping at the
        /// first parent that is not an IpiMember. A bit at 3 inside a struct at 32 whose parent is
        /// not an IpiMember gives 35.
        /// </summary>
        private static int CalculateAbsoluteOffset(IpiMember ipiMember)
        {
            var totalOffestInBits = 0;
            do
            {
                totalOffestInBits += ipiMember.RelativeBitoffset;
                ipiMember = ipiMember.Parent as IpiMember;
            }
            while (ipiMember != null);

            return totalOffestInBits;
        }

        /// <summary>
        /// Subscriptions are accepted and discarded, so this container never raises ObjectChanged.
        /// </summary>
        public event EventHandler ObjectChanged
        {
            add { }
            remove { }
        }

        public IList<string> Properties
        {
            get
            {
                // Builds a new list on each call, with the fixed names first and then every name
                // the structure container reports.
                List<string> properties = new List<String>(s_adapterNames);
                properties.AddRange(m_StructureProviderPropertyContainer.Properties);
                return properties;
            }
        }

        public IPropertyAdapter this[string name]
        {
            get
            {
                // Maps the short name "Name" to its full adapter name. The Icon and FinalIcon
                // cases keep the name as it is, and any other name passes through unchanged.
                switch (name)
                {
                    case "Name":
                        name = "PlcLanguages.BlockInterfaceService.Name";
                        break;
                    case "Icon":
                        name = "Icon";
                        break;
                    case "FinalIcon":
                        name = "FinalIcon";
                        break;
                }
                return FindAdapter(name);
            }
        }

        private IPropertyAdapter FindAdapter(string name)
        {
            // This is a substring test, so any name containing the IStructureItem prefix is
            // delegated, even when the prefix is not at the start.
            if (name.Contains("Siemens.Automation.DomainServices.StructureProvider.IStructureItem."))
            {
                return m_StructureProviderPropertyContainer[name];
            }
            // Exact, case-sensitive comparison; returns null when no adapter has the name.
            return m_Adapters.FirstOrDefault(pa => pa.PropertyName.Equals(name));
        }
    }

    /// <summary>
    /// Comment adapter that, unlike the base class, raises PropertyChanged when the editing culture
    /// changes, because the comment text depends on that culture.
    /// </summary>
    class IpiCommentPropertyAdapter : IpiPropertyAdapter<string, IpiMember>
    {
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEvent;
        private Siemens.Automation.ObjectFrame.ICultureManagerReadEvents m_CultureManagerEvents;

        public IpiCommentPropertyAdapter(IpiMember ipiMember)
            : base(ipiMember, "PlcLanguages.BlockInterfaceService.Comment", GetComment)
        {
        }

        /// <summary>
        /// Returns null when the view has no culture manager; otherwise reads the comment for the
        /// name of the current editing culture.
        /// </summary>
        private static string GetComment(IpiMember arg)
        {
            if (arg.IpiMemberView.CultureManager == null)
            {
                return null;
            }

            string cultureName = arg.IpiMemberView.CultureManager.EditingCulture.ToString();
            return arg.GetComment(cultureName);
        }

        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Hooks the culture-manager event only when the first handler arrives and unhooks it
            // when the last one is removed, so an adapter with no listeners keeps no subscription.
            add
            {
                if (m_PropertyChangedEvent == null)
                {
                    RegisterEvents(true);
                }

                m_PropertyChangedEvent += value;
            }
            remove
            {
                m_PropertyChangedEvent -= value;
                if (m_PropertyChangedEvent == null)
                {
                    RegisterEvents(false);
                }
            }
        }

        private void RegisterEvents(bool register)
        {
            if (register)
            {
                // The null check stops a repeated registration from subscribing twice.
                if (m_CultureManagerEvents == null)
                {
                    m_CultureManagerEvents = (Siemens.Automation.ObjectFrame.ICultureManagerReadEvents)((IpiMember)PropertyOwner).IpiMemberView.CultureManager
                        .GetService(typeof(Siemens.Automation.ObjectFrame.ICultureManagerReadEvents));
                    m_CultureManagerEvents.EditingCultureChangedEvent += OnEditingCultureChanged;
                }
            }
            else
            {
                if (m_CultureManagerEvents != null)
                {
                    m_CultureManagerEvents.EditingCultureChangedEvent -= OnEditingCultureChanged;
                    // Cleared so that a later first subscriber registers afresh.
                    m_CultureManagerEvents = null;
                }
            }
        }

        private void OnEditingCultureChanged(object sender, EventArgs e)
        {
            // Copies the delegate to a local first, so a handler removed meanwhile cannot turn it
            // null between the check and the call.
            EventHandler<PropertyAdapterUpdateEventArgs> handler = m_PropertyChangedEvent;
            // Signals InvalidateAll, so listeners re-read the comment in the new culture.
            handler?.Invoke(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.InvalidateAll, true, true) { ErrorInfo = null });
        }
    }

    /// <summary>
    /// Generic read-only adapter: it reports the property name given at construction and computes
    /// the value by applying the getter to the owner on every read.
    /// </summary>
    class IpiPropertyAdapter<T, TOwner> : IPropertyAdapter, IServiceProvider
    {
        private readonly TOwner _member;
        private readonly string _paName;
        private readonly Func<TOwner, T> _getter;

        public IpiPropertyAdapter(TOwner member, string paName, Func<TOwner, T> getter)
        {
            _member = member;
            _paName = paName;
            _getter = getter;
        }

        /// <summary>
        /// The setter and SetValueWithoutCommand both throw NotSupportedException, which matches
        /// ReadOnly returning true.
        /// </summary>
        public object PropertyValue
        {
            get
            {
                return _getter(_member);
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public void SetValueWithoutCommand(object value)
        {
            throw new NotSupportedException();
        }

        public System.ComponentModel.TypeConverter TypeConverter
        {
            get
            {
                // Returns a new StringConverter on each access, whatever T is.
                return new System.ComponentModel.StringConverter();
            }
        }

        public object TypeEditor
        {
            get
            {
                return null;
            }
        }

        public bool ReadOnly
        {
            get
            {
                return true;
            }
        }

        public bool Browsable
        {
            get
            {
                return true;
            }
        }

        public bool Enable
        {
            get
            {
                return true;
            }
        }

        public string PropertyName
        {
            get
            {
                return _paName;
            }
        }

        public object PropertyOwner
        {
            get
            {
                return _member;
            }
        }

        public Type PropertyType
        {
            get
            {
                return typeof(T);
            }
        }

        /// <summary>
        /// Virtual so that IpiCommentPropertyAdapter can supply real notification; here
        /// subscriptions are discarded.
        /// </summary>
        public virtual event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add { }
            remove { }
        }

        public object GetService(Type serviceType)
        {
            return null; // no service supported
        }

        public override string ToString()
        {
            return "IPI PA for: " + PropertyName;
        }
    }
}
