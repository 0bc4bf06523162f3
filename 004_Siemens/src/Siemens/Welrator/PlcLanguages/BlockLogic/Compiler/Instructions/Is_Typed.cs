/*
 * Emits MC7+ statements that set the instruction result from the first operand's array state. The
 * array state is read into a Bool temp, which is then compared not-equal against a Bool constant
 * 0, so any nonzero state yields true. The statements are emitted without a parameter check. A
 * COPY to the second actual value follows when one is present.
 */
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction IS_TYPED.
    /// </summary>
    internal class Is_Typed : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Is_Typed(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }
        #endregion

        #region Proeprties
        /// <summary>
        /// Must be implemented by derived classes
        /// One-Operand instructions should return False. 
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }
        #endregion Properties

        #region Methods for Generating codes
        /// <summary>
        /// Generates the Instruction Statements for the MC7+ backend
        /// </summary>
        /// <param name="instructionCompilerStatementList">List of PLUS Operators</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // The temp is keyed to the first operand's UId, linking both generated statements to
            // that operand.
            IReference newIdent = CompilerTempIdentProvider.GetNativeRef(
                ActualValues[0].UId, TypeClass.T_Bool);

            // GET_ARRAY_STATE takes the destination temp first and the variant second.
            IInstructionCompilerStatement localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_ARRAY_STATE);
            localInstruction.AddReference(newIdent);
            localInstruction.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(localInstruction);

            // The constant 0 is given the temp's UId so the comparison references belong to the
            // same operand.
            IConstant newConst = CompilerTempIdentProvider.CreateTempConstant(0UL, TypeClass.T_Bool);
            IReference newConstIdent = new InstructionCompilerReference(newIdent.UId, newConst);

            // With condition NE, a state of 1 gives 1 ≠ 0, which is true; a state of 0 gives
            // false.
            localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP_NE);
            localInstruction.Condition = PLInterface.Condition.NE;

            // Both compared references are Bool, and the temp must be added before the constant.
            localInstruction.Types = new[] { TypeClass.T_Bool  };
            localInstruction.AddReference(newIdent);
            localInstruction.AddReference(newConstIdent);

            instructionCompilerStatementList.Add(localInstruction);
            //- Add ELSE value to the output parameter.
            if (ActualValues.Count > 1 && ActualValues[1] != null)
            {
                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COPY);
                localInstruction.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(localInstruction);
            }

        }

        #endregion Methods for Generating codes
    }
}
