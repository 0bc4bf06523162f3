/*
 * Every public Create method first looks for an ident that can be reused: in the symbolic
 * dictionary, by structure path, or by a repository search. A hit goes through Reuse. Otherwise
 * the method builds the nested temporary data, from ident data to operand data to constant or
 * storage data to the kind-specific data. It then hands the new ident to Register, or to
 * StoreNative for native idents. Names travel CreateIdent, then CreateIdentInternal, then
 * CreateStorageFromStructurePath, which calls CreateLocalStorage and then CreateGlobalStorage.
 * State is shared with the base class: the two RefId providers, MyBaseIdentManager with its
 * context object, and MyCompileIdentManager, which may be null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Tag.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Alarming.AlarmSubsystem;
using OperandScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using AccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier;
using SimpleAccessModifier = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.SimpleAccessModifier;
using ParentSpecificStatement = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ParentSpecificStatement;
using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;
using FormatFlags = Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling.FormatFlags;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;
using Location = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location;
using Area = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Area;
using Label = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Label;
using Expression = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.Expression;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// The central ident factory behind BaseIdentFactory.Impl. Idents named by a symbol, a structure
    /// path or a member are dispatched to the subsystem that owns them (tags and named constants,
    /// blocks, library elements, the block interface, data blocks and data types); constants go to
    /// the constant factory and native idents to the compile ident manager's slot table. The few
    /// kinds no subsystem builds (labels, expressions, addresses, alarms, local constants, native
    /// registers, indirects, area accesses and trigger bytes) are built here.
    /// As everywhere in the factory, an ident made with a cross-reference location is persistent
    /// (persistent RefId, created inside a transaction that raises the creation event), one made
    /// without is temporary (temporary RefId, added straight to the ident dictionary), and an
    /// existing ident of the same kind is reused before a new one is built.
    /// </summary>
    [LogicalModule("IdentFactoryImpl", SubsystemKind.Internal, null)]
    internal sealed class IdentFactoryImpl : IdentFactoryImplBase, IIdentFactoryImplPrivate
    {
        /// <summary>
        /// Only CreateAlarmIdent uses the alarm service. The constructor rejects a null one.
        /// </summary>
        private readonly IIdentManagerAlarmService m_AlarmService;

        /// <summary>
        /// May be null. CreateGlobalStorage then skips the tag lookup and goes on to blocks and
        /// data types.
        /// </summary>
        private readonly TagServiceEncapsulatingModule.IEamtzTagRepository m_TagRepository;

        /// <summary>
        /// May be null. CreateExpression then finds no existing expression and builds a new one on
        /// each call.
        /// </summary>
        private readonly IIdentRepositoryProvider m_IdentRepositoryProvider;

        /// <summary>
        /// Only the alarm service is required. The tag repository and the repository provider may
        /// be null, and the methods that use them fall back as noted at their fields.
        /// </summary>
        internal IdentFactoryImpl(
            BaseIdentFactory identFactory,
            IRefIdProvider persRefIdProvider,
            IRefIdProvider tempRefIdProvider,
            IIdentManagerAlarmService alarmService,
            TagServiceEncapsulatingModule.IEamtzTagRepository tagRepository,
            IIdentRepositoryProvider identRepositoryProvider)
            : base(identFactory, persRefIdProvider, tempRefIdProvider)
        {
            m_AlarmService = alarmService ?? throw new ArgumentNullException(nameof(alarmService));
            m_TagRepository = tagRepository;
            // The repository itself is asked for on each use: the manager builds it after the
            // factory.
            m_IdentRepositoryProvider = identRepositoryProvider;
        }

        #region structure paths and access objects

        /// <summary>
        /// A path is complex when it has more than one element or indexes its only element.
        /// </summary>
        public bool IsComplexStructurePath(PathElement[] structurePath)
        {
            // Null and empty paths count as not complex; this check does not throw.
            if (structurePath == null || structurePath.Length == 0)
            {
                return false;
            }

            // Examples: ["A"] is not complex; ["A"] with indices [3] is complex; ["A","B"] is
            // complex. An element whose Indices is an empty array does not count as indexed.
            return structurePath.Length > 1 || (structurePath[0].Indices != null && structurePath[0].Indices.Length > 0);
        }

        /// <summary>
        /// One access object for each level from the first-level member down to member; the
        /// trailing path elements give each level its indices and dereference flags.
        /// </summary>
        public IAccessObject[] CreateAccessObjects(IMember member, PathElement[] structurePath, ITypeOperand rootObject, ParameterArea area)
        {
            // A null member gives null, not an empty array.
            if (member == null)
            {
                return null;
            }

            // Walks the Parent chain while each parent is an IMember. Inserting at 0 orders the
            // list from the topmost member down to the given one. For example, C inside B inside A
            // gives [A, B, C].
            var members = new List<IMember>();
            for (IMember current = member; current != null; current = current.Parent as IMember)
            {
                members.Insert(0, current);
            }

            var accessObjects = new IAccessObject[members.Count];
            // The offset lines the path's tail up with the member levels. With a 4-element path
            // and 3 levels the offset is 1, so level i uses path element i+1 and the first path
            // element is ignored. With a 1-element path and 3 levels the offset is -2, so only the
            // last level takes a path element.
            int pathOffset = (structurePath?.Length ?? 0) - members.Count;
            for (int i = 0; i < members.Count; i++)
            {
                IMember level = members[i];
                int pathIndex = pathOffset + i;
                // No element is used when there is no path or the index is negative. The level
                // then falls back to the member's own name, no indices and default dereference
                // flags.
                PathElement? element = structurePath != null && pathIndex >= 0 ? structurePath[pathIndex] : (PathElement?)null;

                // The bit size is cast unchecked, so a value above int.MaxValue wraps to a
                // negative int instead of throwing.
                accessObjects[i] = new AccessObject(
                    element?.Element ?? level.Name,
                    element?.Indices,
                    ImTypeFactory.CreateImTypeForMember(level),
                    ImTypeFactory.CreateImTypeForArrayMember(level),
                    IdentManagerInternalHelper.GetRelOffset(level, area),
                    unchecked((int)IdentManagerInternalHelper.GetBitSizeFromMember(level, area)),
                    element?.DerefFlagsValue ?? default(DerefFlags),
                    null);
            }

            return accessObjects;
        }

        /// <summary>
        /// Looks the path up in the interface of the type operand's block; a path it does not
        /// resolve gives null.
        /// </summary>
        public IAccessObject[] CreateAccessObjects(TypeOperand typeOperand, PathElement[] structurePath)
        {
            // A null type operand or path gives null, not an exception.
            if (typeOperand == null || structurePath == null)
            {
                return null;
            }

            IIECPLObject blockBl = typeOperand.GetBlockBL();
            if (blockBl == null)
            {
                return null;
            }

            // The path elements are turned into an access path plus the indices to check. Both go
            // to the interface lookup of the operand's block.
            var accessInfo = IdentManagerInternalHelper.ConvertPathElementToAccessPath(structurePath, false, MyBaseIdentManager);
            AccessResult accessResult = IdentManagerInternalHelper.BlockInterfaceLookup(blockBl, accessInfo.AccessPath, accessInfo.IndicesToCheck);
            // Either a failed lookup or a lookup without a member gives null.
            if (accessResult.State == AccessLookupResult.Failed || accessResult.Member == null)
            {
                return null;
            }

            // The parameter area passed on comes from the found member's remanence. The type
            // operand becomes the root object.
            return CreateAccessObjects(accessResult.Member, structurePath, typeOperand, MemberUtilities.GetRemanenceForCompiler(accessResult.Member));
        }

        #endregion

        #region idents by name and structure path

        /// <summary>
        /// forceCreation is true here. A global name that resolves to nothing therefore still
        /// yields an unresolved simple access rather than null.
        /// </summary>
        public IIdent CreateIdent(CrossRefLocation? xrefLocation, string name, OperandScope scope, AccessModifier slice)
        {
            return CreateIdentInternal(xrefLocation, name, scope, slice, true);
        }

        /// <summary>
        /// A storage is created again from its structure path, any other ident from its name, with
        /// the given location.
        /// </summary>
        public IIdent CreateIdent(CrossRefLocation? xrefLocation, IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentNullException(nameof(ident));
            }

            // A storage is rebuilt from its structure path, scope and access modifier.
            if (ident is SimaticStorage storage)
            {
                return CreateIdent(xrefLocation, storage.GetStructurePath(), storage.Scope, storage.AccessModifier, true);
            }

            // Other idents are rebuilt from name and scope only. Their access modifier is reset to
            // the default.
            return CreateIdentInternal(xrefLocation, ident.Name, ident.Scope, default(AccessModifier), true);
        }

        /// <summary>
        /// A single plain name goes the way of a name; anything longer is a storage.
        /// </summary>
        public IIdent CreateIdent(CrossRefLocation? xRefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice, bool forceCreation = true)
        {
            // An empty path also throws ArgumentNullException, not only a null one.
            if (structurePath == null || structurePath.Length == 0)
            {
                throw new ArgumentNullException(nameof(structurePath));
            }

            // Only a single element with no indices and no dereference flags goes the name way.
            // For example, ["Motor"] goes to CreateIdentInternal, while ["Motor"] with dereference
            // flags, or ["DB1","x"], becomes a storage.
            if (!IsComplexStructurePath(structurePath) && structurePath[0].DerefFlagsValue == default(DerefFlags))
            {
                return CreateIdentInternal(xRefLocation, structurePath[0].Element, scope, slice, forceCreation);
            }

            return CreateStorageFromStructurePath(xRefLocation, structurePath, scope, slice, SimpleAccessModifier.None, forceCreation);
        }

        /// <summary>
        /// An existing ident of the name and scope is reused. Else labels become labels, local
        /// names interface accesses, and global names a tag or named constant, else a block, else
        /// a library element. forceCreation decides whether a name that resolves to none of these
        /// still gets an (unresolved) ident or gives null.
        /// </summary>
        public IIdent CreateIdentInternal(CrossRefLocation? xrefLocation, string name, OperandScope scope, AccessModifier modifier = AccessModifier.None, bool forceCreation = false)
        {
            // An empty name throws ArgumentNullException, the same as a null one.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name));
            }

            // The lookup uses name, scope and modifier. Its flag is true exactly when no location
            // is given.
            IIdent existing = MyBaseIdentManager.GetIdentFromSymbolicDictionary(name, scope, modifier, !xrefLocation.HasValue);
            if (existing != null)
            {
                return Reuse(existing, xrefLocation);
            }

            switch (scope)
            {
                case OperandScope.Label:
                    // CreateLabel repeats the dictionary lookup, but without the modifier.
                    return CreateLabel(xrefLocation, name, scope);
                case OperandScope.Local:
                    // A local name becomes a one-element path. forceCreation has no effect here,
                    // because only the global branch of CreateStorageFromStructurePath reads it.
                    return CreateStorageFromStructurePath(xrefLocation, new[] { new PathElement(name) }, scope, modifier, SimpleAccessModifier.None, forceCreation);
                case OperandScope.Global:
                case OperandScope.Undef:
                    IIdent result = null;
                    // With an undefined scope the block interface is tried first. A local hit
                    // therefore wins over any global name.
                    if (scope == OperandScope.Undef)
                    {
                        result = CreateLocalStorage(xrefLocation, new[] { new PathElement(name) }, modifier);
                    }

                    // The first non-null result wins, in this order: tag or named constant, block,
                    // library element. For example, a name that is both a tag and a block gives
                    // the tag ident.
                    result = result
                        ?? BaseFactory.TagIdentSubsystem.CreateTagIdent(xrefLocation, name, modifier)
                        ?? CreateBlockIdentByName(xrefLocation, name)
                        ?? BaseFactory.LibrarySubsystem.CreateIdentOfFoundLibBlock(xrefLocation, name);
                    if (result == null && forceCreation)
                    {
                        // Unlike the path-based creation, the simple access modifier is always
                        // None here.
                        result = BaseFactory.SimpleTagIdentFactory.CreateSimpleAccess(xrefLocation, name, SimpleAccessModifier.None, modifier);
                    }

                    return result;
                default:
                    // Any other scope, such as Constant, Expression or the native scopes, gives
                    // null and creates nothing.
                    return null;
            }
        }

        private IIdent CreateBlockIdentByName(CrossRefLocation? xrefLocation, string name)
        {
            // Searches from the context object for a block of any block class with this name.
            ICoreObject block = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject, MyBaseIdentManager.HasOnlineParent, name, BlockClass.Undef, false, false);
            return block == null ? null : BaseFactory.BlockSubsystem.CreateBlockIdent(block, xrefLocation);
        }

        public IOperand CreateOperand(string[] namePath, OperandScope scope)
        {
            if (namePath == null || namePath.Length == 0)
            {
                throw new ArgumentNullException(nameof(namePath));
            }

            // Each name becomes one element without indices, and no location is given, so the
            // ident is temporary. The result is cast with as, so a created ident that is not an
            // IOperand comes back as null.
            return CreateIdent(null, namePath.Select(name => new PathElement(name)).ToArray(), scope, default(AccessModifier), true) as IOperand;
        }

        #endregion

        #region storages

        /// <summary>
        /// Without a scope the path is tried in the block interface first, then globally.
        /// </summary>
        public ISimaticStorage CreateStorageFromStructurePath(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice, SimpleAccessModifier simpleAccessModifier)
        {
            // Undefined scope means the local branch runs first, then the global branch if the
            // local one gave null.
            return CreateStorageFromStructurePath(xrefLocation, structurePath, OperandScope.Undef, slice, simpleAccessModifier, true);
        }

        public ISimaticStorage CreateStorageFromStructurePathInternal(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.Default)
        {
            return CreateStorageFromStructurePath(xrefLocation, structurePath, scope, modifier, simpleAccessModifier, true);
        }

        /// <summary>
        /// An existing storage of the path is reused. Local paths resolve in the block interface;
        /// global ones name a tag (simple or structured access), a data or instance block (global
        /// access) or a data type (data type access). forceCreation gives a single global name
        /// that resolves to nothing an unresolved simple access instead of null.
        /// </summary>
        public ISimaticStorage CreateStorageFromStructurePath(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.Default, bool forceCreation = true)
        {
            // An empty path throws ArgumentNullException, the same as a null one.
            if (structurePath == null || structurePath.Length == 0)
            {
                throw new ArgumentNullException(nameof(structurePath));
            }

            // Only a found ident that is an ISimaticStorage is reused. Any other hit is ignored
            // and a new storage is built.
            if (MyBaseIdentManager.FindIdentByStructurePathPrivate(structurePath, scope, modifier, !xrefLocation.HasValue, simpleAccessModifier) is ISimaticStorage existing)
            {
                return (ISimaticStorage)Reuse(existing, xrefLocation);
            }

            ISimaticStorage result = null;
            if (scope == OperandScope.Local || scope == OperandScope.Undef)
            {
                result = CreateLocalStorage(xrefLocation, structurePath, modifier);
            }

            // The global branch runs only when the local branch gave nothing. A scope that is
            // neither local, global nor undefined, such as Label, gives null.
            if (result == null && (scope == OperandScope.Global || scope == OperandScope.Undef))
            {
                result = CreateGlobalStorage(xrefLocation, structurePath, scope, modifier, simpleAccessModifier, forceCreation);
            }

            return result;
        }

        private ISimaticStorage CreateLocalStorage(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier modifier)
        {
            ICoreObject contextObject = MyBaseIdentManager.ExternalContext.ContextObject;
            var blockBl = contextObject == null ? null : IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(contextObject) as IIECPLObject;
            // Without a context object, or when it has no business-logic block, the result is
            // null. An undefined scope then falls through to the global branch.
            if (blockBl == null)
            {
                return null;
            }

            var accessInfo = IdentManagerInternalHelper.ConvertPathElementToAccessPath(structurePath, false, MyBaseIdentManager);
            AccessResult accessResult = IdentManagerInternalHelper.BlockInterfaceLookup(blockBl, accessInfo.AccessPath, accessInfo.IndicesToCheck);
            // The access result goes on whether the lookup failed or not.
            // CreateInterfaceAccessInternal decides what a failed lookup turns into.
            return BaseFactory.InterfaceSubsystem.CreateInterfaceAccessInternal(xrefLocation, accessResult, structurePath, modifier, true);
        }

        private ISimaticStorage CreateGlobalStorage(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier modifier,
            SimpleAccessModifier simpleAccessModifier, bool forceCreation)
        {
            // Only the first path element decides between tag, block and data type. The other
            // elements are left to the subsystem that builds the access.
            string firstName = structurePath[0].Element;

            IImTag tag = m_TagRepository?.FindTagByName(firstName);
            if (tag != null)
            {
                // A single tag name gives a simple access, and the simple access modifier is not
                // passed on. A longer path gives a structured tag access that does carry it.
                if (structurePath.Length == 1)
                {
                    return BaseFactory.SimpleTagIdentFactory.CreateSimpleAccessByTag(xrefLocation, tag, modifier);
                }

                return BaseFactory.StructuredTagIdentSubsystem.CreateStructuredTagAccessInternal(xrefLocation, tag, structurePath, modifier, simpleAccessModifier);
            }

            ICoreObject block = IdentManagerInternalHelper.FindBlock(MyBaseIdentManager.ExternalContext.ContextObject, MyBaseIdentManager.HasOnlineParent, firstName, BlockClass.Undef, false, false);
            // A block counts only with more than one path element and when it is a data block or
            // code block. For example, ["DB5","speed"] with DB5 a data block gives a global
            // access. A bare block name falls through here, because names reach blocks through
            // CreateBlockIdentByName instead.
            if (block != null && structurePath.Length > 1 && (block.IsDataBlockData() || block.IsCodeBlockData()))
            {
                return BaseFactory.InterfaceSubsystem.CreateGlobalAccessInternal(xrefLocation, block, structurePath, modifier);
            }

            // A path with dereference information is never tried as a data type access. A null
            // data type access moves on to the final fallback.
            if (structurePath.Length > 1 && !BaseFactory.DerefValidator.DoPathElementsContainDerefInformation(structurePath))
            {
                IDataTypeAccess dataTypeAccess = BaseFactory.InterfaceSubsystem.CreateDataTypeAccess(xrefLocation, structurePath, scope, modifier);
                if (dataTypeAccess != null)
                {
                    return dataTypeAccess;
                }
            }

            // Only a single unresolved name is forced. For example, ["Foo"] unknown gives an
            // unresolved simple access, while ["Foo","x"] unknown gives null even with
            // forceCreation.
            if (structurePath.Length == 1 && forceCreation)
            {
                return BaseFactory.SimpleTagIdentFactory.CreateSimpleAccess(xrefLocation, firstName, simpleAccessModifier, modifier);
            }

            return null;
        }

        /// <summary>
        /// Members of the block being edited give an interface access, members of other blocks a
        /// global access.
        /// </summary>
        public ISimaticStorage CreateSimaticStorage(CrossRefLocation? xrefLocation, IMember member)
        {
            if (member == null)
            {
                throw new ArgumentNullException(nameof(member));
            }

            ICoreObject contextObject = MyBaseIdentManager.ExternalContext.ContextObject;
            var contextBlock = contextObject == null ? null : IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(contextObject) as IIECPLObject;
            var memberBlock = BlockInterfaceHelper.GetOwningBlock(member);
            // The blocks are compared with Equals. Without a context block every member gets a
            // global access.
            if (contextBlock != null && Equals(contextBlock, memberBlock))
            {
                return BaseFactory.InterfaceSubsystem.CreateInterfaceAccess(xrefLocation, member);
            }

            return BaseFactory.InterfaceSubsystem.CreateGlobalAccess(xrefLocation, member);
        }

        #endregion

        #region constants

        public IConstant CreateConstant(CrossRefLocation? xrefLocation, string display, IInitInfo constValue, FormatFlags formatFlags)
        {
            // No reuse lookup is done here; the constant factory handles it.
            return BaseFactory.ConstantIdentFactory.CreateConstant(xrefLocation, display, constValue, formatFlags);
        }

        /// <summary>
        /// The local constant is keyed by the member's name, so a member gives one constant ident
        /// however often it is used. With checkSection only members of the constant section
        /// qualify.
        /// </summary>
        public IConstant CreateLocalConstant(CrossRefLocation? xRefLocation, IMember member, bool checkSection)
        {
            // A null member gives null rather than throwing.
            if (member == null)
            {
                return null;
            }

            if (checkSection && member.Section != Section.Constant)
            {
                return null;
            }

            // A local ident of the same name that is not a LocalConstant, such as an interface
            // access, is not reused. A new constant is built instead.
            IIdent existing = MyBaseIdentManager.GetIdentFromSymbolicDictionary(member.Name, OperandScope.Local, default(AccessModifier), !xRefLocation.HasValue);
            if (existing is LocalConstant)
            {
                return (IConstant)Reuse(existing, xRefLocation);
            }

            TypeClass type = member.TypeData.OperandType;
            // The value is parsed from the member's stored value text using the member's operand
            // type.
            IInitInfo value = IdentBl.Constant.ParseInitValue(member.GetValue(), type, MyBaseIdentManager.WorkingContext);
            IImType imType = ImTypeFactory.CreateImTypeForMember(member);

            // The state is always RESOLVED, because the member itself supplies type and value.
            TempIdentData identData = CreateIdentData(xRefLocation, member.Name, OperandScope.Local, IdentStates.RESOLVED);
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(imType, null, IdentManagerInternalHelper.GetBitSizeFromMember(member, MemberUtilities.GetRemanenceForCompiler(member)), identData);
            // The display text is the member's raw value text.
            TempConstantData constantData = IdentModelDataProvider.CreateTempConstantData(value, member.GetValue(), true, default(FormatFlags), operandData);

            // The member's id path is stored with the constant.
            return Register(new LocalConstant(IdentModelDataProvider.CreateTempLocalConstantData(member.MemberID.IdPathArray, constantData)), xRefLocation);
        }

        /// <summary>
        /// An address is a pointer constant to the storage with the given RefId; its value is the
        /// storage's address.
        /// </summary>
        public IAddress CreateAddressIdent(CrossRefLocation? xrefLocation, int simaticStorageRefID)
        {
            // Invariant culture keeps the digits independent of the current locale, so one RefId
            // always gives the same key. For example, RefId 42 gives a double quote followed by
            // Address:42.
            string name = "\"Address:" + simaticStorageRefID.ToString(System.Globalization.CultureInfo.InvariantCulture);
            IIdent existing = MyBaseIdentManager.GetIdentFromSymbolicDictionary(name, OperandScope.Constant, !xrefLocation.HasValue);
            // Only an IAddress is reused under this name.
            if (existing is IAddress)
            {
                return (IAddress)Reuse(existing, xrefLocation);
            }

            // An unknown RefId, or an ident that is not an ISimaticStorageExtended, gives a null
            // storage. The state below then becomes REF_NOT_FOUND.
            var storage = MyBaseIdentManager.Get(simaticStorageRefID) as ISimaticStorageExtended;
            IInitInfo value = IdentManagerInternalHelper.GetAddressConstantValue(storage, MyBaseIdentManager.ExtractionInterface);

            TempIdentData identData = CreateIdentData(xrefLocation, name, OperandScope.Constant, storage == null ? IdentStates.REF_NOT_FOUND : IdentStates.RESOLVED);
            // The type is always Pointer, with the pointer's bit size, whatever storage is pointed
            // to.
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateImTypeFromOperandType(TypeClass.Pointer), null, TypeClass.Pointer.TypeToBitsize(), identData);
            TempConstantData constantData = IdentModelDataProvider.CreateTempConstantData(value, name, false, default(FormatFlags), operandData);

            return Register(new IdentBl.Address(IdentModelDataProvider.CreateTempAddressData(simaticStorageRefID, constantData)), xrefLocation);
        }

        /// <summary>
        /// The alarm constant of a block parameter of an instance DB; its value is the alarm
        /// number the alarm service gives for the parameter.
        /// </summary>
        public IAlarm CreateAlarmIdent(CrossRefLocation xrefLocation, IDBBlock dbIdent, string paramterName)
        {
            if (dbIdent == null)
            {
                throw new ArgumentNullException(nameof(dbIdent));
            }

            var typeOperand = dbIdent as TypeOperand;
            // The member is matched by name ignoring case, and the first match wins. A DB ident
            // that is not a TypeOperand gives no member.
            IMember member = typeOperand?.GetMemberDataView()?.FirstOrDefault(m => string.Equals(m.Name, paramterName, StringComparison.OrdinalIgnoreCase));

            // The alarm number is requested even when no member was found. A DB ident that is not
            // a TypeOperand passes a null block object.
            GetNumberResult number = m_AlarmService.GetAlarmNumberByName(typeOperand?.BlockObject, paramterName);
            // Without a member the value is typed DWord.
            TypeClass type = member?.TypeData.OperandType ?? TypeClass.DWord;
            // The number is formatted with invariant culture, then parsed as the chosen type.
            IInitInfo value = IdentBl.Constant.ParseInitValue(number.Number.ToString(System.Globalization.CultureInfo.InvariantCulture), type, MyBaseIdentManager.WorkingContext);

            // RESOLVED needs both a successful lookup and a member. Otherwise the service's state
            // is combined with REF_NOT_FOUND. For example, a successful lookup with no matching
            // member still carries REF_NOT_FOUND.
            TempIdentData identData = CreateIdentData(xrefLocation, paramterName, OperandScope.Constant, number.Success && member != null ? IdentStates.RESOLVED : (number.IdentState | IdentStates.REF_NOT_FOUND));
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateImTypeFromOperandType(type), null, type.TypeToBitsize(), identData);
            TempConstantData constantData = IdentModelDataProvider.CreateTempConstantData(value, paramterName, true, default(FormatFlags), operandData);

            // A missing member stores the default MemberID. The DB ident's RefId is always kept.
            var alarm = new Alarm(IdentModelDataProvider.CreateTempAlarmData(member?.MemberID ?? default(MemberID), dbIdent.RefId, constantData));
            // No existing alarm is looked up, so each call builds a new one. The location is not
            // nullable, so this always takes the persistent branch of Register.
            return Register(alarm, xrefLocation);
        }

        #endregion

        #region labels and expressions

        public ILabel CreateLabel(CrossRefLocation? xrefLocation, string labelString, OperandScope scope)
        {
            IIdent existing = MyBaseIdentManager.GetIdentFromSymbolicDictionary(labelString, scope, !xrefLocation.HasValue);
            if (existing is ILabel)
            {
                return (ILabel)Reuse(existing, xrefLocation);
            }

            // Labels are always RESOLVED, because a label needs no lookup.
            TempIdentData identData = CreateIdentData(xrefLocation, labelString, scope, IdentStates.RESOLVED);
            // A label's id is its RefId: unique among the labels of the block.
            return Register(new Label(new TempLabelData(identData.RefId, identData)), xrefLocation);
        }

        public IExpression CreateExpression(int brivobexUid)
        {
            // Without a location the expression is temporary and reuses only temporary
            // expressions.
            return CreateExpression(null, brivobexUid);
        }

        /// <summary>
        /// One expression ident per BRIVOBEX uid and persistence.
        /// </summary>
        public IExpression CreateExpression(CrossRefLocation? xrefLocation, int brivobexUid)
        {
            // The repository is asked for on every call. A null provider or repository means
            // nothing is found and a new expression is built.
            IIdentRepository repository = m_IdentRepositoryProvider?.GetIdentRepository();
            // Only expressions of the same persistence as the request are searched, persistent
            // when a location is given and temporary otherwise.
            IExpression existing = repository?.GetIdentsByType<IExpression>(false, xrefLocation.HasValue ? IdentSearchMode.OnlyPersistent : IdentSearchMode.OnlyTemporary)
                .FirstOrDefault(expression => expression.BRIVOBEX_UID == brivobexUid);
            if (existing != null)
            {
                return (IExpression)Reuse(existing, xrefLocation);
            }

            // Invariant culture keeps the name the same for a given uid whatever the current
            // locale.
            string name = "\"Expression:" + brivobexUid.ToString(System.Globalization.CultureInfo.InvariantCulture);
            TempIdentData identData = CreateIdentData(xrefLocation, name, OperandScope.Expression, IdentStates.RESOLVED);
            // An expression gets an undefined type and a bit size of 0.
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateUndefType(), null, 0, identData);
            return Register(new Expression(IdentModelDataProvider.CreateTempExpressionData(brivobexUid, null, operandData)), xrefLocation);
        }

        #endregion

        #region native idents (compiler)

        public INativeRegister CreateNativeRegister(RegisterName register, TypeClass operandType)
        {
            // The register's enum name becomes the ident name.
            TempStorageData storageData = CreateNativeStorageData(register.ToString(), OperandScope.NativeSystem, operandType, ParentSpecificStatement.None);
            var nativeRegister = new NativeRegister(new TempNativeRegisterData(register, storageData));
            // With no location the register is temporary and goes straight into the ident
            // dictionary.
            return (INativeRegister)Register(nativeRegister, null);
        }

        /// <summary>
        /// A native ident of the given type that is not in the slot table.
        /// </summary>
        public INativeIdent CreateNativeIdent(TypeClass operandType, OperandScope scope)
        {
            // Uses the default location and number 0. The slot table is never consulted, so each
            // call gives a new ident.
            return StoreNativeIdent(operandType, scope, default(Location), 0);
        }

        /// <summary>
        /// The first slot of the location; a location without slots gets a new native ident.
        /// </summary>
        public INativeIdent CreateNativeIdent(Location location, OperandScope scope)
        {
            return CreateNativeIdent(location, scope, 0);
        }

        /// <summary>
        /// Native slots are set up by the compile ident manager before compiling; a number outside
        /// them gets a new native ident.
        /// </summary>
        public INativeIdent CreateNativeIdent(Location location, OperandScope scope, int number)
        {
            // Without a compile ident manager no slot is found, and a new ident is built.
            INativeIdent slot = MyCompileIdentManager?.GetNativeIdent(location, scope, number);
            // The fallback is always typed DWord. A negative number is clamped to 0, so -3 gives
            // number 0.
            return slot ?? StoreNativeIdent(TypeClass.DWord, scope, location, (uint)Math.Max(0, number));
        }

        public INativeIndirect CreateNativeIndirect(int pointerRefID, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            // A slot RefId of -1 marks an indirect without a slot. The given offset is used as the
            // constant offset.
            return CreateNativeIndirectIdent(pointerRefID, -1, pointerOffset, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(int pointerRefID, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            INativeIdent slot = CreateNativeIdent(slotLocation, slotScope, slotNumber);
            // With a slot the constant offset is always 0.
            return CreateNativeIndirectIdent(pointerRefID, slot.RefId, 0, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location pointerLocation, uint pointerOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            INativeIdent pointer = CreateNativeIdent(pointerLocation, pointerScope, pointerNumber);
            // The pointer is a native ident found or built at its location. There is no slot, and
            // the offset is passed on.
            return CreateNativeIndirectIdent(pointer.RefId, -1, pointerOffset, granted, typeSafe, parentSpecificStatement);
        }

        public INativeIndirect CreateNativeIndirect(OperandScope pointerScope, int pointerNumber, Location slotLocation, OperandScope slotScope, int slotNumber, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            // Both pointer and slot are looked up at slotLocation, each with its own scope and
            // number. The constant offset is 0.
            INativeIdent pointer = CreateNativeIdent(slotLocation, pointerScope, pointerNumber);
            INativeIdent slot = CreateNativeIdent(slotLocation, slotScope, slotNumber);
            return CreateNativeIndirectIdent(pointer.RefId, slot.RefId, 0, granted, typeSafe, parentSpecificStatement);
        }

        /// <summary>
        /// The pointer is kept as a dependency of the indirect; a negative pointer RefId (a system
        /// area of the CPU) gives none.
        /// </summary>
        private INativeIndirect CreateNativeIndirectIdent(int pointerRefID, int slotRefId, uint constOffset, bool granted, bool typeSafe, ParentSpecificStatement parentSpecificStatement)
        {
            // Every native indirect gets the same name and the Pointer type. The statement kind is
            // the one given by the caller.
            TempStorageData storageData = CreateNativeStorageData("\"NativeIndirect", OperandScope.NativeSystem, TypeClass.Pointer, parentSpecificStatement);
            if (pointerRefID >= 0)
            {
                storageData.IdentDependencies.Add(pointerRefID);
            }

            // An indirect has the default location and number 0. Its pointer and slot are
            // referenced by RefId.
            TempNativeIdentData nativeIdentData = IdentModelDataProvider.CreateTempNativeIdentData(default(Location), 0, storageData);
            var indirect = new NativeIndirect(IdentModelDataProvider.CreateTempNativeIndirectData(granted, typeSafe, slotRefId, constOffset, nativeIdentData));
            // Indirects are always temporary and go into the ident dictionary.
            return (INativeIndirect)Register(indirect, null);
        }

        public IVirtualResource CreateVirtualResource(TypeClass operandType)
        {
            // The bit size is taken from the operand type.
            return CreateVirtualResource(ImTypeFactory.CreateImTypeFromOperandType(operandType), operandType.TypeToBitsize(), LocalStackStorageType.NotDefined, null);
        }

        public IVirtualResource CreateVirtualResource(ISplSwType operandSwType, LocalStackStorageType lStackType = LocalStackStorageType.NotDefined, IMemberContainer navigatorItem = null)
        {
            IImType imType = ImTypeFactory.CreateImTypeFromSplType(operandSwType);
            // The bit size is taken from the type built from the SPL type.
            return CreateVirtualResource(imType, (uint)imType.BitSize, lStackType, navigatorItem);
        }

        public IVirtualResource CreateVirtualResource(ISplSwType operandSwType, uint bitSize, LocalStackStorageType lStackType = LocalStackStorageType.NotDefined, IMemberContainer navigatorItem = null)
        {
            // Here the caller's bit size is used, even where it differs from the type's own size.
            return CreateVirtualResource(ImTypeFactory.CreateImTypeFromSplType(operandSwType), bitSize, lStackType, navigatorItem);
        }

        /// <summary>
        /// Virtual resources are numbered in the order of creation and listed by the compile ident
        /// manager.
        /// </summary>
        private IVirtualResource CreateVirtualResource(IImType imType, uint bitSize, LocalStackStorageType lStackType, IMemberContainer navigatorItem)
        {
            List<INativeIdent> virtualIdents = MyCompileIdentManager?.VirtualIdentList;
            // The number is the list's count before the new resource is added. For example, with 3
            // listed the new one gets 3 and the list grows to 4. Without a compile ident manager
            // the number is always 0 and nothing is listed.
            uint number = (uint)(virtualIdents?.Count ?? 0);

            // Virtual resources get a temporary RefId, no failsafe flag and the state Deleted,
            // like the other native data.
            TempIdentData identData = IdentModelDataProvider.CreateTempIdentData(VirtualResource.BuildName(number, default(Location), OperandScope.NativeVirtual), OperandScope.NativeVirtual,
                RefIdProviderTempIdents.GetNewRefId(), false, IdentStates.Deleted);
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(imType, null, bitSize, identData);
            TempStorageData storageData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.None, false, operandData);
            TempNativeIdentData nativeIdentData = IdentModelDataProvider.CreateTempNativeIdentData(default(Location), number, storageData);
            // The parameter area follows from the stack storage type and the context object.
            ParameterArea area = lStackType.ToParameterArea(MyBaseIdentManager.ExternalContext.ContextObject);

            var resource = new VirtualResource(IdentModelDataProvider.CreateTempVirtualResourceData(area, navigatorItem, bitSize, nativeIdentData));
            // The resource is added to the list before it is stored. The next call therefore
            // counts it.
            virtualIdents?.Add(resource);
            return (IVirtualResource)StoreNative(resource);
        }

        public INativeAreaAccess CreateNativeAreaAccess(Area area, uint offset, uint length)
        {
            // Invariant culture fixes the number formatting. No lookup is done, so each call gives
            // a new ident with a new RefId, even for the same area, offset and length.
            string name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"NativeAreaAccess {0}: {1} {2}", area, offset, length);
            // Unlike other native idents, this one takes its failsafe flag from the context block.
            TempIdentData identData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.NativeSystem, RefIdProviderTempIdents.GetNewRefId(), IsFailsafeContext());
            return (INativeAreaAccess)Register(new NativeAreaAccess(new TempNativeAreaAccessData(area, offset, length, identData)), null);
        }

        /// <summary>
        /// Trigger bytes are a temporary storage of bitSize bits at offset in the TIS job's global
        /// area.
        /// </summary>
        public ITriggerGlobalBytes CreateTriggerGlobalBytes(uint tisJobNo, uint offset, uint bitSize)
        {
            string name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"TriggerGlobalBytes {0}: {1}", tisJobNo, offset);
            // The type follows the bit size: 1 is Bool, 8 Byte, 16 Word, 32 DWord and 64 LWord.
            // Any other size gives Undef, but the bit size itself is kept. For example, 24 bits
            // gives an Undef type of 24 bits.
            TypeClass type = bitSize == 1 ? TypeClass.Bool : bitSize == 8 ? TypeClass.Byte : bitSize == 16 ? TypeClass.Word : bitSize == 32 ? TypeClass.DWord : bitSize == 64 ? TypeClass.LWord : TypeClass.Undef;

            // The name carries job number and offset but not the size. Each call still gets a new
            // temporary RefId, because no lookup is done.
            TempIdentData identData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.NativeGlobal, RefIdProviderTempIdents.GetNewRefId(), IsFailsafeContext());
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(ImTypeFactory.CreateImTypeFromOperandType(type), null, bitSize, identData);
            TempStorageData storageData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.None, false, operandData);
            return (ITriggerGlobalBytes)Register(new TriggerGlobalBytes(IdentModelDataProvider.CreateTempTriggerGlobalBytesData(tisJobNo, offset, storageData)), null);
        }

        private TempStorageData CreateNativeStorageData(string name, OperandScope scope, TypeClass operandType, ParentSpecificStatement parentSpecificStatement)
        {
            IImType imType = ImTypeFactory.CreateImTypeFromOperandType(operandType);
            // Native storage data always gets a temporary RefId, no failsafe flag and the state
            // Deleted. This differs from CreateIdentData, which takes both from the context.
            TempIdentData identData = IdentModelDataProvider.CreateTempIdentData(name, scope, RefIdProviderTempIdents.GetNewRefId(), false, IdentStates.Deleted);
            // The bit size follows the type built from the operand type.
            TempOperandData operandData = IdentModelDataProvider.CreateTempOperandData(imType, null, (uint)imType.BitSize, identData);
            return IdentModelDataProvider.CreateTempStorageData(parentSpecificStatement, false, operandData);
        }

        /// <summary>
        /// Named like the slots the compile ident manager sets up, but outside its table.
        /// </summary>
        private INativeIdent StoreNativeIdent(TypeClass operandType, OperandScope scope, Location location, uint number)
        {
            // Invariant culture fixes the formatting. For example, number 2 in scope NativeSystem
            // gives a double quote, then NativeIdent 2: NativeSystem, then the location's text.
            string name = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"NativeIdent {0}: {1} {2}", number, scope, location);
            TempStorageData storageData = CreateNativeStorageData(name, scope, operandType, ParentSpecificStatement.None);
            var nativeIdent = new NativeIdent(IdentModelDataProvider.CreateTempNativeIdentData(location, number, storageData));
            return StoreNative(nativeIdent);
        }

        /// <summary>
        /// Native idents are stored (and reserved) by the compile ident manager when there is one.
        /// </summary>
        private INativeIdent StoreNative(NativeIdent nativeIdent)
        {
            // The ident manager is set before storing, on both branches.
            nativeIdent.SetIdentManager(MyBaseIdentManager);
            if (MyCompileIdentManager != null)
            {
                // The caller receives whatever ident the compile ident manager's StoreIdent
                // returns.
                return MyCompileIdentManager.StoreIdent(nativeIdent, false);
            }

            // Without a compile ident manager the ident goes straight into the ident dictionary.
            IdentDictionaryFacade.Add(nativeIdent);
            return nativeIdent;
        }

        #endregion

        #region helpers

        private bool IsFailsafeContext()
        {
            ICoreObject contextObject = MyBaseIdentManager.ExternalContext.ContextObject;
            var contextBlock = contextObject == null ? null : IecplUtilities.GetIECPLObject(contextObject) as IBlock;
            // This is false without a context object, or when its business-logic object is not an
            // IBlock.
            return contextBlock != null && MyBaseIdentManager.IsFailsafeBlock(contextBlock);
        }

        /// <summary>
        /// Persistent ident data (with the location) when a location is given, else temporary.
        /// </summary>
        private TempIdentData CreateIdentData(CrossRefLocation? xrefLocation, string name, OperandScope scope, IdentStates identState)
        {
            if (xrefLocation.HasValue)
            {
                // A persistent ident starts with an empty dependency list and a location list
                // holding just this one location.
                return IdentModelDataProvider.CreateTempIdentData(name, scope, RefIdProviderPersIdents.GetNewRefId(), IsFailsafeContext(), new List<int>(), identState,
                    new List<CrossRefLocation> { xrefLocation.Value });
            }

            // A temporary ident gets a RefId from the temporary provider and carries no location.
            return IdentModelDataProvider.CreateTempIdentData(name, scope, RefIdProviderTempIdents.GetNewRefId(), IsFailsafeContext(), identState);
        }

        /// <summary>
        /// A reused persistent ident gains the location, a reused temporary one a reference.
        /// </summary>
        private static IIdent Reuse(IIdent ident, CrossRefLocation? xrefLocation)
        {
            if (xrefLocation.HasValue)
            {
                // Adding the location to a reused persistent ident records one more use of it.
                ident.AddLocation(xrefLocation.Value);
            }
            else
            {
                // Without a location, the reused ident instead counts one more reference.
                ident.AddReference();
            }

            return ident;
        }

        /// <summary>
        /// A persistent ident is created inside a transaction that raises its creation event and
        /// then gets its location in the cross-reference data base; a temporary one goes straight
        /// into the ident dictionary.
        /// </summary>
        private T Register<T>(T ident, CrossRefLocation? xrefLocation) where T : Ident
        {
            if (xrefLocation.HasValue)
            {
                // The ident manager is set and the creation event built inside one transaction.
                // The event is appended to the active dispatcher, not raised directly.
                using (MyIdentManager.Transaction())
                {
                    ident.SetIdentManager(MyBaseIdentManager);
                    var events = MyIdentManager.OnIdentCreated(NotificationType.Add, ident);
                    MyIdentManager.ActiveEventDispatcher.AppendEvents(events);
                }

                // The location is added to the cross-reference data base only after the
                // transaction is disposed. This branch does not add the ident to the dictionary
                // directly.
                ident.AddLocationToXrefDataBase(xrefLocation.Value);
            }
            else
            {
                ident.SetIdentManager(MyBaseIdentManager);
                // A temporary ident raises no creation event and gets no cross-reference entry.
                IdentDictionaryFacade.Add(ident);
            }

            return ident;
        }

        #endregion
    }
}
