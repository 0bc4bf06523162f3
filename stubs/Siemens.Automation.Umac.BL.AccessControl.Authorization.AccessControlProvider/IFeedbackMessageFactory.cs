// Stand-in for the host framework: Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider interface
// IFeedbackMessageFactory, which builds the feedback message that access is denied for want of the given function rights.
using System.Collections.Generic;

namespace Siemens.Automation.Umac.BL.AccessControl.Authorization.AccessControlProvider
{
    public interface IFeedbackMessageFactory
    {
        FeedbackMessageDescription CreateAccessDeniedFeedbackMessage(IEnumerable<string> missingFunctionRightIds);
    }
}
