/*
 * Two generators, F_CMP_EQ_D and F_CMP_EQ_L, each emit one MC7plus GenerateCompareDBI statement
 * with an Equal condition. They differ only in the integer type class, S3DInt or S3LInt.
 * GenerateMC7p takes seven constant references from ActualValues, and
 * ConstArrayPointerReferenceCreator builds a temporary constant-array field from them. That field
 * goes to the compare together with three other actual values. The base helpers then append their
 * statements, and the field is handed to CompilerTempIdentProvider for release.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class F_CMP_EQ_D : BaseInstruction
    {
        /// <summary>
        /// Constructor of the class F_CMP_EQ_D.
        /// </summary>
        /// <param name="dependency">The dependency of the base instruction.</param>
        internal F_CMP_EQ_D(BaseInstructionDependency dependency) : base(dependency)
        {
            // Runs at construction, before GenerateMC7p, which relies on
            // ConstArrayPointerReferenceCreator.
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Generating MC7plus instructions for an EQ_D expression.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The MC7plus instructions.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Seven references starting at index 2 cover indices 2 to 8, so the next one, index 9,
            // is read separately below; ActualValues therefore needs at least ten entries.
            IList<IReference> constArrayContent = ActualValues.GetRange(2, 7);
            // Built with S3DInt, the same type class the statement declares in Types.
            Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess constArrayTypedField = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt, constArrayContent);
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenerateCompareDBI);
            instructionCompilerStatement.Condition = Condition.Equal;
            instructionCompilerStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt };
            // References go in this order: index 9, then indices 0 and 1, then the constant-array
            // field.
            instructionCompilerStatement.AddReference(ActualValues[9]);
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatement.AddReference(ActualValues[1]);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, constArrayTypedField));
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            // Added after the compare, so their statements follow it in the list.
            AddSET_RLO(instructionCompilerStatementList);
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // Registered for freeing only once the statement that refers to it is in the list.
            CompilerTempIdentProvider.AddIdentToBeFreed(constArrayTypedField);
        }
    }

    /// <summary>
    /// Uses the same index layout as F_CMP_EQ_D, with seven constants at 2 to 8 and the extra
    /// reference at 9; only S3DInt becomes S3LInt.
    /// </summary>
    internal class F_CMP_EQ_L : BaseInstruction
    {
        /// <summary>
        /// Constructor of the class F_CMP_EQ_L.
        /// </summary>
        /// <param name="dependency">The dependency of the base instruction.</param>
        internal F_CMP_EQ_L(BaseInstructionDependency dependency) : base(dependency)
        {
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Generating MC7plus instructions for an EQ_L expression.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The MC7plus instructions.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IList<IReference> constArrayContent = ActualValues.GetRange(2, 7);
            // S3LInt here has to agree with the single type in Types below.
            Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess constArrayTypedField = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(Lang.Types.DOLExternal.TypeSystem.TypeClass.S3LInt, constArrayContent);
            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenerateCompareDBI);
            instructionCompilerStatement.Condition = Condition.Equal;
            instructionCompilerStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Lang.Types.DOLExternal.TypeSystem.TypeClass.S3LInt };
            instructionCompilerStatement.AddReference(ActualValues[9]);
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
