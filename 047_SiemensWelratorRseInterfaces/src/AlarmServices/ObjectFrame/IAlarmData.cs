namespace Siemens.Welrator.AlarmServices.ObjectFrame
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// The alarm attributes of an object (the RSE reads them of a CPU): its alarm priority, -1 where none is set.
    /// </summary>
    public interface IAlarmData : IAttributeSet
    {
        int Priority { get; set; }
    }
}
