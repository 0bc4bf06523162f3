/*
 * Generates F_SCATTER_W as one scatter operator statement typed WORD. It follows the steps of the
 * byte form but uses two 16-element constant DINT arrays, from actual values 3 to 18 and 19 to 34,
 * made through ConstArrayPointerReferenceCreator. The statement takes actual values 0, 2 and 1,
 * both arrays, and actual values 35 and 36. SET_RLO and EN-jump statements follow it before both
 * array idents are queued for freeing.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_SCATTER_W
    /// </summary>
    internal class F_SCATTER_W : BaseInstruction
    {
        // ****************************************************************

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependency"></param>
        internal F_SCATTER_W(BaseInstructionDependency dependency)
            : base(dependency)
        {
            // Checked at construction so a missing creator is reported before any code is
            // generated.
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // GetRange(3, 16) spans indices 3 to 18 and GetRange(19, 16) spans 19 to 34, so at
            // least 37 actual values are needed, with 35 and 36 used below.
            IList<IReference> leftArrayElements = ActualValues.GetRange(3, 16);
            IList<IReference> rightArrayElements = ActualValues.GetRange(19, 16);

            // Elements are packed as DINT arrays; WORD appears only in the statement's type list.
            INativeAreaAccess leftArray = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, leftArrayElements);
            INativeAreaAccess rightArray = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, rightArrayElements);

            IInstructionCompilerStatement exportStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_SCATTER_B);

            // WORD in this one-entry type list is what differs from the BYTE form's statement.
            exportStatement.Types =
                new TypeClass[] { TypeClass.WORD };

            // Values 2 and 1 are passed swapped after value 0; the order is positional and matches
            // the byte form.
            exportStatement.AddReference(ActualValues[0]);
            exportStatement.AddReference(ActualValues[2]);
            exportStatement.AddReference(ActualValues[1]);
            exportStatement.AddReference(new InstructionCompilerReference(0, leftArray));
            exportStatement.AddReference(new InstructionCompilerReference(0, rightArray));
            exportStatement.AddReference(ActualValues[35]);
            exportStatement.AddReference(ActualValues[36]);

            instructionCompilerStatementList.Add(exportStatement);

            AddSET_RLO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // Freeing is queued only after the referencing statement and the trailing statements
            // are in the list.
            CompilerTempIdentProvider.AddIdentToBeFreed(leftArray);
            CompilerTempIdentProvider.AddIdentToBeFreed(rightArray);
        }
    }
}
