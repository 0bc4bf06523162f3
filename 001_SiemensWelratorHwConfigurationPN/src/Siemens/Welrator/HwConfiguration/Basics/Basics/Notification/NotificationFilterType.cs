namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Notification
{
    /// <summary>In what form a subscriber gets the changes: converted to the hardware configuration's form (<see cref="IObjectChangesHwcn"/>).</summary>
    public enum NotificationFilterType
    {
        Converted
    }
}
