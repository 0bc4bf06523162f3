// Stands in for the host framework's Siemens.Automation.UI.Controls.RolloutInfoEventArgs: asks an error
// provider's listener for the text (and images) its rollout shows for the original error.
using System.Collections.Generic;
using System.IO;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Automation.UI.Controls
{
    public class RolloutInfoEventArgs : System.EventArgs
    {
        public RolloutInfoEventArgs(object originalErrorText, ErrorState originalErrorState)
        {
            OriginalErrorText = originalErrorText;
            OriginalErrorState = originalErrorState;
            ErrorState = originalErrorState;
            ErrorText = originalErrorText?.ToString();
        }

        public object OriginalErrorText { get; }
        public ErrorState OriginalErrorState { get; }
        public ErrorState ErrorState { get; set; }
        public string ErrorText { get; set; }
        public Dictionary<string, Stream> ImageStreams { get; set; }
    }
}
