namespace Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions
{
    /// <summary>
    /// The callee list index retriever of the PLC languages (named by BaseInstruction, BaseInstructionDependency, CalleeListIndexRetriever).
    /// </summary>
    public interface ICalleeListIndexRetriever
    {
    }
}
