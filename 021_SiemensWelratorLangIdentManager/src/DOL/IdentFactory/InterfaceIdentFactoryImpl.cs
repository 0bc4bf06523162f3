/*
 * Creates and reuses ident objects for accesses to block-interface members: interface and
 * multi-instance accesses in the context block, global accesses into data blocks (by member,
 * structure path or absolute address), data-type accesses and indirect DB accesses. Most entry
 * points first search for an existing ident and, on a hit, add a cross-reference location or a
 * reference. Otherwise they compute type, bit size, offsets, access objects and ident state flags
 * from the member found by a symbolic or absolute interface lookup. When a CrossRefLocation is
 * given, the new ident gets a persistent ref id and is created inside a transaction that appends a
 * creation event; otherwise it gets a temporary ref id and is added to the ident dictionary.
 * Afterwards, index idents and the referenced block ident usually record the new ref id as an
 * internal reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Notification;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration;
using Siemens.Welrator.Lang.IdentManager.DOL.Administration.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Block;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Unit.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentServiceProvider;
using Siemens.Welrator.Lang.IdentManager.DOL.Tools;
using Siemens.Welrator.Lang.IdentManager.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Accessibility = Siemens.Welrator.PlcLanguages.Public.BlockInterface.Accessibility;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentFactory
{
    /// <summary>
    /// Builds the access idents on top of IdentFactoryImplBase, which supplies the base factory,
    /// ident managers, dictionary facade and the persistent and temporary ref id providers. Every
    /// creating path below chooses its ref id provider by whether a cross-reference location was
    /// passed.
    /// </summary>
    [LogicalModule("InterfaceIdentFactoryImpl", SubsystemKind.Internal, null)]
    internal class InterfaceIdentFactoryImpl : IdentFactoryImplBase, IInterfaceIdentFactory
    {
        /// <summary>
        /// Serves the absolute-address CreateGlobalAccess overload and CreateGlobalAccessInternal
        /// when they search for existing global accesses by DB number with offset, size and type,
        /// or with a structure path.
        /// </summary>
        private readonly IIdentRepository m_IdentRepository;

        /// <summary>
        /// The two ref id providers are forwarded to the base class. Persistent idents draw their
        /// ids from the first provider and transient idents from the second.
        /// </summary>
        internal InterfaceIdentFactoryImpl(BaseIdentFactory identFactory, IRefIdProvider persRefIdProvider, IRefIdProvider tempRefIdProvider)
            : base(identFactory, persRefIdProvider, tempRefIdProvider)
        {
            // The repository gets a lambda rather than a built container. MyBaseIdentManager is
            // read whenever that lambda runs, and the dictionary facade is wrapped in its own
            // lambda, so it is read each time it is invoked rather than captured once here.
            this.m_IdentRepository = IdentRepository.Create(() => new IdentRepositoryContainer(MyBaseIdentManager.Get, () => MyBaseIdentManager.IdentDictionaryFacade, MyBaseIdentManager.ExtractionInterface, MyBaseIdentManager.SymbolKeyFactory));
        }

        #region IInterfaceIdentFactory members

        /// <summary>
        /// Rebuilds an access object chain. Element 0 is replaced by a new object made from the
        /// simple attributes: name, type, absolute offset and bit size, an undefined array type and
        /// no dereference. Elements 1 to n-1 are copied field by field with the last constructor
        /// argument set to null. Example: a three-element input gives a three-element output in
        /// which index 0 is new and indexes 1 and 2 are copies.
        /// </summary>
        public IAccessObject[] CreateAccessObjects(SimpleAttributesStruct simpleAccessData, IAccessObject[] accessObjArray)
        {
            int accessObjArrayLength;
            // Only chains of at least two elements are rebuilt. A null input or a single-element
            // input returns null instead of an array.
            if (accessObjArray != null && accessObjArray.Length > 1)
            {
                accessObjArrayLength = accessObjArray.Length;
            }
            else
            {
                return null;
            }

            IAccessObject[] allAccessObjects = new IAccessObject[accessObjArrayLength];
            // BitSize is narrowed to int in an unchecked context, so a value above int.MaxValue
            // wraps to a negative number instead of throwing OverflowException.
            allAccessObjects[0] = new AccessObject(simpleAccessData.BaseAttributes.Name, null, simpleAccessData.BaseAttributes.SwType, ImTypeFactory.CreateUndefType(), simpleAccessData.BaseAttributes.AbsOffset, unchecked((int)simpleAccessData.BaseAttributes.BitSize), DerefFlags.NoDeref, null);

            for (int i = 1; i < accessObjArray.Length; i++)
            {
                // The cast requires every element from index 1 onward to be the concrete
                // AccessObject class. Any other IAccessObject implementation throws
                // InvalidCastException.
                AccessObject accessObj = (AccessObject)accessObjArray[i];
                allAccessObjects[i] = new AccessObject(accessObj.Name, accessObj.RefIdIndices, accessObj.ImType, accessObj.ArrayImType, accessObj.RelBitOffset, accessObj.ElementBitSize, accessObj.DerefFlagsValue, null);
            }

            return allAccessObjects;
        }

        /// <summary>
        /// Turns the member's access path into a structure path, prefixes a name when the owning
        /// block is a data block, and lets the base factory create storage from that path with
        /// default modifiers. The result is cast to IGlobalAccess, so the storage returned for this
        /// path must implement that interface.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, IMember member)
        {
            var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(AccessPath.FromMember(member), xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);

            // For a member owned by a data block, the name from the member's MemberView is
            // inserted as the first path element. Members of other block classes keep the path
            // exactly as built from their access path.
            if (BlockInterfaceHelper.GetBlockTypeOfOwningBlock(member) == BlockClass.DataBlock)
            {
                structurePath = PrependName(member.MemberView.Name, structurePath);
            }

            return (IGlobalAccess)BaseFactory.Impl.CreateStorageFromStructurePath(xrefLocation, structurePath, AccessModifier.Default, SimpleAccessModifier.None);
        }

        /// <summary>
        /// Returns a new array one element longer than the source. Index 0 holds a PathElement
        /// carrying only the given name, and the source elements are shifted to indexes 1 to n. The
        /// source array is left untouched. Example: name X with source [a, b] gives [X, a, b]. A
        /// null source throws when its Length is read.
        /// </summary>
        private static PathElement[] PrependName(string name, PathElement[] sourcePathElements)
        {
            var destPathElements = new PathElement[sourcePathElements.Length + 1];
            Array.Copy(sourcePathElements, 0, destPathElements, 1, sourcePathElements.Length);
            destPathElements[0] = new PathElement()
            {
                Element = name,
            };
            return destPathElements;
        }

        /// <summary>
        /// Computes the attributes of a member reached through a block: structure path, ident
        /// state, bit size, type, absolute offset, access objects, area, read-only flag and
        /// failsafe flag. The state is assembled from CalculateOffsets and later checks. It becomes
        /// RESOLVED at the end only if no flag at all remains, so any warning or error found on the
        /// way leaves the ident unresolved.
        /// </summary>
        public GlobalAttributesStruct GetBlockAttributes(TypeOperand blockIdent, IMember member, PathElement[] structurePath, AccessModifier modifier, IdentStates identState, IList<CrossRefLocation> xrefs, ParameterArea area = ParameterArea.Unknown)
        {
            // When the caller gives no path, it is built from the member's access path. The first
            // cross-reference location, if any, is passed into that construction, and the
            // remaining locations are then added to the index idents of the path.
            if (structurePath == null)
            {
                if (xrefs == null)
                {
                    structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(member.AccessPath, default(CrossRefLocation?), BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);
                }
                else
                {
                    // xrefs[0] is read without a count check, so a non-null but empty list throws
                    // ArgumentOutOfRangeException here.
                    CrossRefLocation? xrefLocation = xrefs[0];
                    structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);

                    if (xrefs.Count > 1)
                    {
                        var indexIdents = MyIdentManager.GetIndexIdentsOfStructurePath(structurePath);

                        // Each location from 1 to Count-1 passes through
                        // ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents and is added
                        // to every index ident of the path. Location 0 was already used to build
                        // the path. Example: three locations and two index idents give four
                        // AddLocation calls.
                        for (int index = 1; index < xrefs.Count; index++)
                        {
                            foreach (var indexIdent in indexIdents)
                            {
                                indexIdent.AddLocation(IdentManagerInternalHelper.ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xrefs[index]));
                            }
                        }
                    }
                }
            }

            GlobalAttributesStruct globalAttr = default(GlobalAttributesStruct);
            globalAttr.BaseAttributes.IdentState = identState & ~IdentStates.RESOLVED;

            // The member must expose IParameterAttributesInternal. Its IsCodeReadOnly becomes the
            // IsReadOnly attribute, and a missing service is reported as an IdentManagerException
            // rather than producing an ident.
            IParameterAttributesInternal paramAttributesInternal = member.GetService<IParameterAttributesInternal>();
            if (paramAttributesInternal == null)
            {
                throw new IdentManagerException("paramAttributesInternal = null");
            }

            // An Unknown area is resolved from the member and the block ident through
            // BlockAccess.GetRemanence. The chosen area then drives the bit size, the
            // structured-access check and the creation of access objects.
            if (area == ParameterArea.Unknown)
            {
                area = BlockAccess.GetRemanence(member, blockIdent);
            }

            TypeClass operandType = TypeDataUtilities.GetArrayOperandType(member.TypeData);
            // The member's own bit size for the chosen area is preferred. When it yields 0, the
            // size falls back to the fixed size of the array operand type.
            uint bitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, area);
            if (bitSize == 0)
            {
                bitSize = operandType.TypeToBitsize();
            }

            var target = MyBaseIdentManager.Context.Target;
            // Modifier validity depends on the target and the member's operand type. It is
            // computed before any modifier recalculates the type, so it judges the member's own
            // type.
            var isModifierValid = AccessModifierInfo.FromAccessModifier(modifier).GetIsValid(target, operandType);
            // This assignment replaces the state set above with the flags returned by
            // CalculateOffsets, which receives the caller's original identState, ORed with the
            // member's basic interface errors. The two offsets it outputs are summed later into
            // AbsOffset.
            globalAttr.BaseAttributes.IdentState = IdentManagerInternalHelper.CalculateOffsets(MyBaseIdentManager, member, structurePath, false, identState, out uint absOffset, out uint relOffset, out HasIndex hasIndex) | BlockInterfaceHelper.GetBasicInterfaceErrors(member);

            // A structured access that is invalid for this area and operand type adds
            // INVALID_STRUCTURED_ACCESS_AS_INDEX to whatever state CalculateOffsets produced.
            if (IdentManagerInternalHelper.IsInvalidStructuredAccess(member, area, operandType))
            {
                globalAttr.BaseAttributes.IdentState |= IdentStates.INVALID_STRUCTURED_ACCESS_AS_INDEX;
            }

            // There are three cases for SwType. A default modifier keeps the member's type. A
            // valid non-default modifier recalculates the operand type, and the bit size is
            // replaced by that type's size, overriding the member's own size. An invalid modifier
            // clears RESOLVED, adds MODIFIER_NOT_VALID and uses the undefined type.
            if (modifier == AccessModifier.Default)
            {
                globalAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeForMember(member);
            }
            else if (isModifierValid && modifier != AccessModifier.Default)
            {
                IdentManagerInternalHelper.RecalculateType(ref operandType, modifier);
                globalAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(operandType);
                bitSize = operandType.TypeToBitsize();
            }
            else
            {
                globalAttr.BaseAttributes.IdentState &= ~IdentStates.RESOLVED;
                globalAttr.BaseAttributes.IdentState |= IdentStates.MODIFIER_NOT_VALID;
                globalAttr.BaseAttributes.SwType = ImTypeFactory.CreateUndefType();
            }

            // This has to be done after checking of modifier is valid!
            var accessObjects = BaseFactory.Impl.CreateAccessObjects(member, structurePath, blockIdent, area);

            // The deref validator checks the dereference flags of the new access objects against
            // the member. Any non-NONE result clears RESOLVED and is ORed into the state.
            var derefState = BaseFactory.DerefValidator.ValidateDerefFlagsForAccessObjects(accessObjects, member);
            if (derefState != IdentStates.NONE)
            {
                globalAttr.BaseAttributes.IdentState &= ~IdentStates.RESOLVED;
                globalAttr.BaseAttributes.IdentState |= derefState;
            }

            // This will change the SwType
            globalAttr.BaseAttributes.SwType = IdentManagerInternalHelper.ApplyDereferencesToType(globalAttr.BaseAttributes.SwType, accessObjects, member);

            // The name is always left empty. The stored absolute offset is the sum of both offsets
            // from CalculateOffsets; for example, an absolute offset of 64 and a relative offset
            // of 8 are stored as 72.
            globalAttr.BaseAttributes.Name = string.Empty;
            globalAttr.BaseAttributes.BitSize = bitSize;
            globalAttr.BaseAttributes.AbsOffset = absOffset + relOffset;

            globalAttr.BaseAttributes.Accessibility = member.Accessibility;
            // blockIdent may be null. In that case CoreObject becomes null, DBRefID becomes 0, and
            // the failsafe check below receives a null block.
            globalAttr.BaseAttributes.CoreObject = blockIdent?.GetBlock();

            globalAttr.IdPath = member.MemberID.IdPathArray;
            globalAttr.Section = member.Section;

            globalAttr.AccessedArea = area;

            globalAttr.DBRefID = blockIdent?.RefId ?? 0;

            globalAttr.IsReadOnly = paramAttributesInternal.IsCodeReadOnly;
            globalAttr.BaseAttributes.AccessObjects = accessObjects;
            globalAttr.BaseAttributes.HasIndex = hasIndex;

            globalAttr.BaseAttributes.IsByteBool = TypeDataUtilities.IsByteBool(member.TypeData);
            // Only a completely empty state is promoted to RESOLVED. A state carrying even a
            // single warning flag is returned without RESOLVED.
            if (globalAttr.BaseAttributes.IdentState == IdentStates.NONE)
            {
                globalAttr.BaseAttributes.IdentState = IdentStates.RESOLVED;
            }

            globalAttr.BaseAttributes.ParentSpecificStatement = IdentManagerInternalHelper.GetParentSpecificStatement(member, blockIdent);

            // The failsafe flag comes from the business-logic block of the block ident. A null
            // ident, a missing core block, or a business-logic object that is not an IBlock all
            // pass null to IsFailsafeBlock.
            IBlock blockBL = null;
            if (blockIdent != null)
            {
                var block = blockIdent.GetBlock();
                if (block != null)
                {
                    blockBL = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IBlock;
                }
            }
            globalAttr.BaseAttributes.FailSafe = MyBaseIdentManager.IsFailsafeBlock(blockBL);

            return globalAttr;
        }

        /// <summary>
        /// Gathers the data for a temporary block access record and returns that record, the final
        /// ident state and the access objects. When a block abstraction exists, the path is looked
        /// up if no lookup has succeeded yet and checked with CheckAccess. On success the fields
        /// are copied from GetBlockAttributes; on failure SEMANTIC_ERROR is set. Without a block
        /// abstraction, the state is derived from the block ident's own error flags.
        /// </summary>
        public Tuple<TempBlockAccessData, IdentStates, IAccessObject[]> FillUpGlobalAccessData(TypeOperand blockIdent, PathElement[] structurePath, AccessModifier modifier, IdentStates identState, AccessResult accessResult, ParameterArea area, bool validateUnitState = true)
        {
            IAccessObject[] accessObjects;

            ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None;
            Accessibility accessibility = Accessibility.Internal;
            ParameterArea parameterArea = ParameterArea.Unknown;
            bool failSafe = false;
            bool symbolicAccessOnly = false;
            // These are the defaults used whenever no member is found: undefined type, zero bit
            // size, relOffset of uint.MaxValue, Internal accessibility and Unknown area. They flow
            // unchanged into the temp data built at the end.
            int blockIdentRefId = blockIdent?.RefId ?? 0;
            IImType swType = ImTypeFactory.CreateUndefType();
            uint bitSize = 0;
            uint relOffset = uint.MaxValue;
            uint[] idPath = null;
            Section section = Section.Undef;
            bool isReadOnly = false;
            bool isByteBool = false;

            // The abstraction is built from the block ident's core block. When it is null, the
            // else branch below sets the state from the block ident and skips any lookup.
            var depExternalBlock = BlockSubsystem.CreateBlockAbstraction_FromCoreObject_NullForNull(blockIdent?.GetBlock());

            if (depExternalBlock != null)
            {
                IIECPLObject remoteBlockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(depExternalBlock.Block) as IIECPLObject;
                // A block abstraction whose core block has no IIECPLObject business logic is
                // reported as an IdentManagerException instead of a semantic error.
                if (remoteBlockBl == null)
                {
                    throw new IdentManagerException("block = null");
                }

                IMember identMember = null;

                symbolicAccessOnly = depExternalBlock.SymblicAccessOnly;

                // Check Failsafe-State from Block
                failSafe = blockIdent.FailSafe;

                // A lookup result passed by the caller is reused unless it is NotPerformed or
                // Failed. PerformLookup may rewrite the path, modifier and state through its ref
                // parameters, so every later step works on the possibly changed path.
                if (accessResult.State == AccessLookupResult.NotPerformed
                    || accessResult.State == AccessLookupResult.Failed)
                {
                    // Perform Lookup
                    accessResult = PerformLookup(ref structurePath, ref modifier, ref identState, remoteBlockBl);
                }

                // CheckAccess walks the path against the found member and can turn Success into
                // Failed. It also ORs index errors into identState, which GetBlockAttributes then
                // receives as its incoming state.
                accessResult = CheckAccess(accessResult, structurePath, ref identState);
                if (accessResult.State == AccessLookupResult.Success)
                {
                    // xrefs is passed as null, so GetBlockAttributes adds no locations to index
                    // idents here. The caller's area is passed through, and Unknown lets
                    // GetBlockAttributes derive it.
                    GlobalAttributesStruct globalAttr = GetBlockAttributes(blockIdent, accessResult.Member, structurePath, modifier, identState, null, area);

                    swType = globalAttr.BaseAttributes.SwType;
                    isByteBool = globalAttr.BaseAttributes.IsByteBool;
                    bitSize = globalAttr.BaseAttributes.BitSize;
                    parameterArea = globalAttr.AccessedArea;
                    accessibility = globalAttr.BaseAttributes.Accessibility;
                    parentSpecificStatement = globalAttr.BaseAttributes.ParentSpecificStatement;
                    // The summed offset that GetBlockAttributes stores in AbsOffset is kept in
                    // relOffset. It is handed to the temp storage data as that data's offset.
                    relOffset = globalAttr.BaseAttributes.AbsOffset;
                    idPath = globalAttr.IdPath;
                    section = globalAttr.Section;

                    isReadOnly = globalAttr.IsReadOnly;
                    accessObjects = globalAttr.BaseAttributes.AccessObjects;

                    // This replaces the state passed in; GetBlockAttributes already took it
                    // into account.
                    identState = globalAttr.BaseAttributes.IdentState;

                    // A business-logic object that is not an IBlock is treated as not failsafe.
                    // This overrides the value taken from the block ident earlier.
                    if (remoteBlockBl is IBlock block)
                    {
                        failSafe = MyBaseIdentManager.IsFailsafeBlock(block);
                    }
                    else
                    {
                        failSafe = false;
                    }

                    // Special case for DB accesses -> create invalid struct index
                    if (blockIdent is DepDBBlock
                        && IdentManagerInternalHelper.IsInvalidStructuredAccess(accessResult.Member, parameterArea, swType.TypeClass))
                    {
                        // The structured-access check is repeated with the area and resulting type
                        // class from the attributes. RESOLVED is cleared explicitly so that the
                        // added flag leaves the ident unresolved.
                        identState &= ~IdentStates.RESOLVED;
                        identState |= IdentStates.INVALID_STRUCTURED_ACCESS_AS_INDEX;
                    }

                    identMember = accessResult.Member;
                }
                else
                {
                    //Access failed
                    identState = IdentStates.SEMANTIC_ERROR;
                    // A failed lookup replaces every earlier flag with SEMANTIC_ERROR. Access
                    // objects are then built from the block ident and the raw path, without a
                    // member.
                    accessObjects = BaseFactory.Impl.CreateAccessObjects(blockIdent, structurePath);
                }

                // Unit validation checks the business-logic block and, only after a successful
                // lookup, the member; identMember stays null on failure. Callers pass
                // validateUnitState as false to skip it.
                if (validateUnitState)
                {
                    identState = ValidateUnitAccess(remoteBlockBl, identMember, identState);
                }
            }
            else
            {
                // Without a block abstraction, a null block ident is a semantic error. A block
                // ident carrying SEMANTIC_ERROR or CORE_NOT_AVAILABLE also yields SEMANTIC_ERROR,
                // plus DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED when the block has that flag.
                // Otherwise the caller's state is returned unchanged.
                if (blockIdent == null)
                {
                    identState = IdentStates.SEMANTIC_ERROR;
                }
                else if ((blockIdent.IdentState & IdentStates.SEMANTIC_ERROR) != 0 //Take error from block
                    || (blockIdent.IdentState & IdentStates.CORE_NOT_AVAILABLE) != 0)
                {
                    if ((blockIdent.IdentState & IdentStates.DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED) != 0)
                    {
                        identState = IdentStates.SEMANTIC_ERROR | IdentStates.DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED;
                    }
                    else
                    {
                        identState = IdentStates.SEMANTIC_ERROR;
                    }
                }

                accessObjects = BaseFactory.Impl.CreateAccessObjects(blockIdent, structurePath);
            }

            // The temp data is nested from the inside out: ident data (empty name, global scope,
            // ref id 0), operand, storage, SIMATIC storage, and finally the block access data
            // keyed by the block's ref id, which is 0 for a null blockIdent. Callers later
            // overwrite the ref id and state on the returned record.
            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(string.Empty, OperandScope.Global, 0, failSafe, 0);
            var opData = IdentModelDataProvider.CreateTempOperandData(swType, null, bitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(parentSpecificStatement, isByteBool, opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(relOffset, idPath, section, parameterArea, modifier, accessObjects, symbolicAccessOnly, isReadOnly, accessibility, stgData);

            TempBlockAccessData tempBlockAccessData = IdentModelDataProvider.CreateTempBlockAccessData(blockIdentRefId, simaticStgData);
            return new Tuple<TempBlockAccessData, IdentStates, IAccessObject[]>(tempBlockAccessData, identState, accessObjects);
        }

        /// <summary>
        /// Checks the structure path against the navigator hierarchy of the found member
        /// and validates the indexes of array and string accesses.
        /// </summary>
        /// <param name="accessResult">interface lookup result</param>
        /// <param name="structurePath">path to check</param>
        /// <param name="identState">current ident state</param>
        /// <returns>an adapted interface lookup result</returns>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:DoNotHaveMethodsWithCyclomaticComplexityGreaterThanX")]
        [SuppressMessage("Microsoft.Maintainability", "CA1506:DoNotCallReferenceEqualsWithoutImplementingTypeOrNullCheck", Justification = "Performance")]
        internal AccessResult CheckAccess(AccessResult accessResult, PathElement[] structurePath, ref IdentStates identState)
        {
            // A lookup that did not succeed, a null path and an empty path are returned untouched,
            // without checks or state changes.
            if (accessResult.State != AccessLookupResult.Success || structurePath == null || structurePath.Length == 0)
            {
                return accessResult;
            }

            // The walk starts at the found, innermost member and climbs toward the root while the
            // path index runs from the last element to the first. Each iteration consumes one path
            // element and one or more parent levels.
            IMemberContainer navigatorItem = accessResult.Member;

            // structurePath starts at the end and ends at the beginning, therefore all Dec() have to be made in a correct way
            for (int pathIndex = structurePath.Length - 1; pathIndex >= 0; pathIndex--)
            {
                // Running out of parents while path elements remain means the navigator and the
                // path disagree. This is raised as an exception rather than returned as a failed
                // lookup.
                if (navigatorItem == null)
                {
                    throw new IdentManagerException("navigatorItem = null");
                }

                bool isArrayIndex = false;

                // An element without indices simply steps to the parent. An indexed element must
                // first be matched to the array or string member that owns the indices.
                if (structurePath[pathIndex].Indices == null || structurePath[pathIndex].Indices.Length == 0)
                {
                    navigatorItem = navigatorItem.Parent;
                }
                else
                {
                    isArrayIndex = true;

                    // If the parent is neither the member root nor a section, it must be a member.
                    // The walk then moves to the nearest ancestor, starting at the parent, that is
                    // not an array element. A non-member parent fails the lookup. If the parent is
                    // the root or a section, the current item is itself taken as the indexed
                    // member.
                    if (!(navigatorItem.Parent is IMemberRoot))
                    {
                        if (navigatorItem.Parent == null || !navigatorItem.Parent.IsSection)
                        {
                            if (navigatorItem.Parent is IMember)
                            {
                                IMemberContainer parentContainer = navigatorItem.Parent;
                                IMember memberBase = (IMember)navigatorItem.Parent;

                                while (memberBase != null && memberBase.MemberID.IsArrayElement)
                                {
                                    parentContainer = parentContainer.Parent;
                                    memberBase = parentContainer as IMember;
                                }

                                navigatorItem = parentContainer;
                            }
                            else
                            {
                                return new AccessResult(AccessLookupResult.Failed);
                            }
                        }
                    }

                    if (navigatorItem == null)
                    {
                        return new AccessResult(AccessLookupResult.Failed);
                    }

                    // navigatorItem has the same name as structurePath at position pathIndex?
                    if (string.Compare(navigatorItem.Name, structurePath[pathIndex].Element, true, CultureInfo.InvariantCulture) == 0)
                    {
                        var memberTypeData = navigatorItem.TypeData;

                        // Indices on a member that is neither an array nor any string type fail
                        // the lookup.
                        if (!memberTypeData.IsArray
                            && !memberTypeData.IsAnyString)
                        {
                            return new AccessResult(AccessLookupResult.Failed);
                        }

                        // For an array-element member, the number of indices must equal that
                        // element's own index count. For example, two indices against an element
                        // with one index fail the lookup.
                        if (navigatorItem is IMember arrayMemberBase)
                        {
                            if (arrayMemberBase.MemberID.IsArrayElement)
                            {
                                if (structurePath[pathIndex].Indices.Length != arrayMemberBase.MemberID.IndicesArray.Length)
                                {
                                    return new AccessResult(AccessLookupResult.Failed);
                                }
                            }
                        }

                        //Check Indices
                        int indicesCount = structurePath[pathIndex].Indices.Length;

                        // Each index entry is resolved through MyBaseIdentManager.Get and checked
                        // against the member, and the last index is flagged to CheckIndexState. A
                        // problem clears RESOLVED and adds its state, but the lookup itself still
                        // counts as a success.
                        for (int indexNum = 0; indexNum < indicesCount; indexNum++)
                        {
                            var ident = MyBaseIdentManager.Get(structurePath[pathIndex].Indices[indexNum]) as Ident;
                            var state = IdentManagerInternalHelper.CheckIndexState(navigatorItem, ident, indexNum, false, indexNum == indicesCount - 1);
                            if (state != IdentStates.NONE)
                            {
                                identState &= ~IdentStates.RESOLVED;
                                identState |= state;
                            }
                        }
                    }
                }

                // After an indexed element, the walk leaves the array member. Section nodes, the
                // member root and base members are then skipped, so the next path element is
                // compared with the next real member.
                if (isArrayIndex)
                {
                    navigatorItem = navigatorItem.Parent;
                }

                if (navigatorItem != null && navigatorItem.IsSection)
                {
                    navigatorItem = navigatorItem.Parent;
                }

                if (navigatorItem is IMemberRoot)
                {
                    navigatorItem = navigatorItem.Parent;
                }

                if (navigatorItem is IMember memberBaseType && memberBaseType.IsBase)
                {
                    navigatorItem = navigatorItem.Parent;
                }

                // Reaching the top of the hierarchy while path elements remain means the two are
                // out of sync, and an exception is thrown.
                if ((pathIndex > 0 && navigatorItem == null)
                    || (pathIndex < 0 && navigatorItem != null))
                {
                    throw new IdentManagerException("StructurePath and Navigator-Hierarchy are out of sync!");
                }
            }

            return accessResult;
        }

        /// <summary>
        /// Converts the path to an access path and looks it up in the block interface. If that
        /// fails, it retries through CheckAccessModifier, which may return a different path,
        /// modifier and result. These are written back through the ref parameters, so the caller
        /// continues with them.
        /// </summary>
        private AccessResult PerformLookup(
            ref PathElement[] structurePath,
            ref AccessModifier modifier,
            ref IdentStates identState,
            IIECPLObject blockBl)
        {
            AccessPathLookupInformation accessInfo = IdentManagerInternalHelper.ConvertPathElementToAccessPath(structurePath, false, MyBaseIdentManager);
            AccessResult accessResult = IdentManagerInternalHelper.BlockInterfaceLookup(blockBl, accessInfo.AccessPath, accessInfo.IndicesToCheck);

            // Check access itself and slicing in case of modulo modifier
            if (accessResult.State == AccessLookupResult.Failed)
            {
                var checkResult = IdentManagerInternalHelper.CheckAccessModifier(blockBl, this.MyBaseIdentManager.Get, structurePath, modifier, true);
                accessResult = checkResult.Result;
                structurePath = checkResult.StructurePath;
                modifier = checkResult.Modifier;
                bool isModifierValid = checkResult.ModifierIsValid;

                // A non-default modifier on a classic PLC replaces the whole state with
                // INVALID_MODIFIER_CLASSIC. Otherwise an invalid modifier clears RESOLVED and adds
                // MODIFIER_NOT_VALID, keeping all other flags.
                if (modifier != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
                {
                    identState = IdentStates.INVALID_MODIFIER_CLASSIC;
                }
                else if (!isModifierValid)
                {
                    identState &= ~IdentStates.RESOLVED;
                    identState |= IdentStates.MODIFIER_NOT_VALID;
                }
            }

            return accessResult;
        }

        /// <summary>
        /// Creates a GlobalAccess for a DB block ident from the data that FillUpGlobalAccessData
        /// gathers, with area Unknown and unit validation on. With a location, the ident gets a
        /// persistent ref id and a one-entry location list, and is registered in the
        /// cross-reference database. Without a location, it gets a temporary ref id, its access
        /// objects are linked back to it, and it is added to the ident dictionary.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        IGlobalAccess FillUpGlobalAccessHashTables(CrossRefLocation? xrefLocation, DepDBBlock depDB, PathElement[] structurePath, AccessModifier modifier, IdentStates identState, AccessResult accessResult)
        {
            var fillUpResult = FillUpGlobalAccessData(depDB, structurePath, modifier, identState, accessResult, ParameterArea.Unknown);
            var tempErrorData = fillUpResult.Item1;
            identState = fillUpResult.Item2;
            var accessObjects = fillUpResult.Item3;

            GlobalAccess result;

            // Persistent GlobalAccess
            if (xrefLocation != null)
            {
                // The type validity check is added only when the state holds neither
                // MODIFIER_NOT_VALID nor SEMANTIC_ERROR.
                if ((identState & IdentStates.MODIFIER_NOT_VALID) == IdentStates.NONE
                    && (identState & IdentStates.SEMANTIC_ERROR) == IdentStates.NONE)
                {
                    identState |= IdentManagerInternalHelper.CheckForValidType(tempErrorData.SwType);
                }

                tempErrorData.IdentState = identState;
                tempErrorData.RefId = RefIdProviderPersIdents.GetNewRefId();

                tempErrorData.XRefLocationsEnumerable = new List<CrossRefLocation> { xrefLocation.Value };

                // Construction and the creation event share one transaction. The cross-reference
                // database entry is added only after the using block has ended.
                using (this.MyIdentManager.Transaction())
                {
                    result = new GlobalAccess(tempErrorData);
                    result.SetIdentManager(this.MyBaseIdentManager);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, result);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }

                result.AddLocationToXrefDataBase(xrefLocation.Value);
            }
            else      // transient GlobalAccess
            {
                tempErrorData.RefId = RefIdProviderTempIdents.GetNewRefId();
                tempErrorData.IdentState = identState;

                result = new GlobalAccess(tempErrorData);
                result.SetIdentManager(this.MyBaseIdentManager);

                // Only the transient branch links the access objects to the ident and assigns
                // AccessObjects here. The persistent ident relies on the access objects already
                // carried in the temp storage data.
                IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(accessObjects, result);
                result.AccessObjects = accessObjects;

                this.IdentDictionaryFacade.Add(result);
            }

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in result.GetIndexIdents())
            {
                // In both branches, every index ident and the DB block ident record the new ref id
                // as an internal reference. The foreach cast to Ident throws for any index ident
                // of another type.
                indexIdent.AddInternalReference(result.RefId);
            }
            ((Ident)result.GetDepDB()).AddInternalReference(result.RefId);

            result.SetIdentManager(this.MyBaseIdentManager);

            return result;
        }

        /// <summary>
        /// Public entry for a transient indirect DB access built on an existing local-stack ident.
        /// A null ident throws ArgumentNullException before any search.
        /// </summary>
        public IIndirectDBAccess CreateIndirectDbAccess(IInterfaceAccess lStackIdent, uint absOffset, OperandWidth width)
        {
            if (lStackIdent == null)
            {
                throw new ArgumentNullException("lStackIdent");
            }

            return this.CreateIndirectDbAccess(null, lStackIdent, absOffset, width);
        }

        /// <summary>
        /// The path must carry no dereference information. A local-scope ident is created for the
        /// path first, and then the indirect access is created or reused with the same location. A
        /// null ident from the base factory is raised as an exception.
        /// </summary>
        public IIndirectDBAccess CreateIndirectDBAccess(CrossRefLocation? xrefLocation, PathElement[] namePath, uint absOffset, OperandWidth width)
        {
            BaseFactory.DerefValidator.EnsureNoDerefInformation(namePath);

            var lstackIdent = BaseFactory.Impl.CreateIdent(xrefLocation, namePath, OperandScope.Local, AccessModifier.Default, true);

            if (lstackIdent == null)
            {
                throw new IdentManagerException("Ident for given namePath could not be created");
            }

            return this.CreateIndirectDbAccess(xrefLocation, lstackIdent, absOffset, width);
        }

        /// <summary>
        /// Reuses an existing indirect access that has the same interface ident, offset, width and
        /// persistence, adding the location or a reference. Otherwise it creates one whose type and
        /// size come from width and whose state is derived from the interface ident. On the reuse
        /// path, internal references are not added again.
        /// </summary>
        private IIndirectDBAccess CreateIndirectDbAccess(CrossRefLocation? xrefLocation, IIdent interfaceAccess, uint absOffset, OperandWidth width)
        {
            IIndirectDBAccess result;

            // Lookup the hash table
            bool isTemporary = xrefLocation == null;
            result = this.MyBaseIdentManager.FindIndirectDBAccess(isTemporary, interfaceAccess, absOffset, width);
            if (result != null)
            {
                if (xrefLocation != null)
                {
                    result.AddLocation(xrefLocation.Value);
                }
                else
                {
                    result.AddReference();
                }

                return result;
            }

            InterfaceAccess interfaceAccessData = interfaceAccess as InterfaceAccess;
            // interfaceAccessData is null when the ident is not an InterfaceAccess. In that case
            // the basic interface errors are computed for a null member.
            IdentStates tempErrorState = BlockInterfaceHelper.GetBasicInterfaceErrors(interfaceAccessData?.GetMember());
            // A semantic error on the address ident replaces all other flags. Otherwise the
            // address must be an InterfaceAccess of type DInt_ADR, or of type DWord on a classic
            // PLC. Anything else adds ADDRESS_NOT_POINT_TO_DB to the basic errors.
            if ((interfaceAccess.IdentState & IdentStates.SEMANTIC_ERROR) != 0)
            {
                tempErrorState = IdentStates.SEMANTIC_ERROR;
            }
            else if (interfaceAccessData == null
                || (interfaceAccessData.Type.TypeClass != TypeClass.DInt_ADR
                    && (!MyBaseIdentManager.IsClassicPLC
                        || interfaceAccessData.Type.TypeClass != TypeClass.DWord)))
            {
                tempErrorState |= IdentStates.ADDRESS_NOT_POINT_TO_DB;
            }

            // The ref id provider follows persistence. The id is stored in the TempIdentData
            // below, and any state left empty is promoted to RESOLVED.
            int newRefId = xrefLocation == null ? RefIdProviderTempIdents.GetNewRefId() : RefIdProviderPersIdents.GetNewRefId();
            if (tempErrorState == IdentStates.NONE)
            {
                tempErrorState = IdentStates.RESOLVED;
            }

            // Width supplies both the type (its unordered type class) and the bit size. The offset
            // is absOffset, while the id path, section, area and access objects stay at their
            // defaults.
            IImType imSwType = ImTypeFactory.CreateImTypeFromOperandType(width.WidthToUnorderedType());
            uint bitSize = width.WidthToBitsize();
            var tempIdentData = new TempIdentData(string.Empty, OperandScope.Global, newRefId, false, 0);
            var opData = new TempOperandData(imSwType, 0, bitSize, tempIdentData);
            var stgData = new TempStorageData(ParentSpecificStatement.None, false, opData);
            var simaticStgData = new TempSimaticStorageData(absOffset, (uint[])null, Section.Undef, ParameterArea.Unknown, AccessModifier.Default, null, false, false, Accessibility.Internal, stgData);
            var tempIndirectDBAccessData = new TempIndirectDBAccessData(interfaceAccess.RefId, simaticStgData);
            // A transient ident goes straight into the dictionary. A persistent one gets its
            // location list and state inside a transaction that appends the creation event. No
            // cross-reference database entry is added in this method.
            if (xrefLocation == null)
            {
                result = new IndirectDBAccess(tempIndirectDBAccessData)
                {
                    IdentState = tempErrorState,
                };
                ((IIdentPrivate)result).SetIdentManager(this.MyBaseIdentManager);

                this.IdentDictionaryFacade.Add(result);
            }
            else
            {
                using (this.MyIdentManager.Transaction())
                {
                    tempIndirectDBAccessData.XRefLocationsEnumerable = new List<CrossRefLocation>() { xrefLocation.Value };
                    tempIndirectDBAccessData.IdentState = tempErrorState;

                    result = new IndirectDBAccess(tempIndirectDBAccessData);
                    ((IIdentPrivate)result).SetIdentManager(this.MyBaseIdentManager);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, result);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }
            }

            // Refresh internal references for all dependencies
            foreach (Ident interfaceLevelIndex in ((IndirectDBAccess)result).GetIndexIdents())
            {
                // After creation in either branch, the index idents and the address ident record
                // the new ref id as an internal reference.
                interfaceLevelIndex.AddInternalReference(result.RefId);
            }
            ((Ident)((IndirectDBAccess)result).GetInterfaceAccessIdent()).AddInternalReference(result.RefId);

            return result;
        }

        /// <summary>
        /// Expects the first path element to name a data type block and the remaining elements to
        /// form the member path. An existing access for the same path, persistence and slice is
        /// reused. Otherwise the block ident is obtained or created, the rest of the path is looked
        /// up in its interface, and the resulting state is passed to the private
        /// CreateDataTypeAccess.
        /// </summary>
        public IDataTypeAccess CreateDataTypeAccessDeterministic(CrossRefLocation? xrefLocation, PathElement[] structurePath, AccessModifier slice)
        {
            if (structurePath == null)
            {
                throw new ArgumentNullException("structurePath");
            }

            // Example: [T, x] is accepted, while [T] alone throws ArgumentOutOfRangeException
            // because no member path remains.
            if (structurePath.Length < 2)
            {
                throw new ArgumentOutOfRangeException("structurePath");
            }

            BaseFactory.DerefValidator.EnsureNoDerefInformation(structurePath);

            IDataTypeAccess result = this.MyBaseIdentManager.FindDataTypeAccess(structurePath, xrefLocation == null, slice);
            if (result != null)
            {
                if (xrefLocation != null)
                {
                    result.AddLocation(xrefLocation.Value);
                }
                else
                {
                    result.AddReference();
                }
                return result;
            }

            // Get name of data type block
            string name = structurePath[0].Element;

            PathElement[] structurePathReduced = IdentManagerInternalHelper.RemoveFirstPathElement(structurePath);

            // If the first block creation returns null, the overload with an explicit null core
            // object is tried. If both return null, an exception is thrown.
            IDataTypeBlock dataTypeBlock = BaseFactory.BlockSubsystem.CreateDataTypeBlock(xrefLocation, name);

            if (dataTypeBlock == null)
            {
                dataTypeBlock = BaseFactory.BlockSubsystem.CreateDataTypeBlock(xrefLocation, name, (ICoreObject)null);
            }

            if (dataTypeBlock == null)
            {
                throw new IdentManagerException("Could not get or create IDataTypeBlock ident");
            }

            AccessResult accessResult = new AccessResult(AccessLookupResult.NotPerformed);
            IdentStates tempErrorState = IdentStates.RESOLVED;

            // A block ident without a core block yields SEMANTIC_ERROR and leaves the lookup
            // result NotPerformed for FillUpGlobalAccessData to handle.
            ICoreObject remoteBlockBl = dataTypeBlock.GetBlock();
            AccessModifier slice2 = slice;
            if (remoteBlockBl != null)
            {
                IIECPLObject dataBlock = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(remoteBlockBl) as IIECPLObject;
                if (dataBlock == null)
                {
                    throw new IdentManagerException("dataBlock = null");
                }

                AccessPathLookupInformation accessInfo = IdentManagerInternalHelper.ConvertPathElementToAccessPath(structurePathReduced, false, MyBaseIdentManager);

                accessResult = IdentManagerInternalHelper.BlockInterfaceLookup(dataBlock, accessInfo.AccessPath, accessInfo.IndicesToCheck);

                // On a failed lookup, CheckAccessModifier may change the reduced path and the
                // slice. A classic PLC with a non-default slice or an invalid slice then replaces
                // the state outright with INVALID_MODIFIER_CLASSIC or MODIFIER_NOT_VALID.
                if (accessResult.State == AccessLookupResult.Failed && structurePath.Length > 1)
                {
                    var checkResult = IdentManagerInternalHelper.CheckAccessModifier(dataBlock, this.MyBaseIdentManager.Get, structurePathReduced, slice2, true);
                    accessResult = checkResult.Result;
                    structurePathReduced = checkResult.StructurePath;
                    slice2 = checkResult.Modifier;
                    bool isModifierValid = checkResult.ModifierIsValid;

                    if (slice2 != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
                    {
                        tempErrorState = IdentStates.INVALID_MODIFIER_CLASSIC;
                    }
                    else if (!isModifierValid)
                    {
                        tempErrorState = IdentStates.MODIFIER_NOT_VALID;
                    }
                }
            }
            else
            {
                tempErrorState = IdentStates.SEMANTIC_ERROR;
            }

            // The block ident's flags are merged in, but REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET
            // is removed from the combined state regardless of where it came from.
            tempErrorState |= dataTypeBlock.IdentState;
            tempErrorState &= ~IdentStates.REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET;

            // Resolve
            if (tempErrorState == IdentStates.NONE)
            {
                tempErrorState = IdentStates.RESOLVED;
            }

            // The cast requires the block ident returned by the subsystem to be a DataTypeBlock,
            // or an InvalidCastException is thrown.
            return CreateDataTypeAccess(xrefLocation, (DataTypeBlock)dataTypeBlock, structurePathReduced, slice2, tempErrorState, accessResult);
        }

        /// <summary>
        /// Only Global and Undefined scopes produce a data-type access, through namespace
        /// resolution of the path. Every other scope returns null. The path is first passed to
        /// EnsureNoDerefInformation.
        /// </summary>
        public IDataTypeAccess CreateDataTypeAccess(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice)
        {
            if (structurePath == null)
            {
                throw new ArgumentNullException("structurePath");
            }

            BaseFactory.DerefValidator.EnsureNoDerefInformation(structurePath);

            IDataTypeAccess DtIdent = null;

            if (scope == OperandScope.Global || scope == OperandScope.Undefined)
            {
                DtIdent = this.CreateDataTypeAccessOrStorageNamespaces(xrefLocation, structurePath, scope, slice);
            }

            return DtIdent;
        }

        /// <summary>
        /// Creates the DataTypeAccess from FillUpGlobalAccessData, following the same persistent
        /// and transient split as global accesses. In the persistent branch, the stored data type
        /// reference is resolved to an ident first. Afterwards, the index idents and the data type
        /// block record the new ref id.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "bool")]
        private IDataTypeAccess CreateDataTypeAccess(CrossRefLocation? xrefLocation, DataTypeBlock dataTypeBlock, PathElement[] structurePath, AccessModifier modifier, IdentStates identState, AccessResult accessResult)
        {
            var fillUpResult = FillUpGlobalAccessData(dataTypeBlock, structurePath, modifier, identState, accessResult, ParameterArea.Unknown);
            var tempErrorData = fillUpResult.Item1;
            identState = fillUpResult.Item2;
            var accessObjects = fillUpResult.Item3;

            DataTypeAccess dataTypeAccess;

            // Persistent DataTypeAccess
            if (xrefLocation != null)
            {
                tempErrorData.RefId = RefIdProviderPersIdents.GetNewRefId();

                tempErrorData.XRefLocationsEnumerable = new List<CrossRefLocation>() { xrefLocation.Value };
                tempErrorData.IdentState = identState;
                // The DataTypeReference in the temp data is resolved through
                // MyBaseIdentManager.Get. It is reset to 0 and set to the found ident's ref id
                // only when an ident is found.
                var result = TempOperandDataHelper.GetDataTypeObjectReference(refId => this.MyBaseIdentManager.Get(refId), tempErrorData.DataTypeReference);
                tempErrorData.DataTypeReference = 0;
                if (result != null)
                {
                    tempErrorData.DataTypeReference = result.RefId;
                }

                using (this.MyIdentManager.Transaction())
                {
                    dataTypeAccess = new DataTypeAccess(tempErrorData);
                    dataTypeAccess.SetIdentManager(this.MyBaseIdentManager);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, dataTypeAccess);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }
            }
            else
            {
                tempErrorData.RefId = RefIdProviderTempIdents.GetNewRefId();
                tempErrorData.IdentState = identState;

                dataTypeAccess = new DataTypeAccess(tempErrorData);
                dataTypeAccess.SetIdentManager(this.MyBaseIdentManager);

                // As with global accesses, only the transient branch links access objects to the
                // ident and assigns them directly.
                IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(accessObjects, dataTypeAccess);
                dataTypeAccess.AccessObjects = accessObjects;

                this.IdentDictionaryFacade.Add(dataTypeAccess);
            }

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in dataTypeAccess.GetIndexIdents())
            {
                indexIdent.AddInternalReference(dataTypeAccess.RefId);
            }

            // The data type block is referenced through the concrete DataTypeBlock, so no cast is
            // needed for its internal reference.
            dataTypeBlock.AddInternalReference(dataTypeAccess.RefId);

            dataTypeAccess.SetIdentManager(this.MyBaseIdentManager);
            return dataTypeAccess;
        }

        /// <summary>
        /// Tries a data-type access only for Global or Undefined scope and only when the path
        /// carries no dereference information. A null result or any other scope falls back to
        /// creating storage from the structure path with the same arguments.
        /// </summary>
        public ISimaticStorage CreateDataTypeAccessOrStorage(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice)
        {
            if (structurePath == null)
            {
                throw new ArgumentNullException("structurePath");
            }

            ISimaticStorage result = null;

            if (scope == OperandScope.Global || scope == OperandScope.Undefined)
            {
                if (!BaseFactory.DerefValidator.DoPathElementsContainDerefInformation(structurePath))
                {
                    result = this.CreateDataTypeAccessOrStorageNamespaces(xrefLocation, structurePath, scope, slice);
                }
            }

            return result ?? BaseFactory.Impl.CreateStorageFromStructurePath(xrefLocation, structurePath, scope, slice, SimpleAccessModifier.None, true);
        }

        /// <summary>
        /// The block subsystem splits the path into a data type block and the remaining path. A
        /// null block or an empty remainder returns null. Otherwise the block's name is put first
        /// again, so a block T with remainder [x] becomes [T, x], and the deterministic creation is
        /// called.
        /// </summary>
        private IDataTypeAccess CreateDataTypeAccessOrStorageNamespaces(CrossRefLocation? xrefLocation, PathElement[] structurePath, OperandScope scope, AccessModifier slice)
        {
            PathElement[] structurePathReduced;
            IDataTypeBlock dataTypeBlock = BaseFactory.BlockSubsystem.CreateDataTypeBlock(xrefLocation, structurePath, scope, false, out structurePathReduced);

            if (dataTypeBlock == null || structurePathReduced == null || structurePathReduced.Length == 0)
            {
                return null;
            }

            List<PathElement> structurePathList = new List<PathElement>() { new PathElement(dataTypeBlock.Name) };
            structurePathList.AddRange(structurePathReduced);

            PathElement[] path = structurePathList.ToArray();
            return CreateDataTypeAccessDeterministic(xrefLocation, path, slice);
        }

        #endregion IInterfaceIdentFactory members

        #region VariableIdentFactory

        /// <summary>
        /// Create a InterfaceAccess or MultInstAccess Ident
        /// </summary>
        /// <param name="xrefLocation">If this Parameter is null an ident without xref is created</param>
        /// <param name="absOffset">Absolut Offset in VAR-FOLD of block</param>
        /// <param name="bitSize">bit size of accesses VARIABLE</param>
        /// <param name="swType">Type of access VARIABLE</param>
        /// <param name="parameterArea">PEA, PMA, Static, Temp, Input, Output, InOut</param>
        protected IInterfaceAccess CreateInterfaceAccessInternal(CrossRefLocation? xrefLocation, uint absOffset, uint bitSize, IImType swType, ParameterArea parameterArea, AccessModifier modifier, bool searchIdent, bool updateLStack, bool doLookup)
        {
            // Only three areas are accepted: PMA maps to range L, PEA to I, and Static to A, but
            // Static only for transient idents. Every other area, and Static with a location,
            // leave the range Undefined and throw.
            OperandRange range = OperandRange.Undefined;

            switch (parameterArea)
            {
                case ParameterArea.PMA:
                    range = OperandRange.L;
                    break;

                case ParameterArea.PEA:
                    range = OperandRange.I;
                    break;

                case ParameterArea.Static:
                    range = xrefLocation == null ? OperandRange.A : OperandRange.Undefined;
                    break;
            }

            if (range == OperandRange.Undefined)
            {
                throw new IdentManagerException("InterfaceAccess creation with an invalid ParameterArea");
            }

            IdentStates tempErrorState = IdentStates.RESOLVED;
            // A non-default modifier on a classic PLC clears RESOLVED and adds
            // INVALID_MODIFIER_CLASSIC. This flag is then part of the state compared during the
            // search below.
            if (modifier != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
            {
                tempErrorState &= ~IdentStates.RESOLVED;
                tempErrorState |= IdentStates.INVALID_MODIFIER_CLASSIC;
            }

            // In an optimized block outside the "Library" working-context scope, every access
            // except a transient PEA access is marked POSSIBLE_OPTIMIZATION_DEPENDENT.
            if (MyBaseIdentManager.WorkingContext.Scope != "Library" && MyBaseIdentManager.IsOptimizedBlock)
            {
                if ((range != OperandRange.I)
                    || xrefLocation != null) //And not a debugger access
                {
                    tempErrorState &= ~IdentStates.RESOLVED;
                    tempErrorState |= IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT;
                }
            }

            InterfaceAttributesStruct interfaceAccAttr;
            // Candidates at the same offset, type, size, area and modifier come from the temporary
            // or the persistent dictionary, depending on the location. A candidate is reused only
            // when its POSSIBLE_OPTIMIZATION_DEPENDENT flag matches the new state, it lies in the
            // Temp section, and its member is missing or has unspecified parameter access.
            if (searchIdent)
            {
                foreach (InterfaceAccess ia in Workflow.IdentManager.FindInterfaceAccess(xrefLocation == null ? this.IdentDictionaryFacade.GetEnumeratorForTemporaryIdents(typeof(IInterfaceAccess), true) : this.IdentDictionaryFacade.GetEnumeratorForPersistentIdents(typeof(IInterfaceAccess), true), absOffset, swType, bitSize, parameterArea, modifier))
                {
                    if (ia != null
                        && ((ia.IdentState & IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT) == (tempErrorState & IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT)) //with same optimization
                        && ia.Section == Section.Temp) //and if the offset is in the temp area
                    {
                        IMember member = ia.GetMember();
                        if (member == null || member.ParameterAccess == ParameterAccess.Unspecified)
                        {
                            if (xrefLocation != null)
                            {
                                ia.AddLocation(xrefLocation.Value);
                            }
                            else
                            {
                                ia.AddReference();
                            }

                            return ia;
                        }
                    }
                }
            }

            // Without a reusable ident, the attributes come from the absolute lookup. isTemp is
            // true when no location was given.
            interfaceAccAttr = GetInterfaceAttributes(absOffset, bitSize, swType, parameterArea, range, tempErrorState, xrefLocation, xrefLocation == null, doLookup);

            // IsOptimizedBlock is passed as the symbolic-only flag of the new ident.
            return this.CreateInterfaceAccessIdent(xrefLocation, interfaceAccAttr, this.MyBaseIdentManager.IsOptimizedBlock, modifier, updateLStack);
        }

        /// <summary>
        /// Persistent idents are created inside a transaction with a creation event, then pass the
        /// symbol info path check and are registered in the cross-reference database. Transient
        /// idents are linked to their access objects and added to the dictionary. When updateLStack
        /// is set and the section is Temp, the local stack is also updated.
        /// </summary>
        protected IInterfaceAccess CreateInterfaceAccessIdent(CrossRefLocation? xrefLocation, InterfaceAttributesStruct interfaceAccAttr, bool isSymbolicOnly, AccessModifier modifier, bool updateLStack)
        {
            InterfaceAccess result;
            if (xrefLocation != null)      // persistent
            {
                int newRefId = RefIdProviderPersIdents.GetNewRefId();
                var tempInterfaceAccessData = IdentModelDataProvider.GetTempInterfaceAccessData(interfaceAccAttr, isSymbolicOnly, modifier, newRefId);
                tempInterfaceAccessData.IdentState = interfaceAccAttr.BaseAttributes.IdentState;

                tempInterfaceAccessData.XRefLocationsEnumerable = new List<CrossRefLocation>() { xrefLocation.Value };

                using (this.MyIdentManager.Transaction())
                {
                    result = new InterfaceAccess(tempInterfaceAccessData);
                    result.SetIdentManager(this.MyBaseIdentManager);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, result);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }

                result.CheckForSymbolInfoPathCrossRefAndUpdateCounter(null, xrefLocation);

                result.AddLocationToXrefDataBase(xrefLocation.Value);
            }
            else      // transient
            {
                int newRefId = RefIdProviderTempIdents.GetNewRefId();
                result = new InterfaceAccess(IdentModelDataProvider.GetTempInterfaceAccessData(interfaceAccAttr, isSymbolicOnly, modifier, newRefId))
                {
                    IdentState = interfaceAccAttr.BaseAttributes.IdentState,
                };
                result.SetIdentManager(this.MyBaseIdentManager);

                IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(interfaceAccAttr.BaseAttributes.AccessObjects, result);
                result.AccessObjects = interfaceAccAttr.BaseAttributes.AccessObjects;

                this.IdentDictionaryFacade.Add(result);

                if (updateLStack && result.Section == Section.Temp)
                {
                    // The storage type comes from the accessed area. The stored bit size and
                    // absolute offset are passed to UpdateLStack, so the reserved region matches
                    // the new ident.
                    LocalStackStorageType stackType = interfaceAccAttr.AccessedArea.ToLocalStackStorage();
                    MyBaseIdentManager.UpdateLStack(interfaceAccAttr.BaseAttributes.BitSize, interfaceAccAttr.BaseAttributes.AbsOffset, 0, stackType, false);
                }
            }

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in result.GetIndexIdents())
            {
                indexIdent.AddInternalReference(result.RefId);
            }

            return result;
        }

        /// <summary>
        /// Check for either referenced, or referencefree access.
        /// If the member is referencefree, then it doesn't have an offset.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:DoNotHaveMethodsWithCyclomaticComplexityGreaterThanX")]
        private static IdentStates CheckMultInstAccessOffset(IMember member)
        {
            // If the access is referencefree, the offset doesn't matter, because the previous memory
            // is reused for that member. Thus the offset is uninitialized/undefined.
            if (!IdentManagerInternalHelper.IsReferenceFreeAccess(member))
            {
                // A member that is not reference-free yields this flag regardless of its layout.
                // Only a RESOLVED result lets GetMultInstAccessData go on to compute offsets and
                // realm sizes.
                return IdentStates.REFERENCE_FULL_ACCESS_ON_ACCESS_OBJECT;
            }

            // Check for invalid memory offset only after it checks as referencefree access
            else if (member.MemoryLayout.HasOffsets)
            {
                return IdentStates.RESOLVED;
            }

            return IdentStates.REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET;
        }

        /// <summary>
        /// Create a MultInstAccess Ident
        /// </summary>
        protected IMultInstAccess CreateMultInstAccess(CrossRefLocation? xrefLocation, IMember member, PathElement[] structurePath, AccessModifier modifier)
        {
            MultInstAccess result;

            if (xrefLocation != null)   // persistent
            {
                // Persistent data already carry access objects built for the attribute's area. The
                // transient branch builds them afterwards with GetRemanenceForCompiler, which
                // gives the same area, and links them to the ident.
                var tempMultInstAccessData = this.GetPersMultInstAccData(xrefLocation.Value, member, structurePath, modifier);

                using (this.MyIdentManager.Transaction())
                {
                    result = new MultInstAccess(tempMultInstAccessData);
                    result.SetIdentManager(this.MyBaseIdentManager);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, result);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }

                result.CheckForSymbolInfoPathCrossRefAndUpdateCounter(null, xrefLocation);

                result.AddLocationToXrefDataBase(xrefLocation.Value);
            }
            else      // transient
            {
                result = new MultInstAccess(this.GetTempMultInstAccData(member, structurePath, modifier));
                result.SetIdentManager(this.MyBaseIdentManager);

                IAccessObject[] accessObjects = BaseFactory.Impl.CreateAccessObjects(member, structurePath, null, MemberUtilities.GetRemanenceForCompiler(member));

                IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(accessObjects, result);
                result.AccessObjects = accessObjects;

                this.IdentDictionaryFacade.Add(result);
            }

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in result.GetIndexIdents())
            {
                indexIdent.AddInternalReference(result.RefId);
            }

            return result;
        }

        /// <summary>
        /// Builds transient multi-instance data with the member name, local scope and a new
        /// temporary ref id. No access objects are included, because the caller adds them
        /// afterwards. The realm offsets and sizes are passed to TempMultInstAccessData, and the
        /// state is set through the initializer.
        /// </summary>
        private TempMultInstAccessData GetTempMultInstAccData(IMember member, PathElement[] structurePath, AccessModifier modifier)
        {
            var tempMultInstAttr = this.GetMultInstAccessData(member, structurePath, modifier);

            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(member.Name, OperandScope.Local, RefIdProviderTempIdents.GetNewRefId(), tempMultInstAttr.FailSafe, 0);
            var opData = IdentModelDataProvider.CreateTempOperandData(tempMultInstAttr.SwType, null, tempMultInstAttr.BitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.None, TypeDataUtilities.IsByteBool(member.TypeData), opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(tempMultInstAttr.AbsOffset, member.MemberID.IdPathArray, member.Section, tempMultInstAttr.ParameterArea, modifier, null, this.MyBaseIdentManager.IsOptimizedBlock, tempMultInstAttr.IsReadOnly, member.Accessibility, stgData);
            var interfaceAccData = IdentModelDataProvider.CreateTempInterfaceAccessData(tempMultInstAttr.RelOffset, 0, simaticStgData);
            return new TempMultInstAccessData(0, tempMultInstAttr.ClassicAbsOffset, tempMultInstAttr.RetainAbsOffset, tempMultInstAttr.VolatileAbsOffset, tempMultInstAttr.ClassicBitSize, tempMultInstAttr.RetainBitSize, tempMultInstAttr.VolatileBitSize, interfaceAccData)
            {
                IdentState = tempMultInstAttr.IdentState,
            };
        }

        /// <summary>
        /// Differs from the transient variant in three ways: the ref id comes from the persistent
        /// provider, a one-entry location list is attached, and access objects are built directly
        /// into the storage data.
        /// </summary>
        private TempMultInstAccessData GetPersMultInstAccData(CrossRefLocation xrefLocation, IMember member, PathElement[] structurePath, AccessModifier modifier)
        {
            var tempMultInstAttr = this.GetMultInstAccessData(member, structurePath, modifier);

            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(member.Name, OperandScope.Local, RefIdProviderPersIdents.GetNewRefId(), tempMultInstAttr.FailSafe, 0);
            tempIdentData.XRefLocationsEnumerable = new List<CrossRefLocation> { xrefLocation };

            var opData = IdentModelDataProvider.CreateTempOperandData(tempMultInstAttr.SwType, null, tempMultInstAttr.BitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(ParentSpecificStatement.None, TypeDataUtilities.IsByteBool(member.TypeData), opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(tempMultInstAttr.AbsOffset, member.MemberID.IdPathArray, member.Section, tempMultInstAttr.ParameterArea, modifier, BaseFactory.Impl.CreateAccessObjects(member, structurePath, null, tempMultInstAttr.ParameterArea), this.MyBaseIdentManager.IsOptimizedBlock, tempMultInstAttr.IsReadOnly, member.Accessibility, stgData);
            var interfaceAccData = IdentModelDataProvider.CreateTempInterfaceAccessData(tempMultInstAttr.RelOffset, 0, simaticStgData);
            return new TempMultInstAccessData(0, tempMultInstAttr.ClassicAbsOffset, tempMultInstAttr.RetainAbsOffset, tempMultInstAttr.VolatileAbsOffset, tempMultInstAttr.ClassicBitSize, tempMultInstAttr.RetainBitSize, tempMultInstAttr.VolatileBitSize, interfaceAccData)
            {
                IdentState = tempMultInstAttr.IdentState,
            };
        }

        /// <summary>
        /// Collects the multi-instance attributes. A non-default modifier starts the state with
        /// MODIFIER_NOT_VALID, basic errors are ORed in, and unit validation replaces the state.
        /// Offsets, realm sizes and realm starts are computed only when the offset check yields
        /// RESOLVED; otherwise its flag is ORed in and all offsets stay 0.
        /// </summary>
        private MultInstAttributeStruct GetMultInstAccessData(IMember member, PathElement[] structurePath, AccessModifier modifier)
        {
            IParameterAttributesInternal paramAttributesInternal = member.GetService<IParameterAttributesInternal>();
            if (paramAttributesInternal == null)
            {
                // A member without IParameterAttributesInternal is raised as an exception before
                // any attribute is computed.
                throw new IdentManagerException("BlockInterface: MemberNavigator without ParameterAttributesInternal");
            }

            MultInstAttributeStruct multInstAttr = default(MultInstAttributeStruct);
            multInstAttr.ParameterArea = MemberUtilities.GetRemanenceForCompiler(member);
            multInstAttr.BitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, multInstAttr.ParameterArea);

            multInstAttr.IdentState = modifier == AccessModifier.Default ? IdentStates.NONE : IdentStates.MODIFIER_NOT_VALID;
            multInstAttr.IdentState |= BlockInterfaceHelper.GetBasicInterfaceErrors(member);

            multInstAttr.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(member, multInstAttr.IdentState);

            // Check for reference free and correct offset
            IdentStates offsetResult = CheckMultInstAccessOffset(member);

            if (offsetResult == IdentStates.RESOLVED)
            {
                var memoryLayout = member.MemoryLayout;
                multInstAttr.IdentState |= IdentManagerInternalHelper.CalculateOffsets(MyBaseIdentManager, member, structurePath, false, multInstAttr.IdentState, out multInstAttr.AbsOffset, out multInstAttr.RelOffset, out var hasIndex);

                var multFb = memoryLayout.MultiFB;
                multInstAttr.VolatileBitSize = (uint)multFb.VolatileAreaSize;
                multInstAttr.ClassicBitSize = (uint)multFb.ClassicAreaSize;
                multInstAttr.RetainBitSize = (uint)multFb.RetainAreaSize;

                // AbsoluteMultiInstanceOffsets.Calculate supplies the start of each realm
                // (volatile, classic and retain) for the member. Each start is cast to uint
                // alongside the realm sizes read from MultiFB.
                var offsets = AbsoluteMultiInstanceOffsets.Calculate(member);

                multInstAttr.VolatileAbsOffset = (uint)offsets.StartOfVolatileRealm;
                multInstAttr.ClassicAbsOffset = (uint)offsets.StartOfClassicRealm;
                multInstAttr.RetainAbsOffset = (uint)offsets.StartOfRetainRealm;

                // The empty-to-RESOLVED promotion happens only in the offset branch. An offset
                // error keeps its flag instead.
                if (multInstAttr.IdentState == IdentStates.NONE)
                {
                    multInstAttr.IdentState = IdentStates.RESOLVED;
                }
            }
            else
            {
                multInstAttr.IdentState |= offsetResult;
            }

            multInstAttr.IsReadOnly = paramAttributesInternal.IsCodeReadOnly;

            IBlock blockBl = null;
            // The failsafe flag comes from the business-logic block of the context object. A
            // missing context object or a non-IBlock result passes null.
            if (MyBaseIdentManager.ExternalContext.ContextObject != null)
            {
                blockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.MyBaseIdentManager.ExternalContext.ContextObject) as IBlock;
            }

            multInstAttr.FailSafe = MyBaseIdentManager.IsFailsafeBlock(blockBl);
            multInstAttr.SwType = ImTypeFactory.CreateImTypeForMember(member);

            return multInstAttr;
        }

        /// <summary>
        /// Width supplies the bit size, and the type is VarType. Search and lookup are enabled, and
        /// the local stack is updated only for PEA or PMA areas.
        /// </summary>
        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, OperandWidth width, ParameterArea parameterArea)
        {
            uint bitSize = width.WidthToBitsize();
            IImType swType = ImTypeFactory.CreateImTypeFromOperandType(TypeClass.VarType);

            return this.CreateInterfaceAccessInternal(xrefLocation, absOffset, bitSize, swType, parameterArea, AccessModifier.Default, true,
                         //Hint: This SetInterfaceAccessData->FindInterfaceAccess->Addresses in LSTACK are based on the ABSOLUTE address
                         parameterArea == ParameterArea.PEA || parameterArea == ParameterArea.PMA,
                         true);
        }

        /// <summary>
        /// Same as the width overload but with an explicit bit size and with the local-stack update
        /// always requested. That update still applies only to transient results in the Temp
        /// section.
        /// </summary>
        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, uint absOffset, uint bitSize, ParameterArea parameterArea)
        {
            var swType = ImTypeFactory.CreateImTypeFromOperandType(TypeClass.VarType);

            return this.CreateInterfaceAccessInternal(xrefLocation, absOffset, bitSize, swType, parameterArea, AccessModifier.Default, true, true, true);
        }

        /// <summary>
        /// accessResult.Member must be set, because its access path is read unconditionally. The
        /// path built from it is passed on with the default modifier and with searching enabled.
        /// </summary>
        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, AccessResult accessResult)
        {
            var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(accessResult.Member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);

            return this.CreateInterfaceAccessInternal(xrefLocation, accessResult, structurePath, AccessModifier.Default, true);
        }

        /// <summary>
        /// A null member returns null. Otherwise the path is built from the member and creation
        /// starts from RESOLVED with searching enabled.
        /// </summary>
        public IInterfaceAccess CreateInterfaceAccess(CrossRefLocation? xrefLocation, IMember member)
        {
            if (member == null)
            {
                return null;
            }

            var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);

            return this.CreateInterfaceAccessInternal(xrefLocation, member, structurePath, AccessModifier.Default, IdentStates.RESOLVED, true);
        }

        /// <summary>
        /// When the lookup failed, CheckAccessModifier retries against the context block. A classic
        /// or invalid modifier then replaces RESOLVED with its flag. After CheckAccess, any
        /// non-success result returns null instead of an ident in an error state.
        /// </summary>
        public IInterfaceAccess CreateInterfaceAccessInternal(CrossRefLocation? xrefLocation, AccessResult accessResult, PathElement[] structurePath, AccessModifier modifier, bool searchIdent)
        {
            IdentStates identState = IdentStates.RESOLVED;
            if (accessResult.State == AccessLookupResult.Failed)
            {
                var checkResult = IdentManagerInternalHelper.CheckAccessModifier(IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.MyBaseIdentManager.ExternalContext.ContextObject) as IIECPLObject, this.MyBaseIdentManager.Get, structurePath, modifier, true);
                accessResult = checkResult.Result;
                structurePath = checkResult.StructurePath;
                modifier = checkResult.Modifier;
                bool isModifierValid = checkResult.ModifierIsValid;

                if (modifier != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
                {
                    identState = IdentStates.INVALID_MODIFIER_CLASSIC;
                }
                else if (!isModifierValid)
                {
                    identState = IdentStates.MODIFIER_NOT_VALID;
                }
            }

            accessResult = CheckAccess(accessResult, structurePath, ref identState);

            if (accessResult.State != AccessLookupResult.Success)
            {
                return null;
            }

            return this.CreateInterfaceAccessInternal(xrefLocation, accessResult.Member, structurePath, modifier, identState, searchIdent);
        }

        /// <summary>
        /// Searches by path first. An FB or SFB member whose first-level member is static becomes a
        /// multi-instance access. Otherwise the attributes are computed. A section of RWTo returns
        /// null. A Base section whose first access object name differs from the first path element
        /// is searched again by the access object path before a new ident is created.
        /// </summary>
        private IInterfaceAccess CreateInterfaceAccessInternal(CrossRefLocation? xrefLocation, IMember member, PathElement[] structurePath, AccessModifier modifier, IdentStates identState, bool searchForIdent)
        {
            if (searchForIdent && member != null)
            {
                var result = this.FindInterfaceAndAddLocation(structurePath, OperandScope.Local, modifier, xrefLocation);
                if (result != null)
                {
                    return result;
                }
            }

            if (member != null)
            {
                //access to "static member from internal block"
                if (member.TypeData.OperandType == TypeClass.FB || member.TypeData.OperandType == TypeClass.SFB)
                {
                    // FBA/STAT multi instance access on static data
                    if (BlockInterfaceHelper.GetSectionOfFirstLevelMember(member) == Section.Static)
                    {
                        return this.CreateMultInstAccess(xrefLocation, member, structurePath, modifier);
                    }
                }
            }

            InterfaceAttributesStruct interfaceAccAttr = GetInterfaceAttributes(member, structurePath, modifier, identState);

            if (interfaceAccAttr.Section == Section.RWTo)
            {
                return null;
            }

            // Example: a path starting with a differs from access objects starting with b,
            // compared case-insensitively. In that case the path rebuilt from the access objects
            // is searched, and a hit is returned with its location or reference added.
            if (interfaceAccAttr.Section == Section.Base
                && structurePath != null
                && structurePath.Length > 0
                && interfaceAccAttr.BaseAttributes.AccessObjects != null
                && interfaceAccAttr.BaseAttributes.AccessObjects.Length > 0
                && !structurePath[0].Element.Equals(interfaceAccAttr.BaseAttributes.AccessObjects[0].Name, StringComparison.InvariantCultureIgnoreCase))
            {
                var accessedPath = IdentManagerStaticHelper.AccessObjects2PathElements(interfaceAccAttr.BaseAttributes.AccessObjects);
                var result = FindInterfaceAndAddLocation(accessedPath, OperandScope.Local, modifier, xrefLocation);
                if (result != null)
                {
                    return result;
                }
            }

            return this.CreateInterfaceAccessIdent(xrefLocation, interfaceAccAttr, this.MyBaseIdentManager.IsOptimizedBlock, modifier, false);
        }

        /// <summary>
        /// Searches local idents by path, modifier and persistence. A hit that is not an
        /// IInterfaceAccess counts as not found. A hit gets the location or, for transient
        /// searches, an extra reference.
        /// </summary>
        private IInterfaceAccess FindInterfaceAndAddLocation(PathElement[] structurePath, OperandScope scope, AccessModifier modifier, CrossRefLocation? xrefLocation)
        {
            var result = this.MyBaseIdentManager.FindIdentByStructurePathPrivate(structurePath, scope, modifier, xrefLocation == null) as IInterfaceAccess;
            if (result != null)
            {
                if (xrefLocation != null)
                {
                    result.AddLocation(xrefLocation.Value);
                }
                else
                {
                    result.AddReference();
                }

                return result;
            }

            return null;
        }

        /// <summary>
        /// A positive bit size reserves space on the local stack, and the returned offset is used.
        /// A zero size uses offset 0 without reserving anything. The result is transient, with no
        /// further local-stack update and no lookup.
        /// </summary>
        public IInterfaceAccess CreateLStackAccess(ISplSwType swType, uint bitSize, uint widestMemberSize, LocalStackStorageType lStackType = LocalStackStorageType.Temporary)
        {
            uint absOffset = 0;

            ParameterArea parameterArea = lStackType.ToParameterArea(this.MyBaseIdentManager.ExternalContext.ContextObject);
            IImType swTypeResolved = ImTypeFactory.CreateImTypeFromSplType(swType);

            if (bitSize > 0)
            {
                absOffset = this.MyBaseIdentManager.UpdateLStack(bitSize, 0, widestMemberSize, lStackType, true);
            }

            return this.CreateInterfaceAccessInternal(null, absOffset, bitSize, swTypeResolved, parameterArea, AccessModifier.Default, true,
                                                 //Hint: This SetInterfaceAccessData->FindInterfaceAccess->Addresses in LSTACK are based on the ABSOLUTE address
                                                 false, false);
        }

        /// <summary>
        /// Starts from default attributes for an absolute access. An undefined type is replaced by
        /// the type matching the bit size's width when one exists. An optimized block with a
        /// persistent ident only gets POSSIBLE_OPTIMIZATION_DEPENDENT. Otherwise an absolute lookup
        /// may replace all attributes with those of the found member.
        /// </summary>
        protected InterfaceAttributesStruct GetInterfaceAttributes(uint absOffset, uint bitSize, IImType swType, ParameterArea parameterArea, OperandRange range, IdentStates identState, CrossRefLocation? xrefLocation, bool isTemp, bool doLookup)
        {
            OperandWidth opWidth = bitSize.BitsizeToWidth();
            if (swType.IsUndefType && ImTypeFactory.TryCreateImTypeFromWidth(opWidth, out IImType implType))
            {
                swType = implType;
            }

            InterfaceAttributesStruct interfaceAccAttr = new InterfaceAttributesStruct()
            {
                BaseAttributes = new BaseAttributes()
                {
                    SwType = swType,
                    BitSize = bitSize,
                    AbsOffset = absOffset,
                    Name = string.Empty,
                    FailSafe = false,
                    Accessibility = Accessibility.Internal,
                    SymbolRef = null,
                    CoreObject = null,
                    IsByteBool = false,
                    AccessObjects = null,
                    HasIndex = HasIndex.No,
                    ParentSpecificStatement = ParentSpecificStatement.None,
                    IdentState = identState,
                },

                AccessedArea = parameterArea,

                IdPath = null,
                Section = Section.Undef,
                ParaNum = 0,
                RelOffset = 0,

                IsReadOnly = false,
            };

            // Without an IBlock context, the state is set to SEMANTIC_ERROR alone and returned
            // immediately, skipping the out-of-range check.
            var dataBlocBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.MyBaseIdentManager.ExternalContext.ContextObject) as IBlock;
            if (dataBlocBl == null)
            {
                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.SEMANTIC_ERROR;
                return interfaceAccAttr;
            }

            if (doLookup) // the Lookup and all following steps are not necessary for temp idents because they are already checked in interfaceAccAttr
            {
                //only the case when the lookup has to be performed and the block is optimized
                if (this.MyBaseIdentManager.IsOptimizedBlock && !isTemp)
                {
                    interfaceAccAttr.BaseAttributes.IdentState = IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT;
                }
                else
                {
                    // The absolute lookup runs only when the incoming state lacks
                    // POSSIBLE_OPTIMIZATION_DEPENDENT. Otherwise the result stays NotPerformed,
                    // falls into the default case and yields SEMANTIC_ERROR.
                    AccessResult accessResult = new AccessResult(AccessLookupResult.NotPerformed);
                    if ((identState & IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT) == IdentStates.NONE)
                    {
                        // absOffset is cast to int for the lookup, and the range is mapped through
                        // IntoArea. Only L, I, DB and DI have a mapping there; any other range
                        // throws ArgumentException.
                        var accessDefinition = AbsoluteAccess.GeneralAccess( swType.TypeClass, (int) absOffset).HavingSize(bitSize).Into(IntoArea(range));
                        accessResult = ((IBLBlockInterfaceInternal)dataBlocBl.BlockInterface).PerformAbsoluteLookup( accessDefinition );
                    }

                    switch (accessResult.State)
                    {
                        case AccessLookupResult.Success:
                            {
                                // A hit on a member that is not a simple navigator yields
                                // SEMANTIC_ERROR. Otherwise the member's attributes replace the
                                // defaults only when the requested area is Unknown or equals the
                                // member's area; a mismatch yields SEMANTIC_ERROR.
                                if (!IdentManagerInternalHelper.IsSimpleMemberNavigator(accessResult.Member))
                                {
                                    //Not supported, currently do nothing
                                    interfaceAccAttr.BaseAttributes.IdentState = IdentStates.SEMANTIC_ERROR;
                                    break;
                                }

                                var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(accessResult.Member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);
                                InterfaceAttributesStruct tempInterfaceAccAttr = this.GetInterfaceAttributes(accessResult.Member, structurePath, AccessModifier.Default, identState);
                                if (parameterArea == ParameterArea.Unknown || parameterArea == tempInterfaceAccAttr.AccessedArea)
                                {
                                    interfaceAccAttr = tempInterfaceAccAttr;
                                }
                                else
                                {
                                    interfaceAccAttr.BaseAttributes.IdentState = IdentStates.SEMANTIC_ERROR;
                                }

                                break;
                            }

                        // MultipleHits maps to MULTIPLE and Ambiguous maps to
                        // FOUND_HIDDEN_CONSTANT. Each replaces the whole state.
                        case AccessLookupResult.MultipleHits:
                            {
                                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.MULTIPLE;
                                break;
                            }

                        case AccessLookupResult.Ambiguous:
                            {
                                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.FOUND_HIDDEN_CONSTANT;
                                break;
                            }

                        case AccessLookupResult.Failed:
                            {
                                if (range == OperandRange.L || range == OperandRange.I)
                                {
                                    interfaceAccAttr.Section = Section.Temp;
                                }

                                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.SEMANTIC_ERROR;
                                break;
                            }

                        default:
                            {
                                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.SEMANTIC_ERROR;
                                break;
                            }
                    }
                }
            }

            // The out-of-range check applies only when no access objects were found, so only when
            // no member was matched. It uses the MDD service and the Is1500PLC flag, and its flag
            // replaces the whole state.
            if (interfaceAccAttr.BaseAttributes.AccessObjects == null && IdentManagerInternalHelper.LocalAddressOutOfRange(absOffset, this.MyBaseIdentManager.MddService, bitSize, parameterArea, MyBaseIdentManager.Is1500PLC))
            {
                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.ADDRESS_OR_OPERAND_OUT_OF_RANGE;
            }

            return interfaceAccAttr;
        }

        private static AbsoluteAccessTarget IntoArea(OperandRange operandRange)
        {
            switch (operandRange)
            {
                case OperandRange.DB:
                case OperandRange.DI:
                    return AbsoluteAccessTarget.ProcessData;

                case OperandRange.L:
                case OperandRange.I:
                    return AbsoluteAccessTarget.LocalStack;
            }

            throw new ArgumentException("unknown operand range: " + operandRange.ToString());
        }

        /// <summary>
        /// Computes the attributes of a member in the context block. It mirrors GetBlockAttributes
        /// but takes the area from GetRemanenceForCompiler, validates unit access on the member,
        /// sets ParaNum, and uses the context object as the core object. A null member gets
        /// undefined defaults. Finally, an ident without access objects is placed in the Temp
        /// section.
        /// </summary>
        protected InterfaceAttributesStruct GetInterfaceAttributes(IMember member, PathElement[] structurePath, AccessModifier modifier, IdentStates identState)
        {
            InterfaceAttributesStruct interfaceAccAttr = new InterfaceAttributesStruct()
            {
                BaseAttributes = new BaseAttributes()
                {
                    IdentState = identState & ~IdentStates.RESOLVED,
                },
            };

            if (member != null)
            {
                IParameterAttributesInternal paramAttributesInternal = member.GetService<IParameterAttributesInternal>();
                if (paramAttributesInternal == null)
                {
                    throw new IdentManagerException("paramAttributesInternal = null");
                }

                TypeClass operandType = TypeDataUtilities.GetArrayOperandType(member.TypeData);
                var remanence = MemberUtilities.GetRemanenceForCompiler(member);
                uint bitSize = IdentManagerInternalHelper.GetBitSizeFromMember(member, remanence);

                var target = MyBaseIdentManager.Context.Target;
                var isModifierValid = AccessModifierInfo.FromAccessModifier(modifier).GetIsValid(target, operandType);
                // CalculateOffsets receives the state with RESOLVED already cleared, and its flags
                // are ORed in. The absolute and relative offsets are kept separately here, unlike
                // the summed value in GetBlockAttributes.
                interfaceAccAttr.BaseAttributes.IdentState |= IdentManagerInternalHelper.CalculateOffsets(MyBaseIdentManager, member, structurePath, false, interfaceAccAttr.BaseAttributes.IdentState, out uint absOffset, out uint relOffset, out HasIndex hasIndex);

                // Unit validation replaces the state with its result, so whatever it returns is
                // the basis for the flags added below.
                interfaceAccAttr.BaseAttributes.IdentState = MyBaseIdentManager.Context.UnitService.ValidateUnitAccess(member, interfaceAccAttr.BaseAttributes.IdentState);
                
                if (IdentManagerInternalHelper.IsInvalidStructuredAccess(member, remanence, operandType))
                {
                    interfaceAccAttr.BaseAttributes.IdentState |= IdentStates.INVALID_STRUCTURED_ACCESS_AS_INDEX;
                }

                // Same three modifier cases as in GetBlockAttributes. RESOLVED was already cleared
                // at the start, so an invalid modifier only needs to add MODIFIER_NOT_VALID.
                if (modifier == AccessModifier.Default)
                {
                    interfaceAccAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeForMember(member);
                }
                else if (isModifierValid && modifier != AccessModifier.Default)
                {
                    IdentManagerInternalHelper.RecalculateType(ref operandType, modifier);
                    interfaceAccAttr.BaseAttributes.SwType = ImTypeFactory.CreateImTypeFromOperandType(operandType);
                    bitSize = operandType.TypeToBitsize();
                }
                else
                {
                    interfaceAccAttr.BaseAttributes.IdentState |= IdentStates.MODIFIER_NOT_VALID;
                    interfaceAccAttr.BaseAttributes.SwType = ImTypeFactory.CreateUndefType();
                }

                var memoryLayout = member.MemoryLayout;
                // ParaNum is the V13 slot number of the layout's member, or 0 when the layout has
                // no member.
                interfaceAccAttr.ParaNum = (uint)(memoryLayout.Member?.SlotNumberV13 ?? 0);

                // This has to be done after checking of modifier is valid!
                var accessObjects = BaseFactory.Impl.CreateAccessObjects(member, structurePath, null, remanence);

                // Dereference errors are ORed in without clearing RESOLVED again, because RESOLVED
                // was removed at the start.
                interfaceAccAttr.BaseAttributes.IdentState |= BaseFactory.DerefValidator.ValidateDerefFlagsForAccessObjects(accessObjects, member);
                interfaceAccAttr.BaseAttributes.SwType = IdentManagerInternalHelper.ApplyDereferencesToType(interfaceAccAttr.BaseAttributes.SwType, accessObjects, member);
                interfaceAccAttr.BaseAttributes.BitSize = bitSize;
                interfaceAccAttr.BaseAttributes.AbsOffset = absOffset;
                interfaceAccAttr.RelOffset = relOffset;
                interfaceAccAttr.BaseAttributes.Name = string.Empty;
                interfaceAccAttr.BaseAttributes.Accessibility = member.Accessibility;
                interfaceAccAttr.BaseAttributes.CoreObject = this.MyBaseIdentManager.ExternalContext.ContextObject;

                interfaceAccAttr.IdPath = member.MemberID.IdPathArray;
                interfaceAccAttr.Section = member.Section;
                interfaceAccAttr.IsReadOnly = paramAttributesInternal.IsCodeReadOnly;

                interfaceAccAttr.AccessedArea = remanence;
                interfaceAccAttr.BaseAttributes.AccessObjects = accessObjects;
                interfaceAccAttr.BaseAttributes.HasIndex = hasIndex;
                interfaceAccAttr.BaseAttributes.IsByteBool = TypeDataUtilities.IsByteBool(member.TypeData);

                interfaceAccAttr.BaseAttributes.ParentSpecificStatement = IdentManagerInternalHelper.GetParentSpecificStatement(member, null);

                interfaceAccAttr.BaseAttributes.IdentState |= BlockInterfaceHelper.GetBasicInterfaceErrors(member);

                IBlock block = null;
                if (MyBaseIdentManager.ExternalContext.ContextObject != null)
                {
                    block = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(this.MyBaseIdentManager.ExternalContext.ContextObject) as IBlock;
                }
                interfaceAccAttr.BaseAttributes.FailSafe = MyBaseIdentManager.IsFailsafeBlock(block);
            }
            else
            {
                interfaceAccAttr.BaseAttributes.SwType = ImTypeFactory.CreateUndefType();
                interfaceAccAttr.BaseAttributes.Name = string.Empty;
                interfaceAccAttr.BaseAttributes.FailSafe = false;
                interfaceAccAttr.BaseAttributes.BitSize = 0;
                interfaceAccAttr.BaseAttributes.AbsOffset = 0;
                interfaceAccAttr.BaseAttributes.Accessibility = Accessibility.Internal;
                interfaceAccAttr.BaseAttributes.SymbolRef = null;
                interfaceAccAttr.BaseAttributes.CoreObject = null;

                interfaceAccAttr.IdPath = null;
                interfaceAccAttr.Section = Section.Undef;

                interfaceAccAttr.AccessedArea = ParameterArea.Unknown;
                interfaceAccAttr.ParaNum = 0;
                interfaceAccAttr.RelOffset = 0;

                interfaceAccAttr.IsReadOnly = false;
                interfaceAccAttr.BaseAttributes.AccessObjects = null;
                interfaceAccAttr.BaseAttributes.HasIndex = HasIndex.No;

                interfaceAccAttr.BaseAttributes.IsByteBool = false;
                interfaceAccAttr.BaseAttributes.ParentSpecificStatement = ParentSpecificStatement.None;
            }

            // Applies to the null-member branch as well: an ident without access objects always
            // ends in the Temp section.
            if (interfaceAccAttr.BaseAttributes.AccessObjects == null || interfaceAccAttr.BaseAttributes.AccessObjects.Length == 0)
            {
                interfaceAccAttr.Section = Section.Temp;
            }

            // The type validity check runs only when no modifier error and no semantic error is
            // set. An empty state then becomes RESOLVED.
            if ((interfaceAccAttr.BaseAttributes.IdentState & IdentStates.MODIFIER_NOT_VALID) == IdentStates.NONE
                && (interfaceAccAttr.BaseAttributes.IdentState & IdentStates.INVALID_MODIFIER_CLASSIC) == IdentStates.NONE
                && (interfaceAccAttr.BaseAttributes.IdentState & IdentStates.SEMANTIC_ERROR) == IdentStates.NONE)
            {
                interfaceAccAttr.BaseAttributes.IdentState |= IdentManagerInternalHelper.CheckForValidType(interfaceAccAttr.BaseAttributes.SwType);
            }

            if (interfaceAccAttr.BaseAttributes.IdentState == IdentStates.NONE)
            {
                interfaceAccAttr.BaseAttributes.IdentState = IdentStates.RESOLVED;
            }

            return interfaceAccAttr;
        }

        #endregion VariableIdentFactory

        #region GlobalAccess

        /// <summary>
        /// A persistent absolute access that uses the default modifier.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width)
        {
            return this.CreateGlobalAccess(xrefLocation, dbNumber, absOffset, width, AccessModifier.Default);
        }

        /// <summary>
        /// A null block or member returns null. Otherwise the member path, prefixed with the name
        /// from MemberView, is searched in global scope. A found IGlobalAccess gets the location or
        /// a reference. Otherwise a DB block ident is created from the core object, and its
        /// attributes, type check and unit validation produce the new ident.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(CrossRefLocation? xrefLocation, ICoreObject dataBlock, IMember member)
        {
            if (dataBlock == null || member == null)
            {
                return null;
            }

            var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, MyBaseIdentManager.ExtractionInterface);
            PathElement[] namePath = PrependName(member.MemberView.Name, structurePath);

            var foundIdent = this.MyBaseIdentManager.FindIdentByStructurePathPrivate(namePath, OperandScope.Global, AccessModifier.Default, xrefLocation == null);
            if (foundIdent is IGlobalAccess)
            {
                if (xrefLocation != null)
                {
                    foundIdent.AddLocation(xrefLocation.Value);
                }
                else
                {
                    foundIdent.AddReference();
                }

                return (IGlobalAccess)foundIdent;
            }

            IdentStates tempErrorState = IdentStates.RESOLVED;
            int newRefId = xrefLocation == null ? RefIdProviderTempIdents.GetNewRefId() : RefIdProviderPersIdents.GetNewRefId();

            // blockIdent stays null and is passed as the data type reference. The DB block ident
            // is connected through DBRefID from the attributes instead.
            ITypeOperand blockIdent = null;
            bool isSymbolicOnly = IdentManagerInternalHelper.IsSymbolicOnlyBlock(dataBlock);

            // The core object must expose an ICoreAttributes attribute set, or an exception is
            // thrown before any ident is created.
            if (!(dataBlock.GetAttributeSet(typeof(ICoreAttributes)) is ICoreAttributes))
            {
                throw new IdentManagerException("coreAtt = null");
            }

            DepDBBlock depDbBlock = BaseFactory.BlockSubsystem.CreateDepDBBlockByCoreObject(xrefLocation, dataBlock);

            GlobalAttributesStruct globalAttr = this.GetBlockAttributes(depDbBlock, member, structurePath, AccessModifier.Default, tempErrorState, null);

            var accessObjects = globalAttr.BaseAttributes.AccessObjects;
            tempErrorState = globalAttr.BaseAttributes.IdentState;

            var blockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(dataBlock) as IBlock;
            var failSafe = MyBaseIdentManager.IsFailsafeBlock(blockBl);

            // The type check is skipped only for an invalid modifier. Unit validation then runs on
            // the business-logic block and the member.
            if ((tempErrorState & IdentStates.MODIFIER_NOT_VALID) == IdentStates.NONE)
            {
                tempErrorState |= IdentManagerInternalHelper.CheckForValidType(globalAttr.BaseAttributes.SwType);
            }

            tempErrorState = ValidateUnitAccess(blockBl, member, tempErrorState);

            GlobalAccess result;
            if (xrefLocation != null)      // persistent
            {
                // The persistent temp data carry the section and the access objects, and the
                // cross-reference entry is added inside the transaction. The transient data use
                // Section.Undef and no access objects, which are linked to the ident afterwards.
                var tempGlobalData = this.GetTempGlobalAccessData(globalAttr, newRefId, failSafe, blockIdent, isSymbolicOnly, globalAttr.Section, globalAttr.BaseAttributes.AccessObjects);
                tempGlobalData.XRefLocationsEnumerable = new List<CrossRefLocation>() { xrefLocation.Value };
                tempGlobalData.IdentState = tempErrorState;

                using (this.MyIdentManager.Transaction())
                {
                    result = new GlobalAccess(tempGlobalData);
                    result.SetIdentManager(this.MyBaseIdentManager);
                    result.AddLocationToXrefDataBase(xrefLocation.Value);

                    var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, result);
                    this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
                }
            }
            else // transient
            {
                var tempGlobalData = this.GetTempGlobalAccessData(globalAttr, newRefId, failSafe, blockIdent, isSymbolicOnly);
                tempGlobalData.IdentState = tempErrorState;

                result = new GlobalAccess(tempGlobalData);
                result.SetIdentManager(this.MyBaseIdentManager);

                IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(accessObjects, result);
                result.AccessObjects = accessObjects;

                // try to add newly created ident to dependency factory
                this.IdentDictionaryFacade.Add(result);
            }

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in result.GetIndexIdents())
            {
                indexIdent.AddInternalReference(result.RefId);
            }
            ((Ident)result.GetDepDB()).AddInternalReference(result.RefId);

            return result;
        }

        /// <summary>
        /// Builds the nested temp data from the global attributes, with global scope and
        /// AccessModifier.Default. Section and access objects are optional and default to Undef and
        /// null. The block access data are keyed by DBRefID.
        /// </summary>
        private TempBlockAccessData GetTempGlobalAccessData(GlobalAttributesStruct globalAccAttr, int refId, bool failSafe, ITypeOperand dataTypeReference, bool isSymbolicOnly, Section section = Section.Undef, IAccessObject[] accessObjects = null)
        {
            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(globalAccAttr.BaseAttributes.Name, OperandScope.Global, refId, failSafe, 0);
            var opData = IdentModelDataProvider.CreateTempOperandData(globalAccAttr.BaseAttributes.SwType, dataTypeReference, globalAccAttr.BaseAttributes.BitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(globalAccAttr.BaseAttributes.ParentSpecificStatement, globalAccAttr.BaseAttributes.IsByteBool, opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(globalAccAttr.BaseAttributes.AbsOffset, globalAccAttr.IdPath, section, globalAccAttr.AccessedArea, AccessModifier.Default, accessObjects, isSymbolicOnly, globalAccAttr.IsReadOnly, globalAccAttr.BaseAttributes.Accessibility, stgData);

            return IdentModelDataProvider.CreateTempBlockAccessData(globalAccAttr.DBRefID, simaticStgData);
        }

        public IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, ParameterArea paramArea)
        {
            return this.CreateGlobalAccess(dbNumber, absOffset, width, paramArea, AccessModifier.Default);
        }

        /// <summary>
        /// Prefers an ident with no access objects (ident1 checked first), then one with an empty
        /// array, then the one with more access objects. Ties go to ident2. Example: lengths 3 and
        /// 2 pick ident1; lengths 2 and 2 pick ident2.
        /// </summary>
        private static IGlobalAccess ChooseGlobalAccessInCaseOfAbsoluteAccess(IGlobalAccess ident1, IGlobalAccess ident2)
        {
            if (ident1.AccessObjects == null)
            {
                // ident1 is a non access object as it was already detected in FindGlobalAccess
                return ident1;
            }
            else if (ident2.AccessObjects == null)
            {
                // ident2 is a non access object as it was already detected in FindGlobalAccess
                return ident2;
            }
            else
            {
                int ident1Length = ident1.AccessObjects.Length;
                int ident2Length = ident2.AccessObjects.Length;

                if (ident1Length == 0)
                {
                    return ident1;
                }
                else if (ident2Length == 0)
                {
                    return ident2;
                }
                else if (ident1Length > ident2Length)
                {
                    return ident1;
                }
                else
                {
                    return ident2;
                }
            }
        }

        /// <summary>
        /// Returns or creates a transient global access for an absolute address in a DB. A
        /// repository hit is returned with TempRefCount raised by one. Otherwise an absolute lookup
        /// in the DB supplies the attributes; if it changes the size or type, the search is
        /// repeated. The new ident is added to the dictionary without internal references.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:Avoidexcessivecomplexity", Justification = "VisualStudio 8 / FxCop 1.36 bug, should be removed in next release")]
        public IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, uint bitSize, ParameterArea dbArea, TypeClass accessedType, AccessModifier modifier, bool isByteBoolAccess, bool checkType)
        {
            uint bitSizeNeeded = bitSize;
            var swTypeNeeded = accessedType;

            IGlobalAccess resultWitchIndependentTy = null; //E.g. because the code is optimized (FPC) the type is not independent
            var xrefIdents = m_IdentRepository.FindGlobalAccess(IdentSearchMode.IdentNameRequired, dbNumber, absOffset, bitSize, accessedType, dbArea, modifier, checkType);

            // The first non-null hit is stored. At the second non-null hit the two are compared
            // and the loop stops, so later hits are never examined. Example: hits null, A, B, C
            // give Choose(A, B).
            foreach (var curXrefIdent in xrefIdents)
            {
                if (curXrefIdent != null && resultWitchIndependentTy != null)
                {
                    resultWitchIndependentTy = ChooseGlobalAccessInCaseOfAbsoluteAccess(resultWitchIndependentTy, curXrefIdent);
                    break;
                }

                if (curXrefIdent != null)
                {
                    resultWitchIndependentTy = curXrefIdent;
                }
            }

            if (resultWitchIndependentTy != null)
            {
                ((Ident)resultWitchIndependentTy).TempRefCount++;

                return resultWitchIndependentTy;
            }

            // no globalaccess in database so create a new one
            DepDBBlock accessedBlock = BaseFactory.BlockSubsystem.CreateDepDBBlockByNumber(dbNumber);

            string name = string.Empty;
            int newRefId = RefIdProviderTempIdents.GetNewRefId();
            bool failSafe = accessedBlock.FailSafe;
            ITypeOperand blockIdent = null;
            ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None;

            Accessibility accessibility = Accessibility.Internal;
            bool isSymbolicOnly = false;
            int blockRefId = accessedBlock.RefId;
            uint[] idPath = null;
            Section section = Section.Undef;
            IAccessObject[] accessObjects = null;
            bool isReadOnly = false;
            bool isByteBool = isByteBoolAccess;
            IdentStates errorState = IdentStates.RESOLVED;
            IImType swType = ImTypeFactory.CreateImTypeFromOperandType(accessedType);

            var block = accessedBlock.GetBlock();

            IMember identMember = null;
            // A missing block or a TRef block yields SEMANTIC_ERROR. A symbolic-only block yields
            // POSSIBLE_OPTIMIZATION_DEPENDENT without any lookup.
            if (block != null && !block.IsTRef)
            {
                IBlock blockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IBlock;

                if (IdentManagerInternalHelper.IsSymbolicOnlyBlock(block))
                {
                    isSymbolicOnly = true;
                    errorState = IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT;
                }
                else
                {
                    if (blockBl == null)
                    {
                        throw new IdentManagerException("dataBlock = null");
                    }

                    // The lookup uses the accessed type's width together with the requested bit
                    // size, and the given DB area.
                    OperandWidth opWidth = IIECPLTypeSystemExtensions.TypeToWidth(accessedType);
                    AbsoluteAccess accessDefinition = AbsoluteAccess.GeneralAccess(swType.TypeClass, (int)absOffset).HavingSize(opWidth, bitSize).Into(dbArea);

                    AccessResult accessResult = ((IBLBlockInterfaceInternal)blockBl.BlockInterface).PerformAbsoluteLookup( accessDefinition );
                    if (accessResult.State == AccessLookupResult.Success && IdentManagerInternalHelper.IsSimpleMemberNavigator(accessResult.Member))
                    {
                        identMember = accessResult.Member;

                        var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(accessResult.Member.AccessPath, null, BaseFactory.Impl.CreateConstant, this.MyBaseIdentManager.ExtractionInterface);
                        // The attributes are computed from NONE, and their state replaces
                        // errorState. Their bit size and type may differ from the requested ones.
                        GlobalAttributesStruct globalAttr = this.GetBlockAttributes(accessedBlock, accessResult.Member, structurePath, modifier, IdentStates.NONE, null);

                        name = globalAttr.BaseAttributes.Name;
                        swType = globalAttr.BaseAttributes.SwType;

                        isByteBool = globalAttr.BaseAttributes.IsByteBool;
                        bitSize = globalAttr.BaseAttributes.BitSize;
                        accessibility = globalAttr.BaseAttributes.Accessibility;
                        parentSpecificStatement = globalAttr.BaseAttributes.ParentSpecificStatement;

                        idPath = globalAttr.IdPath;
                        isReadOnly = globalAttr.IsReadOnly;
                        errorState = globalAttr.BaseAttributes.IdentState;
                        section = accessResult.Member.Section;
                        accessObjects = globalAttr.BaseAttributes.AccessObjects;

                        failSafe = this.MyBaseIdentManager.IsFailsafeBlock(blockBl);
                    }
                    else
                    {
                        errorState = IdentStates.SEMANTIC_ERROR;
                    }
                }
            }
            else
            {
                errorState = IdentStates.SEMANTIC_ERROR;
            }

            // If the member changed the size or type, the repository is searched again with the
            // member's values. For example, a request for 8 bits on a 16-bit member searches with
            // 16. In this loop the newer hit is passed first to the chooser.
            if (bitSize != bitSizeNeeded || swType.TypeClass != swTypeNeeded)
            {
                foreach (var curXrefIdent in m_IdentRepository.FindGlobalAccess(IdentSearchMode.IdentNameRequired, dbNumber, absOffset, bitSize, swType.TypeClass, dbArea, modifier, checkType))
                {
                    if (curXrefIdent != null && resultWitchIndependentTy != null)
                    {
                        resultWitchIndependentTy = ChooseGlobalAccessInCaseOfAbsoluteAccess(curXrefIdent, resultWitchIndependentTy);
                        break;
                    }

                    if (curXrefIdent != null)
                    {
                        resultWitchIndependentTy = curXrefIdent;
                    }
                }

                if (resultWitchIndependentTy != null)
                {
                    ((Ident)resultWitchIndependentTy).TempRefCount++;

                    return resultWitchIndependentTy;
                }
            }

            // A null block passes null, so unit validation leaves the state unchanged.
            errorState = this.ValidateUnitAccess(block != null ? IecplUtilities.GetIECPLObject(block) : null, identMember, errorState);

            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.Global, newRefId, failSafe, 0);
            var opData = IdentModelDataProvider.CreateTempOperandData(swType, blockIdent, bitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(parentSpecificStatement, isByteBool, opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(absOffset, idPath, section, dbArea, modifier, accessObjects, isSymbolicOnly, isReadOnly, accessibility, stgData);
            var tempBlockAccessData = IdentModelDataProvider.CreateTempBlockAccessData(blockRefId, simaticStgData);
            tempBlockAccessData.IdentState = errorState;
            var globalAcc = new GlobalAccess(tempBlockAccessData);

            globalAcc.SetIdentManager(this.MyBaseIdentManager);
            IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(accessObjects, globalAcc);
            globalAcc.AccessObjects = accessObjects;

            // try to add newly created ident to dependency factory
            this.IdentDictionaryFacade.Add(globalAcc);

            return globalAcc;
        }

        /// <summary>
        /// Width supplies both the bit size and the unordered type class. The byte-bool and
        /// type-check flags are both false.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(int dbNumber, uint absOffset, OperandWidth width, ParameterArea paramArea, AccessModifier modifier)
        {
            uint bitSize = width.WidthToBitsize();
            TypeClass accessedType = width.WidthToUnorderedType();

            return this.CreateGlobalAccess(dbNumber, absOffset, bitSize, paramArea, accessedType, modifier, false, false);
        }

        /// <summary>
        /// Returns or creates a persistent global access for an absolute address in a DB. A single
        /// hit is used directly. Among several hits, the first flagged
        /// POSSIBLE_OPTIMIZATION_DEPENDENT or DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED wins,
        /// otherwise the one with the most access objects. A hit gets the location; otherwise a new
        /// ident is built from an absolute lookup.
        /// </summary>
        public IGlobalAccess CreateGlobalAccess(CrossRefLocation xrefLocation, int dbNumber, uint absOffset, OperandWidth width, AccessModifier modifier)
        {
            IdentStates errorState = IdentStates.RESOLVED;
            var xrefIdents = this.MyIdentManager.FindGlobalAccess(dbNumber, absOffset, width, modifier, IdentSearchMode.IdentNameOptional);
            IGlobalAccess resultGlobalAccess = null;

            int resultCount = xrefIdents.Count;
            if (resultCount > 0)
            {
                if (resultCount == 1)
                {
                    resultGlobalAccess = xrefIdents[0];
                }
                else
                {
                    foreach (var ident in xrefIdents)
                    {
                        // When we find an xref ident that was generated in the last compilation run 
                        // (marked with block recompile states in this run), we use that one instead.
                        if ((ident.IdentState & IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT) != IdentStates.NONE
                            || (ident.IdentState & IdentStates.DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED) != IdentStates.NONE)
                        {
                            resultGlobalAccess = ident;
                            break;
                        }
                    }

                    if (resultGlobalAccess == null)
                    {
                        // Relative re-look up, find the longest matching identifier
                        int diff = 0;
                        // A strict greater-than keeps the first of equally long candidates.
                        // Example: lengths 0, 2, 3, 3 choose the first ident with 3. Idents
                        // without access objects are never chosen, so if all lack them, a new
                        // ident is created.
                        foreach (var xrefIdent in xrefIdents)
                        {
                            if (xrefIdent.AccessObjects != null && xrefIdent.AccessObjects.Length > 0)
                            {
                                if (xrefIdent.AccessObjects.Length > diff)
                                {
                                    diff = xrefIdent.AccessObjects.Length;
                                    resultGlobalAccess = xrefIdent;
                                }
                            }
                        }
                    }
                }
            }

            if (resultGlobalAccess != null)
            {
                // The location of a found ident is added inside a transaction of the base ident
                // manager.
                using (this.MyBaseIdentManager.Transaction())
                {
                    resultGlobalAccess.AddLocation(xrefLocation);
                }

                return resultGlobalAccess;
            }

            // no globalaccess in database so create a new one
            var accessedBlock = BaseFactory.BlockSubsystem.CreateDepDBBlockByBlockNumber(xrefLocation, dbNumber);

            string name = string.Empty;
            int newRefId = RefIdProviderPersIdents.GetNewRefId();
            bool failSafe = accessedBlock.FailSafe;
            ITypeOperand blockIdent = null;
            ParentSpecificStatement parentSpecificStatement = ParentSpecificStatement.None;

            Accessibility accessibility = Accessibility.Internal;
            bool isSymbolicOnly = false;
            int blockRefId = accessedBlock.RefId;
            uint[] idPath = null;
            // Defaults used when no member is found. The area falls back to PMA here instead of
            // Unknown.
            ParameterArea parameterArea = ParameterArea.PMA;
            Section section = Section.Undef;
            IAccessObject[] accessObjects = null;
            bool isReadOnly = false;
            bool isByteBool = false;

            IImType swType = ImTypeFactory.CreateImTypeFromOperandType(width.WidthToUnorderedType());
            uint bitSize = width.WidthToBitsize();

            var block = accessedBlock.GetBlock();

            IMember identMember = null;
            if (block != null && !block.IsTRef)
            {
                // A DB that is not compiled yields SEMANTIC_ERROR with DB_NOT_COMPILED, and no
                // lookup is done.
                if (accessedBlock.IdentState.HasFlag(IdentStates.DB_NOT_COMPILED))
                {
                    errorState = IdentStates.SEMANTIC_ERROR | IdentStates.DB_NOT_COMPILED;
                }
                else
                {
                    isSymbolicOnly = IdentManagerInternalHelper.IsSymbolicOnlyBlock(block);
                    if (isSymbolicOnly)
                    {
                        errorState = IdentStates.POSSIBLE_OPTIMIZATION_DEPENDENT;
                    }
                    else
                    {
                        var blockBl = IecplUtilitiesFacade.Instance.GetBusinessLogicBlock(block) as IBlock;
                        if (blockBl == null)
                        {
                            throw new IdentManagerException("dataBlock = null");
                        }

                        // This lookup gives only the type, offset and size, without a target area.
                        var accessDefinition = AbsoluteAccess.GeneralAccess(swType.TypeClass, (int)absOffset).HavingSize(width.WidthToBitsize());
                        AccessResult accessResult = ((IBLBlockInterfaceInternal)blockBl.BlockInterface).PerformAbsoluteLookup( accessDefinition );

                        switch (accessResult.State)
                        {
                            case AccessLookupResult.Success:
                                {
                                    if (!IdentManagerInternalHelper.IsSimpleMemberNavigator(accessResult.Member))
                                    {
                                        errorState = IdentStates.SEMANTIC_ERROR;
                                        break;
                                    }

                                    identMember = accessResult.Member;
                                    var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(accessResult.Member.AccessPath, xrefLocation, BaseFactory.Impl.CreateConstant, this.MyBaseIdentManager.ExtractionInterface);

                                    // errorState is still RESOLVED here. GetBlockAttributes strips
                                    // RESOLVED itself, and its state replaces errorState.
                                    GlobalAttributesStruct globalAttr = this.GetBlockAttributes(accessedBlock, accessResult.Member, structurePath, modifier, errorState, null);
                                    name = globalAttr.BaseAttributes.Name;
                                    swType = globalAttr.BaseAttributes.SwType;

                                    isByteBool = globalAttr.BaseAttributes.IsByteBool;
                                    bitSize = globalAttr.BaseAttributes.BitSize;
                                    parameterArea = globalAttr.AccessedArea;
                                    accessibility = globalAttr.BaseAttributes.Accessibility;
                                    parentSpecificStatement = globalAttr.BaseAttributes.ParentSpecificStatement;

                                    idPath = globalAttr.IdPath;
                                    isReadOnly = globalAttr.IsReadOnly;
                                    errorState = globalAttr.BaseAttributes.IdentState;
                                    section = accessResult.Member.Section;
                                    accessObjects = globalAttr.BaseAttributes.AccessObjects;
                                    failSafe = this.MyBaseIdentManager.IsFailsafeBlock(blockBl);
                                        
                                    break;
                                }

                            case AccessLookupResult.MultipleHits:
                                {
                                    errorState = IdentStates.MULTIPLE;
                                    break;
                                }

                            case AccessLookupResult.Ambiguous:
                                {
                                    errorState = IdentStates.FOUND_HIDDEN_CONSTANT;
                                    break;
                                }

                            default:
                                {
                                    errorState = IdentStates.SEMANTIC_ERROR;
                                    break;
                                }
                        }
                    }
                }
            }
            else
            {
                // A missing block or a TRef block is a semantic error. The block ident's
                // DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED flag is carried over.
                errorState = IdentStates.SEMANTIC_ERROR;

                if ((accessedBlock.IdentState & IdentStates.DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED) != IdentStates.NONE)
                {
                    errorState = errorState.AddState(IdentStates.DB_TYPECHANGED_OR_RELEASED_OR_RELOCATED);
                }
            }

            // The classic modifier flag is added after the lookup, so it joins whatever state the
            // lookup produced.
            if (modifier != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
            {
                errorState = errorState.AddState(IdentStates.INVALID_MODIFIER_CLASSIC);
            }

            // The type validity check runs only when no modifier error and no semantic error is
            // set.
            if ((errorState & IdentStates.MODIFIER_NOT_VALID) == IdentStates.NONE
                && (errorState & IdentStates.INVALID_MODIFIER_CLASSIC) == IdentStates.NONE
                && (errorState & IdentStates.SEMANTIC_ERROR) == IdentStates.NONE)
            {
                errorState = errorState.AddState(IdentManagerInternalHelper.CheckForValidType(swType));
            }

            // Out-of-range and not-compiled flags of the DB block ident are always carried into
            // the access.
            if ((accessedBlock.IdentState & IdentStates.ADDRESS_OR_OPERAND_OUT_OF_RANGE) != IdentStates.NONE)
            {
                errorState = errorState.AddState(IdentStates.ADDRESS_OR_OPERAND_OUT_OF_RANGE);
            }

            if ((accessedBlock.IdentState & IdentStates.DB_NOT_COMPILED) != IdentStates.NONE)
            {
                errorState = errorState.AddState(IdentStates.DB_NOT_COMPILED);
            }

            // Unit validation gets the business-logic block, which may be null, and the member,
            // which is null when none was found.
            errorState = this.ValidateUnitAccess(IecplUtilitiesFacade.Instance.GetBlockBL(block), identMember, errorState);

            var tempIdentData = IdentModelDataProvider.CreateTempIdentData(name, OperandScope.Global, newRefId, failSafe, 0);
            var opData = IdentModelDataProvider.CreateTempOperandData(swType, blockIdent, bitSize, tempIdentData);
            var stgData = IdentModelDataProvider.CreateTempStorageData(parentSpecificStatement, isByteBool, opData);
            var simaticStgData = IdentModelDataProvider.CreateTempSimaticStorageData(absOffset, idPath, section, parameterArea, AccessModifier.Default, accessObjects, isSymbolicOnly, isReadOnly, accessibility, stgData);
            var tempBlockAccessData = IdentModelDataProvider.CreateTempBlockAccessData(blockRefId, simaticStgData);
            tempBlockAccessData.XRefLocationsEnumerable = new List<CrossRefLocation>() { xrefLocation };

            tempBlockAccessData.IdentState = errorState;

            GlobalAccess globalAccessIdent;
            using (this.MyIdentManager.Transaction())
            {
                globalAccessIdent = new GlobalAccess(tempBlockAccessData);
                globalAccessIdent.SetIdentManager(this.MyBaseIdentManager);

                var ied = this.MyIdentManager.OnIdentCreated(NotificationType.Klotho, globalAccessIdent);
                this.MyIdentManager.ActiveEventDispatcher.AppendEvents(ied);
            }

            // The cross-reference entry is added after the creation transaction, then the index
            // idents and the DB block ident record the new ref id.
            globalAccessIdent.AddLocationToXrefDataBase(xrefLocation);

            // Refresh internal references for all dependencies
            foreach (Ident indexIdent in globalAccessIdent.GetIndexIdents())
            {
                indexIdent.AddInternalReference(globalAccessIdent.RefId);
            }
            ((Ident)globalAccessIdent.GetDepDB()).AddInternalReference(globalAccessIdent.RefId);

            return globalAccessIdent;
        }

        /// <summary>
        /// Creates or reuses a global access for a structure path in a DB identified by number.
        /// When searchIdent is set, the DB is found and the path is looked up, then the repository
        /// is searched. Without searching, the lookup result stays default and the state RESOLVED.
        /// The DB block ident's state is ORed in before FillUpGlobalAccessHashTables builds the
        /// ident.
        /// </summary>
        public IGlobalAccess CreateGlobalAccessInternal(CrossRefLocation? xrefLocation, int dbNumber, PathElement[] structurePath, AccessModifier modifier, bool searchIdent)
        {
            BaseFactory.DerefValidator.EnsureValidityOfPathElements(structurePath);

            AccessResult accessResult = default(AccessResult);
            IdentStates tempErrorState = IdentStates.RESOLVED;
            DepDBBlock depDB;
            if (searchIdent)
            {
                var result = IdentManagerInternalHelper.FindBlock(
                            this.MyBaseIdentManager.ExternalContext.ContextObject,
                            this.MyBaseIdentManager.HasOnlineParent,
                            BlockClass.DataBlock,
                            dbNumber,
                            false,
                            false,
                            out IdentStates remoteBlockResultState);

                if (result.Count != 0)
                {
                    // Only the first block found for the number is used. Its business logic must
                    // be an IBlock, or the cast throws.
                    IBlock dataBlock = (IBlock)IecplUtilities.GetBlockBL(result[0]);
                    if (dataBlock == null)
                    {
                        throw new IdentManagerException("dataBlock = null");
                    }

                    var accessInfo = IdentManagerInternalHelper.ConvertPathElementToAccessPath(structurePath, false, MyBaseIdentManager);
                    accessResult = IdentManagerInternalHelper.BlockInterfaceLookup(dataBlock, accessInfo.AccessPath, accessInfo.IndicesToCheck);

                    // Check access itself and slicing in case of modulo modifier
                    if (accessResult.State == AccessLookupResult.Failed && structurePath.Length > 1)
                    {
                        var checkResult = IdentManagerInternalHelper.CheckAccessModifier(dataBlock, this.MyBaseIdentManager.Get, structurePath, modifier, true);
                        accessResult = checkResult.Result;
                        structurePath = checkResult.StructurePath;
                        modifier = checkResult.Modifier;
                        bool isModifierValid = checkResult.ModifierIsValid;

                        if (modifier != AccessModifier.Default && MyBaseIdentManager.IsClassicPLC)
                        {
                            tempErrorState = IdentStates.INVALID_MODIFIER_CLASSIC;
                        }
                        else if (!isModifierValid)
                        {
                            tempErrorState = IdentStates.MODIFIER_NOT_VALID;
                        }
                    }
                }
                else
                {
                    tempErrorState = IdentStates.SEMANTIC_ERROR;
                    // Without the DB, SEMANTIC_ERROR is set and the slice inside the path is still
                    // resolved. The returned tuple provides the new path elements in Item2 and the
                    // modifier in Item3.
                    if (structurePath.Length > 1)
                    {
                        var resultPair = new StructuredPath(structurePath).ResolveSliceAccess_InsidePath(modifier);
                        structurePath = resultPair.Item2.Elements;
                        modifier = resultPair.Item3;
                    }
                }

                // Persistent searches do not require an ident name, while transient searches do. A
                // hit gets the location or a reference and is returned without creating anything.
                var foundIdent = m_IdentRepository.FindGlobalAccess(
                    xrefLocation.HasValue ? IdentSearchMode.IdentNameOptional : IdentSearchMode.IdentNameRequired,
                    dbNumber,
                    structurePath,
                    modifier);
                if (foundIdent != null)
                {
                    if (xrefLocation != null)
                    {
                        foundIdent.AddLocation(xrefLocation.Value);
                    }
                    else
                    {
                        foundIdent.AddReference();
                    }

                    return foundIdent;
                }
            }

            // remote block ident not found -> create
            if (xrefLocation != null)
            {
                depDB = BaseFactory.BlockSubsystem.CreateDepDBBlockByBlockNumber(xrefLocation.Value, dbNumber);
            }
            else
            {
                depDB = BaseFactory.BlockSubsystem.CreateDepDBBlockByNumber(dbNumber);
            }

            // The DB block ident's flags are ORed into the state, which FillUpGlobalAccessData
            // then uses as its incoming state.
            tempErrorState |= depDB.IdentState;

            return this.FillUpGlobalAccessHashTables(xrefLocation, depDB, structurePath, modifier, tempErrorState, accessResult);
        }

        /// <summary>
        /// The core object must hold code-block or data-block data. A path of one element returns
        /// null, and otherwise the first element is dropped, so [D, x, y] becomes [x, y]. The state
        /// takes REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET from the block ident; SEMANTIC_ERROR
        /// overrides it, and DB_NOT_COMPILED overrides both.
        /// </summary>
        public IGlobalAccess CreateGlobalAccessInternal(CrossRefLocation? xrefLocation, ICoreObject dbBlock, PathElement[] structurePath, AccessModifier modifier)
        {
            if (!dbBlock.IsCodeBlockData() && !dbBlock.IsDataBlockData())
            {
                throw new IdentManagerException("wrong block type");
            }

            PathElement[] structurePathReduced;
            if (structurePath.Length > 1)
            {
                structurePathReduced = IdentManagerInternalHelper.RemoveFirstPathElement(structurePath);
            }
            else
            {
                return null;
            }

            DepDBBlock depDbBlock = BaseFactory.BlockSubsystem.CreateDepDBBlockByCoreObject(xrefLocation, dbBlock);

            IdentStates tempErrorState = (depDbBlock.IdentState & IdentStates.REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET) != IdentStates.NONE ? IdentStates.REFERENCE_FREE_ACCESS_ON_INVALID_OFFSET : IdentStates.RESOLVED;

            if ((depDbBlock.IdentState & IdentStates.SEMANTIC_ERROR) != IdentStates.NONE)
            {
                tempErrorState = IdentStates.SEMANTIC_ERROR;
            }

            if ((depDbBlock.IdentState & IdentStates.DB_NOT_COMPILED) != IdentStates.NONE)
            {
                tempErrorState = IdentStates.DB_NOT_COMPILED;
            }

            // A default lookup result is passed, so FillUpGlobalAccessData decides from its State
            // whether to perform the lookup itself.
            return this.FillUpGlobalAccessHashTables(xrefLocation, depDbBlock, structurePathReduced, modifier, tempErrorState, default(AccessResult));
        }
        #endregion GlobalAccess

        /// <summary>
        /// A null block returns the state unchanged. The block is validated first, and if that
        /// reports a unit access violation the member is not checked. Otherwise the member, when
        /// present, is validated against the block's result.
        /// </summary>
        private IdentStates ValidateUnitAccess(IIECPLObject blockBl, IMember identMember, IdentStates initialIdentStates)
        {
            IdentStates result = initialIdentStates;

            if (blockBl == null)
            {
                return result;
            }

            IImUnitService unitService = MyBaseIdentManager.Context.UnitService;
            result = unitService.ValidateUnitAccess(blockBl, result);

            if (unitService.ContainsUnitAccessViolation(result))
            {
                return result;
            }

            if (identMember == null)
            {
                return result;
            }
            return unitService.ValidateUnitAccess(identMember, result);
        }
    }
}
