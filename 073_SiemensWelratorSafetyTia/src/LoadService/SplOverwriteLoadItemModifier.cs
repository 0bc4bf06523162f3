/*
 * Adjusts the plus-download description for safety blocks in two passes: AddElementToCheck sorts
 * each load item into lists, and Modify then rewrites the items in the description. Items marked
 * OverwriteDiff are switched to OverwriteSame. With consistent upload enabled, a coded block
 * scheduled for loading is turned into a no-op when its plain block is know-how protected and not
 * being loaded. The items changed this way are returned to the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
  internal class SplOverwriteLoadItemModifier
  {
    private readonly bool m_ConsistentUploadEnabled;

    private readonly IPlusDownloadDescription m_IecplLoadData;

    private ICollection<BlockLoadInfoDto> BlocksToChangeSyncDescription { get; }

    private ICollection<IFBlock> CodedBlocksToCheck { get; }

    private ICollection<BlockLoadInfoDto> NotLoadedCodedBlockLoadInfos { get; }

    internal SplOverwriteLoadItemModifier(
      bool consistentUploadEnabled,
      IPlusDownloadDescription iecplLoadData)
    {
      this.m_ConsistentUploadEnabled = consistentUploadEnabled;
      this.m_IecplLoadData = iecplLoadData;
      this.BlocksToChangeSyncDescription = (ICollection<BlockLoadInfoDto>) new List<BlockLoadInfoDto>();
      // A set, so a coded block added more than once is stored once; Modify only asks whether the
      // set contains a block.
      this.CodedBlocksToCheck = (ICollection<IFBlock>) new HashSet<IFBlock>();
      this.NotLoadedCodedBlockLoadInfos = (ICollection<BlockLoadInfoDto>) new List<BlockLoadInfoDto>();
    }

    internal void AddElementToCheck(
      IFBlock offlineFBlock,
      IPlusDownloadItem item,
      IFOnlineBlock onlineBlock,
      DownloadBlockDefinition downloadBlockDefinition)
    {
      BlockLoadInfoDto blockLoadInfoDto = new BlockLoadInfoDto(offlineFBlock, onlineBlock, item, downloadBlockDefinition);
      // The sync change is recorded for every OverwriteDiff item, independent of the
      // consistent-upload checks below.
      if (item.SyncDescription == PlusDownloadSyncDescription.OverwriteDiff)
        this.BlocksToChangeSyncDescription.Add(blockLoadInfoDto);
      if (!this.m_ConsistentUploadEnabled || (object) offlineFBlock == null || !offlineFBlock.HasBlockExtension)
        return;
      IFBlockExtension blockExtension = offlineFBlock.FBlockExtension;
      // Example: a protected plain block P with action DoNothing records its coded block C. If C's
      // own item arrives with action Load, it goes to NotLoadedCodedBlockLoadInfos, and Modify
      // later pairs the two whichever one was added first.
      if (blockExtension is IFPlainBlock fpb && fpb.HasCodedBlock && (fpb.IsPlainCodeBlockUserKnowHowProtected && item.Action == PlusDownloadAction.DoNothing))
        this.CodedBlocksToCheck.Add(fpb.CodedBlock.FBlock);
      else if (item.Action == PlusDownloadAction.Load && blockExtension is IFCodedBlock)
        this.NotLoadedCodedBlockLoadInfos.Add(blockLoadInfoDto);
    }

    /// <summary>
    /// An iterator: nothing changes, not even the sync rewrites in the first loop, until the result
    /// is enumerated. Enumerating it twice repeats every ChangeItem call.
    /// </summary>
    internal IEnumerable<BlockLoadInfoDto> Modify()
    {
      foreach (BlockLoadInfoDto blockLoadInfoDto in (IEnumerable<BlockLoadInfoDto>) this.BlocksToChangeSyncDescription)
      {
        IPlusDownloadItem loadItem = blockLoadInfoDto.LoadItem;
        this.m_IecplLoadData.ChangeItem(loadItem.Id, loadItem.Action, loadItem.CompareState, loadItem.CompareDescription, PlusDownloadSyncDescription.OverwriteSame);
      }
      foreach (BlockLoadInfoDto notLoadedCodedBlockLoadInfo in (IEnumerable<BlockLoadInfoDto>) this.NotLoadedCodedBlockLoadInfos)
      {
        // Matching uses the HashSet's equality for IFBlock, comparing the stored coded blocks with
        // this item's offline block.
        if (this.CodedBlocksToCheck.Contains(notLoadedCodedBlockLoadInfo.OfflineFBlock))
        {
          IPlusDownloadItem loadItem = notLoadedCodedBlockLoadInfo.LoadItem;
          // Turned into a no-op marked Same with no compare description; the original sync setting is
          // kept.
          this.m_IecplLoadData.ChangeItem(loadItem.Id, PlusDownloadAction.DoNothing, PlusDownloadCompareState.Same, PlusDownloadCompareDescription.None, loadItem.SyncDescription);
          yield return notLoadedCodedBlockLoadInfo;
        }
      }
    }

    /// <summary>
    /// Bundles one load item with its offline block, online block and block definition; all values
    /// are set once in the constructor.
    /// </summary>
    internal class BlockLoadInfoDto
    {
      internal IFBlock OfflineFBlock { get; }

      internal IFOnlineBlock OnlineFBlock { get; }

      internal IPlusDownloadItem LoadItem { get; }

      internal DownloadBlockDefinition DownloadBlockDefinition { get; }

      internal BlockLoadInfoDto(
        IFBlock offlineFBlock,
        IFOnlineBlock onlineFBlock,
        IPlusDownloadItem loadItem,
        DownloadBlockDefinition downloadBlockDefinition)
      {
        this.OfflineFBlock = offlineFBlock;
        this.OnlineFBlock = onlineFBlock;
        this.LoadItem = loadItem;
        this.DownloadBlockDefinition = downloadBlockDefinition;
      }
    }
  }
}
