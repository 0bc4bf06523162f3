/*
 * Builds download block definitions for fail-safe blocks that are on the PLC but have no offline
 * counterpart among the objects to load, on the classic load path. Online blocks are read once and
 * temporary connections are closed afterwards; if the read throws a connection exception, the
 * result is empty. Offline objects are first grouped by block number, so each online block is only
 * compared with offline objects that share its number. A block is also skipped when a
 * standard-program overwrite message already covers it, and every definition produced is marked
 * user-selected.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService;
using System.Collections.Generic;
using System.Linq;
using S7DownloadInstruction = global::Siemens.Welrator.PlcLanguages.BlockLogic.S7DownloadInstruction;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class DeleteMessagesCreatorClassic : DeleteMessagesCreatorBase, IDeleteMessagesCreatorClassic, IMessagesCreatorBase
    {
        public DeleteMessagesCreatorClassic(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            // Stays empty when the online read fails, because allFOnlineBlocks then remains null
            // and the loop below is skipped.
            IList<DownloadBlockDefinition> list = new List<DownloadBlockDefinition>();
            IEnumerable<IFOnlineBlock> allFOnlineBlocks = null;
            try
            {
                allFOnlineBlocks = LoadServiceData.AllFOnlineBlocks;
            }
            catch (FOnlineConnectionException)
            {
            }
            finally
            {
                // Runs in finally, so temporary connections are released whether the read
                // succeeded or threw.
                FailsafeOnlineService.CloseTemporaryConnections();
            }
            if (allFOnlineBlocks != null)
            {
                IDictionary<int, ICollection<ICoreObject>> dictionary = CreateOfflineBlockByBlockNumberLookup();
                foreach (IFOnlineBlock onlineBlock in allFOnlineBlocks)
                {
                    // Checks run in order: offline match, standard overwrite, fail-safe test. For
                    // example, online FB 5 with no offline FB 5 and no overwrite message is added
                    // if it is a fail-safe block.
                    if (!ExistsOffline(onlineBlock, dictionary) && !StandardOverwritesBlock(onlineBlock) && m_FBlockLogic.IsFBlock(onlineBlock))
                    {
                        DownloadBlockDefinition downloadBlockDefinition = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(onlineBlock.BlockType, onlineBlock.Number);
                        downloadBlockDefinition.UserSelected = true;
                        list.Add(downloadBlockDefinition);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Walks the load message tree from the headline. It goes to category lines with id
        /// "StandardProgramBlocks_failsafe", then to their sublines with id
        /// "SubCategoryOverwriteBlocks" and a non-null list, then to each message, whose
        /// PrivateObject is cast to S7DownloadInstruction. Returns true if any message has the
        /// online block's number and converted block type, and returns false when there is no
        /// headline.
        /// </summary>
        private bool StandardOverwritesBlock(IFOnlineBlock onlineBlock)
        {
            if (LoadServiceData.LoadMessageHeadline != null)
            {
                return (from line in ((ILoadMessage)LoadServiceData.LoadMessageHeadline).LoadMessageList.Cast<ILoadMessageCategoryLine>()
                        where ((ILoadMessage)line).MessageId.Equals("StandardProgramBlocks_failsafe")
                        from subline in ((ILoadMessage)line).LoadMessageList.Cast<ILoadMessageCategoryLine>()
                        where ((ILoadMessage)subline).MessageId.Equals("SubCategoryOverwriteBlocks") && ((ILoadMessage)subline).LoadMessageList != null
                        from loadMessage in ((ILoadMessage)subline).LoadMessageList
                        select loadMessage).Any(loadMessage => ((S7DownloadInstruction)loadMessage.PrivateObject).BlockNumber == onlineBlock.Number && ((S7DownloadInstruction)loadMessage.PrivateObject).BlockType == OnlineUtilities.ConvertToOamBlockType(onlineBlock.BlockType));
            }
            return false;
        }

        /// <summary>
        /// Keys offline objects by block number, with a list per key because several objects may
        /// share a number with different block types. For example, FB 3 and DB 3 both go under key
        /// 3.
        /// </summary>
        private IDictionary<int, ICollection<ICoreObject>> CreateOfflineBlockByBlockNumberLookup()
        {
            IDictionary<int, ICollection<ICoreObject>> dictionary = new Dictionary<int, ICollection<ICoreObject>>();
            foreach (ICoreObject objectToLoad in LoadServiceData.FLoadData.ObjectsToLoad)
            {
                int blockNumber = m_FBlockLogic.GetBlockNumber(objectToLoad);
                if (!dictionary.TryGetValue(blockNumber, out var value))
                {
                    value = new List<ICoreObject>();
                    dictionary.Add(blockNumber, value);
                }
                value.Add(objectToLoad);
            }
            return dictionary;
        }

        private bool ExistsOffline(IFOnlineBlock onlineBlock, IDictionary<int, ICollection<ICoreObject>> offlineBlocksByBlockNumber)
        {
            // A matching number is not enough: one of the offline objects with that number must
            // also have the online block's type, otherwise the result is false.
            if (offlineBlocksByBlockNumber.TryGetValue(onlineBlock.Number, out var value))
            {
                BlockClass blockType = onlineBlock.BlockType;
                using (IEnumerator<ICoreObject> enumerator = value.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        ICoreObject current = enumerator.Current;
                        if (m_FBlockLogic.GetBlockType(current) == blockType)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            return false;
        }
    }
}
