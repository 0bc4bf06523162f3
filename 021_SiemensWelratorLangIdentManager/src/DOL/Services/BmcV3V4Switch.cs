/*
 * Moves identifiers to a new structure by rewriting their access objects. Given a scope, a base
 * name and a map from old access paths to new ones, it collects either the storages that depend on
 * the named DB or the persistent interface accesses under the name. It then handles each storage
 * in turn. For each one it reads the current access path and looks it up in the map. It finds the
 * new member through a member data view, builds the new structure path and moves cross-reference
 * locations between the old and new index idents. It swaps the id path and access objects while
 * the storage is out of the symbolic dictionary.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.Member;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Utilities;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Services
{
    internal sealed class BmcV3V4Switch : IBmcV3V4Upgrade
    {
        private Workflow.IdentManager IdentManager { get; }

        public BmcV3V4Switch(Workflow.IdentManager identManager)
        {
            IdentManager = identManager;
        }

        /// <summary>
        /// Returns false when the scope is neither Database nor BlockInterface or when no DB has
        /// the given name. Otherwise it returns the combined result of renaming every collected
        /// storage.
        /// </summary>
        public bool RenameAccesses(OperandScope scope, string baseName, IDictionary<AccessPath, AccessPath> matchingStructures)
        {
            // An empty base name is rejected like a null one, both with ArgumentNullException.
            if (string.IsNullOrEmpty(baseName))
                throw new ArgumentNullException("baseName");
            if (matchingStructures == null)
                throw new ArgumentNullException("matchingStructures");

            switch (scope)
            {
                case OperandScope.Database:
                    var depDbBlock = IdentManager.IdentRepository.LookForDepDbByName(baseName);
                    if (depDbBlock == null)
                        return false;

                    IList<ISimaticStorage> welratorStoragesInDb = new List<ISimaticStorage>();
                    // Only dependents that resolve to an ISimaticStorage are collected; any other
                    // dependent ident is skipped without affecting the result.
                    foreach (var tds in depDbBlock.IdentRefIDs_ThatAreDependendOn_ThisIdent)
                    {
                        var welratorStorage = IdentManager.Get(tds) as ISimaticStorage;
                        if (welratorStorage != null)
                            welratorStoragesInDb.Add(welratorStorage);

                    }
                    return ChangeStructureOfWelratorStorages(welratorStoragesInDb, matchingStructures);

                case OperandScope.BlockInterface:
                    // The block interface lookup gets the base name lowercased with the invariant
                    // culture and asks for child entries only, whereas the DB lookup above uses
                    // the name unchanged.
                    var persistentInterfaceAccesses = IdentManager.IdentDictionaryFacade.GetPersistentInterfaceAccesses(baseName.ToLower(CultureInfo.InvariantCulture), Administration.Enums.IdentTreeAccessMode.ChildsOnly);
                    // A null result means there is nothing to rename and counts as success, unlike
                    // a missing DB, which yields false.
                    if (persistentInterfaceAccesses == null)
                        return true;

                    // Cast throws InvalidCastException if any returned access is not an
                    // ISimaticStorage.
                    return ChangeStructureOfWelratorStorages(persistentInterfaceAccesses.Cast<ISimaticStorage>().ToList(), matchingStructures);
            }

            return false;
        }

        private bool ChangeStructureOfWelratorStorages(IList<ISimaticStorage> identList, IDictionary<AccessPath, AccessPath> matchingStructures)
        {
            // An empty list means there is nothing to change, which counts as success.
            if (identList.Count == 0)
                return true;

            // The non-short-circuit & makes every storage get processed even after one fails. For
            // example, results true, false, true give false, but the third storage is still
            // renamed. The `as` cast passes null for storages that are not SimaticStorage, and
            // those count as failures.
            return identList.Aggregate(true, (current, welratorStorage) => current & ChangeStructureOfWelratorStorage(welratorStorage as SimaticStorage , matchingStructures));
        }

        private bool ChangeStructureOfWelratorStorage(SimaticStorage welratorStorage, IDictionary<AccessPath, AccessPath> matchingStructures)
        {
            if (welratorStorage == null)
                return false;

            // A storage without access objects has no path to remap and is left as it is.
            if (welratorStorage.AccessObjects == null || welratorStorage.AccessObjects.Length == 0)
                return true;

            var matchingStructure = GetMatchingStructure(welratorStorage, matchingStructures);
            // A mapped structure of depth zero leaves the storage untouched and still counts as
            // success.
            if (matchingStructure.Depth == 0)
                return true;

            return ExchangeAccessObjectsOfIdent(welratorStorage, matchingStructure);
        }

        /// <summary>
        /// Order matters here: resolve the member, build the path, move cross-references, build the
        /// new attributes, then swap them inside the dictionary removal and re-adding.
        /// </summary>
        private bool ExchangeAccessObjectsOfIdent(SimaticStorage welratorStorage, AccessPath accessPath)
        {
            var member = GetNewMember(welratorStorage, accessPath);
            if (member == null)
                return false;

            var structurePath = GetStructurePathOfBlockInterfaceMember(member, welratorStorage.Locations.ToList());

            // Database accesses get the DB name, taken from the first access object, prepended to
            // the path, because the member path alone starts below the DB.
            if (welratorStorage.Scope == OperandScope.Database)
            {
                var tmpList = structurePath.ToList();
                tmpList.Insert(0, new PathElement(((IBaseAccessObject)welratorStorage.AccessObjects[0]).Name, null));
                structurePath = tmpList.ToArray();
            }

            var indexIdentsOfNewStructure = IdentManager.GetIndexIdentsOfStructurePath(structurePath);
            var indexIdentsOfOldStructure = welratorStorage.GetIndexIdents();

            // If an ident already exists at the new structure path, nothing is renamed. Index
            // idents that only the new path uses lose the storage's locations again, and the
            // method returns false.
            if (IdentManager.FindIdentByStructurePath(structurePath, welratorStorage.Scope, welratorStorage.AccessModifier) != null)
            {
                RemoveXrefsFromIdents(indexIdentsOfNewStructure.Except(indexIdentsOfOldStructure), welratorStorage.Locations.ToList());
                return false;
            }

            // Only index idents that are in the old path and not in the new one lose the
            // locations; idents shared by both paths keep them.
            RemoveXrefsFromIdents(indexIdentsOfOldStructure.Except(indexIdentsOfNewStructure), welratorStorage.Locations.ToList());

            var newIdentAttributes = GetNewIdentAttributes(welratorStorage, member, structurePath);

            // Null access objects mean the new attributes could not be built, so the storage keeps
            // its old identity.
            if (newIdentAttributes.AccessObjects == null)
                return false;

            // The storage leaves the dictionary with its old attributes and is added back with the
            // new ones, so both fields change while it is outside.
            welratorStorage.RemoveFromSymbolicDictionary(welratorStorage.IdentDictionaryFacade);

            // Both assignments happen inside a single transaction scope.
            using (IdentManager.Transaction())
            {
                welratorStorage.IdPath = newIdentAttributes.IdPath;
                welratorStorage.AccessObjects = newIdentAttributes.AccessObjects;
            }

            welratorStorage.AddToSymbolicDictionary(welratorStorage.IdentDictionaryFacade);
            return true;
        }

        /// <summary>
        /// Every given ident loses every given location, matched by NetId and UId. For example, 2
        /// idents and 3 locations make 6 DeleteLocation calls.
        /// </summary>
        private static void RemoveXrefsFromIdents(IEnumerable<IIdent> idents, IList<CrossRefLocation> xRefLocations)
        {
            foreach (var ident in idents)
            {
                foreach (var xrefLocation in xRefLocations)
                {
                    ident.DeleteLocation(xrefLocation.NetId, xrefLocation.UId);
                }
            }
        }

        private NewIdentAttributes GetNewIdentAttributes(SimaticStorage welratorStorage, IMember blockInterfaceMember, PathElement[] structurePath)
        {
            var newIdentAttributes = new NewIdentAttributes { IdPath = blockInterfaceMember.MemberID.IdPathArray };

            // Only a BlockAccess passes its referenced block, and only if that resolves to a
            // DepDBBlock; interface accesses pass null.
            var blockIdentRefId = (welratorStorage is BlockAccess) ? (IdentManager.Get(((BlockAccess)welratorStorage).BlockIdentRefID) as DepDBBlock) : null;
            var tmpAccessObjects = IdentManager.MyIdentFactory.Impl.CreateAccessObjects(blockInterfaceMember, structurePath, blockIdentRefId, welratorStorage.AccessedArea);

            // The created access objects are tied back to this storage before they are stored.
            newIdentAttributes.AccessObjects = IdentManagerInternalHelper.SetSimaticStorageIdentForAccessObjects(tmpAccessObjects, welratorStorage);

            return newIdentAttributes;
        }

        /// <summary>
        /// Builds the path from the first location only. Each further location, passed through
        /// ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents, is added to every index
        /// ident of the path. For example, 3 locations and 2 index idents give 4 AddLocation calls.
        /// </summary>
        private PathElement[] GetStructurePathOfBlockInterfaceMember(IMember member, IList<CrossRefLocation> xRefs)
        {
            // Indexing the first element throws if the storage has no locations.
            CrossRefLocation? firstXRef = xRefs[0];
            var structurePath = IdentManagerInternalHelper.CreateStructurePathFromAccessPath(member.AccessPath, firstXRef, IdentManager.MyIdentFactory.Impl.CreateConstant,
                IdentManager.ExtractionInterface);

            if (xRefs.Count > 1)
            {
                var indexIdents = IdentManager.GetIndexIdentsOfStructurePath(structurePath);
                for (var i = 1; i < xRefs.Count; i++)
                {
                    foreach (var indexIdent in indexIdents)
                    {
                        indexIdent.AddLocation(IdentManagerInternalHelper.ReplaceWriteByReadAccessKind_ForXRef_UsedInsideIndexIdents(xRefs[i]));
                    }
                }
            }

            return structurePath;
        }

        /// <summary>
        /// BlockAccess is tested before InterfaceAccess; any other storage kind yields null, which
        /// makes the exchange fail.
        /// </summary>
        private IMember GetNewMember(SimaticStorage welratorStorage, AccessPath navigationPathPart)
        {
            if (welratorStorage is BlockAccess)
                return GetNewGlobalAccessMember((BlockAccess)welratorStorage, navigationPathPart);

            if (welratorStorage is InterfaceAccess)
                return GetNewInterfaceAccessMember((InterfaceAccess)welratorStorage, navigationPathPart);

            return null;
        }

        private IMember GetNewInterfaceAccessMember(InterfaceAccess interfaceAccess, AccessPath accessPath)
        {
            var contextObject = IdentManager.ExternalContext.ContextObject;
            if (contextObject == null)
                return null;

            var blockInterfaceDataView = BlockInterfaceHelper.CreateDataView(contextObject);
            if (blockInterfaceDataView == null)
                return null;

            // Interface lookups prefix the path with the first access object's name and search the
            // data view of the current external context object.
            var completeAccessPath = accessPath.Insert(0, ((IBaseAccessObject)interfaceAccess.AccessObjects[0]).Name);
            var lookupResult = blockInterfaceDataView.Lookup(completeAccessPath);
            // Any lookup state other than FoundMember, such as an ambiguous or missing path,
            // yields null.
            if (lookupResult.State != AccessLookupResult.FoundMember)
                return null;

            return lookupResult.Member;
        }

        private IMember GetNewGlobalAccessMember(BlockAccess blockAccess, AccessPath accessPath)
        {
            var typeOperand = IdentManager.Get(blockAccess.BlockIdentRefID) as ITypeOperand;
            if (typeOperand == null)
                return null;

            var blockInterfaceDataView = typeOperand.GetMemberDataView();
            if (blockInterfaceDataView == null)
                return null;

            // Global lookups use the mapped path unprefixed against the referenced type operand's
            // own member data view.
            var lookupResult = blockInterfaceDataView.Lookup(accessPath);
            if (lookupResult.State != AccessLookupResult.FoundMember)
                return null;

            return lookupResult.Member;
        }

        private AccessPath GetMatchingStructure(SimaticStorage welratorStorage, IDictionary<AccessPath, AccessPath> matchingStructures)
        {
            bool dummy;
            // The current access objects are turned into the lookup key with the second argument
            // set to true; the out flag is ignored.
            var accessPath = IdentManagerInternalHelper.AccessObjects2AccessPath(welratorStorage.AccessObjects, true, out dummy, IdentManager)
                                                       .AccessPath;

            AccessPath matchingStructure;
            // When the key is absent, TryGetValue leaves the default value, which the caller then
            // receives.
            matchingStructures.TryGetValue(accessPath, out matchingStructure);

            return matchingStructure;
        }

        /// <summary>
        /// Carries the id path and access objects produced for the new member until they are
        /// assigned together.
        /// </summary>
        private struct NewIdentAttributes
        {
            public IAccessObject[] AccessObjects { get; set; }
            public uint[] IdPath { get; set; }
        }
    }
}
