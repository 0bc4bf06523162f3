/*
 * Sends any number of feedback entries in one params call.
 */
using Siemens.Automation.Opns;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    internal interface ITiaFeedback
    {
     
        void Send(params IFeedbackEntry [] feedback);
    }
}
