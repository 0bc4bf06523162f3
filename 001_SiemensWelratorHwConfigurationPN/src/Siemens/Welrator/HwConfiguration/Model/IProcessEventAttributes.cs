namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set of a hardware (process) event: the runtime id under which the controller knows it.</summary>
    public interface IProcessEventAttributes : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        uint RID { get; }
    }
}
