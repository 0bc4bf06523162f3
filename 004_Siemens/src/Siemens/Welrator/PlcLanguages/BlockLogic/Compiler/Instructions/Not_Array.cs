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
    /// This class represents the instruction NOT_ARRAY.
    /// </summary>
    internal class Not_Array : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Not_Array(BaseInstructionDependency dependency)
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
            IInstructionCompilerStatement localInstruction = null;
            // Everything, including the output copy, is emitted only when the first value passes
            // as a VARIANT.
            if (CheckParameters(instructionCompilerStatementList, new int[1]))
            {   //- First parameter is VARIANT
                INativeIdent newTemp = CompilerTempIdentProvider.GetNativeIdent(TypeClass.T_Bool);
                InstructionCompilerReference newTempIdent = new InstructionCompilerReference(ActualValues[0].UId, newTemp);
                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_ARRAY_STATE);
                localInstruction.AddReference(newTempIdent);
                localInstruction.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(localInstruction);
                // The array check reads the temp, so it must follow GET_ARRAY_STATE.
                GenerateStatementsForArrayCheck(instructionCompilerStatementList, newTempIdent);
                //- The instruction checks for the negation, thus a NOT operation is added to the result
                localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT);
                // The NOT must come right after the array check so that it inverts that result and
                // not the copy.
                instructionCompilerStatementList.Add(localInstruction);
                if (ActualValues.Count > 1 && ActualValues[1] != null)
                {   //- Store output is already copied, just copy OK_OUT output
                    localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COPY);
                    localInstruction.AddReference(ActualValues[1]);
                    instructionCompilerStatementList.Add(localInstruction);
                }
            }
        }
        #endregion Methods for Generating codes
    }
}
