/*
 * Builds definitions for delete items on the Plus load path from the business-logic load
 * description. Delete items whose id is an OnlineRid are collected first, and all their RIDs are
 * resolved to online blocks in one GetBlocksByRid call. Only items whose RID resolves to a
 * non-null fail-safe block produce a definition. Creating a definition also rewrites a
 * not-synchronized item as synchronized in that same description.
 */
using Siemens.Automation.DomainServices;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class DeleteMessagesCreatorPlus : DeleteMessagesCreatorBase, IDeleteMessagesCreatorPlus, IMessagesCreatorBase
    {
        public DeleteMessagesCreatorPlus(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            IPlusDownloadDescription exceptions = (IPlusDownloadDescription)LoadServiceData.FLoadData.LoadData.BusinessLogicLoadInfo;
            IList<DownloadBlockDefinition> list = new List<DownloadBlockDefinition>();
            // Keys collect the RIDs to resolve; the null values are placeholders that are replaced
            // by the lookup result below.
            IDictionary<uint, IFOnlineBlock> dictionary = new Dictionary<uint, IFOnlineBlock>();
            ICollection<IPlusDownloadItem> collection = new List<IPlusDownloadItem>();
            foreach (IPlusDownloadItem loadItem in exceptions.LoadItems)
            {
                if (loadItem.Id is OnlineRid rid && !(rid == null) && loadItem.Action == PlusDownloadAction.Delete)
                {
                    dictionary.Add((uint)rid, null);
                    collection.Add(loadItem);
                }
            }
            // The dictionary is replaced by the lookup result, so RIDs that are absent or mapped
            // to null are skipped in the next loop.
            dictionary = LoadServiceData.GetBlocksByRid(dictionary.Keys);
            foreach (IPlusDownloadItem item in collection)
            {
                // Re-checks the id type because the items were stored as IPlusDownloadItem, and it
                // needs the RID again as the lookup key.
                if (!(item.Id is OnlineRid rid) || rid == null || !dictionary.TryGetValue((uint)rid, out var value) || value == null || !m_FBlockLogic.IsFBlock(value))
                {
                    continue;
                }
                DownloadBlockDefinition downloadBlockDefinition = CreateDeleteDbd(value, item);
                list.Add(downloadBlockDefinition);
            }
            return list;
        }

        /// <summary>
        /// Fills the definition from the online block (type and number) and from the item (RID and
        /// action), marks it selected with LoadOnce behavior, and then marks a not-synchronized
        /// item as synchronized. Id, action and compare data are kept unchanged.
        /// </summary>
        private DownloadBlockDefinition CreateDeleteDbd(IFOnlineBlock onlineBlock, IPlusDownloadItem item)
        {
            DownloadBlockDefinition downloadBlockDefinition = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(onlineBlock.BlockType, onlineBlock.Number);
            downloadBlockDefinition.Rid = (uint)(OnlineRid)item.Id;
            downloadBlockDefinition.PlusLoadAction = item.Action;
            downloadBlockDefinition.OnlineBlockType = onlineBlock.BlockType;
            downloadBlockDefinition.OnlineBlockNumber = onlineBlock.Number;
            downloadBlockDefinition.UserSelected = true;
            downloadBlockDefinition.LoadBehavior = S7DownloadInstructionLoadBehaviorType.LoadOnce;
            if (item.SyncDescription == PlusDownloadSyncDescription.NotSynchronized)
            {
                ((IPlusDownloadDescription)LoadServiceData.FLoadData.LoadData.BusinessLogicLoadInfo).ChangeItem(item.Id, item.Action, item.CompareState, item.CompareDescription, PlusDownloadSyncDescription.Synchronized);
            }
            return downloadBlockDefinition;
        }
    }
}
