namespace Siemens.Welrator.Lang.SwTarget.DOLInternal.TargetService.Notification
{
    /// <summary>
    /// The sw target notification change info, as its users call it.
    /// </summary>
    public interface ISwTargetNotificationChangeInfo
    {
    }
}
