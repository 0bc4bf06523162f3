namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces
{
    /// <summary>
    /// The tslstatement provider of the PLC languages (named by BaseInstruction, BaseInstructionDependency, TSLStatementProvider).
    /// </summary>
    public interface ITSLStatementProvider
    {
        /// <summary>A temp-local reference on the local stack for the given interface operand.</summary>
        InstructionCompilerReference CreateTSLForInterfaceAccessOperand(int elementId, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess operand);
    }
}
