/*
 * Generates the MC7+ statements for F_PROPAGATE_L by the same steps as the DINT form. It appends
 * one propagate operator statement, typed LINT, with the first five actual values in order. After
 * it come the AddSET_RLO statements and then the GenMC7pToJumpOverSequnceIfGenerateEN statements,
 * all added to the caller's list.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_PROPAGATE_L
    /// </summary>
    internal class F_PROPAGATE_L : BaseInstruction
    {
        // ****************************************************************

        internal F_PROPAGATE_L(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        // ****************************************************************

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Built and filled in completely before it is appended to the list.
            IInstructionCompilerStatement exportStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_PROPAGATE_D);

            // LINT in this one-entry type list is the only difference from the statement the DINT
            // form builds.
            exportStatement.Types =
                new TypeClass[] { TypeClass.LINT };

            // Actual values 0 to 4 go in parameter order, so at least five entries are required;
            // swapping these calls swaps operands in the output.
            exportStatement.AddReference(ActualValues[0]);
            exportStatement.AddReference(ActualValues[1]);
            exportStatement.AddReference(ActualValues[2]);
            exportStatement.AddReference(ActualValues[3]);
            exportStatement.AddReference(ActualValues[4]);

            instructionCompilerStatementList.Add(exportStatement);

            // Placed after the call so its statements follow it in the output sequence.
            AddSET_RLO(instructionCompilerStatementList);

            // Final step; anything it emits comes after the call and the SET_RLO statements.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
