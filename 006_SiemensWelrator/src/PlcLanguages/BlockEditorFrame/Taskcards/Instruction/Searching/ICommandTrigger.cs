/*
 * Runs one command and returns its CommandResult.
 */
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Searching
{
    internal interface ICommandTrigger
    {
        CommandResult Execute();
    }
}
