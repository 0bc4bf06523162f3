/*
 * Holds, without later change, one data block that needs re-initialization: why it does, and its
 * offline and online objects. The constructor rejects null for either object.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download;
using Object = Siemens.Automation.OMSPlus.Managed.Object;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download
{
    internal class DataBlockReInitStatus
    {
        public DataBlockReInitStatus(ReInitReason reInitReason, ICoreObject offlineBlock, Object onlineBlock)
        {
            OfflineBlock = offlineBlock ?? throw new ArgumentNullException(nameof(offlineBlock));
            OnlineBlock = onlineBlock ?? throw new ArgumentNullException(nameof(onlineBlock));
            ReInitReason = reInitReason;
        }

        public ICoreObject OfflineBlock { get; }
        public Object OnlineBlock { get; }
        /// <summary>
        /// Either the checker's own reason or NameOrTypeChange for forced re-inits.
        /// </summary>
        public ReInitReason ReInitReason { get; }
    }
}
