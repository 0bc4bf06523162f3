/*
 * Compiles a station instruction into a single PFC_STATION statement that has no references and no
 * EN or ENO handling. It is built with the InstructionCompilerStatement constructor rather than
 * PlusStatementsGenerator, and the instruction's operands are not read.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System.Collections.Generic;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

    internal class Station : BaseInstruction
    {
        public Station(BaseInstructionDependency dependency)
            : base(dependency)
        {
            m_IsENORelevant = false;
        }

        #region implements IGenerateMc7plus

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement instructionCompilerStatement = new InstructionCompilerStatement(PlusMC7plus.PFC_STATION);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

        #endregion
    }
}
