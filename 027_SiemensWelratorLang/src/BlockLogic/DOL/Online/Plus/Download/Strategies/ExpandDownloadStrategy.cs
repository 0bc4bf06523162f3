/*
 * Acts only on the Download command. For each failed item whose offline block is a DB, or whose
 * description is SpecializedArray, it finds the code blocks that use it through the program
 * cross-reference. Each such code block that has a download item, is not missing and has no action
 * yet is set to Load and Equal. Its description becomes RelatedToArraySpecialization for a
 * specialized array source and otherwise stays as it was. Items without an offline object or block
 * source data are skipped.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.DependencyStructures;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Model.Interfaces.Computables;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    class ExpandDownloadStrategy : IExpandDownloadStrategy
    {
        public void ExpandDownload(IPlusLoadContext loadContext)
        {
            if(loadContext == null)
            {
                throw new System.ArgumentNullException("loadContext");
            }

            var downloadData = loadContext.LoadContextData;
            if(loadContext.LoadContextData.Command != PlusDownloadCommand.Download)
            {
                return;
            }

            var xref = WorkingContextExtensionFacade.Instance.GetCommonService<IIdentManagerProgramXRef>(loadContext.WorkingContext);
            var itemsToExpand = downloadData.GetItems(PlusDownloadAction.Fail);
            foreach(var item in itemsToExpand)
            {
                var offlineItem = downloadData.GetOfflineItem(item.Id);
                if(offlineItem == null)
                    continue;

                var attrSet = offlineItem.GetAttributeSet(typeof(Lang.Model.Blocks.IGeneralBlockSourceData), false) as Lang.Model.Blocks.IGeneralBlockSourceData;

                if (attrSet == null)
                    continue;

                if (attrSet.BlockType == Lang.Model.Idents.BlockType.DB ||
                    item.CompareDescription == PlusDownloadCompareDescription.SpecializedArray)
                {
                    var listOfUsages = xref.DetermineUsagesOfBlock(offlineItem);
                    foreach (var temp in listOfUsages)
                    {
                        // Only usages that are code blocks are pulled into the download.
                        if(!temp.IsTypeOf(typeof(Lang.Model.Blocks.CodeBlockData)))
                            continue;
                        var tmpRid = loadContext.RidService.GetBlockRid(temp);
                        var tmpItem = downloadData.GetItem(tmpRid);

                        if (tmpItem == null ||
                            tmpItem.CompareState == PlusDownloadCompareState.BlockMissing)
                            continue;

                        // Only items still at None or NoAction are changed. Example: a code block
                        // used by two failed DBs becomes Load on the first DB and is skipped on
                        // the second, because its Action is then Load.
                        if (tmpItem.Action != PlusDownloadAction.None &&
                            tmpItem.Action != PlusDownloadAction.NoAction)
                            continue;

                        downloadData.ChangeItem(tmpRid, PlusDownloadAction.Load, PlusDownloadCompareState.Equal,
                            item.CompareDescription == PlusDownloadCompareDescription.SpecializedArray ?
                                PlusDownloadCompareDescription.RelatedToArraySpecialization :
                                tmpItem.CompareDescription ,
                            tmpItem.SyncDescription);
                    }
                }

            }
        }
    }
}
