/*
 * Generates F_SCATTER_B as one MC7+ statement typed BYTE. Actual values 3 to 10 and 11 to 18 are
 * each packed into a constant DINT array through ConstArrayPointerReferenceCreator, which the
 * constructor requires to exist. The statement takes actual values 0, 2 and 1, both arrays and
 * actual values 19 and 20. SET_RLO and EN-jump statements follow it, and only then are both array
 * idents queued for freeing.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using GEqualsP = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// instruction: F_SCATTER_B
    /// </summary>
    internal class F_SCATTER_B : BaseInstruction
    {
        // ****************************************************************

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dependency"></param>
        internal F_SCATTER_B(BaseInstructionDependency dependency)
            : base(dependency)
        {
            // Checked at construction, so a missing creator shows up before GenerateMC7p tries to
            // use it.
            CheckConstArrayPointerReferenceCreatorExists();
        }

        /// <summary>
        /// Make one MC7+ call
        /// </summary>
        /// <param name="instructionCompilerStatementList">Add generated statements to this list</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // GetRange(3, 8) covers indices 3 to 10 and GetRange(11, 8) covers 11 to 18, so
            // ActualValues needs at least 21 entries, with 19 and 20 used further down.
            IList<IReference> leftArrayElements = ActualValues.GetRange(3, 8);
            IList<IReference> rightArrayElements = ActualValues.GetRange(11, 8);

            // Both arrays are built with DINT elements, while the statement's own type list is
            // BYTE.
            INativeAreaAccess leftArray = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, leftArrayElements);
            INativeAreaAccess rightArray = ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, rightArrayElements);

            IInstructionCompilerStatement exportStatement =
                PlusStatementsGenerator.CreateInstructionCompilerStatement(GEqualsP.F_SCATTER_B);

            exportStatement.Types =
                new TypeClass[] { TypeClass.BYTE };

            // Actual values 2 and 1 are passed in swapped order after value 0; the operand order
            // is positional, so it must stay as is.
            exportStatement.AddReference(ActualValues[0]);
            exportStatement.AddReference(ActualValues[2]);
            exportStatement.AddReference(ActualValues[1]);
            exportStatement.AddReference(new InstructionCompilerReference(0, leftArray));
            exportStatement.AddReference(new InstructionCompilerReference(0, rightArray));
            exportStatement.AddReference(ActualValues[19]);
            exportStatement.AddReference(ActualValues[20]);

            instructionCompilerStatementList.Add(exportStatement);

            AddSET_RLO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

            // The array idents are queued for freeing only after the statement that references
            // them has been added.
            CompilerTempIdentProvider.AddIdentToBeFreed(leftArray);
            CompilerTempIdentProvider.AddIdentToBeFreed(rightArray);
        }
    }
}
