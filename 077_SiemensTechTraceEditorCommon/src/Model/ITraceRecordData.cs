namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of a trace recording.</summary>
    public interface ITraceRecordData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        Siemens.Automation.ObjectFrame.CoreBlob RecordBlob { get; set; }
    }
}
