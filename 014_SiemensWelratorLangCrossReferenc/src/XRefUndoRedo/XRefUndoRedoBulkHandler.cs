/*
 * Records and removes cross-reference relations for one source object in an XRef store, using
 * XRefDataSourceServiceCoordinator. FillUsages walks every ident of the object's ident manager
 * while that manager is registered in Xref mode. FillUsagesByInterface walks the blocks referenced
 * from the object's block interface. For each ident or reference, a factory chosen by its kind
 * builds the referenced-object description once and returns an InsertDelegate closure; the caller
 * invokes that closure once per usable location, passing whether the RecreateTable flag was set.
 * The counts returned are delegate invocations, so a closure that returns early without writing is
 * still counted.
 */
using System;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.XRef.Data;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.ObjectDescription;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.CrossReference.XRefUndoRedo
{
    /// <summary>
    /// Stateless apart from its methods: every factory is static and captures its inputs in the
    /// returned closure, so one instance can serve any number of source objects.
    /// </summary>
    internal sealed class XRefUndoRedoBulkHandler
    {
        /// <summary>
        /// Sums the invocation counts of all idents; a TRef source object yields 0 without touching
        /// the ident manager, and a missing ident manager raises ArgumentException instead of
        /// returning 0.
        /// </summary>
        internal int FillUsages(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            if (sourceObject.IsTRef)
                return 0;

            var identMgr = IdentManagerUtilities.GetIdentManagerFor(sourceObject);
            if (identMgr == null)
                throw new ArgumentException(@"Couldn't retrieve ident manager for given source object '" + sourceObject + "'");

            // Computed once with a null id path, so it describes the source at block level; it is
            // handed to every ident instead of being recomputed per ident.
            XRefObjectType sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, null);

            var entriesCount = 0;

            // The registration stays open for the whole enumeration and is released by the using
            // block; moving the per-ident calls outside this scope would run them without the Xref
            // registration.
            using (identMgr.Register(IdentManagerRegisterMode.Xref))
            {
                // Requests idents of the base type IIdent in TransRef search mode;
                // GetInsertDelegate decides per ident whether its kind is handled at all.
                foreach (var ident in identMgr.GetIdentsByType(typeof(IIdent), true, IdentSearchMode.TransRef))
                    entriesCount += AddXRefLocationsByIdent(sourceObject, sourceObjectType, ident, synchronizeTypes);
            }

            return entriesCount;
        }

        /// <summary>
        /// Adds relations for blocks referenced from the source object's interface, one synthetic
        /// location per reference; filteredExternal, when given, limits the work to references
        /// whose referenced block is that object. Returns the number of references for which the
        /// delegate was invoked.
        /// </summary>
        public int FillUsagesByInterface(ICoreObject sourceObject, XrefModelChangeSynchronizeTypes synchronizeTypes, ICoreObject filteredExternal = null)
        {
            // A null result means no interface references, so nothing is inserted and 0 is
            // returned.
            var references = InterfaceModelHelper.EnumerateBlocksUsedInBlockInterfaceForXRef(sourceObject);

            if (references == null)
                return 0;

            XRefObjectType sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, null);
            // Tested once here because the same flag value is passed to every insert call in the
            // loop.
            var allowRecreateDbTable = (synchronizeTypes & XrefModelChangeSynchronizeTypes.RecreateTable) > 0;
            // Null when the source object carries no general data block attribute set; in that
            // case every surviving reference goes to the multi-instance/UDT delegate below.
            var sourceDataBlock = (IGeneralDataBlockSourceData)sourceObject.GetAttributeSet(typeof(IGeneralDataBlockSourceData), false);
            var updateCount = 0;

            foreach (var reference in references)
            {
                // Only references to UserTypeData or CodeBlockData blocks produce relations; all
                // other referenced block kinds are skipped.
                if (!reference.ReferencedBlock.IsTypeOf(typeof(UserTypeData)) && !reference.ReferencedBlock.IsTypeOf(typeof(CodeBlockData)))
                    continue;

                if (filteredExternal != null && reference.ReferencedBlock != filteredExternal)
                    continue;

                // Hidden interface members are left out here, matching the skipping of hidden
                // locations in the ident-based paths.
                if (reference.IsHiddenMember)
                    continue;

                InsertDelegate insert = null;

                // handle ArrayOfDB of UDT 
                // if there is a THIS variable (with the ARRAY[0..max] OF DB) in the interface of a UDT,
                // calculate the relation for each array element
                if (sourceDataBlock != null)
                {
                    // Case split for data blocks: ArrayOfInstance with member "THIS" uses the
                    // array-of-DB delegate; ArrayOfInstance with any other member and Instance
                    // both fall through to the multi-instance/UDT delegate; every other data block
                    // type skips the reference entirely.
                    if (sourceDataBlock.Type == DatablockType.ArrayOfInstance)
                    {
                        if (reference.MemberName.Equals(@"THIS"))
                            insert = GetDelegateForArrDbOfUdt(sourceObject, reference);
                    }
                    else if (sourceDataBlock.Type != DatablockType.Instance)
                    {
                        continue;
                    }
                }

                // Also the path for non-data-block sources and for ArrayOfInstance members other
                // than "THIS".
                if (insert == null)
                    insert = GetDelegateForMfbUdt(sourceObject, sourceObjectType, reference);

                // The last id of the member path is cast to int and placed into the synthetic
                // location, whose other numeric fields are zero and whose string is empty; only
                // the access kind and this id carry information from the reference.
                var indexId = reference.MemberID.LastId;
                insert(new CrossRefLocation(reference.AccessKind, 0, String.Empty, 0, 0, (int)indexId, false), allowRecreateDbTable);

                // Counted after the call, whether or not the delegate wrote anything.
                updateCount += 1;
            }

            return updateCount;
        }

        /// <summary>
        /// Public entry for a single ident; it resolves the block-level source type on every call,
        /// so loops should prefer the private overload with a precomputed type, as FillUsages does.
        /// </summary>
        public int AddXRefLocationsByIdent(ICoreObject sourceObject, IIdent ident, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            XRefObjectType sourceObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, null);
            return AddXRefLocationsByIdent(sourceObject, sourceObjectType, ident, synchronizeTypes);
        }

        /// <summary>
        /// Returns 0 when the ident lacks valid XRef information or its kind has no factory;
        /// otherwise invokes the delegate once per non-hidden location and returns that number.
        /// </summary>
        private static int AddXRefLocationsByIdent(ICoreObject sourceObject, XRefObjectType sourceObjectType, IIdent ident, XrefModelChangeSynchronizeTypes synchronizeTypes)
        {
            if (!XRefIdentValidationHelper.HasValidXRefInformation(ident))
                return 0;

            // Built once per ident so the referenced-object description is shared by all of its
            // locations.
            InsertDelegate insert = GetInsertDelegate(sourceObject, sourceObjectType, ident);

            if (insert == null)
                return 0;

            var entriesCount = 0;

            foreach (var xrefLoc in ident.Locations)
            {
                if (xrefLoc.Hidden)
                    continue;

                // The RecreateTable test is repeated per location but always gives the same value
                // within one call.
                insert(xrefLoc, (synchronizeTypes & XrefModelChangeSynchronizeTypes.RecreateTable) > 0);
                entriesCount += 1;
            }

            return entriesCount;
        }

        /// <summary>
        /// Inverse of the insert path: for each non-hidden location it rebuilds the source
        /// description the insert side would have used and deletes entries with that location for
        /// the given referenceType.
        /// </summary>
        internal void DeleteXRefLocationsByIdent(
            ICoreObject sourceObject,
            IIdent ident,
            XRefObjectType referenceType)
        {
            foreach (var loc in ident.Locations)
            {
                if (loc.Hidden)
                    continue;

                ArrayOfUInt sourceIdPath = null;
                XRefIndexInformation indexInfo = null;

                // The location's UId is cast to uint and resolved to an interface member of the
                // ident's manager; a null result means the location is not tied to a member.
                var iface = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(ident.IdentManager, (uint)loc.UId);
                if (iface != null)
                {
                    // With a member, the source description carries its id path and indices so
                    // that a member-level entry is targeted rather than the block-level one.
                    sourceIdPath = new ArrayOfUInt(iface.MemberID.IdPathArray);
                    int[][] indices = null;
                    if (iface.MemberID.HasIndices)
                        indices = iface.MemberID.IndicesArray;
                    // When the member has no indices, null is passed, so the index information is
                    // built from an empty input.
                    indexInfo = new XRefIndexInformation(indices);
                }

                // Without a member, the block-level object type (null id path) and the plain
                // location are used.
                var xrefLoc = iface != null
                    ? new XrefSourceObjectDescription(
                        IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, sourceIdPath),
                        sourceObject,
                        sourceIdPath,
                        indexInfo,      // additional info to uniquely identify relation needed
                        loc)
                    : new XrefSourceObjectDescription(
                        IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, null),
                        sourceObject,
                        loc);

                var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(loc.AccessKind);
                XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(xrefLoc, referenceType, XRefUpdateContext.PlcDevelopment);
            }
        }

        /// <summary>
        /// Returns null for an ident kind that matches none of the checks, and callers then record
        /// nothing for it. The checks run in order and the first successful cast wins, so an ident
        /// implementing several interfaces is handled by the earliest matching factory.
        /// </summary>
        private static InsertDelegate GetInsertDelegate(ICoreObject sourceObject, XRefObjectType sourceObjectType, IIdent ident)
        {
            // *** this method has to cover all IEC usages *** (e.g. not only SPL)
            // these are:
            // - call via SimpleCallStatement (Stmt)
            // - call of user-defined instruction (Exp)
            // - access on NortaVel tag (Exp)
            // - access on NortaVel structured tag, i.e. access via DB or I/Q/M structure (Exp)
            // - access local variable (Exp)
            // - access global variable (Exp)
            // - access constant
            //   - local const (Exp)
            //   - literals: (all are processed in ConstantHelper.ConvertConstantValue())
            //     - typed literals (TYPE#value)
            //     - numeric (SInt, Int, DInt, LInt, USInt, UInt, UDInt, ULInt)
            //     - floating point (Real, LReal)
            //     - timer (S5Time, Time, LTime)
            //     - timeOfDay (TOD, LTOD)
            //     - bool
            //     - binary (BYTE, WORD, DWORD, LWORD)
            //     - string (CHAR, WCHAR, STRING, WSTRING)
            //     - dateSpec (DATE, LDATE, DT, LDT)
            // - IDB access (Stmt and Exp): ATTENTION: this is not related to a symbol. see special case
            // - access to multi-instance (Exp)
            // - multi-instance of UDT with THIS variable of ARRAY[0..max] OF DB --> special case in ArrayOfDbOfUdt.cs
            // - used type: UDT, IDB, DB, SDB, ... (Type)
            // - interface access  (Exp)
            // - label (Stmt)

            // additional information for FillUsages()
            // - ClientData / ServerData of LibDef files: ATTENTION: if someone uses these methods to implement XRef support for ClientData / ServerData: the used objectType has to be XRefObjectType.LibraryElement

            var codeBlock = ident as ICodeBlockOperand;
            if (codeBlock != null)
                return GetDelegateForCodeBlockOperand(sourceObject, sourceObjectType, codeBlock);

            var dataTypeBlock = ident as IDataTypeBlock; // attention: IAufDBBlock is derived from IDataTypeBlock!
            if (dataTypeBlock != null)
                return GetDelegateForDataTypeBlock(sourceObject, sourceObjectType, dataTypeBlock);

            var globalConst = ident as IGlobalConstant;
            if (globalConst != null)
                return GetDelegateForGlobalConst(sourceObject, sourceObjectType, globalConst);

            // Reached only by idents that did not already match IDataTypeBlock above.
            var dataBlock = ident as IAufDBBlock; // care: don't call GetDelegateForDataTypeBlock()!
            if (dataBlock != null)
                return GetDelegateForAufDBBlock(sourceObject, sourceObjectType, dataBlock);

            var label = ident as ILabel;
            if (label != null)
                return GetDelegateForLabel(sourceObject, sourceObjectType, label);

            var simpleAccess = ident as ISimpleAccess;
            // Structured tag accesses that are also simple accesses are kept out of this branch,
            // so unless they match IGlobalAccess or IInterfaceAccess first they reach the
            // structured-tag factory below.
            if (simpleAccess != null && !(simpleAccess is IStructuredTagAccess))
                return GetDelegateForSimpleAccess(sourceObject, sourceObjectType, simpleAccess);

            var globalAccess = ident as IGlobalAccess;
            if (globalAccess != null)
                return GetDelegateForGlobalAccess(sourceObject, sourceObjectType, globalAccess);

            var interfaceAccess = ident as IInterfaceAccess;
            if (interfaceAccess != null)
                return GetDelegateForInterfaceAccess(sourceObject, sourceObjectType, interfaceAccess);

            var structuredTag = ident as IStructuredTagAccess;
            if (structuredTag != null)
                return GetDelegateForStructuredTag(sourceObject, sourceObjectType, structuredTag);

            var localConstant = ident as ILocalConstant;
            if (localConstant != null)
                return GetDelegateForLocalConst(sourceObject, sourceObjectType, localConstant);

            var instruction = ident as IInstructionInternal;
            if (instruction != null)
                return GetDelegateForInstruction(sourceObject, sourceObjectType, instruction);
            
            return null;
        }

        /// <summary>
        /// The referenced side is the instruction's linked library proxy typed as
        /// PASInstructionOrLibBlockCall and keyed by the instruction's RefId; it is computed once
        /// and shared by all locations.
        /// </summary>
        private static InsertDelegate GetDelegateForInstruction(ICoreObject sourceObject, XRefObjectType sourceObjectType, IInstructionInternal instruction)
        {
            XRefObjectType referencedObjectType = (XRefObjectType)SPLXRefObjectType.PASInstructionOrLibBlockCall;
            var calledObjDesc = instruction.GetLinkedLibraryProxy();
            var referenceDescription = new XrefObjectDescription(referencedObjectType, calledObjDesc, instruction.RefId);

            // Each call first removes the source entry with this location for the instruction-call
            // type and then re-adds the relation, so the delete must stay before ReaddLocation or
            // it would remove the relation just written.
            return (xrefLoc, recreateDatabase) =>
            {
                var callerDesc = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);

                // delete dummy relation
                XRefDataSourceServiceCoordinator.DeleteSourceEntryWithLocation(callerDesc, (XRefObjectType)SPLXRefObjectType.PASInstructionOrLibBlockCall, XRefUpdateContext.PlcDevelopment);

                // add real relation
                var usageKind = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(callerDesc, referenceDescription, XRefRelationType.Used, usageKind,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced block is described at block level (null id path); each location is
        /// recorded against the source at block level as a Used relation.
        /// </summary>
        private static InsertDelegate GetDelegateForDataTypeBlock(ICoreObject sourceObject, XRefObjectType sourceObjectType, IDataTypeBlock dataTypeBlock)
        {
            var blockObject = dataTypeBlock.GetBlock();
            var refObjType = IecplXRefSupportUtil.GetSupportedXRefObjectType(blockObject as IBrowsable, null);
            var referenceDescription = new XrefObjectDescription(refObjType, blockObject);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced side is the constant's TagRef typed as ConstDefinitionOrGlobalSymVarDecl.
        /// Each location is recorded either at block level, when its NetId is nonzero, or at the
        /// interface member resolved from its UId.
        /// </summary>
        private static InsertDelegate GetDelegateForGlobalConst(ICoreObject sourceObject, XRefObjectType sourceObjectType, IGlobalConstant globalConst)
        {
            const SPLXRefObjectType refObjType = SPLXRefObjectType.ConstDefinitionOrGlobalSymVarDecl;
            var sourceBlock = globalConst.TagRef;
            var referenceDescription = new XrefObjectDescription((XRefObjectType)refObjType, sourceBlock);

            return (xrefLoc, recreateDatabase) =>
            {
                ArrayOfUInt sourceIdPath = null;
                XRefIndexInformation indexInfo;
                XRefObjectType objectType;

                // The network path records the block-level source type with empty index
                // information and no id path.
                if (xrefLoc.NetId != 0)  // globalCst is used in LAD network --> can't use FindMember()
                {
                    objectType = sourceObjectType;
                    indexInfo = new XRefIndexInformation();
                }
                else
                {
                    // An unresolvable UId ends this call without writing anything, although the
                    // caller still counts the location.
                    var iface = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(globalConst.IdentManager, (uint)xrefLoc.UId);
                    if (iface == null)
                        return;

                    var isArrOfDb = (iface.Name == "THIS[0]");
                    sourceIdPath = new ArrayOfUInt(iface.MemberID.IdPathArray);
                    if (iface.MemberID.HasIndices)
                    {
                        // Indices of the resolved member keep array element accesses distinct,
                        // e.g. two accesses to different elements of one array member map to
                        // different index information.
                        int[][] indices = iface.MemberID.IndicesArray;
                        indexInfo = new XRefIndexInformation(indices);
                    }
                    else
                    {
                        indexInfo = new XRefIndexInformation();
                    }

                    // Derived from the member's id path, so this can differ from the block-level
                    // sourceObjectType.
                    objectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, sourceIdPath);
                }

                // insert source description into Xref DB and create relation
                var globalConstDesc = new XrefSourceObjectDescription(objectType, sourceObject, sourceIdPath, indexInfo, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(globalConstDesc, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);

                // When the member-level type is ConstantInBlock, the same usage is written a
                // second time under the block-level source type with the same id path, index
                // information and usage kind.
                if (objectType == (XRefObjectType)SPLXRefObjectType.ConstantInBlock)
                {
                    XRefDataSourceServiceCoordinator.ReaddLocation(
                        new XrefSourceObjectDescription(sourceObjectType, sourceObject, sourceIdPath, indexInfo, xrefLoc),
                        referenceDescription,
                        XRefRelationType.Used,
                        usage,
                        recreateDatabase,
                        XRefUpdateContext.PlcDevelopment);
                }
            };
        }

        /// <summary>
        /// Unlike most factories, nothing is precomputed: the interface member and the constant's
        /// own member are resolved on every call. A location with a nonzero NetId is recorded at
        /// block level; otherwise its UId selects the interface member.
        /// </summary>
        private static InsertDelegate GetDelegateForLocalConst(ICoreObject sourceObject, XRefObjectType sourceObjectType, ILocalConstant localConstant)
        {
            return (xrefLoc, recreateDatabase) =>
            {
                XRefObjectType objectType;
                ArrayOfUInt sourceIdPath = null;
                XRefIndexInformation indexInfo;

                if (xrefLoc.NetId != 0) // used in LAD network
                {
                    objectType = sourceObjectType;
                    indexInfo = new XRefIndexInformation();
                }
                else
                {
                    // An unresolvable UId returns without writing, while the caller still counts
                    // the location.
                    var iface = XRefDataSourceServiceCoordinator.LookupInterfaceMemberByUid(localConstant.IdentManager, (uint)xrefLoc.UId);
                    if (iface == null)
                        return;

                    sourceIdPath = new ArrayOfUInt(iface.MemberID.IdPathArray);
                    if (iface.MemberID.HasIndices)
                    {
                        int[][] indices = iface.MemberID.IndicesArray;
                        indexInfo = new XRefIndexInformation(indices);
                    }
                    else
                    {
                        indexInfo = new XRefIndexInformation();
                    }

                    // The object type is derived from the block owning the resolved member, not
                    // from sourceObject, and uses the member's id path.
                    objectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(iface.MemberView.Block as IBrowsable, sourceIdPath);
                }

                var localConstDesc = new XrefSourceObjectDescription(objectType, sourceObject, sourceIdPath, indexInfo, xrefLoc);

                // The constant's declaring member is looked up after the source side is built; if
                // it cannot be found, nothing is written for this location.
                var member = localConstant.GetMember();
                if (member == null)
                    return;

                const SPLXRefObjectType referenceObjectType = SPLXRefObjectType.ConstantInBlock;
                var referenceIdPath = new ArrayOfUInt(member.MemberID.IdPathArray);
                // The referenced side is the constant's declaration in its block, typed
                // ConstantInBlock and addressed by the declaring member's id path.
                var referenceDescription = new XrefObjectDescription((XRefObjectType)referenceObjectType, member.MemberView.Block, referenceIdPath);

                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(localConstDesc, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced object is the source object itself, addressed through the access's id
        /// path and index information, so the relation links a location to a member of the same
        /// block's interface. Returns null for accesses without valid XRef information, which
        /// callers treat as zero entries.
        /// </summary>
        private static InsertDelegate GetDelegateForInterfaceAccess(ICoreObject sourceObject, XRefObjectType sourceObjectType, IInterfaceAccess interfaceAccess)
        {
            if (!XRefIdentValidationHelper.HasValidXRefInformation(interfaceAccess))
                return null;

            var referencedObject = sourceObject;
            var idPath = new ArrayOfUInt(interfaceAccess.IdPath);
            var indexInfo = XRefIndexInformationHelper.GetXRefIndexInformation(interfaceAccess, 0);

            var referencedObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedObject as IBrowsable, idPath);
            var referenceDescription = new XrefObjectDescription(referencedObjectType, referencedObject, idPath, indexInfo);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// Both descriptions are fixed when the delegate is built and the location argument is
        /// ignored, so every call re-adds the same UsedByBlockInterface relation from the
        /// ArrayOfInstance source, without location, to the referenced user-defined type, with
        /// Declaration as usage kind.
        /// </summary>
        private static InsertDelegate GetDelegateForArrDbOfUdt(ICoreObject sourceObject, InterfaceModelHelper.XRefUsage xrefUsage)
        {
            const SPLXRefObjectType sourceObjType = SPLXRefObjectType.ArrayOfInstance;
            var sourceDesc = new XrefSourceObjectDescription((XRefObjectType)sourceObjType, sourceObject, default(CrossRefLocation?));

            const SPLXRefObjectType referencedObjType = SPLXRefObjectType.UserDefinedDataType;
            var refDesc = new XrefObjectDescription((XRefObjectType)referencedObjType, xrefUsage.ReferencedBlock);

            return (xrefLoc, recreateDatabase) =>
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDesc, refDesc, XRefRelationType.UsedByBlockInterface,
                    UsageKind.Declaration, recreateDatabase, XRefUpdateContext.PlcDevelopment);
        }

        /// <summary>
        /// The referenced block is described at block level, or replaced by its linked instruction
        /// typed PASInstructionOrLibBlockCall when the block has a linked instruction type. The
        /// usage kind is taken once from the interface reference, not from each location's access
        /// kind.
        /// </summary>
        private static InsertDelegate GetDelegateForMfbUdt(ICoreObject sourceObject, XRefObjectType sourceObjectType,
                                                            InterfaceModelHelper.XRefUsage xrefUsage)
        {
            var referencedObject = xrefUsage.ReferencedBlock;
            var referencedObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedObject as IBrowsable, null);
            var referenceDescription = new XrefObjectDescription(referencedObjectType, referencedObject);

            // special case - FBs are referenced from IEC instructions
            if (IecplXRefSupportUtil.HasLinkedInstructionType(referencedObject))
            {
                var linkedInstruction = referencedObject.GetLinkedObject(CoreObject.IsDerivedFrom);
                referenceDescription = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.PASInstructionOrLibBlockCall, linkedInstruction);
            }

            var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefUsage.AccessKind);

            return (xrefLoc, recreateDatabase) =>
            {
                XRefObjectType objectType;
                ArrayOfUInt idPath = null;
                XRefRelationType relType;

                // With NetId zero, the source is the interface member given by the reference's
                // member id path and the relation type is UsedByBlockInterface; otherwise the
                // block-level type, no id path and a Used relation are recorded.
                if (xrefLoc.NetId == 0) // chosen by MemberID
                {
                    relType = XRefRelationType.UsedByBlockInterface;
                    idPath = new ArrayOfUInt(xrefUsage.MemberID.IdPathArray);
                    objectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(sourceObject as IBrowsable, idPath);
                }
                else // used LAD network
                {
                    relType = XRefRelationType.Used;
                    objectType = sourceObjectType;
                }

                var sourceDescription = new XrefSourceObjectDescription(objectType, sourceObject, idPath, xrefLoc);

                // XRef Location Datensatz
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, relType, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);

                // additional redundant entry for reverse lookup
                if (sourceObjectType != (XRefObjectType)SPLXRefObjectType.ArrayOfInstance && sourceObjectType != (XRefObjectType)SPLXRefObjectType.UserDefinedDataType) // no relation needed
                {
                    sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, idPath, xrefLoc);
                    XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription,
                        XRefRelationType.Used, usage, recreateDatabase, XRefUpdateContext.PlcDevelopment);
                }
            };
        }

        /// <summary>
        /// The referenced side is the tag behind the structured access, typed
        /// NortaVelStructTagAccessComponentDecl and addressed by the access's id path and index
        /// information, so different components of one structure yield different relations. Returns
        /// null when the access lacks valid XRef information.
        /// </summary>
        private static InsertDelegate GetDelegateForStructuredTag(ICoreObject sourceObject, XRefObjectType sourceObjectType, IStructuredTagAccess structuredTagAccess)
        {
            if (!XRefIdentValidationHelper.HasValidXRefInformation(structuredTagAccess))
                return null;

            var idPath = new ArrayOfUInt(structuredTagAccess.IdPath);
            var indexInfo = XRefIndexInformationHelper.GetXRefIndexInformation(structuredTagAccess, 0);

            const SPLXRefObjectType referencedObjectType = SPLXRefObjectType.NortaVelStructTagAccessComponentDecl;
            var referencedObject = structuredTagAccess.TagRef;
            var referenceDescription = new XrefObjectDescription((XRefObjectType)referencedObjectType, referencedObject, idPath, indexInfo);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced side is the block returned by GetBlock, addressed by the access's id path
        /// and index information, with its object type derived from that id path. Returns null when
        /// the access lacks valid XRef information.
        /// </summary>
        private static InsertDelegate GetDelegateForGlobalAccess(ICoreObject sourceObject, XRefObjectType sourceObjectType, IGlobalAccess globalAccess)
        {
            if (!XRefIdentValidationHelper.HasValidXRefInformation(globalAccess))
                return null;

            var referencedObject = globalAccess.GetBlock();
            var idPath = new ArrayOfUInt(globalAccess.IdPath);
            var indexInfo = XRefIndexInformationHelper.GetXRefIndexInformation(globalAccess, 1);
            var referencedObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedObject as IBrowsable, idPath);
            var referenceDescription = new XrefObjectDescription(referencedObjectType, referencedObject, idPath, indexInfo);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced side is the accessed tag itself with no id path, typed
        /// NortaVelSymTagAccessComponentDecl; each location becomes a Used relation from the
        /// block-level source.
        /// </summary>
        private static InsertDelegate GetDelegateForSimpleAccess(ICoreObject sourceObject, XRefObjectType sourceObjectType, ISimpleAccess simpleAccess)
        {
            const SPLXRefObjectType referencedObjectType = SPLXRefObjectType.NortaVelSymTagAccessComponentDecl;
            var referencedObject = simpleAccess.TagRef;
            var referenceDescription = new XrefObjectDescription((XRefObjectType)referencedObjectType, referencedObject);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The referenced object is the source object itself, typed JumpLabel and told apart from
        /// other labels of the same block by the label's RefId.
        /// </summary>
        private static InsertDelegate GetDelegateForLabel(ICoreObject sourceObject, XRefObjectType sourceObjectType, ILabel label)
        {
            var referencedObject = sourceObject;
            var referenceDescription = new XrefObjectDescription((XRefObjectType)SPLXRefObjectType.JumpLabel, referencedObject, label.RefId);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// Same shape as the data-type-block factory: the referenced block is described at block
        /// level and each location becomes a Used relation from the block-level source.
        /// </summary>
        private static InsertDelegate GetDelegateForAufDBBlock(ICoreObject sourceObject, XRefObjectType sourceObjectType, IAufDBBlock dataBlock)
        {
            var referencedObject = dataBlock.GetBlock();
            var referencedObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedObject as IBrowsable, null);
            var referenceDescription = new XrefObjectDescription(referencedObjectType, referencedObject);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// The called or used code block is described at block level with no id path, and each
        /// location adds a Used relation whose usage kind follows the location's access kind.
        /// </summary>
        private static InsertDelegate GetDelegateForCodeBlockOperand(ICoreObject sourceObject, XRefObjectType sourceObjectType, ICodeBlockOperand codeBlock)
        {
            var referencedObject = codeBlock.GetBlock();
            var referencedObjectType = IecplXRefSupportUtil.GetSupportedXRefObjectType(referencedObject as IBrowsable, null);
            var referenceDescription = new XrefObjectDescription(referencedObjectType, referencedObject);

            return (xrefLoc, recreateDatabase) =>
            {
                var sourceDescription = new XrefSourceObjectDescription(sourceObjectType, sourceObject, xrefLoc);
                var usage = IecplXRefSupportUtil.GetUsageKindFromAccessKind(xrefLoc.AccessKind);
                XRefDataSourceServiceCoordinator.ReaddLocation(sourceDescription, referenceDescription, XRefRelationType.Used, usage,
                    recreateDatabase, XRefUpdateContext.PlcDevelopment);
            };
        }

        /// <summary>
        /// Called once per location; recreateDatabase carries the RecreateTable flag through to
        /// ReaddLocation, and the void return gives the caller no sign of whether anything was
        /// written.
        /// </summary>
        private delegate void InsertDelegate(CrossRefLocation location, bool recreateDatabase);
    }
}
