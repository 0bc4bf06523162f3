/*
 * Grades one interface version root as Valid, Invalid or Ignore by looking at its link to a block,
 * its block-usage relation and the versions that use it. Valid roots are kept, Invalid roots are
 * deleted by the caller, and Ignore leaves the root untouched and uncounted. When repair is on,
 * some checks also change links: they remove a self-reference, remove or redirect a wrong block
 * link, or create a missing target block. The flags are fixed at construction, and the block
 * relation to test is derived from whether the container is a library container.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
    internal class CheckAndRepairRootLinkedToBlock : ICheckAndRepairRootLinkedToBlock
    {
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;

        /// <summary>
        /// The logger to log inconsistencies and problems.
        /// </summary>
        private IPartConsistencyLogger Logger { get; }

        /// <summary>
        /// true if the class shall repair inconsistencies otherwise false.
        /// </summary>
        private bool Repair { get; }

        /// <summary>
        /// true if the class shall handle the local data upgrade.
        /// </summary>
        private bool LocalDataUpgradeActive { get; }

        /// <summary>
        /// true if the object defintion is InterfaceVersionRoot_Libraries; false if the object definition is InterfaceVersionRoot__.
        /// </summary>
        private bool IsLibraryContainer { get; }

        /// <summary>
        /// true if the part container is inside a master copy; otherwise false.
        /// </summary>
        private bool InsideMasterCopies { get; }

        /// <summary>
        /// The type of relation to the block.
        /// </summary>
        private RelationId BlockRelation { get; }

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper
            ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper
            ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairRootLinkedToBlock"/> class.
        /// </summary>
        /// <param name="consistencyLogger">The logger.</param>
        /// <param name="repair">true to repair inconsistencies otherwise false.</param>
        /// <param name="localDataUpgradeActive">true to handle the local data upgrade otherwise false.</param>
        /// <param name="isLibraryContainer">true to indicate whether the container is a library container.</param>
        /// <param name="insideMasterCopies">true to indicate whether the container is inside a master copy.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The CheckAndRepairPartContainerServiceProvider.</param>
        /// <exception cref="T:System.ArgumentNullException"></exception>
        internal CheckAndRepairRootLinkedToBlock(
            IPartConsistencyLogger consistencyLogger,
            bool repair,
            bool localDataUpgradeActive,
            bool isLibraryContainer,
            bool insideMasterCopies,
            ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
            m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            Repair = repair;
            LocalDataUpgradeActive = localDataUpgradeActive;
            IsLibraryContainer = isLibraryContainer;
            InsideMasterCopies = insideMasterCopies;
            // Library roots are checked against the library-block usage relation and other roots
            // against the plain block usage relation; GetRootPartState tests this relation to
            // decide whether a root is in use.
            BlockRelation =
                IsLibraryContainer ?
                    InterfaceVersionRootData.UsedByLibraryBlocks
                    : InterfaceVersionRootData.UsedByBlock;
        }

        /// <summary>
        /// Gets the state of the part.
        /// </summary>
        /// <param name="rootPart">The root part.</param>
        /// <returns>The part state which indicates possible inconsistencies.</returns>
        public PartState GetRootPartState(ICoreObject rootPart)
        {
            // The block that the root points at through its version-element link, or null when
            // there is none.
            var linkedBlock = CoreObjectExtensionWrapper.GetLinkedBlock(rootPart);

            if (linkedBlock != null)
            {
                // In a library container a direct block link is unexpected; only repair together
                // with local data upgrade removes it and continues grading, otherwise the root is
                // logged and ignored.
                if (IsLibraryContainer)
                {
                    if (Repair
                        && LocalDataUpgradeActive)
                    {
                        rootPart.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);
                    }
                    else
                    {
                        Logger.LogLinkInsideTargetContainer(rootPart, " - link VersionElementToBlock", false);
                        return PartState.Ignore;
                    }
                }
                else
                {
                    // Outside library containers the link is checked in detail; any result other
                    // than Valid is returned at once.
                    var stateVersionElementToBlock = CheckVersionElementToBlock(rootPart, linkedBlock);
                    if (stateVersionElementToBlock != PartState.Valid)
                    {
                        return stateVersionElementToBlock;
                    }
                }
            }

            // A root still used by a block through the relation chosen in the constructor is
            // always Valid.
            if (CoreObjectExtensionWrapper.HasLinks(rootPart, BlockRelation))
            {
                return PartState.Valid;
            }

            if (IsLibraryContainer
                && CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions))
            {
                return PartState.Valid;
            }

            // In repair mode this call may first remove a self-reference, so a root whose only
            // user is itself becomes Invalid.
            if (!IsUsedByOtherVersions(rootPart))
            {
                return PartState.Invalid;
            }

            var rootContext = InterfaceObjectWrapper.GetRootContext(rootPart);

            // Snapshot roots and snapshot views that lie inside master copies are kept even
            // without a block.
            if (InterfaceModelHelper.HasAny(rootContext, InterfaceContext.Snapshot | InterfaceContext.ViewOfSnapshot)
                && CoreObjectExtensionWrapper.IsInsideMasterCopies(rootPart))
            {
                return PartState.Valid;
            }

            if (LocalDataUpgradeActive
                && InterfaceModelHelper.Has(rootContext, InterfaceContext.ProtectedPart))
            {
                return PartState.Valid;
            }

            // From here each user of the root is examined, and the first user that is not skipped
            // decides the result.
            var listOfProblematicObjects = CoreObjectExtensionWrapper.EnumerateLinkedObjects(rootPart, InterfaceVersionRootData.UsedByVersions);

            foreach (var part in listOfProblematicObjects)
            {
                //// NOTE: Siemens.Simatic.Lang.CR017160, check for all relations from version roots
                if (InterfaceObjectWrapper.GetPartKind(part) == InterfacePartKind.Version)
                {
                    continue;
                }

                // A root that is not a draft and has any user of another kind is Invalid.
                if (!InterfaceModelHelper.Has(rootContext, InterfaceContext.Draft))
                {
                    return PartState.Invalid;
                }

                // Inside master copies, a user that points to a block but is not used by one is
                // skipped.
                if (InsideMasterCopies
                    && part.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock) != null
                    && part.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) == null)
                {
                    continue;
                }

                // Every other user makes the root Ignore; the missing block link is logged only
                // when no local data upgrade is running.
                if (!LocalDataUpgradeActive)
                {
                    Logger.LogLinkInsideTargetContainer(rootPart, " - missing link VersionElementToBlock", false);
                }
                return PartState.Ignore;
            }

            return PartState.Valid;
        }

        /// <summary>
        /// Reports whether any version uses the root. In check mode it only tests the link. In
        /// repair mode it first removes a link from the root to itself. Example: a root whose only
        /// user is itself gives true in check mode, but false after repair.
        /// </summary>
        private bool IsUsedByOtherVersions(ICoreObject rootPart)
        {
            if (!Repair)
            {
                return CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions);
            }

            var containsObject = false;
            // The linked collection is disposed before RemoveLink changes the same relation.
            using (var linkedObjects = rootPart.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
            {
                containsObject = linkedObjects.Contains(rootPart);
            }

            if (containsObject)
            {
                rootPart.RemoveLink(InterfaceVersionRootData.UsedByVersions, rootPart);
            }

            return CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions);
        }

        /// <summary>
        /// Grades the root's link to a block. Master-copy roots are compared by environment and
        /// other roots by target. When the root also has a used-by block, that block is compared
        /// with the linked one and the result is only logged.
        /// </summary>
        private PartState CheckVersionElementToBlock(ICoreObject root, ICoreObject linkedBlock)
        {
            var logAsInconsistencies = false;
            // Inside master copies, a block in another environment is logged. Repair removes the
            // link and returns Ignore; check mode only marks the inconsistency and goes on.
            if (InsideMasterCopies
                    && !Equals(
                            CoreObjectExtensionWrapper.GetEnvironment(root),
                            CoreObjectExtensionWrapper.GetEnvironment(linkedBlock)))
            {
                Logger.LogLinkInsideTargetContainer(
                    root,
                    $" - link VersionElementToBlock  - [{linkedBlock.Id}]",
                    Repair);

                logAsInconsistencies = true;
                if (Repair)
                {
                    root.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);
                    return PartState.Ignore;
                }
            }

            // Outside master copies, a block in another target is Invalid unless repair and local
            // data upgrade are both on; in that case the root is relinked within its own target.
            if (!InsideMasterCopies
                    && !Equals(
                            root.GetTarget(),
                            linkedBlock.GetTarget()))
            {
                Logger.LogLinkInsideTargetContainer(
                    root,
                    $" - link VersionElementToBlock  - [{linkedBlock.Id}]", 
                    Repair);

                if (!Repair || !LocalDataUpgradeActive)
                {
                    return PartState.Invalid;
                }

                root.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);

                // The root's used-by block is preferred as the new link target; otherwise a block
                // with the old block's name is found or created in the root's target, as an FB for
                // library-kind roots and as an OB for the rest.
                var linkedRootBlock = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);

                if (linkedRootBlock == null)
                {
                    var targetBlockName = CoreObjectExtensionWrapper.GetName(linkedBlock);
                    var targetContainer = root.GetTarget();
                    var targetBlockClass = InterfaceObjectWrapper.GetPartKind(root) == InterfacePartKind.Library ? BlockClass.ProgramFB : BlockClass.ProgramOB;
                    linkedRootBlock = InterfaceObjectWrapper.FindOrCreateLinkTarget(targetContainer, targetBlockName, targetBlockClass);
                }

                root.AddLink(InterfaceVersionRootData.VersionElementToBlock, linkedRootBlock);

                return PartState.Valid;
            }

            // Without a used-by block, the root stays Valid only while some version or snapshot
            // data still uses it.
            var rootBlock = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);

            if (rootBlock == null)
            {
                bool hasCanonicalWorkingStateVersion =
                    CoreObjectExtensionWrapper.HasLinks(root, InterfaceVersionRootData.UsedByVersions)
                    || CoreObjectExtensionWrapper.HasLinks(root, InterfaceVersionRootData.UsedBySnapshotData);

                if (!hasCanonicalWorkingStateVersion)
                {
                    return PartState.Invalid;
                }

                return PartState.Valid;
            }

            // A mismatch in environment between the two blocks is only logged; it is never
            // repaired.
            if (InsideMasterCopies
                    && !Equals(
                            CoreObjectExtensionWrapper.GetEnvironment(linkedBlock),
                            CoreObjectExtensionWrapper.GetEnvironment(rootBlock)))
            {
                Logger.LogLinkInsideTargetContainer(
                    root,
                    $" - VersionElementToBlock: [{linkedBlock.Id}] | UsedByBlock [{rootBlock.Id}]",
                    false);

                logAsInconsistencies = true;
            }
            
            // A plain difference between the two blocks is logged only when no environment
            // inconsistency was already logged for this root; the result stays Valid either way.
            if (!logAsInconsistencies
                    && !Equals(linkedBlock, rootBlock))
            {
                Logger.LogRootLinksDifferentBlocks(root, rootBlock, linkedBlock);
            }

            return PartState.Valid;
        }
    }
}
