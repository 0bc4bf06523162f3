using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;

namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification
{
    /// <summary>
    /// One change of a software target, as its handlers read it: which target, and how it changed.
    /// </summary>
    public interface ISwTargetNotificationChangeInfo
    {
        ISwTargetId Target { get; }

        SwTargetChangeType ChangeTypes { get; }
    }
}
