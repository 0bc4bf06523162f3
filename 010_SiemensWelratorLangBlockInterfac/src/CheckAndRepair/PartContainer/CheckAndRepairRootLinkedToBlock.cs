using System;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Exceptions;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Provides utility methods for checking and repairing consistency of root parts that are linked to a block in a model.
    /// </summary>
    internal class CheckAndRepairRootLinkedToBlock : ICheckAndRepairRootLinkedToBlock
    {
        #region Private properties

        /// <summary>
        /// Resolved on first use through the service provider, so construction does not touch the
        /// wrapper; the same provider instance is returned for later calls.
        /// </summary>
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper = null;

        /// <summary>
        /// The instance that provides service objects.
        /// </summary>
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;

        /// <summary>
        /// Gets the <see cref="ICoreObjectExtensionWrapper"/> wrapper object.
        /// </summary>
        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
        {
            get
            {
                return this.m_CoreObjectExtensionWrapper
                       ?? (this.m_CoreObjectExtensionWrapper = this.m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());
            }
        }

        /// <summary>
        /// Gets the <see cref="IInterfaceObjectWrapper"/> wrapper object.
        /// </summary>
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper = null;
        private IInterfaceObjectWrapper InterfaceObjectWrapper
        {
            get
            {
                return this.m_InterfaceObjectWrapper
                       ?? (this.m_InterfaceObjectWrapper = this.m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());
            }
        }

        /// <summary>
        /// Gets the consistency logger.
        /// </summary>
        private IPartConsistencyLogger Logger { get; }

        /// <summary>
        /// Gets a value that determines whether repair should be done.
        /// </summary>
        private Boolean Repair { get; }

        /// <summary>
        /// Gets a value that determines whether local data upgrade is active.
        /// </summary>
        private Boolean LocalDataUpgradeActive { get; }

        /// <summary>
        /// Gets a value that determines whether the root part is checked inside a library container.
        /// </summary>
        private Boolean IsLibraryContainer { get; }

        /// <summary>
        /// Gets the value that determines whether the root part is inside the master copies.
        /// </summary>
        private Boolean InsideMasterCopies { get; }

        /// <summary>
        /// Gets the used relation.
        /// </summary>
        private RelationId BlockRelation { get; }

        #endregion Private properties

        #region Internal constructor

        /// <summary>
        /// Initializes members of the <see cref="CheckAndRepairRootLinkedToBlock"/> class.
        /// </summary>
        /// <param name="consistencyLogger">The consistency logger.</param>
        /// <param name="repair">Determines whether repair should be done.</param>
        /// <param name="localDataUpgradeActive">Determines whether a local data upgrade is active.</param>
        /// <param name="isLibraryContainer">Determines whether the root part is checked inside a library container.</param>
        /// <param name="insideMasterCopies">Determine whether the root part is inside the master copies.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The instance that provides service objects.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="consistencyLogger"/> or
        /// <paramref name="checkAndRepairPartContainerServiceProvider"/> is null.
        /// </exception>
        internal CheckAndRepairRootLinkedToBlock(IPartConsistencyLogger consistencyLogger, Boolean repair, Boolean localDataUpgradeActive, Boolean isLibraryContainer, Boolean insideMasterCopies, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            this.Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
            this.m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            this.Repair = repair;
            this.LocalDataUpgradeActive = localDataUpgradeActive;
            this.IsLibraryContainer = isLibraryContainer;
            this.InsideMasterCopies = insideMasterCopies;
            // Library containers record their users through UsedByLibraryBlocks, every other
            // container through UsedByBlock; all "used by a block" checks below go through this
            // one relation.
            this.BlockRelation = this.IsLibraryContainer ? InterfaceVersionRootData.UsedByLibraryBlocks : InterfaceVersionRootData.UsedByBlock;
        }

        #endregion Internal constructor

        #region Interface ICheckAndRepairRootLinkedToBlock

        /// <summary>
        /// Gets the root part state for a linked block.
        /// </summary>
        /// <param name="rootPart">The root part that should be checked.</param>
        /// <returns>The state of the root part.</returns>
        public PartState GetRootPartState(ICoreObject rootPart)
        {
            // The root has a block linked.
            ICoreObject linkedBlock = this.CoreObjectExtensionWrapper.GetLinkedBlock(rootPart);
            if (linkedBlock != null)
            {
                //  For the Library container
                if (this.IsLibraryContainer)
                {
                    // In a library container the VersionElementToBlock link is only removed during
                    // a repair with local data upgrade; the check then continues with the usage
                    // tests below instead of returning.
                    if (this.Repair && this.LocalDataUpgradeActive)
                    {
                        rootPart.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);
                    }
                    else
                    {
                        // Without that repair mode the link is only logged and the root is
                        // ignored, so it is neither kept as valid nor deleted.
                        this.Logger.LogLinkInsideTargetContainer(rootPart, " - link VersionElementToBlock", false);
                        return PartState.Ignore;
                    }
                }
                else
                {
                    // Any state other than Valid ends the check here; Valid falls through so the
                    // usage links are still evaluated.
                    PartState state = this.CheckVersionElementToBlock(rootPart, linkedBlock);
                    if (state != PartState.Valid)
                    {
                        return state;
                    }
                }
            }

            // The root is used by a block.
            if (this.CoreObjectExtensionWrapper.HasLinks(rootPart, this.BlockRelation))
            {
                return PartState.Valid;
            }

            // ********** START Storage *************************************
            if (this.IsLibraryContainer && this.CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions))
            {
                return PartState.Valid;
            }
            // ********** END Storage ***************************************

            //  A part should only be deleted if it wasn't used anymore by any other root part.
            //  Only search for other user if the root part has this link.
            if (!this.IsUsedByOtherVersions(rootPart))
            {
                // With no remaining UsedByVersions user (self links removed first when repairing)
                // the root is unused and reported Invalid.
                return PartState.Invalid;
            }

            InterfaceContext rootContext = this.InterfaceObjectWrapper.GetRootContext(rootPart);
            // Data block roots inside the master copies stay valid even when only other versions
            // use them.
            if (rootContext.HasAny(InterfaceContext.CommonDataBlock|InterfaceContext.LocalDataBlock)
                && this.CoreObjectExtensionWrapper.IsInsideMasterCopies(rootPart))
            {
                return PartState.Valid;
            }

            // During a local data upgrade, common data block roots are kept regardless of who uses
            // them.
            if (this.LocalDataUpgradeActive && rootContext.Has(InterfaceContext.CommonDataBlock))
            {
                return PartState.Valid;
            }

            // The root part is no longer used by a block.
            // Checking whether the user root part is only used by library container.
            foreach (ICoreObject rootPartLinkedToUser in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(rootPart, InterfaceVersionRootData.UsedByVersions))
            {
                // Users that are library templates never decide the state; only the first
                // non-template user can return early, and if none does the root is Valid.
                if (this.InterfaceObjectWrapper.GetPartKind(rootPartLinkedToUser) != InterfacePartKind.LibraryTemplate)
                {
                    if (!rootContext.Has(InterfaceContext.Library))
                    {
                        // If a root is used by a root that is not from library and if the root has no library context, then:
                        // apply repair for clone blocks i.e. move the user from clone to this root or ignore it.
                        // for the simple test case:
                        // - DB101(replacement root) ==> LibBlock1(library root) == UsedByVersions ==>DB100(user root) == VersionElementToBlock ==> DB11(block)
                        // - OB123(clone block) == UsedByVersions =?> DB11(block)
                        return PartState.Invalid;
                    }

                    // In master copies a user is accepted only when it has a VersionElementToBlock
                    // link and no UsedByBlock link; any other user, or any user outside master
                    // copies, makes the root Ignore.
                    if (!this.InsideMasterCopies
                        || (rootPartLinkedToUser.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock) == null || rootPartLinkedToUser.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) != null))
                    {
                        // If the root is library and locale, but a root is used by a root that is not from library and that has VersionElementToBlock, UsedByBlock link.
                        // Repair means Invalid, nothing can be done because UsedByVersions link cannot be removed.
                        // Root from library cannot remove them, removing will result in an invalid check of the type library, what is not expected.
                        if (!this.LocalDataUpgradeActive)
                        {
                            this.Logger.LogLinkInsideTargetContainer(rootPart, " - missing link VersionElementToBlock", false);
                        }

                        return PartState.Ignore;
                    }
                }
            }

            // If the root is library and locale, the root has no UsedByVersions at all, this root is valid.
            // It is expected that this part will not be repaired anymore, the repair of the used root LibBlock will remove it.
            return PartState.Valid;
        }

        #endregion Interface ICheckAndRepairRootLinkedToBlock

        #region Private functions

        /// <summary>
        /// Determines whether the given root part is used by another root part, e.g. from the library.
        /// </summary>
        /// <remarks>
        /// If the part to check has a link to itself the link will be removed when repair is true.
        /// </remarks>
        /// <param name="rootPart">The instance child part.</param>
        /// <returns>true if the given instance child part is used by another object, otherwise false.</returns>
        private Boolean IsUsedByOtherVersions(ICoreObject rootPart)
        {
            // In check-only mode nothing is modified and self references count as a usage.
            if (!this.Repair)
            {
                return this.CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions);
            }

            Boolean usedBySelf;
            // The collection is disposed before the link is removed, so the link set is not
            // changed while the collection is open.
            using (ICoreObjectCollection col = rootPart.GetLinkedObjects(InterfaceVersionRootData.UsedByVersions))
            {
                usedBySelf = col.Contains(rootPart);
            }

            if (usedBySelf)
            {
                // A root listed as its own user would otherwise always count as used by another
                // version.
                rootPart.RemoveLink(InterfaceVersionRootData.UsedByVersions, rootPart);
            }

            // Read again after removal so a root whose only user was itself is reported unused.
            return this.CoreObjectExtensionWrapper.HasLinks(rootPart, InterfaceVersionRootData.UsedByVersions);
        }

        /// <summary>
        /// Checks whether the <see cref="CoreObject"/> can be a valid hierarchical root for a block interface.
        /// </summary>
        /// <param name="root">The <see cref="CoreObject"/> object that should be checked.</param>
        /// <param name="linkedBlock">The <see cref="CoreObject"/> that is linked to <paramref name="root"/>.</param>
        /// <returns>The state of the root part.</returns>
        private PartState CheckVersionElementToBlock(ICoreObject root, ICoreObject linkedBlock)
        {
            // Remembers an environment mismatch so the final different-blocks log is skipped when
            // the environments already differ.
            Boolean environmentError = false;

            // Check whether the block link is pointing to the correct environment.
            if (this.InsideMasterCopies && !Equals(this.CoreObjectExtensionWrapper.GetEnvironment(root), this.CoreObjectExtensionWrapper.GetEnvironment(linkedBlock)))
            {
                this.Logger.LogLinkInsideTargetContainer(root, $" - link VersionElementToBlock  - [{linkedBlock.Id}]", this.Repair);
                environmentError = true;
                if (this.Repair)
                {
                    // After removing the mismatched link the root is Ignore, so no further usage
                    // checks run on it.
                    root.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);
                    return PartState.Ignore;
                }
            }

            //  Check whether the block link is pointing to the correct Target.
            //  Possibly the RootExtension is wrong anyway and should be deleted.
            if (!this.InsideMasterCopies && !Equals(root.GetTarget(), linkedBlock.GetTarget()))
            {
                this.Logger.LogLinkInsideTargetContainer(root, $" - link VersionElementToBlock  - [{linkedBlock.Id}]", this.Repair);
                // Re-linking to a different target only happens during a repair with local data
                // upgrade; otherwise a wrong target makes the root Invalid.
                if (!this.Repair || !this.LocalDataUpgradeActive)
                {
                    return PartState.Invalid;
                }

                root.RemoveLink(InterfaceVersionRootData.VersionElementToBlock, linkedBlock);
                // An existing UsedByBlock user is preferred as the new link target; only without
                // one is a block found or created by the old block's name.
                ICoreObject block = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
                if (block == null)
                {
                    String blockName = this.CoreObjectExtensionWrapper.GetName(linkedBlock);
                    ICoreObject linkSourceObjectTarget = root.GetTarget();
                    // Function block interfaces get a function block, every other part kind a data
                    // block.
                    BlockClass blockKind = InterfaceObjectWrapper.GetPartKind(root) == InterfacePartKind.FunctionBlockInterface
                        ? BlockClass.FunctionBlock
                                               : BlockClass.DataBlock;
                    block = InterfaceObjectWrapper.FindOrCreateLinkTarget(linkSourceObjectTarget, blockName, blockKind);
                }

                root.AddLink(InterfaceVersionRootData.VersionElementToBlock, block);
                return PartState.Valid;
            }

            ICoreObject linkFromBlock = root.GetLinkedObject(InterfaceVersionRootData.UsedByBlock);
            if (linkFromBlock == null)
            {
                // Expected the root part is not used by a block, the root part could be a local editing container.
                Boolean isGlobalEditedDB = this.CoreObjectExtensionWrapper.HasLinks(root, InterfaceVersionRootData.UsedByVersions) || this.CoreObjectExtensionWrapper.HasLinks(root, InterfaceVersionRootData.UsedBySnapshotData);
                // A root with VersionElementToBlock but no user block is still valid when it is
                // used by other versions or by snapshot data.
                if (!isGlobalEditedDB)
                {
                    // In this case, the given root part has no block assigned and is not used as a global edited DB at all. But it has the VersionElementToBlock link, which is not valid.
                    return PartState.Invalid;
                }

                return PartState.Valid;
            }

            //  Check whether the block link is pointing to the correct environment.
            if (this.InsideMasterCopies && !Equals(this.CoreObjectExtensionWrapper.GetEnvironment(linkedBlock), this.CoreObjectExtensionWrapper.GetEnvironment(linkFromBlock)))
            {
                this.Logger.LogLinkInsideTargetContainer(root, $" - VersionElementToBlock: [{linkedBlock.Id}] | UsedByBlock [{linkFromBlock.Id}]", false);
                environmentError = true;
            }

            // Differing blocks are only logged; the state stays Valid.
            if (!environmentError && !Equals(linkedBlock, linkFromBlock))
            {
                //  If different, log both blocks.
                this.Logger.LogRootLinksDifferentBlocks(root, linkFromBlock, linkedBlock);
            }

            return PartState.Valid;
        }

        #endregion Private functions
    }
}
