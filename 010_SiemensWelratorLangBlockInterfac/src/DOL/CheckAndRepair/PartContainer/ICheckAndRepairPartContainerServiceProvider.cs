/*
 * Supplies part-container check-and-repair with its collaborators. Four Create methods build the
 * root-linked-to-block, system-library root, library-container root and deletion-collector
 * handlers from the arguments each needs. Four Get methods take no arguments and hand out the
 * wrappers and the version-element workflow handler.
 */
using Siemens.Automation.ObjectFrame;
using CheckAndRepairCommon = Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
  internal interface ICheckAndRepairPartContainerServiceProvider
  {
    /// <summary>
    /// The four bools are positional and share one type, so the compiler cannot catch a swapped
    /// order at a call site.
    /// </summary>
    ICheckAndRepairRootLinkedToBlock CreateCheckAndRepairRootLinkedToBlock(IPartConsistencyLogger logger, bool repair, bool localDataUpgradeActive, bool isLibraryContainer, bool insideMasterCopies);

    ISystemLibraryRootPartHandling CreateSystemLibraryRootPartHandling(ICoreObject partContainer, IPartConsistencyLogger logger, bool repair, bool isLibraryContainer);

    ILibraryContainerRootPartHandling CreateLibraryContainerRootPartHandling(IPartConsistencyLogger consistencyLogger, bool repair, bool localDataUpgradeActive);

    ISubPartsToDeleteCollector CreateSubPartsToDeleteCollector(ICoreObject partContainer);

    ICoreObjectExtensionWrapper GetCoreObjectExtensionWrapper();
    CheckAndRepairCommon.ILibraryObjectWrapper GetLibraryObjectWrapper();
    CheckAndRepairCommon.IInterfaceObjectWrapper GetInterfaceObjectWrapper();
    IVersionElementWorkflowHandler GetVersionElementWorkflowHandler();
  }
}
