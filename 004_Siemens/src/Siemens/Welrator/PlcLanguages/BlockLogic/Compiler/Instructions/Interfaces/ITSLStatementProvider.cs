namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces
{
    /// <summary>
    /// The tslstatement provider of the PLC languages (named by BaseInstruction, BaseInstructionDependency, TSLStatementProvider).
    /// </summary>
    public interface ITSLStatementProvider
    {
    }
}
