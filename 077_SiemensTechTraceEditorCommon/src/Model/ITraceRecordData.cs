namespace Siemens.TechTrace.Editor.Model
{
    public interface ITraceRecordData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        Siemens.Automation.ObjectFrame.CoreBlob RecordBlob { get; set; }
    }
}
