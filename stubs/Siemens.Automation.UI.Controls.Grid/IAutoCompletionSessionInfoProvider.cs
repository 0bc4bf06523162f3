// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid interface IAutoCompletionSessionInfoProvider:
// keeps the auto-completion session of a grid cell between edits.
using Siemens.Automation.UI.Controls;

namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IAutoCompletionSessionInfoProvider
    {
        AutoCompletionSessionInfo GetAutoCompletionSessionInfo(string columnIdentifier, object rowIdentifier);

        void SaveAutoCompletionSessionInfo(AutoCompletionSessionInfo sessionInfo, string columnIdentifier, object rowIdentifier);
    }
}
