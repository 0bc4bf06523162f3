/*
 * Emits one JumpLabelCondition statement that carries every actual operand in order, typed with
 * the SrcType template operand captured at construction. Setting Negated before generation flips
 * the jump's sense. EN becomes the statement's Cond flag, and ENO is declared irrelevant.
 */
using System;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using TypeClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC JumpLabelOnCondition instruction as TIA instruction 'JL'.
    /// </summary>
    /// <remarks>
    /// I...IN, ENABLE
    /// </remarks>
    internal class JL : BaseInstruction
    {
        /// <summary>
        /// This stays false unless a caller sets Negated before GenerateMC7p, and it is copied into
        /// the statement's Negated flag.
        /// </summary>
        private bool m_IsNegated;

        /// <summary>
        /// The constructor reads this once from the SrcType template entry. If the key is absent,
        /// TryGetValue leaves the default value of TypeClass here.
        /// </summary>
        private TypeClass m_Type;
        /// <summary>
        /// Gets or sets whether the instruction is negated.
        /// </summary>
        protected bool Negated
        {
            set { m_IsNegated = value; }
        }


        public JL(BaseInstructionDependency dependency) : base(dependency)
        {
            m_IsNegated = false;
            //ENO is not relevant:
            this.m_IsENORelevant = false;

            InstructionTemplates.OperandTypeDict.TryGetValue("SrcType", out m_Type);
        }

        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // At least three operands are required. All of them, including any beyond the third,
            // are appended as references in their given order.
            if (ActualValues.Count < 3)
            {
                throw new BlockLogicException("Wrong amount of operands");
            }
                IInstructionCompilerStatement instructionCompilerStatement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.JumpLabelCondition);
                for (int i = 0; i < ActualValues.Count; i++)
                {
                    instructionCompilerStatement.AddReference(ActualValues[i]);
                }
                instructionCompilerStatement.Types = new[] { m_Type };
                instructionCompilerStatement.Cond = GenerateEn;
                instructionCompilerStatement.Negated = m_IsNegated;
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            
        }
    }
}
