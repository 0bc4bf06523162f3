// Stands in for the host framework's Siemens.Automation.UI.Controls interface IAutoCompletionSessionInfoSupport:
// a host of the auto-completion control that tells when the control opens and closes, and keeps the control's
// content and size in a session info.
using System;

namespace Siemens.Automation.UI.Controls
{
    public interface IAutoCompletionSessionInfoSupport
    {
        event EventHandler AutoCompletionControlOpening;

        event EventHandler AutoCompletionControlClosing;

        void RetreiveSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo);

        void LoadSessionInfo(object autoCompletionControl, ref AutoCompletionSessionInfo sessionInfo);
    }
}
