namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{   
    /// <summary>
    /// Implements the negated IEC Jmp instruction as TIA instrunction 'JMP'.
    /// </summary>
    /// <remarks>
    /// I..IN, Enable
    /// </remarks>
    internal class Jmp_Negated : Jmp
    {
        public Jmp_Negated(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(System.Collections.Generic.IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The flag has to be set before delegating, because the base method copies it into the
            // statement it emits.
            Negated = true;
            base.GenerateMC7p(instructionCompilerStatementList);
        }
    }
}
