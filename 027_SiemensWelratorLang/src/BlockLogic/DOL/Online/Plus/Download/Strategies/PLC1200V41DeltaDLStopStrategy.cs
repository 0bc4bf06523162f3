/*
 * Extends the inherited block deletion with a fixed 500 ms pause. The pause happens only when the
 * deletion succeeded and at least one DeleteDeltaDownload block is a motion DB in the offline
 * model. IsBlockMotionDb looks the item up in the offline model and checks the block language from
 * its source data attributes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    internal class PLC1200V41DeltaDLStopStrategy : PLC1200V4DeltaDLStopStrategy
    {
        public PLC1200V41DeltaDLStopStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext) {}

        internal override bool DeleteBlocks()
        {
            bool bResult = base.DeleteBlocks();

            if (bResult)
            {
                IEnumerable<IPlusDownloadItem> downloadItems =
                    LoadContextData.DownloadItems.Values.Where(obj => obj.Action == PlusDownloadAction.DeleteDeltaDownload &&
                                                                      (obj is PlusLoadContextData.PlusDownloadBlock));

                // Any stops at the first motion DB found, and the pause is applied once no matter
                // how many blocks match.
                if (downloadItems.Any(IsBlockMotionDb))
                {
                    Thread.Sleep(500);
                }
            }

            return bResult;
        }

        private bool IsBlockMotionDb(IPlusDownloadItem item)
        {
            // A missing offline object or missing attribute set makes the item count as not a
            // motion DB.
            ICoreObject offlineObject = m_loadContextData.OfflineModel.GetOfflineObject(item.Id);

            IGeneralBlockSourceData generalBlockSourceData =
                (offlineObject?.GetAttributeSet(typeof(IGeneralBlockSourceData), false) as IGeneralBlockSourceData);

            return generalBlockSourceData != null && generalBlockSourceData.BlockLanguage == ProgrammingLanguage.k_dbMotion;
        }
    }
}
