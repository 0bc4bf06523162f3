/*
 * Declares, as an ObjectFrame attribute set, the four XML blob attributes a combination of trace
 * recordings keeps; the long-term counterpart has the same ones except CombinationBlob.
 */
namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>The attributes of a combination of trace recordings.</summary>
    public interface ITraceCombinedRecordData : Siemens.Automation.ObjectFrame.IAttributeSet
    {
        Siemens.Automation.ObjectFrame.CoreXmlBlob CombinationBlob { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob ElementAlignment { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob PresentationBlob { get; set; }
        Siemens.Automation.ObjectFrame.CoreXmlBlob SignalBlob { get; set; }
    }
}
