/*
 * Compiles a return instruction into one PFC_RETURN statement over a single operand, conditional
 * on EN; Ret_Negated reuses the same generation with the statement's Negated flag set.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    #region using directives

    using System.Collections.Generic;
    using PlusMC7plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

    #endregion

    internal class Ret : BaseInstruction
    {
        #region ivars

        /// <summary>
        /// Copied into the statement's Negated flag; it stays false for plain Ret and is switched
        /// on only by Ret_Negated.
        /// </summary>
        private bool m_IsNegated;

        #endregion

        #region properties

        protected bool Negated
        {
            set { m_IsNegated = value; }
        }
        #endregion

        public Ret(BaseInstructionDependency dependency)
            : base(dependency)
        {
            m_IsNegated = false;
            // ENO is not treated as relevant for a return.
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one operand is accepted; zero or several raise BlockLogicException before
            // any statement is added.
            if ( this.ActualValues.Count != 1 )
            {
                throw new BlockLogicException("Wrong amount of operands");
            }

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusMC7plus.PFC_RETURN);
            instructionCompilerStatement.AddReference(this.ActualValues[0]);
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatement.Negated = m_IsNegated;

            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }

    internal class Ret_Negated : Ret
    {
        public Ret_Negated(BaseInstructionDependency dependency)
            : base(dependency)
        {
            m_IsENORelevant = false;
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The flag must be set before calling the base, which reads it when it builds the
            // statement.
            this.Negated = true;
            base.GenerateMC7p(instructionCompilerStatementList);
        }
    }
}
