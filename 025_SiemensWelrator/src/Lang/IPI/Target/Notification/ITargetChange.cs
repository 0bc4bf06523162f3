namespace Siemens.Welrator.Lang.IPI.Target.Notification
{
    /// <summary>
    /// The target change, as its users call it.
    /// </summary>
    public interface ITargetChange
    {
        IIpiTargetNotificationDescription Changes { get; }

        Siemens.Automation.ObjectFrame.Notification.NotificationType NotificationType { get; }

        Siemens.Welrator.Lang.IPI.Target.BL.IIpiTargetInstanceProxy ChangedObject { get; }
    }
}
