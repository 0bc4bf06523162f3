using Siemens.Automation.ObjectFrame;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Class to check and repair the part container. The part container contains the interface versions.
    /// Each version has a context and a rootpart.
    /// </summary>
    internal class CheckAndRepairPartContainer :
        ICheckAndRepair
    {
        readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;
        private ICheckAndRepairRootLinkedToBlock m_CheckAndRepairRootLinkedToBlock;
        private ISystemLibraryRootPartHandling m_SystemLibraryRootPartHandling;
        private ILibraryContainerRootPartHandling m_LibraryContainerRootPartHandling;
        private ISubPartsToDeleteCollector m_SubPartsToDeleteCollector;
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;

        #region Properties

        private ICoreObject PartContainer { get; }
        private IPartConsistencyLogger Logger { get; }
        private bool Repair { get; }
        private bool LocalDataUpgradeActive { get; }
        private bool IsLibraryContainer { get; }
        private bool InsideMasterCopies { get; }

        private ICheckAndRepairRootLinkedToBlock CheckAndRepairRootLinkedToBlock =>
                m_CheckAndRepairRootLinkedToBlock ?? (m_CheckAndRepairRootLinkedToBlock =
                    m_CheckAndRepairPartContainerServiceProvider.CreateCheckAndRepairRootLinkedToBlock(
                            Logger, Repair, LocalDataUpgradeActive, IsLibraryContainer, InsideMasterCopies));

        private ISystemLibraryRootPartHandling SystemLibraryRootPartHandling =>
                m_SystemLibraryRootPartHandling ?? (m_SystemLibraryRootPartHandling =
                    m_CheckAndRepairPartContainerServiceProvider.CreateSystemLibraryRootPartHandling(
                            PartContainer, Logger, Repair, IsLibraryContainer));

        private ILibraryContainerRootPartHandling LibraryContainerRootPartHandling =>
                m_LibraryContainerRootPartHandling ?? (m_LibraryContainerRootPartHandling =
                    m_CheckAndRepairPartContainerServiceProvider.CreateLibraryContainerRootPartHandling(Logger, Repair, LocalDataUpgradeActive));

        private ISubPartsToDeleteCollector SubPartsToDeleteCollector =>
                m_SubPartsToDeleteCollector ?? (m_SubPartsToDeleteCollector = m_CheckAndRepairPartContainerServiceProvider.CreateSubPartsToDeleteCollector(PartContainer));

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());
        #endregion Properties

        #region Construction

        internal CheckAndRepairPartContainer(ICoreObject partContainer, IPartConsistencyLogger consistencyLogger,
            bool repair, bool localDataUpgradeActive, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            PartContainer = partContainer ?? throw new System.ArgumentNullException(nameof(partContainer));
            Logger = consistencyLogger ?? throw new System.ArgumentNullException(nameof(consistencyLogger));
            m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ??
                    throw new System.ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            Repair = repair;
            LocalDataUpgradeActive = localDataUpgradeActive;
            IsLibraryContainer = this.CoreObjectExtensionWrapper.IsExactTypeOf(PartContainer, LibraryBlockInterfaceContainer.TypeId);
            InsideMasterCopies = this.CoreObjectExtensionWrapper.IsInsideMasterCopies(PartContainer);
        }
        #endregion Construction

        #region Public methods
        /// <summary>
        /// The part container knows the block interface roots. Each root knows the context. It is possible that
        /// the referenced type does not exist anymore. In this case we could not read the context.
        /// Each root part must be linked by another object. If the link do not exist the part can be deleted
        /// because there is no reference on this part.
        /// </summary>
        public bool CheckAndRepair()
        {
            // Duplicate checking only runs in library containers whose name contains "_System";
            // other containers pass a null dictionary and skip it.
            bool checkRootPartsForDuplicates = IsLibraryContainer && this.CoreObjectExtensionWrapper.GetName(PartContainer).Contains("_System");

            // The initial capacity of 32 only sizes the dictionary; it grows past that.
            PEDictionary<string, ICoreObject> systemLibraryElements = checkRootPartsForDuplicates ?
                        new PEDictionary<string, ICoreObject>(32) : null;
            bool result = true;

            foreach (ICoreObject part in this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(PartContainer,
                BlockInterfaceContainerBase.InterfaceParts))
            {
                if (this.CoreObjectExtensionWrapper.IsExactTypeOf(part, InterfaceVersionRootData.TypeId))
                {
                    // Ignore skips the root entirely; Valid roots are kept but may be replaced or
                    // folded; Invalid roots fall through and are counted as unused.
                    PartState eState = this.CheckAndRepairRootLinkedToBlock.GetRootPartState(part);
                    switch (eState)
                    {
                        case PartState.Ignore:
                            continue;

                        case PartState.Valid:
                            if (IsLibraryContainer)
                            {
                                //replace library blocks of the System-Library by the newer blocks of the IEC-lib only for project conversion!!!
                                if (SystemLibraryRootPartHandling.TryReplaceWithNewSystemLibRootPart(part))
                                {
                                    SubPartsToDeleteCollector.AddPartsToDeleteInCurrentContainer(part);
                                    continue;
                                }

                                // Sub-part checks are skipped only for system-library roots while
                                // context validation is globally disabled.
                                if (!this.CoreObjectExtensionWrapper.IsRootFromSysLib(part) || !GlobalContext.DisableBlockInterfaceContextValidation)
                                {
                                    // Do not repair because we do not want to change the elements of the IEC library here. Therefore only the system library parts are checked if they use a valid type
                                    result &= this.LibraryContainerRootPartHandling.CheckAndRepairSubPartEnvironment(part);
                                }
                            }

                            // Runs for valid roots in every container type, but only does work
                            // when a duplicate dictionary exists.
                            ICoreObject duplicatedRootPart = null;
                            InterfaceContext context = InterfaceObjectWrapper.GetRootContext(part);
                            if (systemLibraryElements != null && InterfaceModelHelper.Has(context, InterfaceContext.SystemLibraryUsage))
                            {
                                duplicatedRootPart = SystemLibraryRootPartHandling.TryReplaceAndGetDuplicatedLibRootPart(systemLibraryElements, part);
                            }

                            // The returned root is the one dropped from the duplicate pair; the
                            // kept root stays in place.
                            if (duplicatedRootPart != null)
                            {
                                SubPartsToDeleteCollector.AddPartsToDeleteInCurrentContainer(duplicatedRootPart);
                            }
                            // Valid roots never reach the unused-part logging below, even if one
                            // of a pair was queued for deletion.
                            continue;

                        case PartState.Invalid:
                            // Throw the root for deletion
                            SubPartsToDeleteCollector.CollectSubPartsToDelete(part);
                            break;
                    }
                }
                else
                {
                    //This is a data object that is not linked by another object -> we have to delete this object. Because it is not used.
                    if (this.CoreObjectExtensionWrapper.HasLinks(part, InterfaceVersionRootData.UsedByVersions))
                    {
                        continue;
                    }
                    //Root is not linked. Therefore we have to delete the rest first
                    SubPartsToDeleteCollector.AddPartsToDeleteInCurrentContainer(part);
                }

                // Any unused part makes the result false unless repair is on, since without repair
                // it stays in place.
                result &= Repair;
                Logger.LogUnusedPartInContainer(part);
            }

            //If we did not found root parts inside this container but found elements that has to be deleted, therefore we will delete also this container.
            //The container of the libraries always contain elements!
            if (Repair)
            {
                // Deletion happens after the loop so the enumerated link list is not changed while
                // it is being walked.
                DeleteCollectedObjects();
            }

            return result;
        }
        #endregion Public methods

        #region Private methods
        private void DeleteCollectedObjects()
        {
            // If every child is queued for deletion, the now empty container is deleted with them.
            if (this.CoreObjectExtensionWrapper.GetLinkCount(PartContainer, CoreObject.Children) == this.SubPartsToDeleteCollector.GetPartsToDeleteFromCurrentContainerCount())
            {
                SubPartsToDeleteCollector.AddPartsToDeleteInCurrentContainer(PartContainer);
            }

            //Add Parts from other container
            SubPartsToDeleteCollector.AddPartsFromOtherContainer();

            // Collected into an array first so all objects are deleted in one call.
            ICoreObject[] objectsToDelete = SubPartsToDeleteCollector.GetPartsToDelete().ToArray();
            PartContainer.Context.DeleteObjects(objectsToDelete);
        }

        #endregion Private methods
    }
}
