/*
 * Checks that every global access ident points, through DBRefID, to a dependent DB that lists the
 * global access among its dependent references. When the target is already a DepDBBlock, only that
 * back-reference is checked or added. Otherwise the access needs at least two access objects and a
 * named first one. In repair mode a dependent DB is then created from an AufDB target's block, or
 * else by that name. The global access is then repointed to it, registered in its reference list,
 * and given its locations, which are removed from the AufDB. Returns false when any defect is only
 * reported or cannot be repaired.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLInternal.XRefLocationManager.CompatibilityApi;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.Consistency.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.Workflow.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class CheckRepairGlobalAccessDepDbRelation
    {
        private IIdentManagerConsistencyLogger ConsistencyLogger { get; }

        public CheckRepairGlobalAccessDepDbRelation(IIdentManagerConsistencyLogger logger)
        {
            ConsistencyLogger = logger;
        }

        public bool CheckAndRepairGlobalAccessDepDbRelation(IIdentManager identManager, bool repair)
        {
            bool toReturn = true;
            // The ident manager must implement IIdentManagerPrivate here, and repair also casts it
            // to Workflow.IdentManager. Any other implementation raises InvalidCastException.
            IIdentCompatibleXRefLocationManager xRefLocationManager = ((IIdentManagerPrivate)identManager).ExternalXRefLocationManager;
            IEnumerable<IIdent> globalAccessIdents = identManager.GetIdentsByType(typeof(IGlobalAccess), false);
            // Set whenever the create-by-name path runs, even if creation yields null. It triggers
            // a single rebuild after the loop.
            bool dbBlockIdentChanged = false;
            foreach (GlobalAccess globalAccessIdent in globalAccessIdents)
            {
                IIdent depdbIdent = identManager.Get(globalAccessIdent.DBRefID);
                if (depdbIdent is DepDBBlock)
                {
                    // For an existing dependent DB, the access objects are not examined; only the
                    // back-reference matters.
                    toReturn &= CheckAndRepairInternalReferenceOfDepDbBlock(globalAccessIdent, depdbIdent as DepDBBlock, repair);
                    continue;
                }
                // Such an access is logged as an error in both modes and is never repaired.
                if (globalAccessIdent.AccessObjects == null || globalAccessIdent.AccessObjects.Length < 2
                    || string.IsNullOrEmpty(globalAccessIdent.AccessObjects[0].Name))
                {
                    ConsistencyLogger.LogCheckError_GlobalAccess_MissingDepDBAndAccessObjects(globalAccessIdent.Display, globalAccessIdent.RefId);
                    toReturn = false;
                    continue;
                }
                if (!repair)
                {
                    ConsistencyLogger.LogCheckError_GlobalAccess_MissingDepDB(globalAccessIdent.DBRefID,
                        globalAccessIdent.Display, globalAccessIdent.RefId);
                    toReturn = false;
                    continue;
                }
                IAufDBBlock aufDbReferenceIdent = null;
                // For an AufDB target, a dependent DB is built from the AufDB's block at the first
                // location, and the AufDB is kept so its locations can be removed afterwards.
                // First throws InvalidOperationException if Locations is empty.
                if (depdbIdent is AufDBBlock)
                {
                    aufDbReferenceIdent = (AufDBBlock)depdbIdent;
                    depdbIdent = ((Workflow.IdentManager)identManager).MyIdentFactory.BlockSubsystem.CreateDepDBBlockByCoreObject(
                        globalAccessIdent.Locations.First(), aufDbReferenceIdent.GetBlock());
                }
                // Runs only when no target ident is in hand at this point, for example when
                // creation from the AufDB yielded null. Creation then falls back to the first
                // access object's name.
                if (depdbIdent == null)
                {
                    using (((IIdentManagerExternal)identManager).OpenTransaction())
                    {
                        depdbIdent =
                            ((Workflow.IdentManager)identManager).MyIdentFactory.BlockSubsystem.CreateDepDBBlockByName(globalAccessIdent.Locations.First(),
                                globalAccessIdent.AccessObjects[0].Name) as ITypeOperand;
                        if (depdbIdent != null)
                        {
                            // The new ident is registered at the first location in the external
                            // cross-reference location manager.
                            xRefLocationManager.AddLocation(depdbIdent, globalAccessIdent.Locations.First());
                        }
                        dbBlockIdentChanged = true;
                    }
                    if (depdbIdent == null)
                    {
                        ConsistencyLogger.LogCheckError_GlobalAccess_MissingDepDB(globalAccessIdent.DBRefID,
                            globalAccessIdent.Display, globalAccessIdent.RefId);
                        toReturn = false;
                        continue;
                    }
                }

                // Repointing DBRefID and adding the back-reference share one transaction.
                using(((IIdentManagerExternal)identManager).OpenTransaction())
                {
                    globalAccessIdent.DBRefID = depdbIdent.RefId;
                    AddGlobalAccessRefIdToDependendIdentInternalReferencesList(depdbIdent, globalAccessIdent);
                }

                if (aufDbReferenceIdent != null)
                {
                    CrossRefLocation groupLocation = globalAccessIdent.Locations.First();
                    aufDbReferenceIdent.DeleteLocation(groupLocation.NetId, groupLocation.UId);
                }
                // Every location is added to the dependent DB; without an AufDB, the ?. skips the
                // delete.
                foreach (var location in globalAccessIdent.Locations)
                {
                    depdbIdent.AddLocation(location);
                    aufDbReferenceIdent?.DeleteLocation(location.NetId, location.UId);
                }
                ConsistencyLogger.LogRepairSuccess_GlobalAccess_MissingDepDB(globalAccessIdent.Display, globalAccessIdent.RefId,
                    depdbIdent.Display(), depdbIdent.RefId);
            }
            // The location manager is rebuilt once, after all global accesses are processed.
            if (dbBlockIdentChanged)
            {
                ((Workflow.IdentManager)identManager).RebuildExternalXRefLocationManager();
            }
            return toReturn;
        }

        private void AddGlobalAccessRefIdToDependendIdentInternalReferencesList(IIdent depDbIdent, GlobalAccess globalAccessIdent)
        {
            // The cast requires a DBBlock. The ID is added only if absent, and IDENT_REF_LIST is
            // flagged dirty only when the list actually changed.
            IList<int> internalReferences = ((DBBlock)depDbIdent).IdentRefIDs_ThatAreDependendOn_ThisIdent;
            if (internalReferences.Contains(globalAccessIdent.RefId))
            {
                return;
            }
            internalReferences.Add(globalAccessIdent.RefId);
            ((DBBlock)depDbIdent).DirtyAttributes.SetDirty(BaseIdentAttributes.IDENT_REF_LIST);
        }

        private bool CheckAndRepairInternalReferenceOfDepDbBlock(GlobalAccess globalAccessIdent,
            DepDBBlock depDbBlock, bool repair)
        {
            bool toReturn = true;

            if (depDbBlock.IdentRefIDs_ThatAreDependendOn_ThisIdent.Contains(globalAccessIdent.RefId))
            {
                return toReturn;
            }

            if (!repair)
            {
                ConsistencyLogger.LogCheckError_GlobalAccess_MissingInternalReferenceOfDepDbBlock(depDbBlock.RefId, globalAccessIdent.RefId);
                return false;
            }

            // Success is logged before the reference is added, and repair mode always returns true
            // from here.
            ConsistencyLogger.LogRepairSuccess_GlobalAccess_MissingInternalReferenceOfDepDbBlock(depDbBlock.RefId, globalAccessIdent.RefId);
            depDbBlock.AddInternalReference(globalAccessIdent.RefId);

            return toReturn;
        }
    }
}
