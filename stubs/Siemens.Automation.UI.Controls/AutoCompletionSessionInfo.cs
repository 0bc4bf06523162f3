// Stands in for the host framework's Siemens.Automation.UI.Controls class AutoCompletionSessionInfo, as the PLC languages name it.
namespace Siemens.Automation.UI.Controls
{
    public class AutoCompletionSessionInfo
    {
        /// <summary>The size of the auto-completion window.</summary>
        public Utils.SessionInfo AutoCompletionInfo { get; set; }

        /// <summary>The names and sizes of its columns.</summary>
        public System.Collections.Generic.List<Utils.SessionInfo> Columns { get; set; }
    }
}
