/*
 * Emits one MC7plus GenerateEncode_s7 statement typed S3DInt and S3Bool. GenerateMC7p turns 128
 * constant references into a temporary S3DInt constant-array field. It passes that field with
 * three other actual values, appends the base helpers' statements, and hands the field to
 * CompilerTempIdentProvider for release.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class F_ENCODE_BLOCK_B : BaseInstruction
    {
        /// <summary>
        /// Constructor of the class F_ENCODE_BLOCK_B.
        /// </summary>
        /// <param name="dependency">The dependency of the base instruction.</param>
        internal F_ENCODE_BLOCK_B(BaseInstructionDependency dependency) : base(dependency)
        {
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Generating MC7plus instructions for an "ENCODE_BLOCK_B" expression.
        /// </summary>
        /// <param name="instructionCompilerStatementList">The MC7plus instructions.</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Indices 2 through 129 (2 + 128 = 130), so index 130 is the first reference after the
            // slice and at least 131 actual values are needed.
            IList<IReference> constArrayContent = ActualValues.GetRange(2, 128);
            // The array is typed S3DInt even though Types also lists S3Bool.
            Lang.IdentManager.DOLInternal.Ident.INativeAreaAccess constArrayTypedField = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt, constArrayContent);

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.GenerateEncode_s7);
            instructionCompilerStatement.Types = new Lang.Types.DOLExternal.TypeSystem.TypeClass[] { Lang.Types.DOLExternal.TypeSystem.TypeClass.S3DInt, Lang.Types.DOLExternal.TypeSystem.TypeClass.S3Bool };

            // The order is index 1, the constant-array field, index 0, then index 130; no
            // Condition is set here.
            instructionCompilerStatement.AddReference(ActualValues[1]);
            instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, constArrayTypedField));
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatement.AddReference(ActualValues[130]);
            instructionCompilerStatementList.Add(instructionCompilerStatement);

            AddSET_RLO(instructionCompilerStatementList);
            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // Freed only after the statement referencing it is in the list.
            CompilerTempIdentProvider.AddIdentToBeFreed(constArrayTypedField);
        }
    }
}
