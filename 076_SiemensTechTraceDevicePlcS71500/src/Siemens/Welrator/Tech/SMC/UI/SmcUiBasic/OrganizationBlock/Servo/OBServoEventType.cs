namespace Siemens.Welrator.Tech.SMC.UI.SmcUiBasic.OrganizationBlock.Servo
{
    /// <summary>
    /// The event a motion control servo organization block runs on (its property the trace reads to decide on
    /// isochronous time stamps). The motion control part is not in this tree; the trace names only this event.
    /// </summary>
    public enum OBServoEventType
    {
        ServoIsochronDistributedTransformation
    }
}
