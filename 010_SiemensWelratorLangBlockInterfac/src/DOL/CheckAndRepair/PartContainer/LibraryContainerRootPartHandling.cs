/*
 * Checks the parts that a library-container root uses and handles each used part that lies in a
 * target block interface container. In repair mode, a used root is swapped for the matching
 * library root when the copy version elements depend on each other. Any other used part is copied
 * next to the root, and the original is deleted once no version uses it. The first used part that
 * cannot be handled is logged and ends the check with false; parts outside target containers are
 * ignored.
 */
using System;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Represents a class for handling the library container root parts linked by block.
    /// </summary>
    internal class LibraryContainerRootPartHandling : ILibraryContainerRootPartHandling
    {
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private ILibraryObjectWrapper m_LibraryObjectWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;
        private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;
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

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper
            ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private ILibraryObjectWrapper LibraryObjectWrapper =>
            m_LibraryObjectWrapper
            ?? (m_LibraryObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetLibraryObjectWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper
            ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());

        private IVersionElementWorkflowHandler VersionElementWorkflowHandler =>
            m_VersionElementWorkflowHandler
            ?? (m_VersionElementWorkflowHandler = m_CheckAndRepairPartContainerServiceProvider.GetVersionElementWorkflowHandler());

        /// <summary>
        /// Initializes a new instance of the <see cref="Siemens.Simatic.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer.LibraryContainerRootPartHandling"/> class.
        /// </summary> 
        /// <param name="consistencyLogger">The logger to log inconsistencies and problems.</param>
        /// <param name="repair">True to repair inconsistencies otherwise false.</param>
        /// <param name="localDataUpgradeActive">True to indicate the local data upgrade.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The CheckAndRepairPartContainerServiceProvider.</param>
        /// <exception cref="T:System.ArgumentNullException"></exception>
        internal LibraryContainerRootPartHandling(
            IPartConsistencyLogger consistencyLogger,
            bool repair,
            bool localDataUpgradeActive,
            ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
            m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            Repair = repair;
            LocalDataUpgradeActive = localDataUpgradeActive;
        }

        /// <summary>
        /// Checks and repairs the interface part environment.
        /// </summary>
        /// <param name="root">The interface version root.</param>
        /// <returns>true if there aren't any inconsistencies otherwise false.</returns>
        public bool CheckAndRepairSubPartEnvironment(ICoreObject root)
        {
            // Copies of used parts are created under this parent, next to the root.
            var rootParent = root.GetParent();
            foreach (var uses in CoreObjectExtensionWrapper.EnumerateLinkedObjects(root, InterfaceVersionRootData.UsedParts))
            {
                var parent = uses.GetParent();
                // Only used parts that live in a target block interface container need handling;
                // the rest are skipped.
                if (parent.IsTypeOf(TargetBlockInterfaceContainer.FullName))
                {
                    if (Repair)
                    {
                        if (CoreObjectExtensionWrapper.IsExactTypeOf(uses, InterfaceVersionRootData.TypeId))
                        {
                            // The copy version element tied to this root, used below as the
                            // reference for the dependency check.
                            var workCopyVersionElement = GetRelatedCopyVersionElement(root); // Automation CR016482
                            // Resolves the block that the used root links to, then that block's
                            // library root and its copy version element.
                            var requestedLibBlock = CoreObjectExtensionWrapper.GetLinkedBlock(uses);
                            var workCopyRoot = LibraryObjectWrapper.GetLibraryRootPart(requestedLibBlock);
                            var workCopyVersionElementForRoot = GetRelatedCopyVersionElement(workCopyRoot);
                            // When that lookup finds nothing, the dependency is searched in the
                            // project library by version info, block name and structure-modified
                            // value; if none is found both values stay null.
                            if (workCopyVersionElementForRoot == null)
                            {
                                IByCopyVersionObject workCopyVersionInfo = LibraryObjectWrapper.GetByCopyVersionObjectFromVersionCoreObject(workCopyVersionElement);
                                IInterfaceVersionData interfaceBlockData = InterfaceObjectWrapper.GetRootData(uses); 
                                ICoreObject correctLibBlock = LibraryObjectWrapper.FindMissingDependencyInProjectLibrary(workCopyVersionInfo, interfaceBlockData.BlockName, interfaceBlockData.StructureModified);
                                workCopyVersionElementForRoot = correctLibBlock?.GetLinkedObject(CoreObject.VisiblePartInverse);
                                workCopyRoot = LibraryObjectWrapper.GetLibraryRootPart(correctLibBlock);
                            }

                            // When the dependency holds, the used root is replaced in the root's
                            // part list at its own index and its version element is released.
                            if (LibraryObjectWrapper.DependsOnCopyVersionElement(
                                    workCopyVersionElement,
                                    workCopyVersionElementForRoot))
                            {
                                using (var parts = CoreObjectExtensionWrapper.GetParts(root))
                                {
                                    var index = parts.IndexOf(uses);
                                    parts[index] = workCopyRoot;
                                    VersionElementWorkflowHandler.ReleaseVersionElement(uses);
                                }
                                continue;
                            }
                            // With local data upgrade active, a used root that could not be
                            // swapped is left as it is without logging; otherwise it falls through
                            // to the log and returns false.
                            if (LocalDataUpgradeActive)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            // The copy starts with no version users, so only this root refers to
                            // it after the swap.
                            var part = CoreObjectExtensionWrapper.CopyObject(rootParent, uses);
                            part.RemoveLinks(InterfaceVersionRootData.UsedByVersions);
                            CoreObjectExtensionWrapper.ReplaceSubPart(root, uses, part, true);

                            // The original is deleted only when no version still uses it.
                            if (CoreObjectExtensionWrapper.HasLinks(uses, InterfaceVersionRootData.UsedByVersions))
                            {
                                continue;
                            }

                            uses.Delete();
                            continue;
                        }
                    }

                    // Reached in check mode, or when a used root could not be swapped and no
                    // upgrade is running; the method returns false at once and leaves any
                    // remaining used parts unchecked.
                    Logger.LogLinkInsideTargetContainer(root," - [" + uses.Id + "]", false);
                    return false;
                }
            }

            return true;
        }
        
        /// <summary>
        /// Returns null for a null root. Otherwise it returns the visible-part owner of the first
        /// library-block user that lies inside the type library, or null when there is no such
        /// user.
        /// </summary>
        private ICoreObject GetRelatedCopyVersionElement(ICoreObject libRoot) // Automation CR016482: in working copies:   newRoot <== newVersion <== libVersionElement <==> libRoot <== copyVersionElement
        {
            if (libRoot == null)
            {
                return null;
            }
            foreach (var workCopyVersionElement in CoreObjectExtensionWrapper.EnumerateLinkedObjects(libRoot, InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                if (CoreObjectExtensionWrapper.IsInsideTypeLibrary(workCopyVersionElement))
                {
                    return workCopyVersionElement.GetLinkedObject(CoreObject.VisiblePartInverse);
                }
            }

            return null;
        }
    }
}
