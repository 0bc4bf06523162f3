// Stands in for the host framework's Siemens.Automation.UI.Controls class AutoCompletionSessionInfo, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class AutoCompletionSessionInfo
    {
        /// <summary>The size of the auto-completion window (a new session has one with no size, which its callers set).</summary>
        public Utils.SessionInfo AutoCompletionInfo { get; set; } = new Utils.SessionInfo();

        /// <summary>The names and sizes of its columns.</summary>
        public System.Collections.Generic.List<Utils.SessionInfo> Columns { get; set; }
    }
}
