/*
 * Generates F_SET_D_SIGNATURE as one MC7+ call with the first actual value as its only operand and
 * no type list, followed by the AddSET_RLO statements and then the
 * GenMC7pToJumpOverSequnceIfGenerateEN statements.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_SET_D_SIGNATURE
    /// </summary>
    internal class F_SET_D_SIGNATURE : BaseInstruction
    {
        // ****************************************************************

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependency"></param>
        internal F_SET_D_SIGNATURE(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        // ****************************************************************

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // No Types are assigned, unlike the typed instructions; only the single reference is
            // set.
            IInstructionCompilerStatement callStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_SET_D_SIGNATURE);

            // Only ActualValues[0] is used, so one entry is enough and any further entries are
            // ignored.
            callStatement.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(callStatement);

            // Added after the call so its statements follow the call in the list.
            AddSET_RLO(instructionCompilerStatementList);

            // Final step, so anything it emits comes after the call and the SET_RLO statements.
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
