using System;

using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.DataExchange.Query;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Infrastructure.Bootstrap;
using Siemens.Welrator.Lang.Model.Helpers;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.Types.Exceptions;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Provides utility methods for checking and repairing consistency of root parts that are handled by the library container.
    /// </summary>
    internal class LibraryContainerRootPartHandling : ILibraryContainerRootPartHandling
    {
        #region Private properties

        /// <summary>
        /// Resolved on first use through the service provider.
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
        /// Gets the <see cref="ILibraryObjectWrapper"/> wrapper object.
        /// </summary>
        private ILibraryObjectWrapper m_LibraryObjectWrapper = null;
        private ILibraryObjectWrapper LibraryObjectWrapper
        {
            get
            {
                return this.m_LibraryObjectWrapper
                       ?? (this.m_LibraryObjectWrapper = this.m_CheckAndRepairPartContainerServiceProvider.GetLibraryObjectWrapper());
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
        /// Gets the <see cref="IVersionElementWorkflowHandler"/> wrapper object.
        /// </summary>
        private IVersionElementWorkflowHandler m_VersionElementWorkflowHandler = null;
        private IVersionElementWorkflowHandler VersionElementWorkflowHandler
        {
            get
            {
                return this.m_VersionElementWorkflowHandler
                       ?? (this.m_VersionElementWorkflowHandler = this.m_CheckAndRepairPartContainerServiceProvider.GetVersionElementWorkflowHandler());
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

        #endregion Private properties

        #region Internal constructor

        /// <summary>
        /// Initializes members of the <see cref="LibraryContainerRootPartHandling"/> class.
        /// </summary>
        /// <param name="consistencyLogger">The consistency logger.</param>
        /// <param name="repair">Determines whether repair should be done.</param>
        /// <param name="localDataUpgradeActive">Determines whether a local data upgrade is active.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The instance that provides service objects.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="consistencyLogger"/> or
        /// <paramref name="checkAndRepairPartContainerServiceProvider"/> is null.
        /// </exception>
        internal LibraryContainerRootPartHandling(IPartConsistencyLogger consistencyLogger, Boolean repair, Boolean localDataUpgradeActive, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            this.Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
            this.m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            this.Repair = repair;
            this.LocalDataUpgradeActive = localDataUpgradeActive;
        }

        #endregion Internal constructor

        #region Interface ILibraryContainerRootPartHandling

        /// <summary>
        /// Checks for a root that is not multiple inside a system library the correctness of block links that define the environment,
        /// for example c='library-1234' of the link is not inside the hierarchy of this root part.
        /// </summary>
        /// <remarks>The environment check is only performed if the container <paramref name="root"/> has linked UsedParts,
        /// that are not valid for this root part from an environment point of view.
        /// </remarks>
        /// <param name="root">The root for which the sub parts have to be checked.</param>
        /// <returns>True if the environment is correct, otherwise false.</returns>
        public bool CheckAndRepairSubPartEnvironment(ICoreObject root)
        {
            // Parent of the root; non-version sub parts are copied below this object when
            // repaired.
            ICoreObject parent = root.GetParent();

            foreach (ICoreObject linkedObject in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(root, InterfaceVersionRootData.UsedParts))
            {
                ICoreObject parentOfLinkedPart = linkedObject.GetParent();
                // Only sub parts stored directly in a target block interface container count as
                // being in the wrong environment; all others are accepted.
                if (parentOfLinkedPart.IsTypeOf(TargetBlockInterfaceContainer.FullName))
                {
                    // If put into repair mode directly move sub part into the environment of the target hierarchy.
                    if (this.Repair)
                    {
                        // Special case: If the target object is a cloned root, then the referenced sub parts are identical but have different environments.
                        // It has to be detected that no cloned sub part has to be built. This is done by checking, whether the object has been cloned.
                        if (this.CoreObjectExtensionWrapper.IsExactTypeOf(linkedObject, InterfaceVersionRootData.TypeId))
                        {
                            ICoreObject clonedPart = this.GetRelatedCopyVersionElement(root);
                            ICoreObject block = this.CoreObjectExtensionWrapper.GetLinkedBlock(linkedObject);
                            ICoreObject libRoot = this.LibraryObjectWrapper.GetLibraryRootPart(block);
                            ICoreObject libraryPart = this.GetRelatedCopyVersionElement(libRoot);
                            // When the type library holds no matching version element, the project
                            // library is searched for the missing dependency by block name and
                            // structure modification.
                            if (libraryPart == null)
                            {
                                IByCopyVersionObject byCopyVersion = this.LibraryObjectWrapper.GetByCopyVersionObjectFromVersionCoreObject(clonedPart);
                                IInterfaceVersionData interfaceVersionData = this.InterfaceObjectWrapper.GetRootData(linkedObject);
                                ICoreObject attachedLibrary = this.LibraryObjectWrapper.FindMissingDependencyInProjectLibrary(byCopyVersion,
                                                                                                                              interfaceVersionData.BlockName,
                                                                                                                              interfaceVersionData.StructureModified);
                                // A null result from the search leaves libraryPart null and is
                                // passed on to the dependency test as it is.
                                libraryPart = attachedLibrary?.GetLinkedObject(CoreObject.VisiblePartInverse);
                                libRoot = this.LibraryObjectWrapper.GetLibraryRootPart(attachedLibrary);
                            }

                            if (this.LibraryObjectWrapper.DependsOnCopyVersionElement(clonedPart, libraryPart))
                            {
                                using (ICoreObjectCollection rootParts = this.CoreObjectExtensionWrapper.GetParts(root))
                                {
                                    Int32 index = rootParts.IndexOf(linkedObject);
                                    // The sub part slot is replaced in place so the part order of
                                    // the root stays the same; the old version element is then
                                    // released.
                                    rootParts[index] = libRoot;
                                    this.VersionElementWorkflowHandler.ReleaseVersionElement(linkedObject);
                                    continue;
                                }
                            }

                            // During a local data upgrade a version root that cannot be relinked
                            // is skipped instead of failing the check.
                            if (this.LocalDataUpgradeActive)
                            {
                                continue;
                            }
                        }
                        else
                        {
                            ICoreObject copyPart = this.CoreObjectExtensionWrapper.CopyObject(parent, linkedObject);
                            // The copy must not inherit the users of the original, otherwise it
                            // would appear used by versions that still point to the original.
                            copyPart.RemoveLinks(InterfaceVersionRootData.UsedByVersions);
                            this.CoreObjectExtensionWrapper.ReplaceSubPart(root, linkedObject, copyPart, true);
                            // The original is kept while other versions still use it; only an
                            // unused original is deleted.
                            if (this.CoreObjectExtensionWrapper.HasLinks(linkedObject, InterfaceVersionRootData.UsedByVersions))
                            {
                                continue;
                            }

                            linkedObject.Delete();
                            continue;
                        }
                    }

                    // Environment is incorrect and cannot be repaired directly or repair mode is turned of.
                    // For example, consistency check that is called by the Opns library service that is not in repair mode.
                    this.Logger.LogLinkInsideTargetContainer(root, " - [" + linkedObject.Id + "]", false);
                    // The first unrepaired sub part stops the loop, so later sub parts are neither
                    // checked nor repaired in this call.
                    return false;
                }
            }

            // Environment is correct.
            return true;
        }

        #endregion Interface ILibraryContainerRootPartHandling

        #region Private functions

        /// <summary>
        /// Gets the related versionElement.
        /// </summary>
        /// <param name="libRoot">The library root part that should be checked.</param>
        /// <returns>The related versionElement.</returns>
        private ICoreObject GetRelatedCopyVersionElement(ICoreObject libRoot)
        {
            // Null is allowed since a block may have no library root; the result is then null as
            // well.
            if (libRoot == null)
            {
                return null;
            }

            foreach (ICoreObject linkedObject in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(libRoot, InterfaceVersionRootData.UsedByLibraryBlocks))
            {
                // Only a user inside the type library counts; the first such user decides, and
                // without one the result is null.
                if (this.CoreObjectExtensionWrapper.IsInsideTypeLibrary(linkedObject))
                {
                    return linkedObject.GetLinkedObject(CoreObject.VisiblePartInverse);
                }
            }

            return null;
        }

        #endregion Private functions
    }
}
