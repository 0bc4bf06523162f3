/*
 * Generates one MC7+ shift/rotate statement typed LINT for the four instruction names in the
 * summary, by the same steps as the DINT form. Actual values 1 to 4 are packed into a constant
 * LINT array through ConstArrayPointerReferenceCreator, which the constructor requires. The
 * statement takes actual value 5, then actual value 0, then the array. SET_RLO and EN-jump
 * statements follow, and only then is the array ident queued for freeing.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_SHR_L
    /// F_SHL_L
    /// F_ROR_L
    /// F_ROL_L
    /// </summary>
    internal class F_SHR_L : BaseInstruction
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependency"></param>
        internal F_SHR_L(BaseInstructionDependency dependency)
            : base(dependency)
        {
            // Checked at construction so a missing creator is reported before any generation
            // happens.
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Indices 1 to 4 become the array, so with values 0 and 5 at least six actual values
            // are needed.
            IList<IReference> elements = ActualValues.GetRange(1, 4);

            // The elements are packed as LINT here, matching the LINT type list below.
            INativeAreaAccess nativeArrayAccess = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.LINT, elements);
            InstructionCompilerReference arrayRef = new InstructionCompilerReference(0, nativeArrayAccess);

            IInstructionCompilerStatement exportStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_SHR_D);

            // LINT in the type list and in the array is what differs from the DINT form's output.
            exportStatement.Types = new TypeClass[] { TypeClass.LINT };

            // CIN
            exportStatement.AddReference(ActualValues[5]);
            // EN
            exportStatement.AddReference(ActualValues[0]);
            // The array follows CIN and EN, which are added as value 5 then value 0.
            exportStatement.AddReference(arrayRef);

            instructionCompilerStatementList.Add(exportStatement);

            // Added after the shift statement so its statements follow it in the list.
            AddSET_RLO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // Freeing is queued only after the statements that use the array are in place.
            CompilerTempIdentProvider.AddIdentToBeFreed(nativeArrayAccess);
        }
    }
}
