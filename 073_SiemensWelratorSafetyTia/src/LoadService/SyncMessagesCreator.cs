/*
 * Marks the failsafe items of a plus download so they are synchronized as OverwriteSame. An item
 * is considered only when its action is neither Load nor None. It counts as failsafe if its
 * offline object is an F-block, or otherwise if the device block it names is an F-block used in
 * the F-program. The failsafe online service used for device reads is resolved again on each
 * access, and its temporary connections are closed after the pass.
 */
using System;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class SyncMessagesCreator : ISyncMessagesCreator
  {
    private readonly IFOnlineDlc m_FOnlineDlc;
    private readonly IFailsafeBasicBlockLogic m_FBlockLogic;
    
    private ILoadServiceData LoadServiceData { get; }

    private IFailsafeOnlineService FailsafeOnlineService
    {
      get
      {
        // A card reader slot takes precedence. Otherwise the load connection must yield a failsafe
        // connection, or InvalidOperationException is thrown.
        return this.LoadServiceData.LoadConnection.CardReaderSlot != null ? this.m_FOnlineDlc.GetOrCreateFailsafeOnlineService(this.LoadServiceData.LoadConnection.CardReaderSlot) : (this.m_FOnlineDlc.TryGetOrCreateLoadConnection(this.LoadServiceData.LoadConnection, out IFailsafeConnection connection) ? this.m_FOnlineDlc.GetOrCreateFailsafeOnlineService(connection) : throw new InvalidOperationException("Cannot create a failsafe load connection."));
      }
    }

    public SyncMessagesCreator(
      ILoadServiceData loadServiceData,
      IFOnlineDlc fOnlineDlc,
      IFailsafeBasicBlockLogic fBlockLogic)
    {
      this.m_FOnlineDlc = fOnlineDlc;
      this.m_FBlockLogic = fBlockLogic;
      this.LoadServiceData = loadServiceData;
    }

    public void SetAllFLoadObjectsToSyncMerge()
    {
      IPlusDownloadDescription loadItemsDescription = (IPlusDownloadDescription) this.LoadServiceData.FLoadData.LoadData.BusinessLogicLoadInfo;
      foreach (IPlusDownloadItem loadItem in loadItemsDescription.LoadItems)
      {
        if (loadItem.Action != PlusDownloadAction.Load && loadItem.Action != PlusDownloadAction.None)
        {
          Siemens.Automation.ObjectFrame.ICoreObject offlineItem = loadItemsDescription.GetOfflineItem(loadItem.Id);
          if (offlineItem != null && this.m_FBlockLogic.IsFBlock(offlineItem))
          {
            loadItemsDescription.ChangeItem(loadItem.Id, loadItem.Action, loadItem.CompareState, loadItem.CompareDescription, PlusDownloadSyncDescription.OverwriteSame);
          }
          else
          {
            IFOnlineBlock onlineBlock;
            if (this.TryGetOnlineBlock(loadItem, out onlineBlock) && this.m_FBlockLogic.IsFBlock(onlineBlock) && onlineBlock.UsedInFProgram)
              loadItemsDescription.ChangeItem(loadItem.Id, loadItem.Action, loadItem.CompareState, loadItem.CompareDescription, PlusDownloadSyncDescription.OverwriteSame);
          }
        }
      }
      // Runs after the loop even when no item needed the online service, so the property can still
      // throw here.
      this.FailsafeOnlineService.CloseTemporaryConnections();
    }

    private bool TryGetOnlineBlock(IPlusDownloadItem item, out IFOnlineBlock onlineBlock)
    {
      onlineBlock = (IFOnlineBlock) null;
      // Only items whose id is an OnlineRid can be read from the device; other items count as not
      // found.
      if (!(item.Id is OnlineRid id))
        return false;
      try
      {
        // A failsafe connection error is swallowed and treated as no online block, so that item
        // keeps its sync setting.
        onlineBlock = this.FailsafeOnlineService.GetOnlineBlock((uint) id, OnlineSource.Device, AttributesFilter.AllAttributes);
      }
      catch (Interface.Exceptions.FOnlineConnectionException)
      {
      }
      return onlineBlock != null;
    }
  }
}
