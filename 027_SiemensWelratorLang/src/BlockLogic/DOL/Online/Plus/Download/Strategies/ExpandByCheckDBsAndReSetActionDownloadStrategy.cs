/*
 * Revisits data blocks whose comparison is Equal and decides whether each must fail or be loaded,
 * recording the reason in its compare description. Checks run in a fixed order. ProDiag instance
 * DBs fail. DBs whose ProDiag FB flag is set or whose unlinked attribute changed fail as
 * DependenceHasChanged. Keep-value DBs are loaded and registered for value keeping. Structure,
 * retain or reinit-ID changes fail as KeepValueBlock. Remaining non-access DBs are loaded as
 * MissingReinitRights. The one-argument overload uses a DatablockChecker, and the other accepts
 * any IDatablockChecker.
 */
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online;
using Siemens.Welrator.PlcLanguages.BlockLogic.Online.Plus;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    class ExpandByCheckDBsAndReSetActionDownloadStrategy : IExpandDownloadStrategy
    {
        public void ExpandDownload(IPlusLoadContext loadContext)
        {
            IDatablockChecker datablockChecker = new DatablockChecker();
            ExpandDownload(loadContext, datablockChecker);
        }

        public void ExpandDownload(IPlusLoadContext loadContext, IDatablockChecker datablockChecker)
        {
            CheckDBsAndSetDownloadBehavior(loadContext, datablockChecker);
        }

        private static void CheckDBsAndSetDownloadBehavior(IPlusLoadContext loadContext, IDatablockChecker datablockCheck)
        {
            if (loadContext == null)
            {
                throw new System.ArgumentNullException("loadContext");
            }

            // The filter reads only the type and CompareState, so changing Action and the compare
            // description inside the loop does not alter which blocks are visited.
            var dataBlocks = loadContext.LoadContextData.DownloadItems.Values.Where<IPlusDownloadItem>(block => block is PlusLoadContextData.PlusDownloadBlock && block.CompareState == PlusDownloadCompareState.Equal);
            foreach (var block in dataBlocks)
            {
                OnlineRid datablockRid = block.Id as OnlineRid;
                // Blocks already marked Fail and items whose Id is not an OnlineRid are left as
                // they are.
                if (datablockRid != null && block.Action != PlusDownloadAction.Fail)
                {
                    var offlineObj = loadContext.LoadContextData.OfflineModel.GetOfflineObject(datablockRid);
                    if (offlineObj != null)
                    {
                        var attrSet = offlineObj.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData;
                        // Only blocks whose offline source data says DB are checked. Other block
                        // types, and objects without that attribute set, keep their state.
                        if (attrSet != null && attrSet.BlockType == Welrator.Lang.Model.Idents.BlockType.DB)
                        {
                            // The object is assigned only in the else branch, and the if branch
                            // continues the loop, so each later use sees it assigned.
                            Siemens.Automation.OMSPlus.Managed.Object onlineObj;
                            if (datablockCheck.IsInstanceDBofProDiagFB(offlineObj))
                            {
                                block.Action = PlusDownloadAction.Fail;
                                continue;
                            }
                            else
                            {
                                var isProDiagFB = offlineObj.GetIECPLExpandoData(
                                    BlockAttribute.ISPRODIAGFB.AsString(), false);

                                onlineObj = loadContext.LoadContextData.OnlineModel.GetOnlineObject(datablockRid);
                                // A set ProDiag FB flag fails the block without consulting the
                                // unlinked-attribute check, because the || stops after the first
                                // true value.
                                if(isProDiagFB || datablockCheck.HasDBUnlinkedAttributeChanged(offlineObj, onlineObj))
                                {
                                    ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.DependenceHasChanged;
                                    block.Action = PlusDownloadAction.Fail;
                                    continue;
                                }
                            }

                            // Keep values take precedence: when this is true, the structure,
                            // retain and reinit-ID checks are skipped and the block is loaded.
                            var keepValuesEvaluationStatus = datablockCheck.GetEvaluationStatusForKeepValues(loadContext, offlineObj);
                            if (keepValuesEvaluationStatus)
                            {
                                loadContext.LoadContextData.DataBlockValueHandlingSettings.AddToKeepValueBlock(datablockRid);
                                ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.KeepValueBlock;
                                block.Action = PlusDownloadAction.Load;
                            }
                            else
                            {
                                // Each failing check below records KeepValueBlock, and the first
                                // one that is true decides the result.
                                if (datablockCheck.HasDBIncompatibleStructure(loadContext, offlineObj, onlineObj))
                                {
                                    ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.KeepValueBlock;
                                    block.Action = PlusDownloadAction.Fail;
                                }
                                else if (datablockCheck.HasDBClassicRetainAttributeChanged(offlineObj, onlineObj) ||
                                    datablockCheck.HasDBSetInIDBToRetain(offlineObj, onlineObj))
                                {
                                    ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.KeepValueBlock;
                                    block.Action = PlusDownloadAction.Fail;
                                }
                                else
                                {
                                    if (datablockCheck.HasDBForceDownloadWithReInitIDChanged(loadContext, offlineObj, datablockRid))
                                    {
                                        ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.KeepValueBlock;
                                        block.Action = PlusDownloadAction.Fail;
                                    }
                                    else
                                    {
                                        // Example: a DB with no ProDiag flags and no changes, no
                                        // keep values, compatible structure and no retain or
                                        // reinit-ID change becomes Load with MissingReinitRights
                                        // unless it is an access DB. An access DB keeps its Action
                                        // and description.
                                        if (!datablockCheck.IsAccessDB(offlineObj))
                                        {
                                            ((PlusLoadContextData.PlusDownloadItem)block).m_CompareDescription = PlusDownloadCompareDescription.MissingReinitRights;
                                            block.Action = PlusDownloadAction.Load;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
