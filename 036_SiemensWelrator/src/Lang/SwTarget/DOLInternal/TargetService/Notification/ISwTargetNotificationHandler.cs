using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification
{
    /// <summary>
    /// Told by the software target service about changed targets; readOnlyContext tells whether the
    /// change happened in a context that must not be modified.
    /// </summary>
    public interface ISwTargetNotificationHandler
    {
        void OnSwTargetChanged(IEnumerable<ISwTargetNotificationChangeInfo> changeInfos, bool readOnlyContext);
    }
}
