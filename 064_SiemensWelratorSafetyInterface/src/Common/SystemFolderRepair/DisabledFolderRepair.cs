using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair {
  /// <summary>
  /// Provides a FolderRepair which does nothing
  /// </summary>
  internal class DisabledFolderRepair : IFolderRepair {
    /// <inheritdoc/>
    public void CorrectSystemFolderForCodedBlockOnFCpu(IFBlock fBlock) {
    }

    /// <inheritdoc/>
    public void CorrectSystemFolderForAllCodedBlocks(IFCpu cpu) {
    }

    /// <inheritdoc/>
    public void DeleteAndRepairSystemFoldersForStandardCpu(IOfflineBlockBase offlineBlock) {
    }

    /// <inheritdoc/>
    public void DeleteFCompliantUdtOnStandardCpu(IUdt udt) {
    }
  }
}
