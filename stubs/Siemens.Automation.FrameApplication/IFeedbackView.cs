// Stands in for the host framework's Siemens.Automation.FrameApplication interface IFeedbackView: a view of the messages
// of a feedback context (e.g. an editor's error list), under an id of the generic browser it shows them in.
using System;
using Siemens.Automation.CommonServices;

namespace Siemens.Automation.FrameApplication
{
    public interface IFeedbackView
    {
        IFeedbackContext FeedbackContext { get; set; }

        string GenericBrowserId { get; set; }

        /// <summary>Starts setting the view up; it shows the messages once the returned object is disposed.</summary>
        IDisposable Init();
    }
}
