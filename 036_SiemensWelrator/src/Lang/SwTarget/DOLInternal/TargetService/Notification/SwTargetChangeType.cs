using System;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification
{
    /// <summary>
    /// How a software target changed (its handlers test the flags one by one).
    /// </summary>
    [Flags]
    public enum SwTargetChangeType
    {
        None = 0,
        Created = 1,
        Deleted = 2,
    }
}
