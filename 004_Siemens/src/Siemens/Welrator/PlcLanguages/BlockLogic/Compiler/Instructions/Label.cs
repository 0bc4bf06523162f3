/*
 * Emits one Label statement that names the jump target given in the single operand, with no EN or
 * ENO handling.
 */
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC Label instruction as TIA instrunction 'LP'.
    /// </summary>
    internal class Label : BaseInstruction
    {
        /// <summary>
        /// ENO is marked irrelevant, and the emitted statement sets neither Cond nor Eno.
        /// </summary>
        public Label(BaseInstructionDependency dependency)
            : base(dependency)
        {
            //ENO is not relevant:
            this.m_IsENORelevant = false;
        }

        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one operand, the label itself, is accepted. The statement carries no Cond
            // flag, so it is emitted the same way whether or not GenerateEn is set.
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.Label);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }

    }
}
