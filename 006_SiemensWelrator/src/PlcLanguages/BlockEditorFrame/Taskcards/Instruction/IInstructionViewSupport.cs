/*
 * Services the instruction view relies on: PLC info, a check and an action for inserting an
 * instruction node, and providing clipboard data for a node through a formatter cache.
 */
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    public interface IInstructionViewSupport
    {
        VELVOTROInfo PlcInfo { get; }
        void InsertInstruction(IGuiElementNode node);
        bool CanInsertInstruction(IGuiElementNode node);
        void ProvideClipboardData(IFormatterCache formatterCache, IGuiElementNode node);
    }
}
