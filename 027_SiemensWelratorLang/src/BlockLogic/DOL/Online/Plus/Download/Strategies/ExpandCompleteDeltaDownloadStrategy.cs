/*
 * Used only for a complete upgrade download: it throws on a null context or any other download
 * type. Every item that is not exactly a PlusDownloadEvent and compares as Modified or Unknown is
 * set to Load, Equal and RelatedToArraySpecialization, with an Unknown sync description. Items in
 * other states are unchanged.
 */
using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    class ExpandCompleteDeltaDownloadStrategy : IExpandDownloadStrategy
    {
        public void ExpandDownload(IPlusLoadContext loadContext)
        {
            if (loadContext == null)
            {
                throw new ArgumentNullException("loadContext");
            }

            if (loadContext.UpgradeDownloadType != DownloadType.CompleteUpgradeDownload)
            {
                throw new NotSupportedException("ExpandCompleteDeltaDownloadStrategy must only be used on UpgradeDownload");
            }

            var selectedDownloadItems = loadContext.LoadContextData.DownloadItems.Values.Where(
                b => b.GetType() != typeof(PlusLoadContextData.PlusDownloadEvent));

            foreach(var item in selectedDownloadItems)
            {
                if(item.CompareState == PlusDownloadCompareState.Modified ||
                    item.CompareState == PlusDownloadCompareState.Unknown )
                {
                    loadContext.LoadContextData.ChangeItem(item.Id, PlusDownloadAction.Load, PlusDownloadCompareState.Equal, PlusDownloadCompareDescription.RelatedToArraySpecialization, PlusDownloadSyncDescription.Unknown);
                }
            }
        }
    }
}
