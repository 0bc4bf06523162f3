/*
 * Receives batches of software target change notifications together with a read-only context flag,
 * and can unregister all targets at once.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.LivePropagation
{
    internal interface ISwTargetChangeHandlerForLiveMakePropagation
    {
        void OnTargetChanged(IEnumerable<ISwTargetNotificationChangeInfo> changeInfos, bool readOnlyContext);
        
        void UnregisterAllTargets();
    }
}
