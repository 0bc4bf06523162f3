/*
 * Checks a data block's snapshot and the offset provider it links to, and in repair mode fixes the
 * first problem found. Blocks that are not data blocks, and data blocks without a snapshot, pass
 * at once. A missing offset provider goes to a dedicated checker, and the links are then read
 * again. After that, five sub-checks run in a fixed order, and each failure is logged. With repair
 * on, the first failing check is repaired and the method returns true without running the later
 * checks. Each sub-checker comes from the service provider on first use and is cached.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	internal class CheckAndRepairSnapshot : ICheckAndRepair
	{
		private ICheckAndRepairMissingOffsetProvider m_CheckAndRepairMissingOffsetProvider;

		private ISubCheckOffsetProviderLinks m_SubCheckOffsetProviderLinks;

		private ISubCheckSourceBlockOfInstanceDb m_SubCheckSourceBlockOfInstanceDb;

		private ISubCheckStructureModifiedEquals m_SubCheckStructureModifiedEquals;

		private ISubCheckOffsetProviderOffsets m_SubCheckOffsetProviderOffsets;

		private ISubCheckOffsetProviderInSameTarget m_SubCheckOffsetProviderInSameTarget;

		private IDeclaration Declaration { get; }

		private bool Repair { get; }

		private IConsistencyLogger Logger { get; }

		private ICheckAndRepairSnapshotServiceProvider ServiceProvider
		{
			get;
		}

		/// <summary>
		/// Unlike the other sub-checkers, this one is built with the logger, the repair flag and
		/// the declaration.
		/// </summary>
		private ICheckAndRepairMissingOffsetProvider CheckAndRepairMissingOffsetProvider => m_CheckAndRepairMissingOffsetProvider ?? (m_CheckAndRepairMissingOffsetProvider = ServiceProvider.CreateCheckAndRepairMissingOffsetProvider(Logger, Repair, Declaration));

		private ISubCheckOffsetProviderLinks SubCheckOffsetProviderLinks => m_SubCheckOffsetProviderLinks ?? (m_SubCheckOffsetProviderLinks = ServiceProvider.CreateSubCheckOffsetProviderLinks());

		private ISubCheckStructureModifiedEquals SubCheckStructureModifiedEquals => m_SubCheckStructureModifiedEquals ?? (m_SubCheckStructureModifiedEquals = ServiceProvider.CreateSubCheckStructureModifiedEquals());

		private ISubCheckOffsetProviderOffsets SubCheckOffsetProviderOffsets => m_SubCheckOffsetProviderOffsets ?? (m_SubCheckOffsetProviderOffsets = ServiceProvider.CreateSubCheckOffsetProviderOffsets());

		private ISubCheckSourceBlockOfInstanceDb SubCheckSourceBlockOfInstanceDb => m_SubCheckSourceBlockOfInstanceDb ?? (m_SubCheckSourceBlockOfInstanceDb = ServiceProvider.CreateSubCheckSourceBlockOfInstanceDb());

		private ISubCheckOffsetProviderInSameTarget SubCheckOffsetProviderInSameTarget => m_SubCheckOffsetProviderInSameTarget ?? (m_SubCheckOffsetProviderInSameTarget = ServiceProvider.CreateSubCheckOffsetProviderInSameTarget());

		/// <summary>
		/// Logger, declaration and service provider are required, and a null one throws
		/// ArgumentNullException. The repair flag chooses between only checking and also repairing.
		/// </summary>
		internal CheckAndRepairSnapshot(IConsistencyLogger logger, bool repair, IDeclaration declaration, ICheckAndRepairSnapshotServiceProvider checkAndRepairSnapshotServiceProvider)
		{
			Logger = logger ?? throw new ArgumentNullException("logger");
			ServiceProvider = checkAndRepairSnapshotServiceProvider ?? throw new ArgumentNullException("checkAndRepairSnapshotServiceProvider");
			Declaration = declaration ?? throw new ArgumentNullException("declaration");
			Repair = repair;
		}

		public bool CheckAndRepair()
		{
			// Only data blocks carry a snapshot, so any other block counts as consistent.
			if (!Declaration.IsDB)
			{
				return true;
			}
			ICoreObject coreObject = Declaration.CoreObject;
			ICoreObject snapshot = coreObject.GetLinkedObject(DataBlockData.SnapshotData);
			if (snapshot == null)
			{
				return true;
			}
			ICoreObject offsetProvider = snapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
			if (offsetProvider == null)
			{
				// The missing-provider check may change or remove the snapshot link, so the link
				// is read again from the core object instead of reusing the old reference.
				bool missingProviderResult = CheckAndRepairMissingOffsetProvider.CheckAndRepair(snapshot, Declaration);
				snapshot = coreObject.GetLinkedObject(DataBlockData.SnapshotData);
				if (snapshot == null)
				{
					// If the snapshot or its provider is still missing, the missing-provider
					// result is returned, because every later check needs both.
					return missingProviderResult;
				}
				offsetProvider = snapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
				if (offsetProvider == null)
				{
					return missingProviderResult;
				}
			}
			// Stays true unless a check fails; without repair, every check still runs and logs its
			// own failure.
			bool result = true;
			if (!SubCheckSourceBlockOfInstanceDb.Check(Declaration))
			{
				result = false;
				Logger.LogSnapshotOfInstanceDbWithoutSourceBlock();
				if (Repair)
				{
					SubCheckSourceBlockOfInstanceDb.Repair(coreObject, snapshot, offsetProvider);
					return true;
				}
			}
			if (!SubCheckStructureModifiedEquals.Check(snapshot, offsetProvider))
			{
				result = false;
				Logger.LogSnapshotOffsetProviderStructureModifiedDiffers();
				if (Repair)
				{
					SubCheckStructureModifiedEquals.Repair(coreObject, snapshot, offsetProvider);
					return true;
				}
			}
			if (!SubCheckOffsetProviderOffsets.Check(offsetProvider))
			{
				result = false;
				Logger.LogSnapshotOffsetProviderHasNoOffsets();
				if (Repair)
				{
					SubCheckOffsetProviderOffsets.Repair(coreObject, snapshot, offsetProvider);
					return true;
				}
			}
			// This check takes the declaration as well as the provider, and its repair also gets
			// the snapshot.
			if (!SubCheckOffsetProviderInSameTarget.Check(offsetProvider, Declaration))
			{
				result = false;
				Logger.LogSnapshotOffsetProviderInDifferentTarget();
				if (Repair)
				{
					SubCheckOffsetProviderInSameTarget.Repair(offsetProvider, snapshot, Declaration);
					return true;
				}
			}
			// Last check; its repair works on the provider and the declaration only.
			if (!SubCheckOffsetProviderLinks.Check(offsetProvider, Declaration))
			{
				result = false;
				Logger.LogSnapshotOffsetProviderWithoutBlock();
				if (Repair)
				{
					SubCheckOffsetProviderLinks.Repair(offsetProvider, Declaration);
					return true;
				}
			}
			// Example: with repair off and both the structure check and the links check failing,
			// two log entries are written and false is returned.
			return result;
		}
	}
}
