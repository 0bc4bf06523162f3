/*
 * Folder download strategy that installs the no-abort pending-request manager and, on each
 * DoDownload, applies the folder download event patch before handing off to the base folder
 * strategy and returning its result.
 */
using Siemens.Automation.OMSPlus.Managed;
using Object = Siemens.Automation.OMSPlus.Managed.Object;
using Error = Siemens.Automation.OMSPlus.Managed.Error;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V22FolderDLStrategy : PLC1200FolderDLStrategy
    {

        internal PLC1200V22FolderDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {

            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        public override bool DoDownload(int id)
        {
            ApplyFolderDownloadEventPatch();

            return base.DoDownload(id);
        }
    }
}
