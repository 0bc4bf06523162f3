namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of the samples of a trace recording.</summary>
    public interface ITraceSampleData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
