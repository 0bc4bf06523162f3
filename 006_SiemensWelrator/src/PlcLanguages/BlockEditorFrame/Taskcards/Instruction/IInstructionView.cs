/*
 * View hosting an InstructionBrowser, set up by Initialize with the support object it works with.
 */
using Siemens.Automation.FrameApplication;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal interface IInstructionView : IView
    {
        InstructionBrowser InstructionBrowser { get; }
        void Initialize(IInstructionViewSupport support);
    }
}
