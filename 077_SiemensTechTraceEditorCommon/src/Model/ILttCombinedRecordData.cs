namespace Siemens.TechTrace.Editor.Model
{
    public interface ILttCombinedRecordData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        Siemens.Automation.ObjectFrame.CoreXmlBlob ElementAlignment { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob PresentationBlob { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob SignalBlob { get; set; }
    }
}
