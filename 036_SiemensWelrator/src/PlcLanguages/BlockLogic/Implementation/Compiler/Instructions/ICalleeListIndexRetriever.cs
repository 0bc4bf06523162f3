using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions
{
    /// <summary>
    /// The callee list index retriever of the PLC languages (named by BaseInstruction, BaseInstructionDependency, CalleeListIndexRetriever).
    /// </summary>
    public interface ICalleeListIndexRetriever
    {
        bool IsBlockUDT(uint typeRID);

        int GetCalleeListIndexOfUDT(IIdentManager identManager, IPlusCodeBlock plusCodeBlock, uint typeRID);

        bool IsBlockFBT(uint typeRID);

        int GetCalleeListIndexOfFB(IIdentManager identManager, IPlusCodeBlock plusCodeBlock, uint typeRID);
    }
}
