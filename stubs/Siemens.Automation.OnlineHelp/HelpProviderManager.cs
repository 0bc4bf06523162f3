// Stands in for the host framework's Siemens.Automation.OnlineHelp class HelpProviderManager: shows the online help's
// topic of a context in the help viewer. No online help is installed beside the start (see TipInfoProvider), so no
// topic is shown and the request stays unhandled.
using Siemens.Automation.Basics;

namespace Siemens.Automation.OnlineHelp
{
    public static class HelpProviderManager
    {
        /// <summary>Shows the topic in the help viewer; whether it was shown.</summary>
        public static bool ShowContextHelp(HelpTopicReference helpTopicReference)
        {
            if (helpTopicReference == null)
            {
                return false;
            }

            new TipInfoProvider().ShowLinkInHelpViewer("oh-hlp:" + helpTopicReference.HelpFileName + "/" + helpTopicReference.ContextId);
            return false;
        }
    }
}
