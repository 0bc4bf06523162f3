/*
 * Progress contract: StartProgress and EndProgressFeedback return message cells, UpdateProgress
 * takes a text resource ID and returns a bool, and Tick takes nothing.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.Interfaces;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    public interface IProgressWrapper
    {
        IMessageCell StartProgress(IMessageCell parentCell);
        bool UpdateProgress(string progressTextResourceId);
        void Tick();
        IMessageCell EndProgressFeedback(bool canceled, bool success);
    }
}
