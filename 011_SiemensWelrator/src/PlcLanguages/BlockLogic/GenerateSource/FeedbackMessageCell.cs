/*
 * Message cell that carries a data object into a feedback message and names the assembly and
 * control type the message UI loads to display it.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource
{
    internal class FeedbackMessageCell : MessageCellUISimple
    {
        public FeedbackMessageCell(object dataContainer)
            : base(dataContainer, "Siemens.Welrator.Lang.BlockLogic.dll", "Siemens.Welrator.PlcLanguages.BlockLogic.GenerateSource.FeedbackMessageCellUIControl")
        {
        }
    }
}
