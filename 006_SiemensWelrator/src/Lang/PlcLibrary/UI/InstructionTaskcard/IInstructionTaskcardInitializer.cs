/*
 * Declares a one-step setup that receives the task card service and the instruction view support;
 * because it is IDisposable, its owner releases it through Dispose.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Automation.FrameApplication;
using System;

namespace Siemens.Welrator.Lang.PlcLibrary.UI.InstructionTaskcard
{
    internal interface IInstructionTaskcardInitializer : IDisposable
    {
        void Initialize(ITaskCardService taskCardService, IInstructionViewSupport instructionViewSupport);
    }
}
