/*
 * Coordinates the block-interface part of a copy across two hooks and keeps one instance per copy
 * run in a field the caller passes by reference. The can-copy hook fills a set with each source
 * block that has a user root part, together with the blocks the classifier reports as depending on
 * it. Each copy hook removes its source from that set. In HandleCopy mode it also records a
 * root/source/target triple and defers the work until the set is empty. PerformCopyRootParts then
 * copies all recorded root parts and their sub-parts in one batch, links them to the target blocks
 * and adapts each block. The caller's instance is set to null when the run finishes, when the
 * persistence timestamp changes, when the source targets differ, or when a deletion ends the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Metadata;
using Siemens.Welrator.PlcLanguages.Common.StyleDefinitions;
using Siemens.Welrator.PlcLanguages.TechnologicalBlocks.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.Services;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.MC7plus.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;
using Action = Siemens.Automation.ObjectFrame.Meta.Action;

namespace Siemens.Welrator.Lang.BlockInterface.Core.BL
{
	/// <summary>
	/// The state machine responsible for copying source roots to target roots.
	/// </summary>
	internal sealed class CopyManagerParts
	{
		#region Construction

		/// <summary>
		/// Reuses the caller's instance only while it belongs to the same target parent and that
		/// parent's persistence timestamp has not changed since the instance was built. Otherwise a
		/// new instance replaces it, and this source object fixes the new instance's copy mode. The
		/// source is then registered in either case.
		/// </summary>
		internal static void OnCanCopy(ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext,
			ref CopyManagerParts copyManagerParts)
		{
			if (copyManagerParts == null || !ReferenceEquals(copyManagerParts.TargetParent, targetParent)
				|| copyManagerParts.OutDated(targetParent))
			{
				copyManagerParts = new CopyManagerParts(sourceObject, targetParent, copyContext);
			}

			copyManagerParts.OnCanCopy(sourceObject);
		}

		/// <summary>
		/// Indicates that the target parent of the current copying process.
		/// </summary>
		public ICoreObject TargetParent { get; }

		/// <summary>
		/// Builds a new list on every call, so later changes to the collected set do not show up in
		/// a result already returned.
		/// </summary>
		public IReadOnlyCollection<ICoreObject> CollectedObjects => m_CollectToCopyObjects.ToList().AsReadOnly();

		/// <summary>
		/// Null source, target parent or context throws ArgumentNullException. The timestamp taken
		/// here is the reference value that OutDated compares against. The copy mode is computed
		/// once, from the first source object only.
		/// </summary>
		private CopyManagerParts(ICoreObject sourceObject, ICoreObject targetParent, ICopyContext copyContext)
		{
			if (sourceObject == null) throw new ArgumentNullException(nameof(sourceObject));
			TargetParent = targetParent ?? throw new ArgumentNullException(nameof(targetParent));
			m_CopyContext = copyContext ?? throw new ArgumentNullException(nameof(copyContext));

			m_CollectToCopyObjects = new PEHashSet<ICoreObject>();
			m_DeletedCopyObjects = new PEHashSet<ICoreObject>();
			m_RelinkDeletedTypeLibElements = new List<KeyValuePair<ICoreObject, ICoreObject>>();
			m_PlainToCodedMapping = new Dictionary<ICoreObject, IEnumerable<ICoreObject>>();

			m_TransactionTimestamp = targetParent.Persistence.GetTimestamp();

			m_CopyMode = GetCopyMode(sourceObject, copyContext);

			// All four declared modes break without action, so only a value outside them reaches
			// the debug trace.
			switch (m_CopyMode)
			{
				case CopyMode.CopyCompleteTarget:
				case CopyMode.HandleCopy:
				case CopyMode.SkipCopy:
				case CopyMode.CopyToTypeLib:
					break;
				default:
					System.Diagnostics.Debug.WriteLine(string.Format(
						    "CopyManagerParts:: {0} ({1} in {3}) --{5}-> {2} ({4} in {6})", sourceObject.GetName(),
						    sourceObject.Id, targetParent.GetName(), sourceObject.Persistence.Name, targetParent.Id,
						    targetParent.Persistence.Name, m_CopyMode)
						);
					break;
			}
		}

		#endregion

		#region Backend

		/// <summary>
		/// Checks run in this order, and the first match wins. A project-data parent gives
		/// CopyCompleteTarget. A source whose own target is also a copy source gives
		/// CopyCompleteTarget. A parent without a target gives HandleCopy inside master copies and
		/// CopyToTypeLib elsewhere. An equal source and parent target gives SkipCopy. A library
		/// source whose target is outside master copies gives SkipCopy. Anything else gives
		/// HandleCopy. Example: copying a block into another block group of the same target yields
		/// SkipCopy.
		/// </summary>
		private CopyMode GetCopyMode(ICoreObject sourceObject, ICopyContext copyContext)
		{
			if (TargetParent.IsExactTypeOf(ProjectData.TypeId))
			{
				return CopyMode.CopyCompleteTarget;
			}

			var sourceTarget = sourceObject.GetTarget();
			if (sourceTarget != null && copyContext.IsSourceObject(sourceTarget))
			{
				return CopyMode.CopyCompleteTarget;
			}

			var target = TargetParent.GetTarget();
			if (target == null)
			{
				return TargetParent.IsInsideMasterCopies() ? CopyMode.HandleCopy : CopyMode.CopyToTypeLib;
			}

			if (sourceTarget == target)
			{
				return CopyMode.SkipCopy;
			}


			if (sourceObject.IsInsideLibaryEnvironment() && !sourceTarget.IsInsideMasterCopies())
			{
				return CopyMode.SkipCopy;
			}

			return CopyMode.HandleCopy;
		}

		#endregion

		#region CopyManagerParts

		/// <summary>
		/// A source without a user root part is not collected, but its dependent blocks still are.
		/// Because Add returns false for a duplicate, a source offered twice sets
		/// m_FirstSourceObject and registers its dependents only once.
		/// </summary>
		private void OnCanCopy(ICoreObject sourceObject)
		{
			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceRoot == null)
			{
				AddDependentFCodedBlock(sourceObject);
				return; // not related to the BlockInterface-model
			}

			if (WillBeCopied(sourceObject))
			{
				if (m_CollectToCopyObjects.Add(sourceObject))
				{
					if (m_FirstSourceObject == null)
					{
						m_FirstSourceObject = sourceObject;
					}

					AddDependentFCodedBlock(sourceObject);
				}
			}
		}

		/// <summary>
		/// Adds each dependent block that has a user root part to the collected set. Null entries
		/// and blocks without a root part are skipped. The source-to-dependents mapping is stored
		/// only when at least one block qualified, and OnDeletingBlock later uses it to drop those
		/// blocks together.
		/// </summary>
		private void AddDependentFCodedBlock(ICoreObject sourceObject)
		{
			var dependentFBlock = this.GetDependentFCodedBlock(sourceObject);
			List<ICoreObject> depFcodedBlocks = null;
			foreach (var fblockSourceObject in dependentFBlock ?? Enumerable.Empty<ICoreObject>())
			{
				ICoreObject fblock = fblockSourceObject?.GetUserRootPart();
				if (fblock != null)
				{
					m_CollectToCopyObjects.Add(fblockSourceObject);
					if (depFcodedBlocks == null)
					{
						depFcodedBlocks = new List<ICoreObject> { fblockSourceObject };
					}
					else
					{
						depFcodedBlocks.Add(fblockSourceObject);
					}
				}
			}

			if (depFcodedBlocks != null)
			{
				m_PlainToCodedMapping.Add(sourceObject, depFcodedBlocks);
			}
		}

		/// <summary>
		/// The property name depends on the mode: CopyToTypeLib reads "DependingBlockTypelib" and
		/// every other mode reads "DependingBlock". The result is null when the property is absent
		/// or when its value is not a sequence of core objects, because of the as-cast.
		/// </summary>
		private IEnumerable<ICoreObject> GetDependentFCodedBlock(ICoreObject sourceObject)
		{
			var domainPropertyName = m_CopyMode == CopyMode.CopyToTypeLib ? "DependingBlockTypelib" : "DependingBlock";
			var classifier = sourceObject.GetCommonService<Siemens.Welrator.Safety.Interfaces.IClassifier>();
			if (classifier.HasDomainProperty(sourceObject, domainPropertyName) == Siemens.Welrator.Safety.Interfaces.ClassifierResult.True)
			{
				return classifier.GetDomainPropertyValue(sourceObject, domainPropertyName) as IEnumerable<ICoreObject>;
			}

			return null;
		}

		/// <summary>
		/// Objects outside the library environment are always copied. Inside it, an object is
		/// excluded when its visible-part owner is a by-copy version object, or when the
		/// classifier's "ShallBeExcludedFromCopy" property is true.
		/// </summary>
		private static bool WillBeCopied(ICoreObject sourceObject)
		{
			if (!sourceObject.IsInsideLibaryEnvironment())
			{
				return true;
			}

			var visibleTarget = sourceObject.GetLinkedObject(CoreObject.VisiblePartInverse);
			if (visibleTarget.IsByCopyVersionObject())
			{
				return false;
			}

			var classifier = sourceObject.GetCommonService<Siemens.Welrator.Safety.Interfaces.IClassifier>();
			if ((bool)classifier.GetDomainPropertyValue(sourceObject, "ShallBeExcludedFromCopy") == true)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Returns whether the given block has changed and is out of date.
		/// </summary>
		/// <param name="block">The block to check</param>
		/// <returns>True if it is already changed and out of date.</returns>
		public bool OutDated(ICoreObject block)
		{
			// Any difference from the construction timestamp counts as outdated, not just a later
			// value.
			var isOutDated = m_TransactionTimestamp != block.Persistence.GetTimestamp();
			return isOutDated;
		}

		/// <summary>
		/// Runs from OnCopy before each copy is handled. With no stored first source it passes. A
		/// closed persistence fails it, so the caller drops the instance. Otherwise the stored
		/// source is cleared, so the comparison happens once per instance, and the check passes
		/// only when the first collected source and the current source share a target.
		/// </summary>
		private bool VerifySourceTarget(ICoreObject sourceObject)
		{
			if (m_FirstSourceObject == null)
			{
				return true;
			}

			if (!m_FirstSourceObject.Persistence.IsOpen)
			{
				return false;
			}

			var firstSource = m_FirstSourceObject;
			m_FirstSourceObject = null;
			return firstSource.GetTarget() == sourceObject.GetTarget();
		}

		/// <summary>
		/// Returns true when the run is complete and the caller should drop the instance. A
		/// collected source, or any source in CopyCompleteTarget mode, is handled here. HandleCopy
		/// only records the triple and performs the batch once nothing is left in the set. Other
		/// modes handle each object at once and finish when the set is empty. Sources that were
		/// never collected go to VerifyCopyHandling.
		/// </summary>
		private bool CopyFinished(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			if (m_CollectToCopyObjects.Remove(sourceObject) || m_CopyMode == CopyMode.CopyCompleteTarget)
			{
				if (m_CopyMode == CopyMode.HandleCopy)
				{
					RegisterRootPart(sourceObject, targetObject);
					return PerformCopyRootParts(action, copyContext);
				}
				else
				{
					HandleSpecialCopies(action, sourceObject, targetObject, copyContext);
					return m_CollectToCopyObjects.Count == 0;
				}
			}
			else
			{
				return VerifyCopyHandling(sourceObject, targetObject);
			}
		}

		/// <summary>
		/// Handles copies of objects that are not in the collected set. Objects without a user root
		/// part return false and keep the instance. Before returning, they are finalized during
		/// system-library creation, or, outside the library environment, their make data is flagged
		/// to refresh the F-block type.
		/// </summary>
		private bool VerifyCopyHandling(ICoreObject sourceObject, ICoreObject targetObject)
		{
			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceRoot == null)
			{
				if (FinalizeModelOfLongFunctions(targetObject))
				{
					return false;
				}

				if (!sourceObject.IsInsideLibaryEnvironment())
				{
					targetObject.GetAttributeSet<IMakeData>().InterfaceState |= InterfaceState.RefreshFblockType;
				}

				return false; // not related to the BlockInterface-model
			}

			// A cross-persistence copy out of the type library is ignored when it lands in master
			// copies or in the type library.
			if (!ReferenceEquals(sourceObject.Persistence, targetObject.Persistence)
				&& sourceObject.IsInsideTypeLibrary())
			{
				if (TargetParent.IsInsideMasterCopies() || targetObject.IsInsideTypeLibrary())
				{
					return false;
				}
			}

			// Any other uncollected source must have been moved to the deleted set by
			// OnDeletingBlock; if not, the can-copy hook never saw it.
			if (!m_DeletedCopyObjects.Contains(sourceObject))
			{
				throw new BlockInterfaceException(
					$"{"BlockInterface OnCopy-hook: called for object, where OnCanCopy-call was missing"}: {sourceObject.GetName()}");
			}

			return m_CollectToCopyObjects.Count == 0;
		}

		/// <summary>
		/// Runs for every mode except HandleCopy. CopyCompleteTarget stores the target id as
		/// SourceObjectID on a project target root. CopyToTypeLib either prunes an existing library
		/// root part or creates and links a new one. The remaining case needs a target root part.
		/// It adapts the block and then runs the two SkipCopy-only steps inside one copy context.
		/// </summary>
		private void HandleSpecialCopies(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			var targetRoot = targetObject.GetUserRootPart();
			if (m_CopyMode == CopyMode.CopyCompleteTarget)
			{
				if (targetRoot != null && !targetObject.IsInsideLibaryEnvironment())
				{
					targetRoot.GetRootData().SourceObjectID = targetObject.Id.ToString();
				}
			}
			else
			{
				var sourceRoot = sourceObject.GetUserRootPart();
				if (m_CopyMode == CopyMode.CopyToTypeLib && sourceRoot != null)
				{
					var versionRoot = targetObject.GetLibraryRootPart();
					if (versionRoot != null)
					{
						CleanupReferencedBlocks(versionRoot);
						return; // already existing Root-part
					}

					// create a readonly version
					var target = ModelHelper.CopyRootPartToTarget(sourceRoot, targetObject.GetTarget(), false);
					targetObject.AddLink(BlockInterfaceBaseData.CurrentInterface, target);
				}
				else if (targetRoot != null)
				{
					using (BlockInterfaceContext.InsideCopy())
					{
						AdaptToTarget(action, sourceObject, targetObject, targetRoot, copyContext);
						HandleBlockToVersionElements(sourceObject, targetObject, copyContext);
						HandleExternalsOfCodedBlocks(sourceObject, targetObject, copyContext);
					}
				}
			}
		}

		/// <summary>
		/// Unlinks each non-null referenced block from the used type-library elements of the root.
		/// A null collection leaves the root unchanged, and the using block disposes the
		/// collection.
		/// </summary>
		private static void CleanupReferencedBlocks(ICoreObject targetRoot)
		{
			using (var referencedBlocks = targetRoot.GetReferencedBlocks())
			{
				if (referencedBlocks == null)
				{
					return;
				}

				for (int i = 0; i < referencedBlocks.Count; ++i)
				{
					var verionRootRef = referencedBlocks[i];
					if (verionRootRef != null)
					{
						targetRoot.RemoveLink(InterfaceVersionRootData.UsedTypeLibElements, verionRootRef);
					}
				}
			}
		}

		/// <summary>
		/// Returns false only when system-library creation is not active, and true otherwise, even
		/// when the target is outside master copies. For a master-copy target it replaces the
		/// library root part with a user copy: unlink, copy, link as the current interface, clear
		/// the obtain flag, then delete the old read-only root.
		/// </summary>
		private static bool FinalizeModelOfLongFunctions(ICoreObject targetObject)
		{
			if (!BlockInterfaceContext.IsCreateSysLibActive)
			{
				return false;
			}

			if (targetObject.IsInsideMasterCopies())
			{
				var readOnlyRoot = targetObject.GetLibraryRootPart();
				targetObject.RemoveLink(BlockInterfaceBaseData.CurrentLibraryInterface, readOnlyRoot);
				var userRoot = ModelHelper.CopyRootPartToTarget(readOnlyRoot, targetObject.GetTarget(), false);
				targetObject.AddLink(BlockInterfaceBaseData.CurrentInterface, userRoot);
				// reset BlockInterfaceObtainNeededForSource()-flag
				userRoot.GetRootData().Context &= ~InterfaceContext.BlockInterfaceObtainNeededForSource;
				readOnlyRoot.Delete();
			}

			return true;
		}

		/// <summary>
		/// Returns true when the caller should drop the instance. An outdated object or a source in
		/// a closed persistence ends the run. A type-library element without a library root part
		/// changes nothing. When the deleted object is the copy of a collected source, that source
		/// and its dependents move to the deleted set. A relink partner is then recorded, and the
		/// batch is attempted with Update. The loop returns right after Remove, so the set is never
		/// enumerated after it is modified.
		/// </summary>
		private bool OnDeletingBlock(ICoreObject objectToDelete, bool isTypeLibElement)
		{
			if (OutDated(objectToDelete))
			{
				return true; // can be ignored, because the objects are to be deleted anyway
			}

			if (isTypeLibElement && objectToDelete.GetLibraryRootPart() == null)
			{
				return false; // nothing to do
			}

			foreach (var sourceObject in m_CollectToCopyObjects)
			{
				if (!sourceObject.Persistence.IsOpen)
				{
					return true;
				}

				if (m_CopyContext.GetCopy(sourceObject) == objectToDelete)
				{
					m_CollectToCopyObjects.Remove(sourceObject);
					m_DeletedCopyObjects.Add(sourceObject);
					var dependentFBlock = this.GetDependentFCodedBlock(sourceObject);
					foreach (var depFblockSource in dependentFBlock ?? Enumerable.Empty<ICoreObject>())
					{
						if (depFblockSource != null)
						{
							m_CollectToCopyObjects.Remove(depFblockSource);
							m_DeletedCopyObjects.Add(depFblockSource);
						}
					}

					RegisterRootPartOfDeletedTypeLibElements(objectToDelete, sourceObject);
					return PerformCopyRootParts(Action.Update, m_CopyContext);
				}
			}

			// Es konnte jemand beim Kopieren sterben mit im Kontext der coded FB
			foreach (var keyValue in m_PlainToCodedMapping)
			{
				// This second pass covers sources that have dependent blocks. It drops the
				// source's registered triple, if there is one, marks the source and each dependent
				// block as deleted, and retries the batch.
				var sourceObject = keyValue.Key;
				if (!sourceObject.Persistence.IsOpen)
				{
					return true;
				}

				if (m_CopyContext.GetCopy(sourceObject) == objectToDelete)
				{
					var sourceRootPart = sourceObject.GetUserRootPart();
					if (sourceRootPart != null && m_RootsToCopy != null)
					{
						if (m_RootsToCopy.Remove(sourceRootPart))
						{
							m_SourceObjects.Remove(sourceObject);
							m_TargetObjects.Remove(objectToDelete);
						}
					}

					m_DeletedCopyObjects.Add(sourceObject);
					foreach (var fcBlock in keyValue.Value)
					{
						if (fcBlock != null)
						{
							m_CollectToCopyObjects.Remove(fcBlock);
							m_DeletedCopyObjects.Add(fcBlock);
						}
					}

					return PerformCopyRootParts(Action.Update, m_CopyContext);
				}
			}

			return false;
		}

		/// <summary>
		/// Records at most one pair, taken while walking the deleted element's users from last to
		/// first. The pair is the source's user root and the first user other than the deleted
		/// object that sits in the same target. RelinkRootsOfDeletedTypeLibElements later hands
		/// that root's copy to this user.
		/// </summary>
		private void RegisterRootPartOfDeletedTypeLibElements(ICoreObject objectToDelete, ICoreObject sourceObject)
		{
			var sourceElement = objectToDelete.GetLibraryRootPart();
			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceElement == null || sourceRoot == null)
			{
				return;
			}

			var sourceTarget = objectToDelete.GetTarget();

			using (var usedByCollection =
				sourceElement.GetLinkedObjects(InterfaceVersionRootData.UsedByLibraryBlocks,
					GetLinkedObjectsFlags.IncludeLinkedObjectsOfBroken))
			{
				int i = usedByCollection.Count;
				while (--i >= 0)
				{
					ICoreObject anchor = usedByCollection[i];
					if (anchor == objectToDelete)
					{
						continue;
					}

					if (anchor.GetTarget() == sourceTarget)
					{
						m_RelinkDeletedTypeLibElements.Add(Misc.MakePair(sourceRoot, anchor));
						return;
					}
				}
			}
		}

		/// <summary>
		/// The three lists are created on first use and stay parallel, so index i in each describes
		/// one copy. The current source was already removed from the set, hence the +1. Example:
		/// with 3 sources still pending, each list starts with capacity 4.
		/// </summary>
		private void RegisterRootPart(ICoreObject sourceObject, ICoreObject targetObject)
		{
			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceRoot == null)
			{
				return; // not related to the BlockInterface-model
			}

			if (m_RootsToCopy == null)
			{
				var count = m_CollectToCopyObjects.Count + 1; // InboundCallerList may change m_CollectToCopyObjects
				m_RootsToCopy = new List<ICoreObject>(count);
				m_SourceObjects = new List<ICoreObject>(count);
				m_TargetObjects = new List<ICoreObject>(count);
			}

			m_RootsToCopy.Add(sourceRoot);
			m_SourceObjects.Add(sourceObject);
			m_TargetObjects.Add(targetObject);
		}

		/// <summary>
		/// Returns false while collected sources remain, which keeps the batch waiting. It returns
		/// true when nothing was registered, when every registered target was deleted, or after the
		/// copy. The target of the first target block becomes the destination for all roots.
		/// </summary>
		private bool PerformCopyRootParts(Action action, ICopyContext copyContext)
		{
			if (m_CollectToCopyObjects.Count != 0)
			{
				return false;
			}

			if (m_RootsToCopy == null)
			{
				return true; // nothing was copied
			}

			RemoveDeletedTargetBlocks();
			if (m_RootsToCopy.Count == 0)
			{
				return true;
			}

			// The code treats copiedRoots as parallel to toCopy. Because the registered roots
			// occupy the first m_RootsToCopy.Count slots, copiedRoots[i] belongs to triple i.
			var destTarget = m_TargetObjects[0].GetTarget();
			var toCopy = CollectPartsToCopy(destTarget);
			// copy the parts (although they already exist, but we have to get the correct ICopyContext)
			var container = destTarget.GetPartContainer();
			var context = container.Context;
			var relation = context.Meta.GetRelation(BlockInterfaceContainerBase.InterfaceParts);
			var copiedRoots = context.CopyObjects(toCopy, container, relation);
			for (int i = 0; i < m_RootsToCopy.Count; ++i)
			{
				var target = copiedRoots[i];
				var targetObject = m_TargetObjects[i];
				targetObject.AddLink(BlockInterfaceBaseData.CurrentInterface, target);
				// Only roots that have a linked block make their copy a version element of the
				// target block.
				if (m_RootsToCopy[i].GetLinkedBlock() != null)
				{
					targetObject.AddLink(BlockInterfaceBaseData.BlockToVersionElements, target);
				}

				// register the needed version elements that where not yet available in the toCopy list
				foreach (var external in target.EnumerateAllExternals())
				{
					// Externals of the copy that no block owns yet are attached to the block that
					// uses them.
					if (!external.HasLinks(InterfaceVersionRootData.VersionElementToBlock))
					{
						var usedByBlock = external.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
						usedByBlock?.AddLink(BlockInterfaceBaseData.BlockToVersionElements, external);
					}
				}

				// Each target is adapted only after its copied root is linked, because
				// AdaptToTarget reads the target's interface.
				using (BlockInterfaceContext.InsideCopy())
				{
					AdaptToTarget(action, m_SourceObjects[i], targetObject, target, copyContext);
				}
			}

			RelinkRootsOfDeletedTypeLibElements(toCopy, copiedRoots);
			return true;
		}

		/// <summary>
		/// Applies only when the source snapshot's providing offsets come from the system library
		/// and the target has none. The target snapshot then gets the first used part of the target
		/// root part as its providing offsets.
		/// </summary>
		private static void RecreateMissingProvidingOffsetsForSnapshot(ICoreObject sourceBlock, ICoreObject targetBlock)
		{
			var sourcePo = GetProvidingOffsetsFromSnapshot(sourceBlock);
			if (sourcePo == null || !sourcePo.IsRootFromSysLib())
			{
				return;
			}

			if (GetProvidingOffsetsFromSnapshot(targetBlock) != null)
			{
				return;
			}

			var target = targetBlock.GetRootPart();
			var toProvideOffsets = target.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts);
			var targetSnapshot = targetBlock.GetLinkedObject(DataBlockData.SnapshotData);
			targetSnapshot.AddLink(SnapshotData.ProvidingOffsets, toProvideOffsets);
			return;
		}

		/// <summary>
		/// Returns null for objects that are not data blocks, for a missing snapshot, or for a
		/// snapshot without providing offsets.
		/// </summary>
		private static ICoreObject GetProvidingOffsetsFromSnapshot(ICoreObject block)
		{
			if (!block.IsTypeOf(DataBlockData.FullName))
			{
				return null;
			}

			var snapshot = block.GetLinkedObject(DataBlockData.SnapshotData);
			if (snapshot == null)
			{
				return null;
			}

			var po = snapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
			return po;
		}

		/// <summary>
		/// Within one target, the registered roots alone are copied. Across targets, sub-parts and
		/// snapshot providing offsets that live in the source target are added. The source target
		/// is taken from the first source object only. The visited set is seeded with the
		/// registered roots, which prevents duplicates and recursion loops. Example: 2 roots and 3
		/// extra parts give an array of 5, with the roots at indices 0 and 1.
		/// </summary>
		private ICoreObject[] CollectPartsToCopy(ICoreObject destTarget)
		{
			var sourceTarget = m_SourceObjects[0].GetTarget();
			if (sourceTarget == destTarget)
			{
				// check for CSharedDB (where version element are used in LAST)
				return m_RootsToCopy.ToArray();
			}

			var collected = new PEHashSet<ICoreObject>(m_RootsToCopy.Count * 2);
			collected.AddRange(m_RootsToCopy);
			var rootsToCopy = new PEHashSet<ICoreObject>(m_RootsToCopy.Count * 2);
			foreach (var sourceRoot in m_RootsToCopy)
			{
				CollectSubParts(sourceRoot, sourceTarget, rootsToCopy, collected);
			}

			foreach (var sourceObject in m_SourceObjects)
			{
				var providingOffsets = GetProvidingOffsetsFromSnapshot(sourceObject);
				// Add rejects offsets already seen. Only offsets in the source target are copied,
				// together with their own sub-parts.
				if (providingOffsets != null && collected.Add(providingOffsets))
				{
					var poTarget = providingOffsets.GetTarget();
					if (sourceTarget == poTarget)
					{
						rootsToCopy.Add(providingOffsets);
						CollectSubParts(providingOffsets, sourceTarget, rootsToCopy, collected);
					}
				}
			}

			var toCopy = new ICoreObject[m_RootsToCopy.Count + rootsToCopy.Count];
			int index = -1;
			foreach (var root in m_RootsToCopy)
			{
				toCopy[++index] = root;
			}

			foreach (var toCopyObject in rootsToCopy)
			{
				toCopy[++index] = toCopyObject;
			}

			return toCopy;
		}

		/// <summary>
		/// Here toCopy receives the caller's extra parts and roots is the caller's visited set.
		/// Version roots are marked visited whatever their target, but only those in the source
		/// target are copied and walked further. Other parts in the source target are added without
		/// recursion.
		/// </summary>
		private static void CollectSubParts(ICoreObject sourceRoot, ICoreObject sourceTarget,
			PEHashSet<ICoreObject> toCopy, PEHashSet<ICoreObject> roots)
		{
			// Collect UsedParts which uses the same PoTypes/PoVariables
			foreach (var subPart in sourceRoot.EnumerateLinkedObjects(InterfaceVersionRootData.UsedParts, false))
			{
				if (subPart.IsExactTypeOf(InterfaceVersionRootData.TypeId))
				{
					if (roots.Add(subPart) && sourceTarget == subPart.GetTarget())
					{
						toCopy.Add(subPart);
						CollectSubParts(subPart, sourceTarget, toCopy, roots); // transitive
					}
				}
				else if (sourceTarget == subPart.GetTarget())
				{
					toCopy.Add(subPart);
				}
			}
		}

		/// <summary>
		/// Walks backwards so RemoveAt does not shift entries still to be checked. It removes the
		/// same index from all three lists to keep them aligned.
		/// </summary>
		private void RemoveDeletedTargetBlocks()
		{
			int index = m_TargetObjects.Count;
			while (--index >= 0)
			{
				if (m_TargetObjects[index].IsDeleted)
				{
					m_TargetObjects.RemoveAt(index);
					m_SourceObjects.RemoveAt(index);
					m_RootsToCopy.RemoveAt(index);
				}
			}
		}

		/// <summary>
		/// Targets in master copies only get their providing offsets restored and the type-library
		/// handling, and other library targets are left untouched. Project targets get full
		/// adaptation: version handling, trace ids, business-logic reset and name, OB and sequence
		/// handling for non-IDB roots. The copy hook, the master-copy consistency check and
		/// snapshot validation follow. checkNameChange is false only for same-target copies from
		/// HandleSpecialCopyCases.
		/// </summary>
		private static void AdaptToTarget(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICoreObject targetRoot, ICopyContext copyContext, bool checkNameChange = true)
		{
			if (targetObject.IsInsideMasterCopies())
			{
				RecreateMissingProvidingOffsetsForSnapshot(sourceObject, targetObject);
				InterfaceModelHelper.HandleTypeLibraryInsideMasterCopy(sourceObject, targetObject, targetRoot);
				return;
			}

			if (targetObject.IsInsideLibaryEnvironment())
			{
				return;
			}

			InterfaceModelHelper.HandleBlockInterfaceVersion(sourceObject, targetObject, targetRoot);

			bool isIdb = targetRoot.IsRootOfIDB();

			// A changed context resets the tracking guids. Otherwise only a non-IDB root records
			// the target id as SourceObjectID.
			if (ContextHasChanged(sourceObject, targetObject, copyContext))
			{
				TrackingGuidManager.ResetTrackingGuidInsideCopy(targetRoot, targetObject, isIdb, copyContext);
			}
			else
				// store a trace guid -> important for offline/online relation ship
				if (!isIdb)
				{
					targetRoot.GetRootData().SourceObjectID = targetObject.Id.ToString();
				}

			targetObject.ResetBusinessLogic("BlockInterface.Factory");

			var targetDecl = targetObject.GetBlockInterface<Declaration>();
			IGeneralBlockSourceData sourceData = targetObject.GetAttributeSet<IGeneralBlockSourceData>();
			var isMasterCopy = sourceData.TargetGroup == Siemens.Welrator.Lang.Model.Blocks.TargetGroup.MasterCopy;

			if (!isIdb)
			{
				if (checkNameChange)
				{
					if (targetRoot.GetCoreAttributes().IsConstant)
					{
						if (targetObject.GetName() != sourceObject.GetName())
						{
							((IBLBlockInterfaceInternal)targetDecl).NotifyNameChanged(false);
						}
					}
				}

				if (isMasterCopy && sourceData.BlockType == BlockType.Organization)
				{
					SwitchStandardOptimizedHelper.OnCopyOB(targetDecl, sourceObject);
				}

				XmlPartUtility.ResortIntoMakeSequenceWhenTRefResolved(targetDecl, targetRoot);
			}

			// Passing !isMasterCopy as isClassic means the client hook runs only when the source
			// data's target group is MasterCopy.
			ExecuteCopyHook(action, sourceObject, targetObject, copyContext, !isMasterCopy);
			HandleInconsistentMasterCopies(sourceObject, targetDecl, isIdb);
			ValidateSnapshotData(sourceObject, targetDecl);
		}

		/// <summary>
		/// Pairs whose root was not part of toCopy are skipped. For the others, the copied element
		/// loses its owner links and is attached to the recorded user block.
		/// </summary>
		private void RelinkRootsOfDeletedTypeLibElements(ICoreObject[] toCopy, ICoreObject[] copiedRoots)
		{
			foreach (var pair in m_RelinkDeletedTypeLibElements)
			{
				int foundAt = Array.IndexOf(toCopy, pair.Key);
				if (foundAt != -1)
				{
					var copiedElement = copiedRoots[foundAt];
					copiedElement.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
					pair.Value.AddLink(BlockInterfaceBaseData.BlockToVersionElements, copiedElement);
				}
			}
		}

		/// <summary>
		/// SkipCopy only. It visits each version element of the source other than its own root.
		/// When a block using that element is itself being copied, the element is cloned once, the
		/// clone is assigned to the target block, and the clone is shared by every such using
		/// version.
		/// </summary>
		private void HandleBlockToVersionElements(ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			if (m_CopyMode != CopyMode.SkipCopy)
			{
				return;
			}

			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceRoot == null)
			{
				return;
			}

			foreach (var sourcePart in sourceObject.EnumerateAllVersionElements())
			{
				if (sourcePart == sourceRoot)
				{
					continue;
				}

				ICoreObject toAdapt = null;
				foreach (var usedVersionRoot in sourcePart.EnumerateLinkedObjects(
					         InterfaceVersionRootData.UsedByVersions,
					         false))
				{
					var usedBlock =
						usedVersionRoot.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
					if (usedBlock != null && copyContext.IsCopyObject(usedBlock))
					{
						// lazy copy
						if (toAdapt == null)
						{
							toAdapt = sourcePart.GetParent().CopyObject(sourcePart);
							toAdapt.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
							toAdapt.AddLink(InterfaceVersionRootData.VersionElementToBlock, targetObject);
						}

						usedVersionRoot.ReplaceSubPart(sourcePart, toAdapt, true);
					}
				}
			}
		}

		/// <summary>
		/// SkipCopy only, for same-target copies of blocks whose "CodedFBlock" property is true.
		/// Target and source parts are paired by index. A version-root part that differs from the
		/// source part and has no linked block is handled only when its using block is being
		/// copied. That part is then replaced by a clone of the source part, owned by that using
		/// block.
		/// </summary>
		private void HandleExternalsOfCodedBlocks(ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			if (m_CopyMode != CopyMode.SkipCopy)
			{
				return;
			}

			if (sourceObject.GetTarget() != targetObject.GetTarget())
			{
				return;
			}

			var targetRoot = targetObject.GetUserRootPart();
			if (targetRoot == null)
			{
				return;
			}

			var classifier = sourceObject.GetCommonService<Siemens.Welrator.Safety.Interfaces.IClassifier>();
			if (classifier.HasDomainProperty(sourceObject, "CodedFBlock") !=
				Siemens.Welrator.Safety.Interfaces.ClassifierResult.True
				|| !(bool)classifier.GetDomainPropertyValue(sourceObject, "CodedFBlock")
			)
			{
				return;
			}

			var sourceRoot = sourceObject.GetUserRootPart();
			if (sourceRoot == null)
			{
				return;
			}

			using (var targetRootParts = targetRoot.GetParts())
			using (var sourceRootParts = sourceRoot.GetParts())
			{
				ICoreObject parent = null;
				for (int i = 0; i < targetRootParts.Count; ++i)
				{
					var targetRootPart = targetRootParts[i];
					if (targetRootPart == null || !targetRootPart.IsExactTypeOf(InterfaceVersionRootData.TypeId))
					{
						continue;
					}

					var sourceRootPart = sourceRootParts[i];
					if (sourceRootPart == targetRootPart || targetRootPart.GetLinkedBlock() != null)
					{
						continue;
					}

					var sourceExternBlock = targetRootPart.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
					if (sourceExternBlock == null || !copyContext.IsCopyObject(sourceExternBlock))
					{
						continue;
					}

					// lazy copy
					if (parent == null)
					{
						parent = targetRoot.GetParent();
					}

					var adaptedRoot = parent.CopyObject(sourceRootPart);
					adaptedRoot.RemoveLinks(InterfaceVersionRootData.VersionElementToBlock);
					adaptedRoot.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceExternBlock);
					targetRootParts[i] = adaptedRoot;
				}
			}
		}

		/// <summary>
		/// Acts only on sources in master copies. An IDB whose UDT is missing is deleted, and any
		/// other block is forced to rebuild.
		/// </summary>
		private static void HandleInconsistentMasterCopies(ICoreObject sourceObject, Declaration targetDecl,
			bool isIdb)
		{
			if (!sourceObject.IsInsideMasterCopies())
			{
				return;
			}

			if (isIdb)
			{
				DeleteInconsistentIdbMasterCopy(targetDecl);
				return;
			}

			ForceUpdateOfInconsistentMasterCopy(targetDecl);
		}

		/// <summary>
		/// A null sub-part on any external type reference marks the copy as based on a missing UDT.
		/// The block is then made to recompute: offsets invalid, make level complete, version root,
		/// type info and F-block type refreshed.
		/// </summary>
		private static void ForceUpdateOfInconsistentMasterCopy(Declaration targetDecl)
		{
			var externTypes = targetDecl.StorageManager.ExternalTypeInstanceManager.ExternalTypes;
			bool isInBaseUdtCopy = externTypes.Any(externalTypeRef => externalTypeRef.SubPart == null);
			if (isInBaseUdtCopy)
			{
				var targetMakeData = targetDecl.CoreObject.GetAttributeSet<IMakeData>();
				targetMakeData.OffsetsValid = false;
				targetMakeData.Level |= MakeLevel.Complete;
				targetMakeData.InterfaceState |= InterfaceState.RefreshVersionRootAndTypeInfo |
				                                 InterfaceState.RefreshFblockType;
			}
		}

		/// <summary>
		/// Looks for a used part whose object type matches the root's. If there is none, it logs
		/// and deletes the block, or its enclosing library master copy. Already deleted objects are
		/// skipped.
		/// </summary>
		private static void DeleteInconsistentIdbMasterCopy(Declaration targetDecl)
		{
			var targetRoot = targetDecl.StorageManager.RealRootObject;
			var idbBasedOnUdt = targetRoot.GetFirstLinkedObject(InterfaceVersionRootData.UsedParts,
				new[] { targetRoot.GetObjectType().Id });
			if (idbBasedOnUdt == null)
			{
				BlockInterfaceFeedback.Log(targetDecl.WorkingContext, "MsgBlockCannotBeCopied",
					new[] { targetDecl.Name });
				var toDelete = targetDecl.CoreObject;
				var environment = toDelete.GetEnvironment();
				if (environment.IsExactTypeOf(LibraryMasterCopyData.TypeId))
				{
					toDelete = environment;
				}

				if (!toDelete.IsDeleted)
				{
					toDelete.Delete();
				}
			}
		}

		/// <summary>
		/// Create actions never count as a change. Otherwise a source without a target, or with a
		/// different target than the copy, counts as changed.
		/// </summary>
		private static bool ContextHasChanged(ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			if (copyContext.Action == Action.Create)
			{
				return false;
			}

			var sourceTarget = sourceObject.GetTarget();
			return sourceTarget == null || sourceTarget != targetObject.GetTarget();
		}

		/// <summary>
		/// The client hook runs only for non-classic copies whose target is exactly a technological
		/// data block.
		/// </summary>
		private static void ExecuteCopyHook(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext, bool isClassic)
		{
			if (isClassic)
			{
				return;
			}

			if (!targetObject.IsExactTypeOf(TechnologicalDataBlockData.TypeId))
			{
				return;
			}

			var tBlockService = (IBlockServiceInternal)targetObject.GetCommonService<IBlockService>();
			tBlockService.ExecuteClientCopyHook(action, sourceObject, targetObject, copyContext);
		}

		/// <summary>
		/// Acts only on data blocks that have a snapshot. For the same PLC family, existing
		/// providing offsets are kept. A library block or IDB whose interface part has no target
		/// gets that part linked instead. Every other case deletes the snapshot and releases its
		/// offsets. Example: a differing PLC family deletes the snapshot even when offsets exist.
		/// </summary>
		private static void ValidateSnapshotData(ICoreObject sourceObject, Declaration targetDecl)
		{
			if (!targetDecl.IsDB)
			{
				return;
			}

			var targetSnapshot = targetDecl.CoreObject.GetLinkedObject(DataBlockData.SnapshotData);
			if (targetSnapshot == null)
			{
				return;
			}

			var targetProvidingOffsets = targetSnapshot.GetLinkedObject(SnapshotData.ProvidingOffsets);
			var sourceDb = sourceObject.GetBlockInterface<Declaration>();
			if (targetDecl.PlcFamily == sourceDb.PlcFamily)
			{
				if (targetProvidingOffsets != null)
				{
					return;
				}

				if (targetDecl.IsLibraryBlockOrIDB)
				{
					// Master copy with ProvideOffsets -> missing ProvideOffsets -> create new one
					var interfacePart = targetDecl.RootPart.PartCoreObject;
					if (interfacePart.GetTarget() == null)
					{
						targetSnapshot.AddLink(SnapshotData.ProvidingOffsets, interfacePart);
						return;
					}
				}
			}

			// Snapshot not valid anymore (no PLC type) ==> Snapshot deleted
			targetSnapshot.Delete();
			if (targetProvidingOffsets != null)
			{
				VersionElementWorkflowHandler.Instance.ReleaseVersionElement(targetProvidingOffsets);
			}
		}
		#endregion Backend

		#region De/-Initialize

		/// <summary>
		/// The instance is discarded first when the target check fails or the target's timestamp
		/// changed; OutDated runs only if the check passed. Without an instance, the object is
		/// handled on its own.
		/// </summary>
		public static void OnCopy(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext, ref CopyManagerParts copyManagerParts)
		{
			if (copyManagerParts != null)
			{
				if (!copyManagerParts.VerifySourceTarget(sourceObject) || copyManagerParts.OutDated(targetObject))
				{
					copyManagerParts = null; // reinitialize in next step
				}
			}

			if (copyManagerParts == null)
			{
				HandleSpecialCopyCases(action, sourceObject, targetObject, copyContext);
				return;
			}

			if (copyManagerParts.CopyFinished(action, sourceObject, targetObject, copyContext))
			{
				copyManagerParts = null; // end copying, reinitialize in next step
			}
		}

		/// <summary>
		/// Objects without a user root part are ignored. A same-target copy is adapted at once
		/// without the name check. When the target's target is itself being copied, only
		/// SourceObjectID and master-copy consistency are handled. This branch is skipped when a
		/// project source moves into master copies. Any other object gets a one-off instance with
		/// the target object as its parent, and its empty set lets the batch run immediately.
		/// </summary>
		private static void HandleSpecialCopyCases(Action action, ICoreObject sourceObject, ICoreObject targetObject,
			ICopyContext copyContext)
		{
			if (sourceObject.GetUserRootPart() != null)
			{
				var sourceTarget = sourceObject.GetTarget();
				var targetTarget = targetObject.GetTarget();
				if (sourceTarget == targetTarget)
				{
					var targetRoot = targetObject.GetUserRootPart();
					AdaptToTarget(action, sourceObject, targetObject, targetRoot, copyContext, false);
					return;
				}

				if (targetTarget != null && copyContext.IsCopyObject(targetTarget))
				{
					if (!targetTarget.IsInsideMasterCopies() || sourceTarget.IsInsideMasterCopies())
					{
						var targetRoot = targetObject.GetUserRootPart();
						// allow inter project move
						if (targetRoot != null)
						{
							targetRoot.GetRootData().SourceObjectID = targetObject.Id.ToString();
						}

						// we can't use IBlockService.ExecuteClientCopyHook() here because we need inter-project formatter-API
						// hence: the copy manager reinitializes and calculates all-things-to-copy again,
						// but this time in the targets context 
						if (sourceTarget.IsInsideMasterCopies())
						{
							var targetDecl = targetObject.GetBlockInterface<Declaration>();
							HandleInconsistentMasterCopies(sourceObject, targetDecl, targetDecl.IsInstanceDB);
						}

						return;
					}
				}

				var csm = new CopyManagerParts(sourceObject, targetObject, copyContext);
				csm.RegisterRootPart(sourceObject, targetObject);
				csm.PerformCopyRootParts(action, copyContext);
			}
		}

		/// <summary>
		/// Without an instance nothing happens; otherwise the instance is dropped when its handler
		/// reports the run as ended.
		/// </summary>
		public static void OnDeletingBlock(ICoreObject objectToDelete, ref CopyManagerParts copyManagerParts,
			bool isTypeLibElement = true)
		{
			if (copyManagerParts != null // no copy in process
				&& copyManagerParts.OnDeletingBlock(objectToDelete, isTypeLibElement))
			{
				copyManagerParts = null; // finished the copy process which was aborted, reinitialize in next step
			}
		}
		#endregion De/-Initialize

		/// <summary>
		/// The enum type CopyMode contains all valid copy modes.
		/// </summary>
		private enum CopyMode : byte
		{
			/// <summary>
			/// Indicates the copy mode for handled copy operations.
			/// </summary>
			HandleCopy = 0,
			/// <summary>
			/// Indicates the copy mode to copy a complete target.
			/// </summary>
			CopyCompleteTarget,
			/// <summary>
			/// Indicates the copy mode to skip copy operations.
			/// </summary>
			SkipCopy,
			/// <summary>
			/// Indicates the copy mode to copy to type lib.
			/// </summary>
			CopyToTypeLib
		};

		#region Bookkeeping

		/// <summary>
		/// The context of the current copy process.
		/// </summary>
		private readonly ICopyContext m_CopyContext;

		/// <summary>
		/// The collection of objects collected until now.
		/// </summary>
		private readonly PEHashSet<ICoreObject> m_CollectToCopyObjects;

		/// <summary>
		/// The collection of objects collected by the OnCanCopy-hook and then deleted by Recreate in the OnCopy-hook
		/// </summary>
		private readonly PEHashSet<ICoreObject> m_DeletedCopyObjects;

		/// <summary>
		/// The collection of types libs to be known on deleting block
		/// </summary>
		private readonly List<KeyValuePair<ICoreObject, ICoreObject>> m_RelinkDeletedTypeLibElements;

		/// <summary>
		/// The dictionary of plain functions which depend on a coded FB.
		/// </summary>
		private readonly IDictionary<ICoreObject, IEnumerable<ICoreObject>> m_PlainToCodedMapping;

		/// <summary>
		/// The current copy mode.
		/// </summary>
		private readonly CopyMode m_CopyMode;

		/// <summary>
		/// Set by the first collected source and cleared by the first VerifySourceTarget that
		/// compares it.
		/// </summary>
		private ICoreObject m_FirstSourceObject;

		/// <summary>
		/// Null until the first RegisterRootPart. Entry i here, in m_SourceObjects and in
		/// m_TargetObjects always refer to the same copy.
		/// </summary>
		private List<ICoreObject> m_RootsToCopy;

		private List<ICoreObject> m_SourceObjects;

		private List<ICoreObject> m_TargetObjects;

		/// <summary>
		/// Persistence timestamp of the target parent at construction, the reference for OutDated.
		/// </summary>
		private readonly DateTime m_TransactionTimestamp;

		#endregion Bookkeeping
	}
}
