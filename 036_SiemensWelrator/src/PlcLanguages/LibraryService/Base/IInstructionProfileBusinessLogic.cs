/*
 * Creates instruction profiles as core objects from a common folder and holds the currently active
 * profile, which callers can both read and replace.
 */
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices.Util.BL;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ReleaseManagement.DigSig;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction;
using Siemens.Welrator.PlcLanguages.Public.MemoryManager;
using Siemens.Welrator.PlcLanguages.Timestamp.Internal;

namespace Siemens.Welrator.PlcLanguages.LibraryService.Base
{
    internal interface IInstructionProfileBusinessLogic
    {
        ICoreObject CreateNewProfile(ICoreObject commonFolder);
        ICoreObject ActiveProfile { get; set; }
    }
}
