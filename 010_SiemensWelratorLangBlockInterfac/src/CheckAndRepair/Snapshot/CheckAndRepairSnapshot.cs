/*
 * Checks, and optionally repairs, the snapshot linked to a data block and the offset provider that
 * snapshot points at. CheckAndRepair returns true at once for non-DB blocks and for blocks without
 * a snapshot. A snapshot that lacks an offset provider goes to the missing-offset-provider
 * handler, and then five sub-checks run in a fixed order. Sub-checkers are created from the
 * service provider on first use and then cached. In repair mode the first failing sub-check is
 * repaired and the method returns true without running later checks; in check mode every failure
 * is logged and false is returned.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
   internal class CheckAndRepairSnapshot : ICheckAndRepair
   {
      #region Sub-provider getters

      /// <summary>
      /// These backing fields stay null until the matching property is first read.
      /// </summary>
      ICheckAndRepairMissingOffsetProvider m_CheckAndRepairMissingOffsetProvider;
      ISubCheckOffsetProviderLinks m_SubCheckOffsetProviderLinks;
      ISubCheckSourceBlockOfInstanceDb m_SubCheckSourceBlockOfInstanceDb;
      ISubCheckStructureModifiedEquals m_SubCheckStructureModifiedEquals;
      ISubCheckOffsetProviderOffsets m_SubCheckOffsetProviderOffsets;
      ISubCheckOffsetProviderInSameTarget m_SubCheckOffsetProviderInSameTarget;

      IDeclaration Declaration { get; }
      bool Repair { get; }
      IConsistencyLogger Logger { get; }
      ICheckAndRepairSnapshotServiceProvider ServiceProvider { get; }
      /// <summary>
      /// Built with this object's logger, repair flag and declaration, so it works in the same
      /// mode.
      /// </summary>
      ICheckAndRepairMissingOffsetProvider CheckAndRepairMissingOffsetProvider
      {
         get
         {
            return m_CheckAndRepairMissingOffsetProvider ??
                   (m_CheckAndRepairMissingOffsetProvider =
                      ServiceProvider.CreateCheckAndRepairMissingOffsetProvider(Logger, Repair, Declaration));
         }
      }

      ISubCheckOffsetProviderLinks SubCheckOffsetProviderLinks
      {
         get
         {
            return m_SubCheckOffsetProviderLinks ??
                   (m_SubCheckOffsetProviderLinks = ServiceProvider.CreateSubCheckOffsetProviderLinks());
         }
      }

      ISubCheckStructureModifiedEquals SubCheckStructureModifiedEquals
      {
         get
         {
            return m_SubCheckStructureModifiedEquals ??
                   (m_SubCheckStructureModifiedEquals =
                      ServiceProvider.CreateSubCheckStructureModifiedEquals());
         }
      }

      ISubCheckOffsetProviderOffsets SubCheckOffsetProviderOffsets
      {
         get
         {
            return m_SubCheckOffsetProviderOffsets ??
                   (m_SubCheckOffsetProviderOffsets = ServiceProvider.CreateSubCheckOffsetProviderOffsets());
         }
      }

      ISubCheckSourceBlockOfInstanceDb SubCheckSourceBlockOfInstanceDb
      {
         get
         {
            return m_SubCheckSourceBlockOfInstanceDb ??
                   (m_SubCheckSourceBlockOfInstanceDb = ServiceProvider.CreateSubCheckSourceBlockOfInstanceDb());
         }
      }

      ISubCheckOffsetProviderInSameTarget SubCheckOffsetProviderInSameTarget
      {
         get
         {
            return m_SubCheckOffsetProviderInSameTarget ??
                   (m_SubCheckOffsetProviderInSameTarget = ServiceProvider.CreateSubCheckOffsetProviderInSameTarget());
         }
      }

      #endregion Sub-provider getters

      /// <summary>
      /// The repair flag decides whether a failing check is only logged or also repaired.
      /// </summary>
      internal CheckAndRepairSnapshot(IConsistencyLogger logger, bool repair,
         IDeclaration declaration, ICheckAndRepairSnapshotServiceProvider checkAndRepairSnapshotServiceProvider)
      {
         Logger = logger ?? throw new ArgumentNullException(nameof(logger));
         ServiceProvider = checkAndRepairSnapshotServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSnapshotServiceProvider));
         Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
         Repair = repair;
      }

      #region Public methods

      public bool CheckAndRepair()
      {
         // Only data blocks carry snapshots here, so any other block is treated as consistent.
         if (!Declaration.IsDB)
         {
            return true;
         }
         var blockCoreObject = Declaration.CoreObject;
         var snapshot = blockCoreObject.GetLinkedObject(DataBlockData.SnapshotData);
         if (snapshot == null)
         {
            return true;
         }
         var providingOffsets = snapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
         if (providingOffsets == null)
         {
            // The handler may delete the snapshot or relink it, so both links are read again. If
            // either is still missing, the handler's result is returned and no sub-check runs.
            var successful = CheckAndRepairMissingOffsetProvider.CheckAndRepair(snapshot, Declaration);
            snapshot = blockCoreObject.GetLinkedObject(DataBlockData.SnapshotData);
            if (snapshot == null)
            {
               return successful;
            }
            providingOffsets = snapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
            if (providingOffsets == null)
            {
               return successful;
            }
         }

         // In repair mode the order of the checks below decides which inconsistency is repaired,
         // and any later one waits for the next run.
         var allConsistent = true;
         if (!SubCheckSourceBlockOfInstanceDb.Check(Declaration))
         {
            allConsistent = false;
            Logger.LogSnapshotOfInstanceDBWithoutSourceBlock();
            if (Repair)
            {
               // This repair and the next two unlink and delete the snapshot and release the
               // provider, so there would be nothing left for later checks to inspect.
               SubCheckSourceBlockOfInstanceDb.Repair(blockCoreObject, snapshot, providingOffsets);
               return true;
            }
         }
         if (!SubCheckStructureModifiedEquals.Check(snapshot, providingOffsets))
         {
            allConsistent = false;
            Logger.LogSnapshotOffsetProviderStructureModifiedDiffers();
            if (Repair)
            {
               SubCheckStructureModifiedEquals.Repair(blockCoreObject, snapshot, providingOffsets);
               return true;
            }
         }
         if (!SubCheckOffsetProviderOffsets.Check(providingOffsets))
         {
            allConsistent = false;
            Logger.LogSnapshotOffsetProviderHasNoOffsets();
            if (Repair)
            {
               SubCheckOffsetProviderOffsets.Repair(blockCoreObject, snapshot, providingOffsets);
               return true;
            }
         }
         if (!SubCheckOffsetProviderInSameTarget.Check(providingOffsets, Declaration))
         {
            allConsistent = false;
            Logger.LogSnapshotOffsetProviderInDifferentTarget();
            if (Repair)
            {
               // Unlike the earlier repairs, this one keeps the snapshot and swaps in a copied
               // offset provider.
               SubCheckOffsetProviderInSameTarget.Repair(providingOffsets, snapshot, Declaration);
               return true;
            }
         }
         if (!SubCheckOffsetProviderLinks.Check(providingOffsets, Declaration))
         {
            allConsistent = false;
            Logger.LogSnapshotOffsetProviderWithoutBlock();
            if (Repair)
            {
               // This repair adds the missing block link to the provider and removes nothing.
               SubCheckOffsetProviderLinks.Repair(providingOffsets, Declaration);
               return true;
            }
         }
         // Reached in check mode, or in repair mode when every check passed. True only if no
         // sub-check failed.
         return allConsistent;
      }
      #endregion Public methods
   }
}
