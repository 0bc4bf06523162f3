/*
 * Checks one part container by walking every object linked through the interface-parts relation
 * and sorting each into keep, delete or log, then deletes the collected objects when repair is on.
 * Interface version roots are graded by the root-state checker; valid roots in library containers
 * also go through system-library replacement, the used-part environment check and duplicate
 * detection. The helper objects are built lazily through the service provider and get the logger
 * and flags that the constructor fixed. CheckAndRepair is the entry point, and it calls
 * DeleteCollectedObjects last, only in repair mode; that method also removes the container itself
 * once it has no children left.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
    internal class CheckAndRepairPartContainer : ICheckAndRepair
    {
        /// <summary>
        /// Source of every helper and wrapper below; each lazy property dereferences it, so it must
        /// be set before any of them is read.
        /// </summary>
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;
        /// <summary>
        /// Backing fields for the lazy properties; each stays null until its property is first
        /// read, and is then reused for the life of this instance.
        /// </summary>
        private ICheckAndRepairRootLinkedToBlock m_CheckAndRepairRootLinkedToBlock;
        private ISystemLibraryRootPartHandling m_SystemLibraryRootPartHandling;
        private ILibraryContainerRootPartHandling m_LibraryContainerRootPartHandling;
        private ISubPartsToDeleteCollector m_SubPartsToDeleteCollector;
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;
        private IInterfaceObjectWrapper m_InterfaceObjectWrapper;

        /// <summary>
        /// The part container.
        /// </summary>
        private ICoreObject PartContainer { get; }

        /// <summary>
        /// The logger to log inconsistencies and problems.
        /// </summary>
        private IPartConsistencyLogger Logger { get; }

        /// <summary>
        /// true if the class shall repair the inconsistencies otherwise false.
        /// </summary>
        private bool Repair { get; }

        /// <summary>
        /// true if the class shall handle the local data upgrade.
        /// </summary>
        private bool LocalDataUpgradeActive { get; }

        /// <summary>
        /// true if the object defintion is InterfaceVersionRoot_Libraries otherwise false.
        /// </summary>
        private bool IsLibraryContainer { get; }

        /// <summary>
        /// true if the part container is inside a master copy otherwise false.
        ///</summary>
        private bool InsideMasterCopies { get; }

        /// <summary>
        /// Built on first use with the flags fixed by the constructor; because those properties are
        /// get-only, every helper sees the same values for the whole run.
        /// </summary>
        private ICheckAndRepairRootLinkedToBlock CheckAndRepairRootLinkedToBlock =>
            m_CheckAndRepairRootLinkedToBlock
            ?? (m_CheckAndRepairRootLinkedToBlock =
                m_CheckAndRepairPartContainerServiceProvider.CreateCheckAndRepairRootLinkedToBlock(Logger, Repair, LocalDataUpgradeActive, IsLibraryContainer, InsideMasterCopies));

        /// <summary>
        /// Needs the container itself, because system-library replacement works relative to this
        /// container.
        /// </summary>
        private ISystemLibraryRootPartHandling SystemLibraryRootPartHandling =>
            m_SystemLibraryRootPartHandling
            ?? (m_SystemLibraryRootPartHandling =
                m_CheckAndRepairPartContainerServiceProvider.CreateSystemLibraryRootPartHandling(
                    PartContainer, Logger, Repair, IsLibraryContainer));

        private ILibraryContainerRootPartHandling LibraryContainerRootPartHandling =>
            m_LibraryContainerRootPartHandling
            ?? (m_LibraryContainerRootPartHandling =
                m_CheckAndRepairPartContainerServiceProvider.CreateLibraryContainerRootPartHandling(Logger, Repair, LocalDataUpgradeActive));

        /// <summary>
        /// A single collector gathers all deletions across the loop, so DeleteCollectedObjects can
        /// remove them in one batch at the end.
        /// </summary>
        private ISubPartsToDeleteCollector SubPartsToDeleteCollector =>
            m_SubPartsToDeleteCollector
            ?? (m_SubPartsToDeleteCollector =
                m_CheckAndRepairPartContainerServiceProvider.CreateSubPartsToDeleteCollector(PartContainer));

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
            m_CoreObjectExtensionWrapper
            ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private IInterfaceObjectWrapper InterfaceObjectWrapper =>
            m_InterfaceObjectWrapper
            ?? (m_InterfaceObjectWrapper = m_CheckAndRepairPartContainerServiceProvider.GetInterfaceObjectWrapper());

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairPartContainer"/> class.
        /// </summary>
        /// <param name="partContainer">The part container.</param>
        /// <param name="consistencyLogger">The logger to log inconsistencies and problems.</param>
        /// <param name="repair">true to repair inconsistencies otherwise false.</param>
        /// <param name="localDataUpgradeActive">true to handle the local data upgrade otherwise false.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The CheckAndRepairPartContainerServiceProvider.</param>
        /// <exception cref="T:System.ArgumentNullException"></exception>
        internal CheckAndRepairPartContainer(ICoreObject partContainer, IPartConsistencyLogger consistencyLogger, bool repair, bool localDataUpgradeActive, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            PartContainer = partContainer ?? throw new ArgumentNullException(nameof(partContainer));
            Logger = consistencyLogger ?? throw new ArgumentNullException(nameof(consistencyLogger));
            // The provider is assigned before IsLibraryContainer and InsideMasterCopies are
            // computed, because those two lines reach it through the CoreObjectExtensionWrapper
            // property; assigning it later would dereference a null provider.
            m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
            Repair = repair;
            LocalDataUpgradeActive = localDataUpgradeActive;
            // Exact type match, so a subtype of the library container type does not count as a
            // library container.
            IsLibraryContainer = CoreObjectExtensionWrapper.IsExactTypeOf(PartContainer, LibraryBlockInterfaceContainer.TypeId);
            InsideMasterCopies = CoreObjectExtensionWrapper.IsInsideMasterCopies(PartContainer);
        }

        /// <summary>
        /// Analyzes the part container for inconsistencies and, if possible, repairs them.
        /// </summary>
        /// <returns>
        /// 	<c>true</c> if the repair was successful or no problems have been found, <c>false</c> otherwise.
        /// </returns>
        public bool CheckAndRepair()
        {
            // A container is treated as a system interface container only when it is a library
            // container whose name contains "_System" (an ordinal, case-sensitive match).
            var isSystemInterfaceContainer = IsLibraryContainer && CoreObjectExtensionWrapper.GetName(PartContainer).Contains("_System");
            // The dictionary is created only for system containers; elsewhere it stays null, and
            // the null acts as the switch that turns off duplicate detection further down.
            PEDictionary<string, ICoreObject> systemRootParts = isSystemInterfaceContainer
                ? new PEDictionary<string, ICoreObject>(32)
                : null;

            // Starts true and is only ANDed down: each logged part adds Repair, and each library
            // environment check adds its own result.
            var result = true;

            // Every linked part leaves this loop by one of two routes: an early continue, which
            // skips logging, or the shared logging and result update at the bottom.
            foreach (ICoreObject interfacePart in CoreObjectExtensionWrapper.EnumerateLinkedObjects(PartContainer, BlockInterfaceContainerBase.InterfaceParts))
            {
                // Interface version roots are graded by the root-state checker; every other part
                // kind is judged only by whether some version still uses it.
                if (CoreObjectExtensionWrapper.IsExactTypeOf(interfacePart, InterfaceVersionRootData.TypeId))
                {
                    var state = CheckAndRepairRootLinkedToBlock.GetRootPartState(interfacePart);

                    switch (state)
                    {
                        // Ignore means the checker already logged or chose to leave the root
                        // alone, so it is neither deleted nor counted against the result.
                        case PartState.Ignore:
                            continue;

                        // Valid roots always end in continue, so they never reach the unused-part
                        // logging below.
                        case PartState.Valid:

                            if (IsLibraryContainer)
                            {
                                // When a newer system-library root can replace this one, the old
                                // root is queued for deletion and gets no further checks.
                                if (SystemLibraryRootPartHandling.TryReplaceWithNewSystemLibRootPart(interfacePart))
                                {
                                    SubPartsToDeleteCollector.AddPartToDeleteInCurrentContainer(interfacePart);
                                    continue;
                                }

                                // The environment check is skipped only when the root comes from
                                // the system library and the global validation switch disables it;
                                // every other valid root in a library container is checked.
                                if (!CoreObjectExtensionWrapper.IsRootFromSysLib(interfacePart)
                                        || !Siemens.Welrator.PlcLanguages.PLInternal.GlobalContext.DisableBlockInterfaceContextValidation)
                                {
                                    result &= LibraryContainerRootPartHandling.CheckAndRepairSubPartEnvironment(interfacePart);
                                }
                            }

                            ICoreObject duplicatedLibraryRootPart = null;
                            var rootContext = InterfaceObjectWrapper.GetRootContext(interfacePart);
                            //// NOTE: Siemens.Automation.CR013437: Validate for context InterfaceContext.CreatedForSystemLibrary only if there is currently a System Library under check
                            if (systemRootParts != null
                                && InterfaceModelHelper.Has(rootContext, InterfaceContext.CreatedForSystemLibrary))
                            {
                                // Collects the system roots seen so far in the dictionary; a
                                // non-null return is a duplicate of a root already registered, and
                                // it is queued for deletion.
                                duplicatedLibraryRootPart = SystemLibraryRootPartHandling.TryReplaceAndGetDuplicatedLibRootPart(systemRootParts, interfacePart);
                            }

                            if (duplicatedLibraryRootPart != null)
                            {
                                SubPartsToDeleteCollector.AddPartToDeleteInCurrentContainer(duplicatedLibraryRootPart);
                            }

                            continue;

                        // Invalid roots have their sub-parts collected, then break out of the
                        // switch into the logging below.
                        case PartState.Invalid:
                            SubPartsToDeleteCollector.CollectSubPartsToDelete(interfacePart);
                            break;
                    }
                }
                else if (!CoreObjectExtensionWrapper.HasLinks(interfacePart, InterfaceVersionRootData.UsedByVersions))
                {
                    // A non-root part that no version uses is queued for deletion; one that is
                    // still used takes the else branch and is kept without logging.
                    SubPartsToDeleteCollector.AddPartToDeleteInCurrentContainer(interfacePart);
                }
                else
                {
                    continue;
                }

                // In check-only mode any unused part makes the whole result false. Example: Repair
                // is false and one root is Invalid, so result becomes true & false = false. In
                // repair mode this line leaves the result unchanged.
                result &= Repair;

                Logger.LogUnusedPartInContainer(interfacePart);
            }

            // Collected parts are deleted only in repair mode; in check mode they are just logged.
            if (Repair)
            {
                DeleteCollectedObjects();
            }

            return result;
        }

        /// <summary>
        /// Parts from other containers are added first, so that one batch delete covers everything
        /// collected.
        /// </summary>
        private void DeleteCollectedObjects()
        {
            SubPartsToDeleteCollector.AddPartsFromOtherContainer();

            var partsToDelete = SubPartsToDeleteCollector.GetPartsToDelete().ToArray();

            // The delete call is skipped when nothing was collected.
            if (partsToDelete.Length > 0)
            {
                PartContainer.Context.DeleteObjects(partsToDelete);
            }

            // Runs after the batch delete, so a container whose interface parts were all removed
            // (child link count 0) is deleted as well.
            if (CoreObjectExtensionWrapper.GetLinkCount(PartContainer, CoreObject.Children) == 0)
            {
                PartContainer.Delete();
            }
        }
    }
}
