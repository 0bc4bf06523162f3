/*
 * Wraps one block-interface member, or a member view, as a structure item that reports classic and
 * type-safe addresses, CRC input, property access and accessibility flags. Every query reads the
 * wrapped item, held in m_Item, together with its member view. The target root attributes, the CRC
 * provider, the property container, the classic address dictionary, the type code, the children
 * and the comment are each looked up on first use and then cached. If the wrapped member has been
 * disposed, GetService first re-acquires it through the view and its member id. The static helpers
 * create the right item subclass for a member and write offsets and local ids into tag items.
 */
namespace Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.Basics.Extensions;
    using Siemens.Automation.CommonServices.Browsing;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.DomainServices.StructureProvider;
    using Siemens.Automation.DomainServices.StructureProvider.TypeSystem;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
    using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Browsable;
    using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

    /// <summary>
    /// Base for the concrete structure items. Derived classes supply Name, Parent and
    /// GetQuotedNamePath and may override the address validity checks, DataType, the accessibility
    /// indexer, GetService and the browsable and core-object providers.
    /// </summary>
    public abstract class UnifiedStructureItemBase : IUnifiedStructureItemBase, IAbsoluteAddress, IAddressGeneric, IAddressTypeSafe, IRelativeAddress, IModelAccess, IPropertyContainer, IPropertyChangedEventSourceContainer, IPropertyChangedEventSource, ITypesafeAddressCRCContributor, IStructureRelativeItem, IStructureItem, IServiceProvider, IStructMember, IAccessiblity
    {
        /// <summary>
        /// Cache for TargetRootInfo, filled on first access and never reset.
        /// </summary>
        private IControllerTarget m_TargetRootInfo;
        private ITypesafeAddressCRCProvider m_CrcProvider;

        /// <summary>
        /// Reads the IControllerTarget attribute set from the member view's target root once and
        /// caches it. Scope, Target and CRC all depend on it, and HasTarget reports whether a
        /// target root exists to read it from.
        /// </summary>
        private IControllerTarget TargetRootInfo
        {
            get
            {
                if (this.m_TargetRootInfo == null)
                {
                    ICoreObject targetRoot = this.m_Item.UnifiedMemberView.TargetRoot;
                    this.m_TargetRootInfo = (IControllerTarget)targetRoot.GetAttributeSet(typeof(IControllerTarget), true);
                }

                return this.m_TargetRootInfo;
            }
        }

        public bool HasTarget()
            => this.m_Item.UnifiedMemberView.TargetRoot != null;

        #region Implementation of IRelativeAddress

        /// <summary>
        /// Both explicit IsValidGenericAddress implementations route to the same virtual check, so
        /// a derived class overrides the rule in one place.
        /// </summary>
        bool IRelativeAddress.IsValidGenericAddress => this.IsValidGenericAddress();

        bool IAbsoluteAddress.IsValidGenericAddress => this.IsValidGenericAddress();

        /// <summary>
        /// Returns 0 for a view and the member's absolute bit offset for a member, but only after
        /// the generic address has been checked as valid. Otherwise it throws
        /// InvalidOperationException.
        /// </summary>
        public uint GenericCumulatedOffset
        {
            get
            {
                if (!this.IsValidGenericAddress())
                {
                    throw new InvalidOperationException("No valid cumulated offset is available!");
                }

                // A view stands for the whole block, so its cumulated offset is the start of the
                // block.
                if (this.m_Item is IMemberStructureDataView)
                {
                    return 0;
                }

                return ((IMemberStructureData)this.m_Item).AbsoluteBitOffset;
            }
        }

        bool IRelativeAddress.IsValidTypeSafeAddress => this.IsValidTypeSafeAddress();

        public IReadOnlyList<uint> TypeSafeCumulatedLidPath => this.LidPath;

        #endregion

        public IAddressGeneric GenericAddress
        {
            get
            {
                if (!this.IsValidGenericAddress())
                {
                    throw new InvalidOperationException("No valid generic address is available!");
                }

                return this;
            }
        }

        /// <summary>
        /// The checks run in priority order: library elements never support generic addressing,
        /// classic PLCs always do, then the nearest multi-instance ancestor decides, and only when
        /// there is none does the item's own view decide.
        /// </summary>
        public bool SupportsGenericAddressing
        {
            get
            {
                if (this.m_Item.UnifiedMemberView.IsLibraryElement)
                {
                    // there will be no DB for Libs
                    // so we will not get a relevant Address
                    return false;
                }

                // This check comes before the multi-instance lookup, so on a classic PLC
                // optimization is never consulted.
                if (this.BlockInterfaceItem.UnifiedMemberView.BelowClassicPLC)
                {
                    return true;
                }

                // Walks up from this item to the first ancestor, or the item itself, whose type is
                // multi-instance. That instance's layout governs the addresses of everything
                // inside it.
                var multiInstanceMember = this.GetMultiInstanceMember();
                if (multiInstanceMember != null)
                {
                    // The item is itself the multi-instance member and is passed by slot, so it
                    // has no fixed offset of its own.
                    if (Equals(multiInstanceMember, this.BlockInterfaceItem) && multiInstanceMember.IsPassedBySlot)
                    {
                        return false;
                    }

                    // The optimization flag of the multi-instance type decides, not the flag of
                    // the surrounding block.
                    return !multiInstanceMember.TypeData.IsOptimized;
                }

                return !this.BlockInterfaceItem.UnifiedMemberView.IsOptimized;
            }
        }

        /// <summary>
        /// Type-safe addressing depends only on the member view being below a Plus PLC; whether the
        /// address is actually valid is checked separately in IsValidTypeSafeAddress.
        /// </summary>
        public bool SupportsTypeSafeAddressing => this.m_Item.UnifiedMemberView.BelowPlusPLC;

        bool IAbsoluteAddress.IsValidTypeSafeAddress => this.IsValidTypeSafeAddress();

        /// <summary>
        /// Unlike GenericAddress, an invalid address here raises NotSupportedException rather than
        /// InvalidOperationException.
        /// </summary>
        public IAddressTypeSafe TypeSafeAddress
        {
            get
            {
                if (!((IAbsoluteAddress)this).IsValidTypeSafeAddress)
                {
                    throw new NotSupportedException("Type safe address is not valid!");
                }

                return this;
            }
        }

        public string Scope => this.TargetRootInfo.AddressScope;

        public string Target => this.TargetRootInfo.AddressTarget;

        /// <summary>
        /// Builds the classic address dictionary once and caches it, so later changes to the member
        /// are not reflected. Every result carries OperandRange and DBNumber; members add
        /// OperandType, Address and BitAddress derived from the bit offset, and views get -1 for
        /// all three.
        /// </summary>
        public IReadOnlyDictionary<string, object> CategoriesAndValues
        {
            get
            {
                if (this.m_ClassicAddress == null)
                {
                    // For a member this reads GenericCumulatedOffset, which throws when the
                    // generic address is not valid, so the property throws for such members before
                    // any dictionary is stored.
                    var rawoffs = this.m_Item is IMemberStructureData ? (int)this.GenericCumulatedOffset : 0;
                    this.m_ClassicAddress = new DictionaryProvider<string, object>
                    {
                        { "OperandRange", 6 },
                        { "DBNumber", this.m_Item.UnifiedMemberView.Number }
                    };

                    // Address is the byte part of the bit offset. For example, a raw offset of 83
                    // gives byte 10.
                    if (this.m_Item is IMemberStructureData)
                    {
                        var byteOffs = rawoffs / 8;
                        var bitAddress = 0;
                        var operandType = 5;

                        // Only elementary non-string types of 8, 16 or 32 bits get a specific
                        // operand type and BitAddress -1. All others, including strings and
                        // structs, keep operand type 5.
                        if (this.DataType.IsElementary && !this.DataType.IsString)
                        {
                            switch (this.DataType.BitLength)
                            {
                                case 8:
                                    operandType = 6;
                                    bitAddress = -1;
                                    break;
                                case 16:
                                    operandType = 7;
                                    bitAddress = -1;
                                    break;
                                case 32:
                                    operandType = 8;
                                    bitAddress = -1;
                                    break;
                                default:
                                    // For other elementary lengths, and for any non-elementary or
                                    // string type, the bit within the byte is kept. For example,
                                    // offset 83 gives bit 3 at byte 10.
                                    bitAddress = rawoffs % 8;
                                    break;
                            }
                        }

                        this.m_ClassicAddress.Add("OperandType", operandType);
                        this.m_ClassicAddress.Add("Address", byteOffs);
                        this.m_ClassicAddress.Add("BitAddress", bitAddress);
                    }
                    else
                    {
                        // A view has no single member address, so all three address entries are
                        // -1.
                        this.m_ClassicAddress.Add("OperandType", -1);
                        this.m_ClassicAddress.Add("Address", -1);
                        this.m_ClassicAddress.Add("BitAddress", -1);
                    }
                }

                return this.m_ClassicAddress;
            }
        }

        // this is fast and works with multi instances and also in ValidateDBAsExe
        public IReadOnlyList<uint> LidPath
        {
            get
            {
                // A new list is built on every call; a view yields an empty path, a member yields
                // a copy of its local id path.
                var path = new ArrayProvider<uint>();
                if (this.m_Item is IMemberStructureData member)
                {
                    path.AddRange(member.LocalIdPath);
                }

                return path;
            }
        }

        /// <summary>
        /// Runtime id of the block owning the member view.
        /// </summary>
        public uint Rid => this.m_Item.UnifiedMemberView.RuntimeId;

        /// <summary>
        /// Throws for library elements. Otherwise it picks the CRC algorithm from the target root's
        /// local-identifier CRC version: exactly 1 selects V1, and any other value selects V2. This
        /// object is passed as the contributor, so Parent, Children, Name and BasicTypeCode feed
        /// the calculation.
        /// </summary>
        public uint CRC
        {
            get
            {
                if (this.m_Item.UnifiedMemberView.IsLibraryElement)
                {
                    throw new InvalidOperationException("CRC of a Lib element is never attractive");
                }

                if (this.TargetRootInfo.LocalIdentifierCrcVersion == 1)
                {
                    return this.CrcProvider.CalculateTypesafeAddressCRCV1(this);
                }

                return this.CrcProvider.CalculateTypesafeAddressCRCV2(this);
            }
        }

        /// <summary>
        /// Loaded by name through the parent working context's DlcManager on first access and
        /// cached for the lifetime of this item.
        /// </summary>
        protected ITypesafeAddressCRCProvider CrcProvider
        {
            get
            {
                if (this.m_CrcProvider == null)
                {
                    var wc = this.m_Item.UnifiedMemberView.WorkingContext.ParentWorkingContext;
                    this.m_CrcProvider = (ITypesafeAddressCRCProvider)wc.DlcManager.Load("Siemens.Automation.DomainServices.TypesafeAddressCRCProvider");
                }

                return this.m_CrcProvider;
            }
        }

        /// <summary>
        /// A type-safe address is valid only when the target supports it, the member's type data is
        /// valid, any external non-system-library type has a view without type errors, and the item
        /// is not a member passed by slot. Any failing check returns false.
        /// </summary>
        protected virtual bool IsValidTypeSafeAddress()
        {
            if (!this.SupportsTypeSafeAddressing)
            {
                return false;
            }

            // Invalid type data means no layout can be trusted, so no type-safe address is
            // produced.
            if (!this.BlockInterfaceItem.TypeData.IsValid)
            {
                return false;
            }

            // in case of external types ask it also for type errors
            if (this.BlockInterfaceItem.TypeData.IsExternalType && !this.BlockInterfaceItem.TypeData.IsSystemLibraryType)
            {
                // A missing external type view is treated the same as one containing errors.
                var extTypeView = this.BlockInterfaceItem.TypeData.GetExternalTypeView();
                if (extTypeView == null || extTypeView.ContainsTypeErrors)
                {
                    return false;
                }
            }

            // Passed by .... cannot have TSA
            return !(this.BlockInterfaceItem is IMemberStructureData member && member.IsPassedBySlot);
        }

        /// <summary>
        /// Requires both support for generic addressing and valid offsets on the member view;
        /// GenericAddress, GenericCumulatedOffset and CategoriesAndValues all depend on it.
        /// </summary>
        protected virtual bool IsValidGenericAddress()
            => this.SupportsGenericAddressing && this.m_Item.UnifiedMemberView.HasValidOffsets;

        /// <summary>
        /// Returns the closest multi-instance member, starting at this item itself, or null when
        /// none exists.
        /// </summary>
        private IMemberStructureData GetMultiInstanceMember()
        {
            IMemberStructureData multiInstanceMember = null;
            // The loop stops at the first match or when a parent is no longer a member, for
            // example the block's view, so it never climbs past the block.
            for (var member = this.BlockInterfaceItem as IMemberStructureData; member != null && multiInstanceMember == null; member = member.UnifiedParent as IMemberStructureData)
            {
                if (member.TypeData.IsMultiInstance)
                {
                    multiInstanceMember = member;
                }
            }

            return multiInstanceMember;
        }

        /// <summary>
        /// Core objects can no longer be produced for structure items; any call throws.
        /// </summary>
        public virtual ICoreObject ProvideCoreObject(IBrowsable browsable)
            => throw new NotSupportedException("it is not allowed anymore to produce a CoreObject for a StructureItem");

        /// <summary>
        /// A member gets a browsable built from itself, while a view falls back to the browsable
        /// service of the supplied core object.
        /// </summary>
        public virtual IBrowsable ProvideBrowsable(ICoreObject coreObject)
        {
            if (this.m_Item is IMemberStructureData member)
            {
                return UnifiedBrowsable.CreateBrowsableMember(member);
            }

            return coreObject.GetService<IBrowsable>();
        }

        public bool IsDerivedFromLibraryType => this.m_Item.UnifiedMemberView.IsDerivedFromLibraryType;

        #region IStructureItem Members

        #region IPropertyContainer Members

        public event EventHandler ObjectChanged;

        /// <summary>
        /// Own implementation of the <see cref="IPropertyContainer"/>.
        /// the event handling is only made active, if attacher manages the 
        /// event PropertyChanged
        /// </summary>
        public event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            // Subscribes to the member view's Changed event only when the first listener arrives,
            // so an item without listeners holds no subscription on the view.
            add
            {
                // To shorten the lifetime of the attacher manager
                // the block interface data manager is attached and detached 
                // dynamically at demand.
                // This is more comfortable than the explicit attach and detach.
                if (this.m_PropertyChangedEventListener == null)
                {
                    // The null check runs before adding, so the view event is attached exactly
                    // once per transition from no listeners to some.
                    this.m_ItemView.Changed += this.OnUnifiedMemberChanged;
                }

                this.m_PropertyChangedEventListener += value;
            }
            // Detaches from the view once the last listener is removed, guarding against a missing
            // view.
            remove
            {
                this.m_PropertyChangedEventListener -= value;
                if (this.m_PropertyChangedEventListener == null && this.m_ItemView != null)
                {
                    this.m_ItemView.Changed -= this.OnUnifiedMemberChanged;
                }
            }
        }

        /// <summary>
        /// Forwards every view change as one empty PropertyAdapterUpdateEventArgs, without telling
        /// which property changed.
        /// </summary>
        private void OnUnifiedMemberChanged(object sender, UnifiedChangedEventArgs e)
        {
            if (this.m_PropertyChangedEventListener != null)
            {
                this.m_PropertyChangedEventListener.Invoke(this, new PropertyAdapterUpdateEventArgs());
            }
        }

        /// <summary>
        /// Property names and adapters come from the lazily created generic property container.
        /// </summary>
        public IList<string> Properties => this.GenericPropertyContainer.Properties;

        public IPropertyAdapter this[string name] => this.GenericPropertyContainer[name];
        #endregion

        /// <summary>
        /// This item is the event source for every property ID, so any view change notifies all
        /// property adapters.
        /// </summary>
        public IPropertyChangedEventSource GetEventSourceForPropertyAdapter(string propertyID)
            => this;

        /// <summary>
        /// Prefix for property ID behind which the StructureProvider names are hidden
        /// </summary>
        /// <remarks>
        /// <para>We do not get static resource everything based on container instance</para>
        /// <para>Reason is that generic property does not offer language specific names</para>
        /// </remarks>
        public const string StructureProviderPrefix = "Siemens.Automation.DomainServices.StructureProvider.IStructureItem.";

        private IPropertyContainerExtender m_GenericPropertyContainer;
        /// <summary>
        /// Created on first use by the structure provider support service loaded through the parent
        /// working context's DlcManager, then cached.
        /// </summary>
        private IPropertyContainerExtender GenericPropertyContainer
        {
            get
            {
                if (this.m_GenericPropertyContainer == null)
                {
                    var structureProviderSupport = (IStructureProviderSupportService)this.m_Item.UnifiedMemberView.WorkingContext.ParentWorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.StructureProviderSupportService");
                    // This item is passed both as the container being extended and as its event
                    // source container.
                    this.m_GenericPropertyContainer = structureProviderSupport.CreatePropertyContainerExtender(this, this);
                }
                return this.m_GenericPropertyContainer;
            }
        }

        /// <summary>
        /// Writes the local id and the relative bit offset of an IPI member into a tag item. It
        /// returns true only when the stored offset value changes; writing the local id never
        /// affects the result, and optimized members never have their offset touched.
        /// </summary>
        internal static bool SetAddressInformationCore(IpiMember member, bool isDirectArrayElementTemplate, IBLTag blTagItem)
        {
            bool isChanged = false;

            // Direct array element templates are skipped here, so only real members get a local
            // id.
            if (member.IpiMemberView.BelowPlusPLC && !isDirectArrayElementTemplate)
            {
                // For Plus we have to write the local ID
                // in the TSA hierarchy (before the last child)
                SetLocalId(blTagItem, member);
            }

            // Optimized members carry no offsets, so the tag's offset is left as it is.
            if (!member.IpiMemberView.IsOptimized)
            {
                if (isDirectArrayElementTemplate)
                {
                    // For the DOCU an array element template its offset is always 0
                    isChanged = blTagItem.AddressOffset != 0;
                    blTagItem.AddressOffset = 0;
                }
                else
                {
                    // The offset written is the member's bit offset relative to its parent, not
                    // the absolute offset used by GenericCumulatedOffset.
                    var relativeOffset = GetRelativeOffset(member);
                    isChanged = relativeOffset != blTagItem.AddressOffset;
                    blTagItem.AddressOffset = relativeOffset;
                }
            }
            return isChanged;
        }

        /// <summary>
        /// Stores the raw local id and marks it valid in one step, so a tag never holds an id
        /// flagged invalid after this call.
        /// </summary>
        private static void SetLocalId(IBLTag tagItem, IpiMember member)
        {
            tagItem.LocalIdentifier = member.LocalIdRaw;
            tagItem.LocalIdentifierIsValid = true;
        }

        /// <summary>
        /// Relative bit offset of the member, as written to the tag's AddressOffset.
        /// </summary>
        private static int GetRelativeOffset(IpiMember member)
        {
            return member.RelativeBitoffset;
        }

        /// <summary>
        /// Easy to use query if it is a structure
        /// </summary>
        /// <remarks>Is just a shortcut for <c>StructureItem.DataType.IsStruct</c></remarks>
        public bool IsStructure => this.DataType.IsStruct;

        /// <summary>
        /// Easy to use query id DataType is array
        /// </summary>
        public bool IsArray => this.DataType.IsArray;

        /// <summary>
        /// Easy to use query if it is a string
        /// </summary>
        public bool IsString => this.DataType.IsString;

        #endregion

        #region ITypesafeAddressCRCContributor
        /// <summary>
        /// The CRC parent chain ends below the structure root: a root parent yields null, and a
        /// parent that is not a contributor also yields null.
        /// </summary>
        ITypesafeAddressCRCContributor ITypesafeAddressCRCContributor.Parent
        {
            get
            {
                if (this.Parent is IUnifiedStructureRoot)
                {
                    return null;
                }

                return this.Parent as ITypesafeAddressCRCContributor;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when the item has no children. For an array only
        /// the element template contributes; otherwise only children that allocate memory and are
        /// not user-hidden are included, in their original order.
        /// </summary>
        IList<ITypesafeAddressCRCContributor> ITypesafeAddressCRCContributor.Children
        {
            get
            {
                if (this.Children.Count == 0)
                {
                    return null;
                }

                var retval = new List<ITypesafeAddressCRCContributor>();

                // All elements of an array share one layout, so a single element stands for the
                // whole array in the CRC.
                if (this.IsArray)
                {
                    retval.Add(this.ArrayElement);
                }
                else
                {
                    // Each child is cast to UnifiedStructureItem, so every child in this list is
                    // expected to be of that class.
                    foreach (UnifiedStructureItem item in this.Children)
                    {
                        if (item.AllocatesMemory && !item.IsUserHidden)
                        {
                            retval.Add(item as ITypesafeAddressCRCContributor);
                        }
                    }
                }

                return retval;
            }
        }

        /// <summary>
        /// A base member, identified by its local id, contributes an empty name to the CRC; every
        /// other item contributes its own Name.
        /// </summary>
        string ITypesafeAddressCRCContributor.Name => IsBaseMemberByLocalId(this.m_Item as IMemberStructureData) ? string.Empty : this.Name;

        /// <summary>
        /// Builds a new array structure item from the first child on every access, and returns null
        /// for non-arrays or arrays without children.
        /// </summary>
        public ITypesafeAddressCRCContributor ArrayElement
        {
            get
            {
                if (!this.IsArray)
                {
                    return null;
                }

                // Without a first child there is no element template to describe the array.
                if (this.m_Item.Children == null || this.m_Item.Children.Count == 0)
                {
                    return null;
                }

                // we also have to to this for lids on a dynamic array
                // because we ignore them at all. Only the actual filled
                // local id is produced. So within the CRC there is not
                // so much difference between an array that is unspecified
                // and an array that is limited by a dynamic length    
                return new UnifiedArrayStructureItem(this.m_Item.Children[0] as IMemberStructureData);
            }
        }

        /// <summary>
        /// Bounds come from the data type's array description; non-arrays give null.
        /// </summary>
        public IReadOnlyList<ArrayRankBound> ArrayBounds => this.IsArray ? this.DataType.Array.Bounds : null;

        #endregion

        /// <summary>
        /// Maps the item's type to a byte code for the CRC and caches it. Arrays, then structs or
        /// external types, then members by their type name are checked in that order. A view that
        /// is neither array nor struct throws, as does a VOID type.
        /// </summary>
        public byte BasicTypeCode
        {
            get
            {
                if (this.m_BasicTypeCode.HasValue)
                {
                    return this.m_BasicTypeCode.Value;
                }

                // The code is preset to 0 before branching, so a member type name that no case
                // matches ends up as 0 and is cached.
                this.m_BasicTypeCode = 0;

                // Arrays get one code regardless of element type; the element's own code comes
                // through ArrayElement.
                if (this.IsArray)
                {
                    this.m_BasicTypeCode = 16;
                    return this.m_BasicTypeCode.Value;
                }

                // External types are handled here even if they are not structs, so their name is
                // looked up in the struct table.
                if (this.IsStructure || this.m_Item.TypeData.IsExternalType)
                {
                    // A base member gets its own code before its type name is examined.
                    if (IsBaseMemberByLocalId(this.m_Item as IMemberStructureData))
                    {
                        this.m_BasicTypeCode = 21;
                        return this.m_BasicTypeCode.Value;
                    }

                    // Names are compared upper-cased, so casing of the type name does not matter.
                    // For example, "iec_timer" and "TON_TIME" both give 31.
                    switch (this.m_Item.TypeData.CtsName.ToUpperInvariant())
                    {
                        case "DTL":
                            this.m_BasicTypeCode = 67;
                            break;
                        case "IEC_TIMER":
                        case "TONR_TIME":
                        case "TP_TIME":
                        case "TON_TIME":
                        case "TOF_TIME":
                            this.m_BasicTypeCode = 31;
                            break;
                        case "TON_LTIME":
                        case "TOF_LTIME":
                        case "TP_LTIME":
                        case "IEC_LTIMER":
                        case "TONR_LTIME":
                            this.m_BasicTypeCode = 68;
                            break;
                        case "CTU_INT":
                        case "CTD_INT":
                        case "CTUD_INT":
                        case "IEC_COUNTER":
                            this.m_BasicTypeCode = 30;
                            break;
                        case "CTUD_SINT":
                        case "CTU_SINT":
                        case "CTD_SINT":
                        case "IEC_SCOUNTER":
                            this.m_BasicTypeCode = 69;
                            break;
                        case "CTUD_DINT":
                        case "CTU_DINT":
                        case "CTD_DINT":
                        case "IEC_DCOUNTER":
                            this.m_BasicTypeCode = 70;
                            break;
                        case "CTUD_LINT":
                        case "CTU_LINT":
                        case "CTD_LINT":
                        case "IEC_LCOUNTER":
                            this.m_BasicTypeCode = 71;
                            break;
                        case "CTUD_UINT":
                        case "CTU_UINT":
                        case "CTD_UINT":
                        case "IEC_UCOUNTER":
                            this.m_BasicTypeCode = 72;
                            break;
                        case "CTU_USINT":
                        case "CTD_USINT":
                        case "CTUD_USINT":
                        case "IEC_USCOUNTER":
                            this.m_BasicTypeCode = 73;
                            break;
                        case "CTU_UDINT":
                        case "CTD_UDINT":
                        case "CTUD_UDINT":
                        case "IEC_UDCOUNTER":
                            this.m_BasicTypeCode = 74;
                            break;
                        case "CTU_ULINT":
                        case "CTD_ULINT":
                        case "CTUD_ULINT":
                        case "IEC_ULCOUNTER":
                            this.m_BasicTypeCode = 75;
                            break;
                        case "ERRORSTRUCT":
                            this.m_BasicTypeCode = 97;
                            break;
                        case "CREF":
                            this.m_BasicTypeCode = 101;
                            break;
                        case "NREF":
                            this.m_BasicTypeCode = 98;
                            break;
                        // Any other struct or external type gets the generic struct code, so this
                        // branch never leaves 0.
                        default:
                            this.m_BasicTypeCode = 17;
                            break;
                    }

                    return this.m_BasicTypeCode.Value;
                }

                // Past this point only members are accepted; a view that is neither array nor
                // struct cannot contribute.
                if (!(this.m_Item is IMemberStructureData property))
                {
                    // The cache is cleared before throwing, so a later access recomputes instead
                    // of returning the preset 0.
                    this.m_BasicTypeCode = null;
                    throw new InvalidOperationException("Only members are allowed as CRC contributor!");
                }

                // This switch has no default, so unknown elementary names keep the preset 0. For
                // example, "WORD" gives 4 and "CONN_OUC" also gives 4.
                switch (this.m_Item.TypeData.CtsName.ToUpperInvariant())
                {
                    case "REMOTE":
                    case "ANY":
                        this.m_BasicTypeCode = 22;
                        break;
                    case "BBOOL":
                    case "BOOL":
                        this.m_BasicTypeCode = 1;
                        break;
                    // The cache is cleared before throwing so the failure repeats on every access
                    // rather than caching a value.
                    case "VOID":
                        this.m_BasicTypeCode = null;
                        throw new InvalidOperationException("VOID cannot be used as data type at member " + property.QuotedNamePathWithRoot + ", because the type code is 0x00 which will lead to a Siemens.Automation.DomainServices.CantComputeCrcException");
                    case "LREAL":
                        this.m_BasicTypeCode = 48;
                        break;
                    case "REAL":
                        this.m_BasicTypeCode = 8;
                        break;
                    case "LINT":
                    case "F48INT":
                        this.m_BasicTypeCode = 50;
                        break;
                    case "DINT":
                    case "OPC_UA_EUINFORMATIONUNITID":
                        this.m_BasicTypeCode = 7;
                        break;
                    case "INT":
                    case "OB_ANY":
                    case "OB_DELAY":
                    case "OB_TOD":
                    case "OB_CYCLIC":
                    case "OB_ATT":
                    case "OB_PCYCLE":
                    case "OB_HWINT":
                    case "OB_COMM":
                    case "OB_DIAG":
                    case "OB_TIMEERROR":
                    case "OB_STARTUP":
                        this.m_BasicTypeCode = 5;
                        break;
                    case "SINT":
                        this.m_BasicTypeCode = 55;
                        break;
                    case "ULINT":
                        this.m_BasicTypeCode = 49;
                        break;
                    case "UDINT":
                    case "OPCUA_SELECTOR":
                    case "OPCUA_LENGTH":
                    case "OPC_UA_BYTESTRINGACTUALLENGTH":
                    case "OPC_UA_UNIONSWITCHFIELD":
                        this.m_BasicTypeCode = 54;
                        break;
                    case "UINT":
                    case "HW_ANY":
                    case "HW_IOSYSTEM":
                    case "HW_DPMASTER":
                    case "HW_DEVICE":
                    case "HW_DPSLAVE":
                    case "HW_IO":
                    case "HW_MODULE":
                    case "HW_SUBMODULE":
                    case "HW_HSC":
                    case "HW_PWM":
                    case "HW_PTO":
                    case "HW_INTERFACE":
                    case "HW_IEPORT":
                    case "PORT":
                    case "RTM":
                    case "RTM_ID":
                    case "PIP":
                    case "DB_ANY":
                    case "DB_WWW":
                    case "DB_DYN":
                        this.m_BasicTypeCode = 53;
                        break;
                    case "USINT":
                        this.m_BasicTypeCode = 52;
                        break;
                    case "LWORD":
                        this.m_BasicTypeCode = 51;
                        break;
                    case "DWORD":
                    case "AOM_IDENT":
                    case "EVENT_ANY":
                    case "EVENT_ATT":
                    case "EVENT_HWINT":
                    case "EVENT_SWINT":
                    case "TYPE_ID":
                    case "FOLDER":
                    case "AOM_AID":
                    case "AOM_LINK":
                    case "C_ALARM":
                    case "C_ALARM_S":
                    case "C_ALARM_8P":
                    case "C_ALARM_8":
                    case "C_ALARM_T":
                    case "C_ALARM_SD":
                    case "C_NOTIFY":
                    case "C_NOTIFY_8P":
                    case "C_AR_SEND":
                    case "CONN_R_ID":
                    case "OPC_UA_STRUCTUREFIELDSMASK":
                        this.m_BasicTypeCode = 6;
                        break;
                    case "WORD":
                    case "CONN_ANY":
                    case "CONN_PRG":
                    case "CONN_OUC":
                        this.m_BasicTypeCode = 4;
                        break;
                    case "BYTE":
                    case "OPC_UA_LOCALIZEDTEXTENCODINGMASK":
                    case "OPC_UA_ENUMERATION":
                    case "OPC_UA_OPTIONSET":
                        this.m_BasicTypeCode = 2;
                        break;
                    case "LTIME":
                        this.m_BasicTypeCode = 64;
                        break;
                    case "TIME":
                        this.m_BasicTypeCode = 11;
                        break;
                    case "S5TIME":
                        this.m_BasicTypeCode = 12;
                        break;
                    case "LDT":
                        this.m_BasicTypeCode = 66;
                        break;
                    case "DATE_AND_TIME":
                    case "DT":
                        this.m_BasicTypeCode = 14;
                        break;
                    case "DATE":
                        this.m_BasicTypeCode = 9;
                        break;
                    case "LTOD":
                    case "LTIME_OF_DAY":
                        this.m_BasicTypeCode = 65;
                        break;
                    case "TOD":
                    case "TIME_OF_DAY":
                        this.m_BasicTypeCode = 10;
                        break;
                    case "WSTRING":
                        this.m_BasicTypeCode = 62;
                        break;
                    case "STRING":
                        this.m_BasicTypeCode = 19;
                        break;
                    case "WCHAR":
                        this.m_BasicTypeCode = 61;
                        break;
                    case "CHAR":
                        this.m_BasicTypeCode = 3;
                        break;
                    case "COUNTER":
                        this.m_BasicTypeCode = 28;
                        break;
                    case "TIMER":
                        this.m_BasicTypeCode = 29;
                        break;
                    case "BCD16":
                        this.m_BasicTypeCode = 57;
                        break;
                    case "BCD32":
                        this.m_BasicTypeCode = 58;
                        break;
                    case "POINTER":
                        this.m_BasicTypeCode = 20;
                        break;
                    case "AREF":
                        this.m_BasicTypeCode = 60;
                        break;
                    case "INSTANCE":
                    case "OPCUA_INSTANCE":
                        this.m_BasicTypeCode = 79;
                        break;
                    case "VARIANT":
                        this.m_BasicTypeCode = 63;
                        break;
                    case "BLOCK_DB":
                        this.m_BasicTypeCode = 25;
                        break;
                    case "BLOCK_FC":
                        this.m_BasicTypeCode = 24;
                        break;
                    case "BLOCK_FB":
                        this.m_BasicTypeCode = 23;
                        break;
                    case "BLOCK_SDB":
                        this.m_BasicTypeCode = 26;
                        break;
                    case "BLOCK_SFB":
                        this.m_BasicTypeCode = 32;
                        break;
                    case "BLOCK_SFC":
                        this.m_BasicTypeCode = 33;
                        break;
                    case "BLOCK_OB":
                        this.m_BasicTypeCode = 36;
                        break;
                    case "BLOCK_UDT":
                        this.m_BasicTypeCode = 37;
                        break;
                    case "BLOCK_SDT":
                        this.m_BasicTypeCode = 39;
                        break;
                    case "MULTI_FB":
                        this.m_BasicTypeCode = 21;
                        break;
                    case "MULTI_FBT":
                        this.m_BasicTypeCode = 42;
                        break;
                    case "MULTI_SFB":
                        this.m_BasicTypeCode = 27;
                        break;
                    case "MULTI_UDT":
                        this.m_BasicTypeCode = 45;
                        break;
                    case "MULTI_SDT":
                        this.m_BasicTypeCode = 46;
                        break;
                    case "MULTI_DB":
                        this.m_BasicTypeCode = 43;
                        break;
                    case "MULTI_SDB":
                        this.m_BasicTypeCode = 41;
                        break;
                    case "MULTI_CB":
                        this.m_BasicTypeCode = 34;
                        break;
                    case "MULTI_MTH":
                        this.m_BasicTypeCode = 35;
                        break;
                    case "MULTI_FC":
                        this.m_BasicTypeCode = 76;
                        break;
                    case "MULTI_SFC":
                        this.m_BasicTypeCode = 77;
                        break;
                    case "MULTI_OB":
                        this.m_BasicTypeCode = 44;
                        break;
                    case "REFERENCE":
                        this.m_BasicTypeCode = 78;
                        break;
                    case "PARAMETER":
                        this.m_BasicTypeCode = 47;
                        break;
                }

                return this.m_BasicTypeCode.Value;
            }
        }

        /// <summary>
        /// Casts to a member, so reading this on a view throws InvalidCastException.
        /// </summary>
        public bool IsHmiAccessible => ((IMemberStructureData)this.m_Item).IsHmiAccessible;

        /// <summary>
        /// Non-members, such as views, count as allocating memory, so they are never filtered out
        /// of CRC children.
        /// </summary>
        public bool AllocatesMemory =>
        this.BlockInterfaceItem is IMemberStructureData member ? member.AllocatesMemory : true;

        /// <summary>
        /// Casts to a member like IsHmiAccessible, so a view cannot answer this.
        /// </summary>
        public bool IsUserHidden => ((IMemberStructureData)this.m_Item).IsUserHidden;

        /// <summary>
        /// Null is never a base member. Otherwise the local id must be 8 exactly, or have 0x4 in
        /// its top four bits and 8 in the remaining 28 bits.
        /// </summary>
        private static bool IsBaseMemberByLocalId(IMemberStructureData member)
        {
            if (member == null)
            {
                return false;
            }

            // For example, 0x00000008 and 0x40000008 match, while 0x40000009 and 0x80000008 do
            // not.
            uint lid = member.LocalId;
            if (lid == 8)
            {
                return true;
            }

            // .. or wildcard with 8
            return ((lid & 0xf0000000) == 0x40000000)
                   && ((lid & 0x0fffffff) == 8);
        }

        /// <summary>
        /// create a eZEE value StructureItem based on the given MemberStructureData.
        /// </summary>
        /// <param name="memberData">The memberStructureData used to create the StructureItem.</param>
        /// <returns>Returns a (new) eZEE value based on the given MemberStructureData.</returns>
        /// <remarks>
        /// WARNING: This method abuses the internals of the block interface to generate a structure item (here: A eZEE value structure item).
        /// </remarks>
        public static IStructureItem CreateStructureItem(IMemberStructureData memberData)
        {
            // Null or invalid member data yields null rather than an exception.
            if (memberData == null || !memberData.Valid)
            {
                return null;
            }

            /*
             * Ensure that the the StructureItems are available
             * for filling the missing blocks.
             */
            if (!memberData.MsdViewElements.HasFlag(MsdViewElements.StructureItem))
            {
                // The clone is taken only when the StructureItem view element is missing, so data
                // that already carries it is used as is.
                memberData = (IMemberStructureData)memberData.Clone(MsdViewElements.StructureItem);
            }

            // A member whose parent is an array, and not the block view itself, becomes an array
            // element item; every other member becomes a plain structure item.
            if (!(memberData.UnifiedParent is IMemberStructureDataView) && memberData.UnifiedParent.TypeData.IsArray)
            {
                return new UnifiedArrayStructureItem(memberData);
            }
            else
            {
                return new UnifiedStructureItem(memberData);
            }
        }

        /// <summary>
        /// Throws on null. Makes sure the stored data carries the StructureItem view element, then
        /// stores the data, its member view and, for members, the member id, so ItemIsAvailable can
        /// re-acquire the member after disposal.
        /// </summary>
        protected UnifiedStructureItemBase(IMemberStructureDataBase blockInterfaceItem)
        {
            if (blockInterfaceItem == null)
            {
                throw new ArgumentNullException("blockInterfaceItem");
            }

            /*
             * Ensure that the the StructureItems are available
             * for filling the missing blocks.
             */
            if (!blockInterfaceItem.MsdViewElements.HasFlag(MsdViewElements.StructureItem))
            {
                // Only the clone is stored, so the caller's instance is left unchanged.
                blockInterfaceItem = blockInterfaceItem.Clone(MsdViewElements.StructureItem);
            }

            this.m_Item = blockInterfaceItem;
            // The view is kept separately because it outlives disposed members and serves as their
            // lookup source.
            this.m_ItemView = blockInterfaceItem.UnifiedMemberView;
            // Views have no member id and store MSDMemberId.Invalid, which tells ItemIsAvailable
            // to fall back to the view itself.
            this.m_ItemId = blockInterfaceItem is IMemberStructureData member ? member.MemberId : MSDMemberId.Invalid;
        }

        /// <summary>
        /// Returns null when the wrapped item cannot be made available. The interfaces this class
        /// implements itself are answered with this, while IBrowsable is freshly built; any other
        /// type is delegated to the wrapped data.
        /// </summary>
        public virtual object GetService(Type serviceType)
        {
            if (!this.ItemIsAvailable())
            {
                return null;
            }

            // Only members answer as relative items; a view asking for IStructureRelativeItem
            // falls through to the wrapped data's own service lookup.
            if (serviceType == typeof(IStructureRelativeItem) && this.m_Item is IMemberStructureData)
            {
                return this;
            }

            if (serviceType == typeof(IBrowsable))
            {
                // A clone with the Browsable view element is made so the browsable is built from
                // data carrying that element, independent of this item's data.
                return UnifiedBrowsable.CreateBrowsableMember((IMemberStructureData)this.m_Item.Clone(MsdViewElements.Browsable));
            }

            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }

            if (serviceType == typeof(IStructureItem))
            {
                return this;
            }

            if (serviceType == typeof(IModelAccess))
            {
                // Library elements have no model access and return null.
                if (this.m_Item.UnifiedMemberView.IsLibraryElement)
                {
                    return null;
                }
                return this;
            }

            if (serviceType == typeof(IAccessiblity))
            {
                return this;
            }

            // Anything not handled here is resolved by the wrapped member data, which was possibly
            // re-acquired by ItemIsAvailable above.
            return this.m_Item.GetService(serviceType);
        }

        /// <summary>
        /// Ensure that item is not disposed and can be used
        /// </summary>
        /// <returns></returns>
        private bool ItemIsAvailable()
        {
            // take a reference to protect against threding problems
            var item = this.m_Item;
            // A local copy is checked because m_Item may be replaced concurrently.
            if (item == null)
            {
                return false;
            }

            // A disposed member is replaced either by the view, when no member id exists, or by a
            // fresh lookup of the id in the view.
            if (item.IsDisposed)
            {
                // fallback to the static view
                // so that a structure item is persistent and re-usable
                // if interface is modified
                if (this.m_ItemId == MSDMemberId.Invalid)
                {
                    // a view has been disposed ... no chance
                    this.m_Item = this.m_ItemView;
                }
                else
                {
                    // re-aquire the member using its id
                    this.m_Item = this.m_ItemView.Lookup(this.m_ItemId);
                }
                // if the member is removed during lookup
                // a view might come back
                // because we can only support members
                // although structure items are also available for views
                // we have to check again
                if (this.m_Item == null || this.m_Item.IsDisposed)
                {
                    // The lookup may return null or a disposed object when the member was removed,
                    // in which case the item is unavailable.
                    return false;
                }
            }

            return true;
        }

        #region Implementation of IStructureItem

        /// <inheritdoc />
        public IStructureRoot Root => this.m_Item.UnifiedMemberView.GetService<IStructureRoot>();

        /// <inheritdoc />
        public IReadOnlyList<IStructureItem> Children => this.m_Children ?? (this.m_Children = new StructureItemArrayAccess(this.m_Item));

        /// <inheritdoc />
        public IMLString Comment => this.m_Comment ?? (this.m_Comment = new UnifiedStructureItemCommentProvider(this.m_Item));

        /// <summary>
        /// Accessibility is answered by this same object through the Consumer indexer.
        /// </summary>
        public IAccessiblity Access => this;

        /// <summary>
        /// A new data type provider is created on every access, and IsArray, IsStructure, IsString
        /// and BasicTypeCode all read through it.
        /// </summary>
        public virtual IDataType DataType => new UnifiedDataTypeProvider(this, null);

        #endregion

        /// <summary>
        /// Quoted name path of the item, supplied by the concrete subclass.
        /// </summary>
        public abstract string GetQuotedNamePath();

        #region Implementation of IAbsoluteAddress


        /// <summary>
        /// Absolute, relative, generic and type-safe addresses are all served by this same object.
        /// </summary>
        public IAbsoluteAddress AbsoluteAddress => this;

        /// <summary>
        /// The DataType of the item.
        /// </summary>
        public IDataType Type => this.DataType;
        #endregion

        #region Implementation of IRelativeAddress

        /// <summary>
        /// Get the iterator for accessing the (relative) addresses in generic (classic) mode.
        /// </summary>
        public IRelativeAddress RelativeAddress => this;

        #endregion

        /// <summary>
        /// Two structure items are equal when their wrapped member data is equal, whatever their
        /// concrete class.
        /// </summary>
        public override bool Equals(object other)
            => other is IUnifiedStructureItemBase item && item.BlockInterfaceItem.Equals(this.m_Item);

        /// <summary>
        /// Hashes the wrapped data, matching Equals.
        /// </summary>
        public override int GetHashCode()
            => this.m_Item.GetHashCode();

        /// <summary>
        /// Exposes the current wrapped data, which may be re-acquired after disposal and so differ
        /// from the instance given to the constructor.
        /// </summary>
        public IMemberStructureDataBase BlockInterfaceItem => this.m_Item;

        /// <summary>
        /// The consumer argument is not consulted; flags come only from the member's HMI and
        /// user-hidden settings, and a view always gets no flags.
        /// </summary>
        public virtual Accessiblity this[Consumer consumer]
        {
            get
            {
                Accessiblity accessibility = 0;

                if (this.m_Item is IMemberStructureData member)
                {
                    if (member.IsHmiVisible)
                    {
                        accessibility |= Accessiblity.HmiVisible;
                    }

                    if (member.IsHmiReadonly)
                    {
                        accessibility |= Accessiblity.HmiReadOnly;
                    }

                    if (member.IsHmiAccessible)
                    {
                        accessibility |= Accessiblity.HmiAccessible;
                    }

                    if (member.IsUserHidden)
                    {
                        accessibility |= Accessiblity.UserHidden;
                    }
                }

                return accessibility;
            }
        }

        /// <summary>
        /// A view has no name path and yields an empty sequence; a member yields its own NamePath.
        /// </summary>
        public IEnumerable<string> GetNamePath()
            => this.m_Item is IMemberStructureDataView ? Enumerable.Empty<string>() : ((IMemberStructureData)this.m_Item).NamePath;

        /// <summary>
        /// Tolerates a null item by appending nothing after the prefix.
        /// </summary>
        public override string ToString()
            => "UnifiedStructureItem: " + this.m_Item?.ToString();

        /// <summary>
        /// Name of the item as given by the subclass; the CRC contributor name is replaced by an
        /// empty string for base members.
        /// </summary>
        public abstract string Name { get; }
        /// <summary>
        /// Parent structure item; a root parent ends the CRC contributor chain.
        /// </summary>
        public abstract IStructureItem Parent { get; }

        /// <summary>
        /// Classic address
        /// </summary>
        private DictionaryProvider<string, object> m_ClassicAddress;

        /// <summary>
        /// Listeners of PropertyChanged; the view subscription exists only while this holds at
        /// least one handler.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChangedEventListener;

        /// <summary>
        /// Cached type code; null means not yet computed or the last computation threw.
        /// </summary>
        private byte? m_BasicTypeCode;
        /// <summary>
        /// Not readonly because ItemIsAvailable swaps in a re-acquired member or the view after
        /// disposal.
        /// </summary>
        private IMemberStructureDataBase m_Item;
        /// <summary>
        /// Member id used to re-acquire the member from the view; it is MSDMemberId.Invalid when a
        /// view was wrapped.
        /// </summary>
        private readonly MSDMemberId m_ItemId;
        /// <summary>
        /// View captured at construction; it stays fixed even when m_Item is replaced.
        /// </summary>
        private readonly IMemberStructureDataView m_ItemView;
        /// <summary>
        /// Lazily created child list built from the item current at first access.
        /// </summary>
        private IReadOnlyList<IStructureItem> m_Children;

        /// <summary>
        /// Lazily created comment provider, also bound to the item current at first access.
        /// </summary>
        private UnifiedStructureItemCommentProvider m_Comment;
    }
}
