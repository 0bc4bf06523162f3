using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.SystemFolderRepair
{
    /// <summary>
    /// Moves coded blocks and UDTs back to their default system folders, or removes them, when a
    /// CPU changes between safety and standard.
    /// </summary>
    public interface IFolderRepair
    {
        /// Sets the system folder path of a single coded block to its default path.
        void CorrectSystemFolderForCodedBlockOnFCpu(IFBlock fBlock);

        /// Sets the system folders of all coded blocks of a controller device to their default paths.
        void CorrectSystemFolderForAllCodedBlocks(IFCpu cpu);

        ///  If some coded block which may be moved to a non^-safety system folder on a non^-safety CPU cannot be moved \par back to its original location on a safety CPU, this function moves/deletes any such coded block.
        void DeleteAndRepairSystemFoldersForStandardCpu(IOfflineBlockBase offlineBlock);

        /// If some UDT which may be moved to a non^-safety system folder on a non^-safety cpu cannot be moved back to its original location on a safety cpu, this function moves/deletes any such UDT.
        void DeleteFCompliantUdtOnStandardCpu(IUdt udt);
    }
}
