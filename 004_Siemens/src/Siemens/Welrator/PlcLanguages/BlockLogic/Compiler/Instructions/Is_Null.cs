using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction IS_NULL.
    /// </summary>
    internal class Is_Null : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Is_Null(BaseInstructionDependency dependency)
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
            // One statement yields the null check; the first actual value must exist.
            IInstructionCompilerStatement localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GET_VARIANT_NULL);
            localInstruction.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(localInstruction);
            //- Copy ELSE value to the output parameter.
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
