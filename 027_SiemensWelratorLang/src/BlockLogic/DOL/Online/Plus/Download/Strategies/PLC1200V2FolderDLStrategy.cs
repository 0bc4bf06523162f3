/*
 * Folder download for this PLC variant. The constructor installs the no-abort pending request
 * manager, and DoDownload applies the folder download event patch before running the inherited
 * folder download with the same id.
 */
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile;
using Siemens.Welrator.Lang.BlockLogic.DOL.IO.Compile.Attributes;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Helper;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.SwTarget;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Strategies
{
    public class PLC1200V2FolderDLStrategy : PLC1200FolderDLStrategy
    {
        internal PLC1200V2FolderDLStrategy(IPlusLoadContext plusLoadContext)
            : base(plusLoadContext)
        {
            // Every pending request made by the inherited folder download goes through this
            // no-abort manager.
            PendingRequestManager = new PendingRequestManagerNoAbort(LoadContext);
        }

        public override bool DoDownload(int id)
        {
            // Applied before base.DoDownload, so the patch is in place for the whole inherited
            // download.
            ApplyFolderDownloadEventPatch();

            return base.DoDownload(id);
        }
    }
}
