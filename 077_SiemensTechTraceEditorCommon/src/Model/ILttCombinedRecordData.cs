namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of a combination of long-term trace recordings.</summary>
    public interface ILttCombinedRecordData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        Siemens.Automation.ObjectFrame.CoreXmlBlob ElementAlignment { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob PresentationBlob { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob SignalBlob { get; set; }
    }
}
