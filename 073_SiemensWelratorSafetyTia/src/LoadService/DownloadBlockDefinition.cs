/*
 * Describes one block in a download. The block is identified either by an offline block object or
 * by an online block type and number. The definition also carries the load behavior and other
 * per-block settings that load categories and load descriptions read and write.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class DownloadBlockDefinition
    {
        public bool OverwriteOfCpuCreatedDb { get; set; }
        public ICoreObject OfflineBlock { get; set; }
        public BlockClass OnlineBlockType { get; set; }
        public int OnlineBlockNumber { get; set; }
        /// <summary>
        /// A definition counts as online only when its number is not the -1 sentinel and it has no
        /// offline object. A definition built from a type and number that later receives an
        /// OfflineBlock therefore counts as offline.
        /// </summary>
        public bool IsOnlineBlock
        {
            get { return (OnlineBlockNumber != -1) && (null == OfflineBlock); }
        }
        public bool IsOfflineBlock
        {
            get { return (false == IsOnlineBlock); }
        }
        public bool UserSelected { get; set; }
        public S7DownloadInstructionLoadBehaviorType LoadBehavior { get; set; }
        public uint Rid { get; set; }
        public PlusDownloadAction PlusLoadAction { get; set; }

        public DownloadBlockDefinition(ICoreObject offlineBlock)
        {
            // -1 marks "no online number", which makes IsOnlineBlock false for offline
            // definitions.
            OnlineBlockNumber = -1;
            OnlineBlockType = BlockClass.NONE;
            OfflineBlock = offlineBlock;
            UserSelected = false;
            PlusLoadAction = PlusDownloadAction.NoAction;
        }

        public DownloadBlockDefinition(BlockClass blockType, int blockNumber)
        {
            OfflineBlock = null;
            OnlineBlockNumber = blockNumber;
            OnlineBlockType = blockType;
            UserSelected = false;
        }
    }
}
