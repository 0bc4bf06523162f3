using Siemens.Automation.Basics;

namespace Siemens.TechTrace.Editor.Interfaces.TraceManagement
{
    /// <summary>The state of a trace job as a text of messages (its name: the editor's resources hold no texts of the states).</summary>
    public static class TraceJobStateExtensions
    {
        public static MultiLanguageString ToMultiLanguageString(this TraceJobState traceJobState)
        {
            return new MultiLanguageString(traceJobState.ToString());
        }
    }
}
