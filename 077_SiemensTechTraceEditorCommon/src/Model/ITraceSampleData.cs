namespace Siemens.TechTrace.Editor.Model
{
    public interface ITraceSampleData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
    }
}
