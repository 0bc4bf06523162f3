/*
 * Emits one Jump statement to the label held in the single operand, made conditional on EN through
 * the Cond flag. Setting Negated before generation inverts the jump's sense, and Jmp_Negated
 * relies on this to reuse the class.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC Jmp instruction as TIA instrunction 'JMP'.
    /// </summary>
    /// <remarks>
    /// I..IN, Enable
    /// </remarks>
    internal class Jmp : BaseInstruction
    {
        /// <summary>
        /// This is false by default. Jmp_Negated sets it through Negated right before calling this
        /// class's GenerateMC7p.
        /// </summary>
        private bool m_IsNegated;
        /// <summary>
        /// Gets or sets whether the instruction is negated.
        /// </summary>
        protected bool Negated
        {
            set { m_IsNegated = value; }
        }

        public Jmp(BaseInstructionDependency dependency)
            : base(dependency)
        {
            m_IsNegated = false;

            //ENO is not relevant:
            this.m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one operand, the jump target, is accepted. Zero operands or several throw
            // BlockLogicException.
            if (ActualValues.Count != 1)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
            IInstructionCompilerStatement instructionCompilerStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.Jump);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            // Without EN the jump is unconditional. With EN it depends on the enable state, and
            // Negated inverts that dependency.
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatement.Negated = m_IsNegated;
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }
}
