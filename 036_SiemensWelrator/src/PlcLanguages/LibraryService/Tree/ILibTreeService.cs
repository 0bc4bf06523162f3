/*
 * Builds a structural library view from an instruction filter and a LibViewElements flag
 * combination.
 */
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Tree
{
    public interface ILibTreeService
    {
        ILibStructureView GetStructuralView(IInstructionFilter filter, LibViewElements elements);
    }
}
