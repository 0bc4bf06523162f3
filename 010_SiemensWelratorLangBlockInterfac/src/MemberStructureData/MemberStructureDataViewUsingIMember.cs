/*
 * Adapts a block interface member view and its owning declaration to IMemberStructureDataView, so
 * that callers reach block facts, member lookups, comments, services and change events through one
 * object. Most properties forward to the IDeclaration. Member-level results are made by handing
 * IMember or IMemberDataView instances to the injected IMemberStructureDataFactory, which returns
 * new wrappers carrying MsdViewElements. Members can be found by symbolic access path, by absolute
 * offset or by member id, and GenerateMemberList then walks a found member's parents upward. The
 * view's events are subscribed lazily, on the first handler, and are translated into the unified
 * event argument types, while MemberStructureItemInfo exposes one type data flag of a single
 * member.
 */
using Siemens.Welrator.Lang.BlockInterface;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.BlockInterface.Services.BrowsableInterface;
using Siemens.Welrator.Lang.BlockInterface.SimpleTypes;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Common.BlockInterface;
using Siemens.Welrator.Lang.Common.BlockInterface.CopyPaste;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.IPI.DOLInternal.StructureTypeInfoProvider;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.PLInternal.BlockInterface.Extensions;
using Siemens.Welrator.Lang.Platform.Internal.Services;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.LibraryTypes;
using Siemens.Welrator.PlcLanguages.IPI.Utilities;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Utilities;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Browsing;
using Siemens.Automation.CommonServices.CommonObjectIdService.Provider;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CommonObjectIdInstance = Siemens.Welrator.PlcLanguages.BlockInterface.CommonObjectIdInstance;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// This class wraps a IMemberView to provide support for IDC cross module communication.
    /// </summary>
    internal sealed class MemberStructureDataViewUsingIMember
        : IMemberStructureDataView
    {
        /// <summary>
        /// The wrapped member view. Equality, hashing, events, children, type name and type data
        /// all come from it.
        /// </summary>
        private readonly IMemberDataView m_View;
        /// <summary>
        /// Declaration that owns the view. It supplies almost every block-level property below.
        /// </summary>
        private IDeclaration Declaration { get; }

        /// <summary>
        /// Creates the wrappers returned by Clone, SourceRoot, the lookups and GetService. Each of
        /// these passes MsdViewElements along, except GetService, which passes its Context.
        /// </summary>
        private IMemberStructureDataFactory MemberStructureDataFactory
        {
            get;
        }

        public IMemberView View
        {
            get
            {
                return m_View;
            }
        }

        public MsdViewElements MsdViewElements { get; }

        /// <summary>
        /// Wraps the same view again with other elements and leaves this object unchanged.
        /// </summary>
        public IMemberStructureDataBase Clone(MsdViewElements toElements)
        {
            return MemberStructureDataFactory.Wrap(m_View, toElements);
        }

        /// <summary>
        /// Returns the shared CommonObjectIdInstance.Instance. GetService hands out the same object
        /// for IStrongCommonObjectIdSupport.
        /// </summary>
        public IStrongCommonObjectIdSupport CommonObjectIdInstanceSupport
        {
            get
            {
                return CommonObjectIdInstance.Instance;
            }
        }

        /// <param name="view">Member of inspector view</param>
        /// <param name="decl">Root of 'view'</param>
        internal MemberStructureDataViewUsingIMember(
            IMemberDataView view,
            IDeclaration decl,
            MsdViewElements msdViewElements,
            IMemberStructureDataFactory factory)
        {
            // view, decl and factory must be non-null, or ArgumentNullException is thrown.
            // msdViewElements is stored as given.
            m_View = view ?? throw new ArgumentNullException(nameof(view));
            Declaration = decl ?? throw new ArgumentNullException(nameof(decl));
            MsdViewElements = msdViewElements;
            MemberStructureDataFactory = factory ?? throw new ArgumentNullException(nameof(factory));
        }

        public ICoreObject CoreObjectOfBlock
        {
            get
            {
                ICoreObject root = Declaration.CoreObject;
                return root;
            }
        }

        /// <summary>
        /// Cache for RuntimeId. Zero means the id has not been read yet.
        /// </summary>
        private uint m_Rid;

        public uint RuntimeId
        {
            get
            {
                // Zero also serves as "not cached", so a block whose RId is zero is read again on
                // every access. Once a nonzero id is cached, later changes to RId are not seen.
                if (m_Rid == 0)
                {
                    m_Rid = (uint)Declaration.BlockLogicObject.RId;
                }
                return m_Rid;
            }
        }

        public bool BelowPlusPLC
        {
            get
            {
                return Declaration.IsPlusPLC;
            }
        }

        public bool BelowClassicPLC
        {
            get
            {
                return Declaration.IsClassicPLC;
            }
        }

        public ICoreObject TargetRoot
        {
            get
            {
                ICoreObject target = Declaration.Target;
                return target;
            }
        }

        public IWorkingContext WorkingContext
        {
            get
            {
                return Declaration.WorkingContext;
            }
        }

        public bool IsOptimized
        {
            get
            {
                return Declaration.SymbolicAccessOnly;
            }
        }

        public bool IsDerivedFromLibraryType
        {
            get
            {
                // True for library blocks or instance DBs as the declaration reports them, or when
                // the helper classifies the block's core object as a user library type.
                return Declaration.IsLibraryBlockOrIDB || IecplLibraryTypeHelperInternal.IsUserLibType(Declaration.CoreObject, true);
            }
        }

        public bool IsDisposed
        {
            get
            {
                // The wrapper counts as disposed as soon as its declaration is no longer alive,
                // regardless of the view.
                return !Declaration.IsAlive;
            }
        }

        public bool IsInstanceDatablock
        {
            get
            {
                return Declaration.IsInstanceDB;
            }
        }

        public bool IsDatablock
        {
            get
            {
                return Declaration.IsDB;
            }
        }

        public bool IsUserDefinedDataType
        {
            get
            {
                return Declaration.BlockTypeFamily == BlockTypeFamily.UserDefinedType;
            }
        }

        /// <summary>
        /// Used only by CheckStrcutureRootTypeInfoIsSupported, where it admits both global and
        /// array data blocks.
        /// </summary>
        private bool IsGlobalOrArrayDB
        {
            get
            {
                return Declaration.BlockTypeFamily == BlockTypeFamily.DataBlock || Declaration.BlockTypeFamily == BlockTypeFamily.ArrayDataBlock;
            }
        }

        public IMemberStructureDataView SourceRoot
        {
            get
            {
                // With no source block, the view itself is wrapped. Otherwise a new view of the
                // source block is built with ClassicElements, independent of this object's
                // elements, and then wrapped with MsdViewElements.
                ICoreObject source = Declaration.SourceBlockOfIDB;
                IMemberDataView sourceView = source == null ? m_View : MemberViewUtils.CreateMemberDataView(source, ViewElements.ClassicElements);
                return MemberStructureDataFactory.Wrap(sourceView, this.MsdViewElements);
            }
        }

        public int Number
        {
            get
            {
                return Declaration.BlockLogicObject.Number;
            }
        }

        public IStructureTarget Target
        {
            get
            {
                // Resolved on each read from the services of TargetRoot, which comes from
                // Declaration.Target.
                return TargetRoot.GetService<IStructureTarget>();
            }
        }

        /// <summary>
        /// BitSize returns this when no size is known, and AbsoluteLookup accepts it as "any size".
        /// </summary>
        private const int s_InvalidBitSize = -1;
        public int BitSize
        {
            get
            {
                // Sizes are reported only when the declaration has offsets. The block layout wins
                // over the data type layout, so a block yields its classic area size, a data type
                // yields its padded classic bit size, and anything else yields -1.
                if (HasValidOffsets)
                {
                    var bml = m_View.BlockMemoryLayout;

                    IBlockMemorySizes blockMemorySizes = bml.Block;
                    if (blockMemorySizes != null)
                        return blockMemorySizes.ClassicAreaSize;

                    IDatatypeLayout datatypeMemorySizes = bml.Datatype;
                    if (datatypeMemorySizes != null)
                        return datatypeMemorySizes.GetSize(MemoryLayoutKind.Classic).PaddedBitSize;
                }
                return s_InvalidBitSize;
            }
        }

        public AccessResult<IMemberStructureData> Lookup(Siemens.Welrator.Lang.Common.BlockInterface.AccessPath accessPath)
        {
            // Copies each part's name and array indices into the public AccessPath type that
            // LookupAccess takes.
            Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath pathCopy = new Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessPath();
            foreach (var pathPart in accessPath)
            {
                pathCopy.Add(pathPart.Name, pathPart.ArrayIndices);
            }

            IDeclaration decl = Declaration;
            IStorageManager storageManager = decl.StorageManager;

            // If the storage manager has no root, the lookup is not attempted and DataNotAvailable
            // is reported.
            if (storageManager.GetRoot(false) == null)
                return new AccessResult<IMemberStructureData>(Siemens.Welrator.PlcLanguages.IPI.Utilities.AccessLookupResult.DataNotAvailable);

            Lookup result = Siemens.Welrator.Lang.BlockInterface.Services.Lookup.LookupAccess(decl, pathCopy, null); // null is not CheckOutXmlPart
            // Any result other than Subamounted, or a null member, becomes a failed result whose
            // description is the enum name of the result.
            if (result.Result != Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult.Subamounted || result.Member is null)
            {
                var resultDescription = result.Result.ToString();
                return new AccessResult<IMemberStructureData>(resultDescription);
            }

            // Partial array accesses are reported as ArrayAccess instead of being wrapped.
            if (result.Member.IsPartialArrayAccess())
                return new AccessResult<IMemberStructureData>(Siemens.Welrator.PlcLanguages.IPI.Utilities.AccessLookupResult.ArrayAccess);

            IMemberStructureData msd = MemberStructureDataFactory.Wrap(result.Member, MsdViewElements);

            if (msd is null)
                return new AccessResult<IMemberStructureData>(Siemens.Welrator.PlcLanguages.IPI.Utilities.AccessLookupResult.ArrayAccess);

            // A success carries the wrapped member together with the name of the lookup result.
            return new AccessResult<IMemberStructureData>(msd, result.Result.ToString());
        }

        public string GetBlockType()
        {
            // Prefers the source declaration. When GetSourceDeclaration returns null, the
            // declaration's own block type name is used.
            IDeclaration sourceDeclaration = Declaration.GetSourceDeclaration();
            return (sourceDeclaration ?? Declaration).BlockType.ToString();
        }

        public bool HasValidOffsets
        {
            get
            {
                return Declaration.HasOffsets;
            }
        }

        public bool ContainsTypeErrors
        {
            get
            {
                // Only errors recorded for the TypeData property count. Any such error makes this
                // true.
                var errors = Declaration.GetErrors(MemberProperty.TypeData);
                return errors.Count > 0;
            }
        }

        /* 'Lookup' for an member based on it's offset in the interface structure.
         *
         * This method is needed for CFC Block Input/Output connections, which are based on the member's offset.
         */

        public IMemberStructureData AbsoluteLookup(uint offsetToRoot, int bitSize)
        {
            // Library elements whose PLC environment is PMC cannot be searched by offset, so the
            // method throws InvalidOperationException before any lookup starts.
            if (IsLibraryElement && Declaration.PLC.Environment == TargetEnvironment.PMC)
                throw new InvalidOperationException("Find members by offset in Library is not possible");

            // Builds a general access of type INT at offsetToRoot with a struct count of 1, and
            // resolves it against the block's core object.
            AbsoluteAccess absoluteAccess = AbsoluteAccess.GeneralAccess(TypeClass.INT, (int)offsetToRoot)
                                                          .WithStructCount(1);

            IAccessLookupResult absoluteLookup = absoluteAccess.Lookup(Declaration.CoreObject);

            // Because && binds tighter than ||, the bit size is compared only for a Subamounted
            // hit and only when bitSize is not -1. Example: bitSize 16 against a member whose type
            // data reports 32 bits yields null, while bitSize -1 accepts any size.
            if (absoluteLookup.Result != Siemens.Welrator.PlcLanguages.Public.BlockInterface.AccessLookupResult.Subamounted
                || bitSize != s_InvalidBitSize && (long)absoluteLookup.Member.TypeData.BitSize != bitSize)
            {
                return null;
            }

            return MemberStructureDataFactory.Wrap(absoluteLookup.Member, MsdViewElements);
        }

        public IEnumerable<IStructureItem> GenerateMemberList(IMemberStructureData foundMember, int offsetToRoot)
        {
            // Collects the found member and then each ancestor whose start offset equals
            // offsetToRoot, ordered from the member upward.
            IMemberStructureData current = foundMember;
            int offset = offsetToRoot;

            List<IStructureItem> structureItems = new List<IStructureItem>();

            // The walk ends when the parent chain runs out or a parent starts elsewhere. Example:
            // a member at 16 inside a struct at 16 inside a root at 0 adds the member and the
            // struct, then the root's offset 0 ends the loop without adding the root.
            while (current != null && offset == offsetToRoot)
            {
                // A member for which no structure item can be created is left out, but the walk
                // still moves on to its parent.
                IStructureItem infos = Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider.UnifiedStructureItemBase.CreateStructureItem(current);
                if (infos != null)
                {
                    structureItems.Add(infos);
                }

                current = current.UnifiedParent as IMemberStructureData;
                if (current is null)
                    break;

                // The parent must be a MemberStructureDataUsingIMember for this cast, or
                // InvalidCastException is thrown.
                IMemoryLayout layout = ((MemberStructureDataUsingIMember)current).Member.MemoryLayout;

                // A multi-instance parent uses the start of its classic area, and other parents
                // use their absolute offset. If the layout has neither, the offset stays as it was
                // and the walk goes on.
                if (layout.MultiFB != null)
                {
                    offset = layout.MultiFB.StartOfClassicArea;
                }
                else if (layout.Member != null)
                {
                    offset = layout.Member.AbsoluteOffset;
                }
            }

            return structureItems;
        }

        /// <inheritdoc />
        public IMemberStructureData Lookup(MSDMemberId memberId)
        {
            // The view is cast to IMemberRoot and searched by id path and array indices. No match
            // gives null.
            IMember member = ((IMemberRoot)m_View).Find(new MemberID(memberId.IdPath, memberId.Indices));
            if (member == null)
            {
                return null;
            }
            return MemberStructureDataFactory.Wrap(member, MsdViewElements);
        }

        public object GetService(Type serviceType)
        {
            // These four service types are served only when the environment is valid. Otherwise
            // the request falls through the remaining checks and ends as null.
            if ((serviceType == typeof(IStructureItem) ||
                 serviceType == typeof(IStructureRoot) ||
                 serviceType == typeof(IPropertyContainerExtender) ||
                 serviceType == typeof(IModelAccess)) &&

                Declaration.HasValidEnvironment)
            {
                    // A new structure root is built on every request. It wraps the view with the
                    // Context of MsdViewElements rather than with the full elements.
                    return new Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider.UnifiedStructureRoot(this.MemberStructureDataFactory.Wrap(m_View, MsdViewElements.Context));
            }

            if (serviceType == typeof(IWorkingContextProvider))
            {
                // This object itself answers IWorkingContextProvider, through its WorkingContext
                // property.
                return this;
            }
            if (serviceType == typeof(ICoreObject))
            {
                return CoreObjectOfBlock;
            }
            if (serviceType == typeof(IStrongCommonObjectIdSupport))
            {
                return CommonObjectIdInstanceSupport;
            }
            if (serviceType == typeof(IStructureRootTypeInfoFactory))
            {
                if (!CheckStrcutureRootTypeInfoIsSupported())
                {
                    // Always return null if the StructureRootTypeInfo is not supported.
                    return null;
                }
                else
                {
                    // A fresh RidProvider and factory are created for each request, bound to the
                    // block's core object.
                    IRidProvider rIdProvider = new RidProvider();
                    return new StructureRootTypeInfoFactory(this.CoreObjectOfBlock, rIdProvider);
                }
            }
            return null;
        }

        public string Name
        {
            get
            {
                IIECPLObject blockLogicObject = Declaration.BlockLogicObject;
                // Library elements prefer the string expando attribute CustomerTypePartName, and
                // the block logic object must implement IExpandoAttributeAccess for the cast. A
                // missing or non-string attribute falls back to the block name.
                if (IsLibraryElement)
                {
                    IExpandoAttributeAccess expandoObject = (IExpandoAttributeAccess)blockLogicObject;
                    string customerName = expandoObject.GetExpandoBlockAttribute("CustomerTypePartName") as string;
                    if (customerName != null)
                        return customerName;
                }
                return blockLogicObject.Name;
            }
        }

        public IMemberStructureDataView UnifiedMemberView
        {
            get
            {
                return this;
            }
        }

        public IMemberStructureDataContainer Children
        {
            get
            {
                // Each read creates a new container over the same view, elements and factory.
                return new MemberStructureDataContainerUsingIMember(m_View,
                                                                    MsdViewElements,
                                                                    MemberStructureDataFactory);
            }
        }

        public string TypeName
        {
            get
            {
                return m_View.CreateQuotedName();
            }
        }

        public IUnifiedTypeData TypeData
        {
            get
            {
                // Each read creates a new wrapper that pairs the view's type data with the view.
                return new TypeDataUsingIMemberView(m_View.TypeData, m_View);
            }
        }

        public IDictionary<string, string> CommentsForSupportedCultures
        {
            get
            {
                // Keys are culture names such as "en-US" and values are the comment text in that
                // culture. A new dictionary is built on each read, and it stays empty when the
                // block has no comment.
                var result = new PEDictionary<string, string>();
                var sourceData = CoreObjectOfBlock.GetAttributeSet<IGeneralBlockSourceData>();
                if (sourceData.Comment != null)
                {
                    ICoreText comment = sourceData.Comment;
                    foreach (CultureInfo culture in comment.GetAllCultures())
                    {
                        result.Add(culture.Name, comment[culture]);
                    }
                }

                return result;
            }
        }

        public bool IsLibraryElement
        {
            get
            {
                return Declaration.HasLibraryElementEnvironment;
            }
        }

        public IEnumerable<ValueTuple<string, uint>> GetInstances()
        {
            List<ValueTuple<string, uint>> result = new List<ValueTuple<string, uint>>();
            // Gives an empty list when the core object has no IECPL object. Otherwise it gives one
            // (name, RId) pair for each instance DB.
            var iecplObject = CoreObjectOfBlock.GetIECPLObject();
            if (iecplObject != null)
            {
                foreach (IDataBlock db in iecplObject.InstanceDBs)
                {
                    result.Add(new ValueTuple<string, uint>(db.Name, (uint)db.RId));
                }
            }
            return result;
        }

        public string GetCultureSpecificComment(string culture)
        {
            var sourceData = CoreObjectOfBlock.GetAttributeSet<IGeneralBlockSourceData>();
            if (sourceData.Comment != null)
            {
                // The culture name goes through CultureInfo, which throws CultureNotFoundException
                // for names .NET does not know.
                return sourceData.Comment[new System.Globalization.CultureInfo(culture)];
            }
            else
            {
                return string.Empty;
            }
        }

        public IDictionary<string, string> SetCommentsOnlyDictionary
        {
            get
            {
                //create a copy of the dictionary, so as silverlight dictionary service would do
                return CommentsForSupportedCultures;
            }
        }

        public BlockContextInfo BlockContextInfo
        {
            get
            {
                // Compares the cached info with the current name, interface timestamp, library
                // version GUID and controller target id, and rebuilds it only when one of these
                // differs.
                var blockLogicObject = Declaration.BlockLogicObject;
                // The name is read through Name, so a library element's CustomerTypePartName is
                // used here as well.
                var name = UnifiedMemberView.Name;
                var interfaceModified = blockLogicObject.TimeStamps.InterfaceModified;
                var versionId = blockLogicObject.PlcLibraryInfo?.VersionGuid;
                // Guid.Empty stands in when there is no library info or it has no version GUID, so
                // such blocks match each other on this field.
                var versionGuid = versionId.HasValue ? (Guid)versionId.Value : Guid.Empty;
                var targetPlcFwInst = blockLogicObject.PLC.ControllerTarget.Id.ToString();

                if (m_ContextInfo == null ||
                    m_ContextInfo.BlockName != name ||
                    m_ContextInfo.InterfaceModified != interfaceModified ||
                    m_ContextInfo.VersionGuid != versionGuid ||
                    m_ContextInfo.PlcFwVersion != targetPlcFwInst)
                {
                    // The block type string fills both type slots, and the flag marks array data
                    // blocks.
                    var blockType = blockLogicObject.Blocktype.ToString();
                    m_ContextInfo = new BlockContextInfo(blockType,
                                                         name,
                                                         blockType,
                                                         (Declaration.BlockTypeFamily == BlockTypeFamily.ArrayDataBlock),
                                                         blockLogicObject.GetIpiInstanceId(),
                                                         interfaceModified,
                                                         versionGuid,
                                                         targetPlcFwInst);
                }
                return m_ContextInfo;
            }
        }

        /// <summary>
        /// Cache for BlockContextInfo. It stays null until the first read.
        /// </summary>
        private BlockContextInfo m_ContextInfo;

        /// <summary>
        /// Returns false for anything below a classic PLC. Otherwise it returns true only for
        /// function blocks, user-defined types, global or array data blocks and type templates.
        /// </summary>
        private bool CheckStrcutureRootTypeInfoIsSupported()
        {
            if (this.BelowClassicPLC)
            {
                return false;
            }
            else
            {
                if ((this.Declaration.BlockTypeFamily == BlockTypeFamily.FunctionBlock) ||
                    (this.IsUserDefinedDataType) ||
                    (this.IsGlobalOrArrayDB) ||
                    (this.Declaration.BlockTypeFamily == BlockTypeFamily.TypeTemplate))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Equality depends only on the wrapped view, so two wrappers of the same view with
        /// different elements compare equal. GetHashCode is kept consistent with this.
        /// </summary>
        public override bool Equals(object other)
        {
            if (!(other is MemberStructureDataViewUsingIMember))
                return false;

            return m_View.Equals(((MemberStructureDataViewUsingIMember)other).m_View);
        }

        public override int GetHashCode() // important for INodeItem, which used by the MeasurementSetManager
        {
            return m_View.GetHashCode();
        }

        /// <summary>
        /// Handler lists behind the four public events. Null means there are no subscribers.
        /// </summary>
        private EventHandler<UnifiedChangedEventArgs> m_GlobalChangedEventHandler;
        private EventHandler<UnifiedChangedEventArgs> m_ChangedEventHandler;
        private EventHandler<UnifiedAddedEventArgs> m_AddedEventHandler;
        private EventHandler<UnifiedDeletedEventArgs> m_DeletedEventHandler;

        /// <summary>
        /// GlobalChange and Changed share one subscription to the view's Changed event. It is
        /// attached when the first handler of either is added, and detached only when both lists
        /// are empty again.
        /// </summary>
        public event EventHandler<UnifiedChangedEventArgs> GlobalChange
        {
            add
            {
                if (m_ChangedEventHandler == null && m_GlobalChangedEventHandler == null)
                {
                    m_View.Changed += OnBlockInterfaceMemberChanged;
                }
                m_GlobalChangedEventHandler += value;
            }
            remove
            {
                // The handler is removed before the check, so removing the last one detaches from
                // the view.
                m_GlobalChangedEventHandler -= value;
                if (m_ChangedEventHandler == null && m_GlobalChangedEventHandler == null)
                {
                    m_View.Changed -= OnBlockInterfaceMemberChanged;
                }
            }
        }

        public event EventHandler<UnifiedChangedEventArgs> Changed
        {
            add
            {
                if (m_ChangedEventHandler == null && m_GlobalChangedEventHandler == null)
                {
                    m_View.Changed += OnBlockInterfaceMemberChanged;
                }
                m_ChangedEventHandler += value;
            }
            remove
            {
                m_ChangedEventHandler -= value;
                if (m_ChangedEventHandler == null && m_GlobalChangedEventHandler == null)
                {
                    m_View.Changed -= OnBlockInterfaceMemberChanged;
                }
            }
        }

        public event EventHandler<UnifiedAddedEventArgs> Added
        {
            add
            {
                // The view's Added event is subscribed only while at least one handler exists, and
                // is detached after the last one is removed.
                if (m_AddedEventHandler == null)
                {
                    m_View.Added += OnBlockInterfaceMemberAdded;
                }
                m_AddedEventHandler += value;
            }
            remove
            {
                m_AddedEventHandler -= value;
                if (m_AddedEventHandler == null)
                {
                    m_View.Added -= OnBlockInterfaceMemberAdded;
                }
            }
        }

        public event EventHandler<UnifiedDeletedEventArgs> Deleted
        {
            add
            {
                // The view's Deleted event follows the same pattern: attached on the first handler
                // and detached after the last one.
                if (m_DeletedEventHandler == null)
                {
                    m_View.Deleted += OnBlockInterfaceMemberDeleted;
                }
                m_DeletedEventHandler += value;
            }
            remove
            {
                m_DeletedEventHandler -= value;
                if (m_DeletedEventHandler == null)
                {
                    m_View.Deleted -= OnBlockInterfaceMemberDeleted;
                }
            }
        }

        private void OnBlockInterfaceMemberAdded(object sender, AddedEventArgs e)
        {
            if (m_AddedEventHandler == null)
            {
                return;
            }
            // HasFlag also matches causes that combine Creation with other flags.
            if (e.EventCause.HasFlag(EventCause.Creation))
            {
                // For newly created members, we do NOT propagate NotifyCollectionChanged.Add.
                // Reason: The new member is empty. There won't be a change notification for this member.
                return;
            }
            else
            {
                // The member id and the undo, first and last flags are carried into the unified
                // argument type, and this wrapper becomes the sender.
                MSDMemberId mid = new MSDMemberId(e.MemberID.IdPathNoClone, e.MemberID.IndicesNoClone);
                var unifiedAddedEventArgs = new UnifiedAddedEventArgs(mid, e.Position, e.IsFromUndoAction, e.IsLastEvent, e.IsFirstEvent);

                m_AddedEventHandler(this, unifiedAddedEventArgs);
            }
        }

        private void OnBlockInterfaceMemberChanged(object sender, ChangedEventArgs e)
        {
            if (m_ChangedEventHandler == null)
            {
                return;
            }

            // Turns the set of changed member properties into a combined ChangeReason.
            ChangeReason changed = TranslateChangedProperty(e);

            MSDMemberId mid = new MSDMemberId(e.MemberID.IdPathNoClone, e.MemberID.IndicesNoClone);
            var unifiedAddedEventArgs = new UnifiedChangedEventArgs(mid, changed, e.OldValue, e.NewValue, e.IsFromUndoAction, e.IsLastEvent, e.IsFirstEvent);

            m_ChangedEventHandler(this, unifiedAddedEventArgs);
        }

        private void OnBlockInterfaceMemberDeleted(object sender, DeletedEventArgs e)
        {
            if (m_DeletedEventHandler == null)
            {
                return;
            }
            if (e.EventCause == EventCause.Creation)
            {
                // Do not propagate Remove events for Deletes, because the member will not exist anymore.
                return;
            }
            MSDMemberId mid = new MSDMemberId(e.MemberID.IdPathNoClone, e.MemberID.IndicesNoClone);
            var unifiedAddedEventArgs = new UnifiedDeletedEventArgs(mid, e.IsFromUndoAction, e.IsLastEvent, e.IsFirstEvent);

            m_DeletedEventHandler(this, unifiedAddedEventArgs);
        }

        /// <summary>
        /// Starts from Unknown and ORs in one flag for each changed property, so a rename together
        /// with a comment edit gives Name | Comment. DefaultValue maps to Value and Children maps
        /// to HasChildren, and if none of the six has changed the result stays Unknown.
        /// </summary>
        private static ChangeReason TranslateChangedProperty(ChangedEventArgs e)
        {
            ChangeReason result = ChangeReason.Unknown;
            if (e.HasChanged(MemberProperty.TypeData))
            {
                result |= ChangeReason.TypeData;
            }
            if (e.HasChanged(MemberProperty.Name))
            {
                result |= ChangeReason.Name;
            }
            if (e.HasChanged(MemberProperty.Offset))
            {
                result |= ChangeReason.Offset;
            }
            if (e.HasChanged(MemberProperty.DefaultValue))
            {
                result |= ChangeReason.Value;
            }
            if (e.HasChanged(MemberProperty.Comment))
            {
                result |= ChangeReason.Comment;
            }
            if (e.HasChanged(MemberProperty.Children))
            {
                result |= ChangeReason.HasChildren;
            }
            return result;
        }

        public override string ToString()
        {
            // Diagnostic text that shows only the view's name.
            return "ProductUnifiedView: name=" + m_View.Name;
        }
    }

    /// <summary>
    /// Reports whether one member's type data uses global constants.
    /// </summary>
    internal class MemberStructureItemInfo : Siemens.Welrator.Lang.IPI.DOLExternal.IMemberStructureItemInfo
    {
        private readonly IMember m_Member;

        internal MemberStructureItemInfo(IMember member)
        {
            m_Member = member;
        }

        public bool UsesGlobalConstants
        {
            get
            {
                // Each read casts the member's TypeData to ITypeDataPrivate, and any other
                // implementation throws InvalidCastException.
                return ((Siemens.Welrator.Lang.BlockInterface.Common.ITypeDataPrivate)m_Member.TypeData).UsesGlobalConstants;
            }
        }
    }
}
