namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces
{
    /// <summary>
    /// The common instruction generator of the PLC languages (named by BaseInstruction, CommonInstructionGenerator, ResolvedSymbolErrorCheck).
    /// </summary>
    public interface ICommonInstructionGenerator
    {
    }
}
