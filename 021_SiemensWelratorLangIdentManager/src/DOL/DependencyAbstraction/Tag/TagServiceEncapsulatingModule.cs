/*
 * Wraps the platform's tag, address, name and data-type services behind two lazily built subsystem
 * interfaces, and converts tag addresses between address descriptors and IecplTagAddress values.
 * Create returns a lazy subsystem whose first call builds a TagSubsystemDependencyContainer, and
 * that container fetches and caches each platform service on first use. The subsystem and its
 * repository read every service through IRequiredServices. Tags are found by address through the
 * address finder, using start and end descriptors built by IECPLAddrToTagAddr2, or by name through
 * the name service, and are created through the tag service inside an optional transactor scope.
 * Static helpers classify tags into TagKind values, resolve an absolute address to a member of a
 * structured tag, and compare a tag's modification time with that of its address range.
 */
namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.ObjectFrame.NameService;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplTags;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target;
    using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Target.Interfaces;
    using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
    using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
    using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
    using Siemens.Welrator.Lang.PLInternal.BlockInterface;
    using Siemens.Welrator.Lang.Tags.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.PlcLanguages.Extensions;
    using Siemens.Welrator.PlcLanguages.IdentManager;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Public.HardwareSignal;
    using Siemens.Welrator.PlcLanguages.Utilities;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
    using ITagService = Siemens.Welrator.Lang.Tags.DOLExternal.ITagService;

    /// <summary>
    /// The attribute names the module, marks it as Encapsulating and names IRequiredServices as the
    /// interface its dependencies are reached through.
    /// </summary>
    [LogicalModule("TagServiceEncapsulatingModule", SubsystemKind.Encapsulating, typeof(IRequiredServices))]
    internal static class TagServiceEncapsulatingModule
    {
        /// <summary>
        /// Nothing is built here: the container, and with it the null checks on ctx, targetInfo and
        /// tagContextProvider, only runs on the first member call of the returned subsystem. Each
        /// run of the lambda builds a new container with its own service cache.
        /// </summary>
        internal static IIMTagServiceSubsystem Create(IWorkingContext ctx, ITargetInfo targetInfo, ITagContextProvider tagContextProvider, Func<IDisposable> transactor = null)
        {
            return new IMTagServiceSubsystem_Lazy(() =>
                new TagSubsystemDependencyContainer(ctx, targetInfo, tagContextProvider, transactor));
        }

        /// <summary>
        /// Inverse of IECPLAddrToTagAddr2 for the codes both share. A null descriptor gives
        /// IecplTagAddress.Null instead of throwing.
        /// </summary>
        internal static IecplTagAddress TagAddrToIECPLAddr(IAddressDescriptor addr)
        {
            if (addr == null)
            {
                return IecplTagAddress.Null;
            }

            OperandRange range;
            OperandWidth width;

            // Each category is read as a plain integer and mapped below. Codes not listed in
            // either switch fall to the "_" members rather than failing.
            int originalRange = addr.GetDecimalValueByCategory("OperandRange");
            int originalType = addr.GetDecimalValueByCategory("OperandType");
            int byteAddress = addr.GetDecimalValueByCategory("Address");
            int bitAddress = addr.GetDecimalValueByCategory("BitAddress");

            // Example: OperandType 2 gives width W, and an unlisted code such as 0 gives "_".
            switch (originalType)
            {
                default:
                    width = OperandWidth._;
                    break;

                case 1:
                    width = OperandWidth.B;
                    break;

                case 2:
                    width = OperandWidth.W;
                    break;

                case 3:
                    width = OperandWidth.D;
                    break;

                case 4:
                    width = OperandWidth.L;
                    break;
            }

            // Example: OperandRange 3, OperandType 2, Address 10 and BitAddress 0 give (M, W, 10,
            // 0). Code 6 is not listed, so it maps to "_".
            switch (originalRange)
            {
                default:
                    range = OperandRange._;
                    break;

                case 1:
                    range = OperandRange.E;
                    break;

                case 2:
                    range = OperandRange.A;
                    break;

                case 3:
                    range = OperandRange.M;
                    break;

                case 4:
                    range = OperandRange.I;
                    width = OperandWidth._;
                    break;

                case 5:
                    range = OperandRange.Q;
                    width = OperandWidth._;
                    break;

                case 7:
                    range = OperandRange.T;
                    break;

                case 8:
                    range = OperandRange.Z;
                    break;
            }

            return new IecplTagAddress(range, width, byteAddress, bitAddress);
        }

        internal static BitByteAddress ConvertBitAddressToBitByteAddress(OperandRange range, uint address)
        {
            if (range == OperandRange.Q || range == OperandRange.I)
            {
                return new BitByteAddress
                {
                    BitAddress = 0,
                    ByteAddress = Convert.ToUInt16(address),
                };
            }

            // Example: address 27 gives ByteAddress 3 (27 / 8) and BitAddress 3 (27 % 8).
            return new BitByteAddress
            {
                BitAddress = Convert.ToInt32(address % 8),
                ByteAddress = Convert.ToInt32(address / 8),
            };
        }

        /// <summary>
        /// Returns the first tag in list order whose data type holds a simple member at the address
        /// ta. If the list is null or no tag matches, the default result is returned, with Tag left
        /// unset.
        /// </summary>
        internal static StructuredTagLookUpResult ResolveStructuredTagAccess(IEnumerable<IImTag> tagList, IecplTagAddress ta)
        {
            StructuredTagLookUpResult result = default;
            if (tagList == null)
            {
                return result;
            }

            foreach (var tag in tagList)
            {
                // A found member that is not a simple navigator is skipped, and the search moves
                // on to the next tag.
                var absolutResult = ResolveStructuredTagAccess(tag, ta);
                if (absolutResult.State.Equals(AccessLookupResult.MemberFound) &&
                    IdentManagerInternalHelper.IsSimpleMemberNavigator(absolutResult.Member))
                {
                    result.Tag = tag;
                    result.BlockInterfaceLookUpResult = absolutResult;
                    return result;
                }
            }

            return result;
        }

        /// <summary>
        /// The order of the checks matters: a constant is reported as Constant before the EAMTZ
        /// check, so a constant never becomes None for failing that check.
        /// </summary>
        internal static TagKind ClassifyBLTag(IBLTag tagOrConstant)
        {
            if (tagOrConstant == null)
                return TagKind.None;

            if (tagOrConstant.IsTagConstant())
                return TagKind.Constant;

            if (!tagOrConstant.IsEamtzTag())
                return TagKind.None;

            // The two remaining flags, child-of-root and structured, pick one of four kinds. A
            // structured child, for example, gives StructuredChildTag.
            if (tagOrConstant.IsTagChildOfRootTag())
            {
                if (tagOrConstant.IsStructuredTag())
                    return TagKind.StructuredChildTag;
                return TagKind.SimpleChildTag;
            }

            if (tagOrConstant.IsStructuredTag())
                return TagKind.StructuredRootTag;
            return TagKind.SimpleRootTag;
        }

        /// <summary>
        /// Same classification, starting from a core object. A null object gives None, and
        /// otherwise the object's BL tag is classified, with a null tag from that lookup also
        /// giving None.
        /// </summary>
        internal static TagKind ClassifyBLTag(ICoreObject tag)
        {
            if (tag == null)
                return TagKind.None;

            return ClassifyBLTag(IdentManagerStaticHelper.GetBLTag(tag));
        }

        /// <summary>
        /// Looks up ta as an offset inside tag's data type. A tag whose data type has no IECPL
        /// object gives NotFound.
        /// </summary>
        private static AccessResult ResolveStructuredTagAccess(IImTag tag, IecplTagAddress ta)
        {
            var bliTy = tag.DataType.IecplObject;
            if (bliTy == null)
            {
                return new AccessResult(AccessLookupResult.NotFound);
            }

            // The offset is relative to the tag's own start. Example: a tag at absolute bit 80 and
            // an access at bit 96 look up bit 16 of the type, with the access's bit size.
            var access = AbsoluteAccess.DatatypeAccess(ta.AbsoluteBitAddressOrIndex - tag.Address.AbsoluteBitAddressOrIndex,
                                                       ta.BitsizeFromWidth);
            // The cast throws InvalidCastException if the block interface does not implement
            // IBLBlockInterfaceInternal.
            return ((IBLBlockInterfaceInternal)bliTy.BlockInterface).PerformAbsoluteLookup(access);
        }

        /// <summary>
        /// Maps the repository's matching mode onto the address finder's search mode. ExactMatch
        /// becomes Equals and ContainsWholeRange becomes LiesWithinRange.
        /// </summary>
        private static AddressSearchMatchingMode TranslateMatchingMode(MatchingMode matchingMode)
        {
            switch (matchingMode)
            {
                case MatchingMode.ExactMatch:
                    return AddressSearchMatchingMode.Equals;
                case MatchingMode.ContainsWholeRange:
                    return AddressSearchMatchingMode.LiesWithinRange;
            }

            // Any other MatchingMode value ends here with an InvalidOperationException.
            throw new InvalidOperationException("cannot handle: " + matchingMode.ToString());
        }

        /// <summary>
        /// Compares against the tag's own ModifiedTime.
        /// </summary>
        public static bool IsTagAreaTimeDifferentToModificationTime(IIMTagServiceSubsystem imTagService, IImTag imTag)
        {
            return IsTagAreaTimeDifferentToModificationTime(imTagService, imTag, imTag.ModifiedTime);
        }

        /// <summary>
        /// True when the tag's address range was modified later than the given time. A tag whose
        /// range is the default value always counts as different.
        /// </summary>
        internal static bool IsTagAreaTimeDifferentToModificationTime(IIMTagServiceSubsystem imTagService, IImTag imTag, DateTime simpleAccModificationTime)
        {
            WelratorAddressRange range = imTag.Address.WelratorAddressRange;
            if (range == default(WelratorAddressRange))
            {
                return true;
            }

            // Strict comparison on ticks: equal times give false, so only a range change after the
            // given time counts.
            long areaTicks = imTagService.GetLoadRelevantModifiedFor(range).Ticks;
            long accessTicks = simpleAccModificationTime.Ticks;
            return areaTicks > accessTicks;
        }

        /// <summary>
        /// Builds a fresh lazy subsystem for the target of coreObject, using that target as the
        /// root for tag creation. targetInfo is dereferenced here, so a null result from
        /// FromTarget_NullForNull throws before Create is reached.
        /// </summary>
        internal static IIMTagServiceSubsystem GetImTagService(ICoreObject coreObject)
        {
            IWorkingContext ctx = CoreExtensions.GetWorkingContext(coreObject);
            ITargetInfo targetInfo = TargetInfoUsingObjectFrame.FromTarget_NullForNull(coreObject.GetTarget());
            return Create(ctx, targetInfo, new DefaultTagContextProvider(targetInfo.TargetCoreObject), null);
        }

        /// <summary>
        /// Context provider that always returns the root given at construction. A null root is
        /// rejected at once.
        /// </summary>
        internal class DefaultTagContextProvider : ITagContextProvider
        {
            public DefaultTagContextProvider(ICoreObject tagCreationRoot)
            {
                if (tagCreationRoot == null)
                    throw new ArgumentNullException(nameof(tagCreationRoot));

                this.TagCreationRoot = tagCreationRoot;
            }

            public ICoreObject TagCreationRoot
            {
                get;
            }
        }

        /// <summary>
        /// The IRequiredServices used by Create. Each service is looked up from the working context
        /// on first access and kept, and a null lookup result is not kept, so it is looked up again
        /// on the next access.
        /// </summary>
        private sealed class TagSubsystemDependencyContainer : IRequiredServices
        {
            /// <summary>
            /// Object type name passed to the address service when descriptors are created.
            /// </summary>
            private const string EamtzTagObjectTypeName = "EAMTZTagData";
            private readonly IWorkingContext m_Ctx;
            private ITagContextProvider m_TagContextProvider;
            private ITagService m_SplTagService;
            private IAddressFinder m_AddressFinder;
            private IAddressService m_AddressService;
            private INameService m_NameService;
            private global::Siemens.Automation.DomainServices.ITagService m_TagService;
            private IElementaryDataTypeService m_ElementaryDatatypeService;

            /// <summary>
            /// Initializes a new instance of the
            /// <see cref="TagSubsystemDependencyContainer"/> class.
            /// </summary>
            /// <param name="ctx">The application context.</param>
            /// <param name="targetInfo">The target information.</param>
            /// <param name="tagContextProvider">The tag context
            /// provider.</param>
            /// <param name="transactor">
            /// Function to open IDisposable context that can be used for
            /// transactional lifetime of tags.
            /// </param>
            public TagSubsystemDependencyContainer(IWorkingContext ctx, ITargetInfo targetInfo, ITagContextProvider tagContextProvider, Func<IDisposable> transactor)
            {
                // These checks run inside the lazy factory of Create, so a null argument surfaces
                // at the first subsystem call, not when Create is called.
                if (ctx == null)
                {
                    throw new ArgumentNullException(nameof(ctx));
                }

                if (targetInfo == null)
                {
                    throw new ArgumentNullException(nameof(targetInfo));
                }

                if (tagContextProvider == null)
                {
                    throw new ArgumentNullException(nameof(tagContextProvider));
                }
                
                this.m_Ctx = ctx;
                this.Transactor = transactor;
                this.TargetInfo = targetInfo;
                // Stored as a delegate so that IECPLAddrToTagAddr2 can request a fresh descriptor
                // for each address it writes.
                this.CreateAddressDescriptor = this.CreateAddressDescriptorImpl;
                this.m_TagContextProvider = tagContextProvider;
            }

            /// <summary>
            /// Every call returns a new descriptor for the target's address scope. A scope that
            /// contains the fixed marker text is replaced by the fixed fallback scope.
            /// </summary>
            private IAddressDescriptor CreateAddressDescriptorImpl()
            {
                var scope = this.TargetInfo.AddressScope;
                if (this.TargetInfo.AddressScope.Contains("S71200G2"))
                    scope = "S71500";
                return this.AddressService.CreateAddressDescriptor(scope, EamtzTagObjectTypeName);
            }

            /// <summary>
            /// The address finder is the same common address service, cast to IAddressFinder. The
            /// cast throws if that service does not implement the interface.
            /// </summary>
            public IAddressFinder AddressFinder
            {
                get
                {
                    return this.m_AddressFinder ??
                           (this.m_AddressFinder =
                               (IAddressFinder)WorkingContextExtensionFacade.Instance.GetCommonService<global::Siemens.Automation.DomainServices.IAddressService>(this.m_Ctx));
                }
            }

            public global::Siemens.Automation.DomainServices.IAddressService AddressService
            {
                get
                {
                    return this.m_AddressService ??
                           (this.m_AddressService =
                               WorkingContextExtensionFacade.Instance.GetCommonService<IAddressService>(this.m_Ctx));
                }
            }

            public INameService NameService
            {
                get
                {
                    return this.m_NameService ??
                           (this.m_NameService =
                               WorkingContextExtensionFacade.Instance.GetCommonService<INameService>(this.m_Ctx));
                }
            }

            public global::Siemens.Automation.DomainServices.ITagService TagService
            {
                get
                {
                    return this.m_TagService ??
                           (this.m_TagService =
                               WorkingContextExtensionFacade.Instance.GetCommonService<global::Siemens.Automation.DomainServices.ITagService>(this.m_Ctx));
                }
            }

            /// <summary>
            /// A null result from GetSplTagService is not cached, so the factory lookup repeats on
            /// each access until it succeeds.
            /// </summary>
            public ITagService SplTagService
            {
                get
                {
                    return this.m_SplTagService ??
                           (this.m_SplTagService =
                               this.GetSplTagService());
                }
            }

            public IElementaryDataTypeService ElementaryDatatypeService
            {
                get
                {
                    return this.m_ElementaryDatatypeService ??
                           (this.m_ElementaryDatatypeService =
                               WorkingContextExtensionFacade.Instance.GetCommonService<IElementaryDataTypeService>(this.m_Ctx));

                }
            }

            /// <summary>
            /// May be null. CreateTag then uses a scope that does nothing.
            /// </summary>
            public Func<IDisposable> Transactor
            {
                get;
            }

            public ITargetInfo TargetInfo
            {
                get;
            }

            public Func<IAddressDescriptor> CreateAddressDescriptor
            {
                get;
            }

            /// <summary>
            /// Read through the provider on every access, so it reflects the provider's current
            /// value.
            /// </summary>
            public ICoreObject TagCreationRoot
            {
                get
                {
                    return this.m_TagContextProvider.TagCreationRoot;
                }
            }

            /// <summary>
            /// Returns null when the working context has no DLC resolver or the resolver has no
            /// ITagServiceFactory. Otherwise it creates a tag service scoped to the target core
            /// object.
            /// </summary>
            private ITagService GetSplTagService()
            {
                ITagServiceFactory factory = this.m_Ctx.DlcResolver?.Get<ITagServiceFactory>();
                if (factory == null)
                    return null;
                else
                    return factory.CreateTagService(global::Siemens.Welrator.Lang.Tags.LegacySupport.TargetScope.CreateCoreObjectBasedScope(this.TargetInfo.TargetCoreObject));
            }
        }

        #region IEamtzTagRepository (subsystem)

        /// <summary>
        /// Lookup side of the module: tags by address range, by exact address with a type filter,
        /// or by name.
        /// </summary>
        [BoundaryInterface(typeof(TagServiceEncapsulatingModule))]
        internal interface IEamtzTagRepository
        {
            IList<IImTag> FindTagByAddress(IecplTagAddress tagAddress, MatchingMode matchingMode);

            ICoreObject FindNonStructuredTag_ByAddress(IecplTagAddress address);

            IImTag FindTagByName(string tag);

            Maybe<IImTag> FindTagByAddress(IecplTagAddress address, TypeClass expectedType, bool expectedTypeMustMatch);
        }

        /// <summary>
        /// Defers building IMEamtzTagRepositoryImpl, and so running the services factory, until the
        /// first lookup. Every member forwards to that one instance.
        /// </summary>
        private sealed class IMEamtztagRepositoryImpl_Lazy : IEamtzTagRepository
        {
            private readonly Func<IRequiredServices> m_GetRequiredServicesFunc;
            private IEamtzTagRepository m_Implementation;

            private IEamtzTagRepository Implementation
            {
                get
                {
                    return this.m_Implementation ??
                        (this.m_Implementation = new IMEamtzTagRepositoryImpl(this.m_GetRequiredServicesFunc()));
                }
            }

            public IMEamtztagRepositoryImpl_Lazy(Func<IRequiredServices> getRequiredServicesFunc)
            {
                if (getRequiredServicesFunc == null)
                {
                    throw new ArgumentNullException(nameof(getRequiredServicesFunc));
                }

                this.m_GetRequiredServicesFunc = getRequiredServicesFunc;
            }

            public IList<IImTag> FindTagByAddress(IecplTagAddress tagAddress, MatchingMode matchingMode)
            {
                return this.Implementation.FindTagByAddress(tagAddress, matchingMode);
            }

            public ICoreObject FindNonStructuredTag_ByAddress(IecplTagAddress address)
            {
                return this.Implementation.FindNonStructuredTag_ByAddress(address);
            }

            public IImTag FindTagByName(string tag)
            {
                return this.Implementation.FindTagByName(tag);
            }

            public Maybe<IImTag> FindTagByAddress(IecplTagAddress address, TypeClass expectedType, bool expectedTypeMustMatch)
            {
                return this.Implementation.FindTagByAddress(address, expectedType, expectedTypeMustMatch);
            }
        }

        /// <summary>
        /// Repository over the target's EAMTZ tags. Results from the address finder and the name
        /// service are wrapped into IImTag values through ImTagFactory.
        /// </summary>
        private sealed class IMEamtzTagRepositoryImpl : IEamtzTagRepository
        {
            private readonly IRequiredServices m_RequiredServices;
            private readonly IAttributeInfo m_CoreNameAttributeInfo;
            private readonly IObjectTypeInfo m_EamtzTagObjectType;

            public IMEamtzTagRepositoryImpl(IRequiredServices requiredServices)
            {
                this.m_RequiredServices = requiredServices ?? throw new ArgumentNullException(nameof(requiredServices));

                // If the target core object or its meta information is null, the object type and
                // the name attribute both stay null.
                this.m_EamtzTagObjectType = this.m_RequiredServices.TargetInfo.TargetCoreObject?.Context.Meta?.GetObjectType(EAMTZTagData.TypeId);
                if (this.m_EamtzTagObjectType != null)
                {
                    // The Name attribute of the core attribute set is the key used for name
                    // lookups.
                    IAttributeSetInfo coreAttributes = this.m_EamtzTagObjectType.AttributeSets[typeof(ICoreAttributes).FullName];
                    this.m_CoreNameAttributeInfo = coreAttributes.Attributes["Name"];
                }
            }

            /// <summary>
            /// Searches between the first and the last bit that tagAddress covers. The finder
            /// receives both ends as byte-width descriptors, so the width only affects where the
            /// range ends.
            /// </summary>
            public IList<IImTag> FindTagByAddress(IecplTagAddress tagAddress, MatchingMode matchingMode)
            {
                var descriptorStart = IECPLAddrToTagAddr2(
                    this.m_RequiredServices.CreateAddressDescriptor, tagAddress.Range,
                    OperandWidth.B, tagAddress.ByteAddress, tagAddress.BitAddress);
                // Flat number of the last covered bit. Example: byte 4, bit 0 and a 16-bit width
                // give 0 + 16 - 1 + 32 = 47, so the end descriptor is byte 5, bit 7.
                var lastBit = tagAddress.BitAddress +
                              (int)IIECPLTypeSystemExtensions.WidthToBitsize(tagAddress.Width) - 1 +
                              8 * tagAddress.ByteAddress;
                var descriptorEnd = IECPLAddrToTagAddr2(
                    this.m_RequiredServices.CreateAddressDescriptor, tagAddress.Range,
                    OperandWidth.B, lastBit / 8, lastBit % 8);

                var mode = TranslateMatchingMode(matchingMode);

                // A null finder result becomes an empty list. Each hit is cast to IBLTag, which
                // throws InvalidCastException for any other object.
                return this.m_RequiredServices.AddressFinder
                       .FindTagsByAddress(this.m_RequiredServices.TargetInfo.TargetCoreObject, descriptorStart, descriptorEnd, mode)
                       .EmptyIfNull()
                       .Cast<IBLTag>()
                       .Select((IBLTag tag) => ImTagFactory.GetImTag(tag, this.m_RequiredServices.SplTagService))
                       .ToList();
            }

            /// <summary>
            /// Returns a core object only for a simple root tag at exactly this address. Only the
            /// first exact hit is checked, so a later simple tag at the same address is not
            /// returned.
            /// </summary>
            public ICoreObject FindNonStructuredTag_ByAddress(IecplTagAddress address)
            {
                var correctedAddress = address.TranslateAddress_BasedOnRange();
                var results = this.FindTagByAddress(correctedAddress, MatchingMode.ExactMatch);
                // An empty result and a hit without a storage object both give null.
                var tagCoreObject = (results.Count == 0) ? null : results[0].StorageObject;
                if (tagCoreObject == null)
                {
                    return null;
                }

                var imTag = ImTagFactory.GetImTag(tagCoreObject, this.m_RequiredServices.SplTagService);
                // The storage object is wrapped again so its kind can be checked. Child,
                // structured and constant tags give null.
                if (TagKind.SimpleRootTag == imTag.Kind)
                {
                    return tagCoreObject;
                }

                return null;
            }

            /// <summary>
            /// Null when the name is not found uniquely. Otherwise the single match is wrapped as
            /// an IImTag.
            /// </summary>
            public IImTag FindTagByName(string tag)
            {
                var element = this.FindTagCoreObjectByName(tag);
                if (element == null)
                {
                    return null;
                }

                return ImTagFactory.GetImTag(element, this.m_RequiredServices.SplTagService);
            }

            /// <summary>
            /// Exact-address lookup that hides structured tags. A structured root or child found at
            /// the address gives an empty Maybe, while a simple child tag is still returned.
            /// </summary>
            public Maybe<IImTag> FindTagByAddress(IecplTagAddress address3, TypeClass expectedType, bool expectedTypeMustMatch)
            {
                var correctedAddress = address3.TranslateAddress_BasedOnRange();

                Maybe<IImTag> result =
                    this.FindTagByAddress_(correctedAddress, expectedType, expectedTypeMustMatch);

                // No match, or no match of the expected type, is passed on unchanged.
                if (result.Instance == null)
                    return result;

                switch (result.Instance.Kind)
                {
                    case TagKind.StructuredRootTag:
                    case TagKind.StructuredChildTag:
                        return new Maybe<IImTag>();
                }

                return result;
            }

            /// <summary>
            /// Exact-match search on an address that has already been translated.
            /// </summary>
            private Maybe<IImTag> FindTagByAddress_(IecplTagAddress tagAddress, TypeClass expectedType, bool expectedTypeMustMatch)
            {
                IList<IImTag> results = this.FindTagByAddress(tagAddress, MatchingMode.ExactMatch);
                if (results.Count == 0)
                {
                    return new Maybe<IImTag>(null);
                }

                // Without a type requirement, the first hit wins whatever its type class.
                if (!expectedTypeMustMatch)
                {
                    return new Maybe<IImTag>(results[0]);
                }

                // With a type requirement, the first hit whose type class equals expectedType
                // wins. If none matches, the Maybe holds null.
                return FilterTagsForType(results, expectedType);
            }

            /// <summary>
            /// FirstOrDefault keeps list order and gives null when no tag has the expected type
            /// class.
            /// </summary>
            private static Maybe<IImTag> FilterTagsForType(IEnumerable<IImTag> tagList, TypeClass expectedType)
            {
                return new Maybe<IImTag>(tagList.Where((IImTag tag) => tag.TypeAndBitsize.TypeClass == expectedType)
                    .FirstOrDefault());
            }

            /// <summary>
            /// Looks the name up under the target core object, restricted to the EAMTZ tag type and
            /// matched on the Name attribute.
            /// </summary>
            private ICoreObject FindTagCoreObjectByName(string tagName)
            {
                IObjectTypeInfo[] tagTypes = { this.m_EamtzTagObjectType };
                ITargetInfo ti = this.m_RequiredServices.TargetInfo;
                ICoreObject[] res = this.m_RequiredServices.NameService.Lookup(
                    ti.TargetCoreObject.Context,
                    ti.TargetCoreObject,
                    this.m_CoreNameAttributeInfo,
                    tagName,
                    tagTypes);

                // The result is accepted only if there is exactly one hit and it is not a TRef and
                // not deleted. Two hits for the same name give null, as no hit does.
                if (res != null && res.Length == 1 && res[0] != null && !res[0].IsTRef && !res[0].IsDeleted)
                {
                    return res[0];
                }

                return null;
            }
        }
        #endregion
        #region IIMTagServiceSubsystem (subsystem)

        /// <summary>
        /// Subsystem surface used by callers: target membership, tag creation, range modification
        /// time, the SPL tag service and a repository.
        /// </summary>
        [BoundaryInterface(typeof(TagServiceEncapsulatingModule))]
        internal interface IIMTagServiceSubsystem
        {
            bool BelongsToTarget(IImTag tag);

            IImTag CreateTag(string name, TypeClass type, IecplTagAddress iecplTagAddress);

            DateTime GetLoadRelevantModifiedFor(WelratorAddressRange range);

            ITagService GetSplTagService();

            IEamtzTagRepository Repository
            {
                get;
            }
        }

        /// <summary>
        /// All services the subsystem and repository need. Each implementation decides how and when
        /// they are obtained.
        /// </summary>
        internal interface IRequiredServices
        {
            IAddressFinder AddressFinder
            {
                get;
            }

            IAddressService AddressService
            {
                get;
            }

            INameService NameService
            {
                get;
            }

            global::Siemens.Automation.DomainServices.ITagService TagService
            {
                get;
            }

            IElementaryDataTypeService ElementaryDatatypeService
            {
                get;
            }

            Func<IDisposable> Transactor
            {
                get;
            }

            ITargetInfo TargetInfo
            {
                get;
            }

            Func<IAddressDescriptor> CreateAddressDescriptor
            {
                get;
            }

            ICoreObject TagCreationRoot
            {
                get;
            }

            ITagService SplTagService
            {
                get;
            }
        }

        /// <summary>
        /// Supplies the object under which new root tags are created.
        /// </summary>
        internal interface ITagContextProvider
        {
            ICoreObject TagCreationRoot
            {
                get;
            }
        }

        /// <summary>
        /// Kinds of tag produced by ClassifyBLTag and reported by IImTag.Kind. None covers null
        /// input and non-EAMTZ tags.
        /// </summary>
        internal enum TagKind
        {
            None = 0,
            Constant = 1,
            SimpleRootTag = 2,
            SimpleChildTag = 3,
            StructuredRootTag = 4,
            StructuredChildTag = 5,
        }

        /// <summary>
        /// Builds IMTagServiceSubsystem on the first member call and forwards every call to it.
        /// </summary>
        private sealed class IMTagServiceSubsystem_Lazy : IIMTagServiceSubsystem
        {
            private readonly Func<IRequiredServices> m_GetRequiredServicesFunc;
            private IIMTagServiceSubsystem m_Implementation;

            /// <summary>
            /// The factory runs once for this instance. Its result holds the services for all later
            /// calls through this subsystem.
            /// </summary>
            private IIMTagServiceSubsystem Implementation
            {
                get
                {
                    return this.m_Implementation ??
                        (this.m_Implementation = new IMTagServiceSubsystem(this.m_GetRequiredServicesFunc()));
                }
            }
            public IMTagServiceSubsystem_Lazy(Func<IRequiredServices> getRequiredServicesFunc)
            {
                this.m_GetRequiredServicesFunc = getRequiredServicesFunc ?? throw new ArgumentNullException(nameof(getRequiredServicesFunc));
            }
            public bool BelongsToTarget(IImTag tag)
            {
                return this.Implementation.BelongsToTarget(tag);
            }

            public IImTag CreateTag(string name, TypeClass type, IecplTagAddress iecplTagAddress)
            {
                return this.Implementation.CreateTag(name, type, iecplTagAddress);
            }

            /// <summary>
            /// The tag service names its ranges by the same names; one it has no member for is None.
            /// </summary>
            private static Siemens.Automation.DomainServices.SimaticAddressRange ToTagServiceRange(WelratorAddressRange range)
            {
                Siemens.Automation.DomainServices.SimaticAddressRange result;
                return Enum.TryParse(range.ToString(), out result) ? result : Siemens.Automation.DomainServices.SimaticAddressRange.None;
            }

            public DateTime GetLoadRelevantModifiedFor(WelratorAddressRange range)
            {
                return this.Implementation.GetLoadRelevantModifiedFor(range);
            }

            public ITagService GetSplTagService()
            {
                return this.Implementation.GetSplTagService();
            }

            /// <summary>
            /// Each read returns a new lazy repository that calls the factory again. With Create's
            /// factory, that builds a container separate from the subsystem's own, with its own
            /// service cache.
            /// </summary>
            public IEamtzTagRepository Repository
            {
                get
                {
                    return new IMEamtztagRepositoryImpl_Lazy(this.m_GetRequiredServicesFunc);
                }
            }
        }

        /// <summary>
        /// Subsystem implementation working directly on one IRequiredServices instance.
        /// </summary>
        private sealed class IMTagServiceSubsystem : IIMTagServiceSubsystem
        {
            private readonly IRequiredServices m_RequiredServices;
            private readonly IObjectTypeInfo m_EamtzTagObjectType;

            public IMTagServiceSubsystem(IRequiredServices requiredServices)
            {
                this.m_RequiredServices = requiredServices ?? throw new ArgumentNullException(nameof(requiredServices));

                // Without a target core object, no EAMTZ type is fetched, and CreateTagCore then
                // passes a null object type.
                if (this.m_RequiredServices.TargetInfo.TargetCoreObject != null)
                {
                    this.m_EamtzTagObjectType = this.m_RequiredServices.TargetInfo.TargetCoreObject.Context.Meta.GetObjectType(EAMTZTagData.TypeId);
                }
            }

            /// <summary>
            /// True only when the tag's storage object has a target and that target is this
            /// subsystem's target; a tag with no storage object or target gives false.
            /// </summary>
            public bool BelongsToTarget(IImTag tag)
            {
                var target = tag.StorageObject?.GetTarget();
                return target != null && target.Equals(this.m_RequiredServices.TargetInfo.TargetCoreObject);
            }

            /// <summary>
            /// Maps the type class to a BL data type, builds the creation attributes from name and
            /// data type, and creates the tag. The result is wrapped as an IImTag.
            /// </summary>
            public IImTag CreateTag(string name, TypeClass type, IecplTagAddress iecplTagAddress)
            {
                var blDataType = this.IecplDataType2BlTagDataType(type);

                var dictionary = new PEDictionary<string, object>
                {
                    {"Siemens.Automation.DomainServices.IBLTag.Name", name},
                    {"Siemens.Automation.DomainServices.IBLTag.DataType", blDataType},
                };
                IBLTag tag;
                // A null transactor is replaced by a do-nothing scope. Creating the root tag and
                // setting its address both happen inside the same scope and finish before the
                // scope is disposed.
                using ((this.m_RequiredServices.Transactor ?? OnDispose.DoNothing)())
                {
                    tag = this.CreateTagCore(iecplTagAddress, dictionary);
                }
                return ImTagFactory.GetImTag(tag, this.m_RequiredServices.SplTagService);
            }

            /// <summary>
            /// Creates the root tag under TagCreationRoot, then writes the full address, with its
            /// own width, into a new descriptor. The repository's lookups instead always use byte
            /// width.
            /// </summary>
            private IBLTag CreateTagCore(IecplTagAddress iecplTagAddress, IDictionary<string, object> dictionary)
            {
                var tag = this.m_RequiredServices.TagService.CreateRootTag(this.m_RequiredServices.TagCreationRoot, this.m_EamtzTagObjectType, dictionary);
                tag.LogicalAddressDescriptor = IECPLAddrToTagAddr2(this.m_RequiredServices.CreateAddressDescriptor, iecplTagAddress.Range,iecplTagAddress.Width, iecplTagAddress.ByteAddress, iecplTagAddress.BitAddress);
                return tag;
            }

            /// <summary>
            /// The tag service names its ranges by the same names; one it has no member for is None.
            /// </summary>
            private static Siemens.Automation.DomainServices.SimaticAddressRange ToTagServiceRange(WelratorAddressRange range)
            {
                Siemens.Automation.DomainServices.SimaticAddressRange result;
                return Enum.TryParse(range.ToString(), out result) ? result : Siemens.Automation.DomainServices.SimaticAddressRange.None;
            }

            /// <summary>
            /// The range is converted by member name before the tag service is asked for the time
            /// that matters for loading.
            /// </summary>
            public DateTime GetLoadRelevantModifiedFor(WelratorAddressRange range)
            {
                return this.m_RequiredServices.TagService.GetLoadRelevantModifiedTime(this.m_RequiredServices.TargetInfo.TargetCoreObject, ToTagServiceRange(range));
            }

            public ITagService GetSplTagService()
            {
                return this.m_RequiredServices.SplTagService;
            }

            /// <summary>
            /// The repository shares this subsystem's services instead of obtaining new ones.
            /// </summary>
            public IEamtzTagRepository Repository
            {
                get
                {
                    return new IMEamtztagRepositoryImpl_Lazy(() => this.m_RequiredServices);
                }
            }

            /// <summary>
            /// Resolves the data type by name within the target's address scope. A name the service
            /// cannot find falls back to the scope's default data type.
            /// </summary>
            private IBLDataType IecplDataType2BlTagDataType(TypeClass type)
            {
                var scope = this.m_RequiredServices.TargetInfo.AddressScope;
                // Unlike CreateAddressDescriptorImpl, this replaces the scope only when it equals
                // the marker text exactly.
                if (this.m_RequiredServices.TargetInfo.AddressScope.Equals("S71200G2"))
                    scope = "S71500";
                var typeService = this.m_RequiredServices.ElementaryDatatypeService;
                // LTime looks up the name LTime_Of_Day, and every other type class looks up its
                // own enum name.
                var result = typeService.FindDataType(scope, string.Empty, (type == TypeClass._LTime)? "LTime_Of_Day": type.ToString()) ??
                             typeService.GetDefaultDataType(scope, string.Empty);
                return result;
            }
        }
        #endregion

        /// <summary>
        /// Fills a fresh descriptor with range, width, byte and bit codes, the reverse of
        /// TagAddrToIECPLAddr. Example: (M, W, 10, 0) writes Address 10, OperandRange 3 and
        /// OperandType 2, and no BitAddress.
        /// </summary>
        private static IAddressDescriptor IECPLAddrToTagAddr2(Func<IAddressDescriptor> createDescriptor, OperandRange range, OperandWidth width, int byteAddress, int bitAddress)
        {
            IAddressDescriptor descriptor = createDescriptor();
            // A null descriptor means the address service could not build one for the scope, and
            // this is raised as an IdentManagerException.
            if (descriptor == null)
            {
                throw new IdentManagerException("AddressService is not able to resolve CPU information.");
            }

            // The byte address is always written, even for the early returns below.
            descriptor.SetValueByCategory("Address", byteAddress);
            switch (range)
            {
                case OperandRange.E:
                    descriptor.SetValueByCategory("OperandRange", 1);
                    break;
                case OperandRange.A:
                    descriptor.SetValueByCategory("OperandRange", 2);
                    break;
                case OperandRange.M:
                    descriptor.SetValueByCategory("OperandRange", 3);
                    break;
                case OperandRange.I:
                    descriptor.SetValueByCategory("OperandRange", 4);
                    return descriptor;
                case OperandRange.Q:
                    descriptor.SetValueByCategory("OperandRange", 5);
                    return descriptor;
                case OperandRange.T:
                    descriptor.SetValueByCategory("OperandRange", 7);
                    break;
                case OperandRange.Z:
                    descriptor.SetValueByCategory("OperandRange", 8);
                    break;
                // AR1, AR2 and "_" write no OperandRange, so the descriptor keeps whatever value
                // it was created with.
                case OperandRange.AR1:
                case OperandRange.AR2:
                case OperandRange._:
                    break;
            }

            // Only byte width and X write a bit address. W, D and L keep just the byte address.
            switch (width)
            {
                // "_" writes -1, which TagAddrToIECPLAddr reads back as "_" through its default
                // case.
                case OperandWidth._:
                    descriptor.SetValueByCategory("OperandType", -1);
                    break;
                case OperandWidth.B:
                    descriptor.SetValueByCategory("OperandType", 1);
                    descriptor.SetValueByCategory("BitAddress", bitAddress);
                    break;
                case OperandWidth.W:
                    descriptor.SetValueByCategory("OperandType", 2);
                    break;
                case OperandWidth.D:
                    descriptor.SetValueByCategory("OperandType", 3);
                    break;
                case OperandWidth.L:
                    descriptor.SetValueByCategory("OperandType", 4);
                    break;
                // X is written as byte type with its bit address, so it reads back as width B.
                case OperandWidth.X:
                    descriptor.SetValueByCategory("OperandType", 1);
                    descriptor.SetValueByCategory("BitAddress", bitAddress);
                    break;
                // Any width not listed above is written as code 3, which reads back as D.
                default:
                    descriptor.SetValueByCategory("OperandType", 3);
                    break;
            }

            return descriptor;
        }
    }
}
