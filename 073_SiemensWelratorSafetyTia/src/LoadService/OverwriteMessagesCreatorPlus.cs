/*
 * Builds the download block definitions for blocks to overwrite in a plus download. Load items
 * with an online rid, an action of Replace, Delete or New, and an offline counterpart that is a
 * block are collected, and their online blocks are fetched in one lookup by rid. Each pair where
 * the offline block can be created as an F-block, or the online block is one, gets a definition
 * that is filled, added to the result and registered with an SplOverwriteLoadItemModifier. Each
 * tuple that Modify returns then has its definition filled again from that tuple's online block
 * and load item.
 */
namespace Siemens.Welrator.Safety.Tia.LoadService;
using System.Collections.Generic;
using BL.DownloadData;
using BL.Factories;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Tia.Facades.Meta;
using Siemens.Welrator.Safety.Interface;
using Factories;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Special;
using Siemens.Welrator.Safety.Interface.FOM.ExternalObjects;
using Siemens.Welrator.Safety.ReleaseCompanion.Internal.Compatibility.Sl.Net46;
using Siemens.Automation.Basics.Extensions;

internal class OverwriteMessagesCreatorPlus : OverwriteMessagesCreatorBase, IOverwriteMessagesCreatorPlus
{
    public OverwriteMessagesCreatorPlus(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc)
        : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
    {
    }

    public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
    {
        IList<DownloadBlockDefinition> objectsToOverwrite = new List<DownloadBlockDefinition>();
        var plusDownloadDescription = this.LoadServiceData.FailsafeLoadDescription.PlusDownloadDescription;

        var splOverwriteLoadItemModifier = new SplOverwriteLoadItemModifier(this.LoadServiceData.LoadServiceOfflineTargetData.ConsistentUploadEnabled, plusDownloadDescription);

        IDictionary<ICoreObject, IPlusDownloadItem> offlineOnlineLoadItems = new Dictionary<ICoreObject, IPlusDownloadItem>();
        // Rids are first gathered as keys with null values and only the key set is used later;
        // Dictionary.Add throws if a rid or an offline block appears twice.
        IDictionary<uint, IFOnlineBlock> rid2BlockList = new Dictionary<uint, IFOnlineBlock>();
        foreach (IPlusDownloadItem item in plusDownloadDescription.LoadItems)
        {
            OnlineRid rid = item.Id as OnlineRid;
            if (rid != null)
            {
                if (item.Action == PlusDownloadAction.Replace || item.Action == PlusDownloadAction.Delete || item.Action == PlusDownloadAction.New)
                {
                    var offlineBlock = plusDownloadDescription.GetOfflineItem(rid);
                    if (offlineBlock != null && m_FBlockLogic.IsBlock(offlineBlock))
                    {
                        offlineOnlineLoadItems.Add(offlineBlock, item);
                        rid2BlockList.Add(rid, null);
                    }
                }
            }
        }

        // The placeholder map is replaced by the lookup result, so rids the lookup does not return
        // are absent afterwards.
        rid2BlockList = this.LoadServiceData.GetBlocksByRid(rid2BlockList.Keys);

        foreach (KeyValuePair<ICoreObject, IPlusDownloadItem> offlineOnlineLoadItem in offlineOnlineLoadItems)
        {
            var offlineBlock = offlineOnlineLoadItem.Key;
            IPlusDownloadItem item = offlineOnlineLoadItem.Value;

            // The rid converts to uint to match the keys of the lookup result.
            uint uiItemId = (OnlineRid)item.Id;
            IFOnlineBlock onlineBlock;
            // An item whose rid has no online block, or maps to null, is skipped and yields no
            // definition.
            if (rid2BlockList.TryGetValue(uiItemId, out onlineBlock) && onlineBlock != null)
            {
                // When TryCreate returns false but the online block is an F-block, fBlock holds
                // whatever TryCreate left in its out parameter, and that value goes to the
                // modifier.
                if (m_FObjectFactory.TryCreate(offlineBlock, out IFBlock fBlock) || m_FBlockLogic.IsFBlock(onlineBlock))
                {
                    var dbd = GenerateAndAddDownloadBlockDefinition(offlineBlock, onlineBlock, objectsToOverwrite, item);
                    // The same definition object already in the result list is registered, so a
                    // later refill through Modify works on that object.
                    splOverwriteLoadItemModifier.AddElementToCheck(fBlock, item, onlineBlock, dbd);
                }
            }
        }

        splOverwriteLoadItemModifier.Modify().ForEach((t) =>
        {
            FillUpDownloadBlockDefinition(t.OnlineFBlock, t.LoadItem, t.DownloadBlockDefinition);
        });

        return objectsToOverwrite;
    }

    private DownloadBlockDefinition GenerateAndAddDownloadBlockDefinition(ICoreObject offlineBlock, IFOnlineBlock onlineBlock, IList<DownloadBlockDefinition> objectsToOverwrite, IPlusDownloadItem item)
    {
        DownloadBlockDefinition dbd = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(offlineBlock);
        FillUpDownloadBlockDefinition(onlineBlock, item, dbd);
        objectsToOverwrite.Add(dbd);
        return dbd;
    }

    private void FillUpDownloadBlockDefinition(IFOnlineBlock onlineBlock, IPlusDownloadItem item, DownloadBlockDefinition dbd)
    {
        dbd.Rid = (OnlineRid)item.Id;
        dbd.OnlineBlockType = onlineBlock.BlockType;
        dbd.OnlineBlockNumber = onlineBlock.Number;
        dbd.PlusLoadAction = item.Action;

        // A New item loads with AbsolutePreserveExistingDestination and is not marked user
        // selected; Replace and Delete load with Standard and are marked user selected.
        dbd.LoadBehavior = item.Action == PlusDownloadAction.New ? Automation.DomainServices.S7DownloadInstructionLoadBehaviorType.AbsolutePreserveExistingDestination : Automation.DomainServices.S7DownloadInstructionLoadBehaviorType.Standard;
        dbd.UserSelected = item.Action != PlusDownloadAction.New;
    }
}
