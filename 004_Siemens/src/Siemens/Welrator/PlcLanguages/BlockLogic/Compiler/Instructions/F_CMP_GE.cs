/*
 * Two generators, F_CMP_GE_D and F_CMP_GE_L, each emit one MC7plus GenerateCompareDBI statement
 * with a GreaterOrEqual condition, the first for S3DInt and the second for S3LInt. GenerateMC7p
 * turns three constant references from ActualValues into a temporary constant-array field through
 * ConstArrayPointerReferenceCreator. It passes that field to the compare after three other actual
 * values. AddSET_RLO and GenMC7pToJumpOverSequnceIfGenerateEN then append their statements, and
 * the temporary field is queued for release with CompilerTempIdentProvider.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class F_CMP_GE_D : BaseInstruction
    {
        /// <summary>
        /// Constructor of the class F_CMP_GE_D.
        /// </summary>
        /// <param name="dependency">The dependency of the base instruction.</param>
        internal F_CMP_GE_D(BaseInstructionDependency dependency) : base(dependency)
        {
            // Done in the constructor so it comes before any generation that uses
            // ConstArrayPointerReferenceCreator.
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Generating MC7plus instructions for an GE_D expression.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The MC7plus instructions.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Three references from index 2 are indices 2, 3 and 4, and 2 + 3 = 5 gives the index
            // of the reference used first below, so at least six actual values are needed.
            IList<IReference> constArrayContent = ActualValues.GetRange(2, 3);
            // The array's type class matches the one set in Types.
            Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess constArrayTypedField = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt, constArrayContent);
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenerateCompareDBI);
            instructionCompilerStatement.Condition = Condition.GreaterOrEqual;
            instructionCompilerStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt };
            // The order is index 5, index 0, index 1, then the constant-array field.
            instructionCompilerStatement.AddReference(ActualValues[5]);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatement.AddReference(ActualValues[1]);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, constArrayTypedField));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // Appended after the compare statement, so its statements come later in the list.
            AddSET_RLO(instructionCompilerStatementList);
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // Queued for freeing only after the statement that refers to it is in the list.
            CompilerTempIdentProvider.AddIdentToBeFreed(constArrayTypedField);
        }
    }

    /// <summary>
    /// Mirrors F_CMP_GE_D, with indices 2 to 4 as constants and index 5 first; S3LInt replaces
    /// S3DInt in both the array and Types.
    /// </summary>
    internal class F_CMP_GE_L : BaseInstruction
    {
        /// <summary>
        /// Constructor of the class F_CMP_GE_L.
        /// </summary>
        /// <param name="dependency">The dependency of the base instruction.</param>
        internal F_CMP_GE_L(BaseInstructionDependency dependency) : base(dependency)
        {
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Generating MC7plus instructions for an GE_L expression.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The MC7plus instructions.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IList<IReference> constArrayContent = ActualValues.GetRange(2, 3);
            Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess constArrayTypedField = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(Lang.Types.DOLExternal.TypeSystem.TypeClass.S3LInt, constArrayContent);
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenerateCompareDBI);
            instructionCompilerStatement.Condition = Condition.GreaterOrEqual;
            instructionCompilerStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Lang.Types.DOLExternal.TypeSystem.TypeClass.S3LInt };
            // Index 5 is the reference just past the three-element constant slice.
            instructionCompilerStatement.AddReference(ActualValues[5]);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatement.AddReference(ActualValues[1]);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, constArrayTypedField));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            AddSET_RLO(instructionCompilerStatementList);
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            CompilerTempIdentProvider.AddIdentToBeFreed(constArrayTypedField);
        }
    }
}
