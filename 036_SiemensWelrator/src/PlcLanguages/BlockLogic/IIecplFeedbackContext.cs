/*
 * Extends IFeedbackContext with two settable references: another feedback context attached to it,
 * and a parent message cell.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.PlcLanguages.PLInterface;

    public interface IIecplFeedbackContext : IFeedbackContext
    {
        IFeedbackContext AttachedFeedbackContext { get; set; }
        IMessageCell ParentMessageCell { get; set; }
    }



}
