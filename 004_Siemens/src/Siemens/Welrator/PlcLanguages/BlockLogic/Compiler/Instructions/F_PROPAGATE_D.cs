/*
 * Generates the MC7+ statements for F_PROPAGATE_D. It appends one propagate operator statement,
 * typed DINT, that carries the first five actual values in order. The statements from AddSET_RLO
 * follow it, and then those from GenMC7pToJumpOverSequnceIfGenerateEN, all in the caller's list in
 * that order.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_PROPAGATE_D
    /// </summary>
    internal class F_PROPAGATE_D : BaseInstruction
    {
        // ****************************************************************

        internal F_PROPAGATE_D(BaseInstructionDependency dependency)
            : base(dependency)
        { }

        // ****************************************************************

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The statement is created by the shared generator and filled in completely before it
            // is appended, so the list never holds a half-built call.
            IInstructionCompilerStatement exportStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_PROPAGATE_D);

            // A single-entry type list; DINT is the only thing that separates this generated
            // statement from the LINT form.
            exportStatement.Types =
                new TypeClass[] { TypeClass.DINT };

            // Actual values 0 to 4 are passed in parameter order, so ActualValues must hold at
            // least five entries; reordering these calls reorders the operands of the emitted
            // call.
            exportStatement.AddReference(ActualValues[0]);
            exportStatement.AddReference(ActualValues[1]);
            exportStatement.AddReference(ActualValues[2]);
            exportStatement.AddReference(ActualValues[3]);
            exportStatement.AddReference(ActualValues[4]);

            instructionCompilerStatementList.Add(exportStatement);

            // Runs only after the call statement is in the list, so its statements come directly
            // after the call.
            AddSET_RLO(instructionCompilerStatementList);

            // Last step, so whatever it emits follows both the call and the SET_RLO statements.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
