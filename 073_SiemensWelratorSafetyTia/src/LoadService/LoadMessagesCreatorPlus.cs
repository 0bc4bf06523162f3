/*
 * Builds definitions for add items on the Plus load path, taken from the fail-safe load
 * description. Only items with an OnlineRid id and the Add action are used. Each is mapped to its
 * offline object, and only objects that can be wrapped as fail-safe blocks yield a definition. The
 * definition carries the RID and action, is selected with LoadAlways behavior, and a
 * not-synchronized item is marked synchronized in the same description.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class LoadMessagesCreatorPlus : LoadMessagesCreatorBase, ILoadMessagesCreatorPlus, IMessagesCreatorBase
    {
        public LoadMessagesCreatorPlus(ILoadServiceData loadServiceData, ILoadServiceBLFactory downloadFactory, IFailsafeBasicBlockLogic fBlockLogic, IFailsafeObjectFactory fObjectFactory, IFOnlineDlc fOnlineDlc) : base(loadServiceData, downloadFactory, fBlockLogic, fObjectFactory, fOnlineDlc)
        {
        }

        public override IList<DownloadBlockDefinition> RetrieveBlockCreationData()
        {
            IPlusDownloadDescription plusDownloadDescription = LoadServiceData.FailsafeLoadDescription.PlusDownloadDescription;
            IList<DownloadBlockDefinition> list = new List<DownloadBlockDefinition>();
            foreach (IPlusDownloadItem loadItem in plusDownloadDescription.LoadItems)
            {
                if (!(loadItem.Id is OnlineRid rid) || rid == null || loadItem.Action != PlusDownloadAction.Add)
                {
                    continue;
                }
                // Items without an offline object return null here and are skipped by the check
                // below.
                ICoreObject offlineItem = plusDownloadDescription.GetOfflineItem(loadItem.Id);
                if (offlineItem != null && m_FObjectFactory.TryCreate<IFBlock>(offlineItem, out var result))
                {
                    DownloadBlockDefinition downloadBlockDefinition = m_DownloadServiceBlFactory.CreateDownloadBlockDefinition(offlineItem);
                    downloadBlockDefinition.Rid = (uint)rid;
                    // The online type is left Undefined, unlike the delete path, which copies it
                    // from a resolved online block.
                    downloadBlockDefinition.OnlineBlockType = BlockClass.Undefined;
                    downloadBlockDefinition.UserSelected = true;
                    downloadBlockDefinition.LoadBehavior = S7DownloadInstructionLoadBehaviorType.LoadAlways;
                    downloadBlockDefinition.PlusLoadAction = loadItem.Action;
                    if (loadItem.SyncDescription == PlusDownloadSyncDescription.NotSynchronized)
                    {
                        // Rewrites the item as synchronized and keeps its id, action and compare
                        // data as they were.
                        plusDownloadDescription.ChangeItem(loadItem.Id, loadItem.Action, loadItem.CompareState, loadItem.CompareDescription, PlusDownloadSyncDescription.Synchronized);
                    }
                    list.Add(downloadBlockDefinition);
                }
            }
            return list;
        }
    }
}
