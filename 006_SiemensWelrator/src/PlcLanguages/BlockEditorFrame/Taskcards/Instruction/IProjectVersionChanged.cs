/*
 * Receives the request to upgrade the instruction set after the project version changes.
 */
namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction
{
    internal interface IProjectVersionChanged
    {
        void UpdgradeInstructionSet();
    }
}
