/*
 * Pairs a settable feedback context with a settable parent message cell.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    internal interface IFProgFeedbackContext
    {
        IFeedbackContext AttachedFeedbackContext { get; set; }
        IMessageCell ParentMessageCell { get; set; }
    }
}
