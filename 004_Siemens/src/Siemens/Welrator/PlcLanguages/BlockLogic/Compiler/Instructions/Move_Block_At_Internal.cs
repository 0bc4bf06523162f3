/*
 * Emits one MOV_BLK_AT statement whose element size type comes from the instruction template and
 * whose direction comes from a constant fourth argument. Before anything is built, the template
 * must hold exactly one value including a SizeType entry, and the fourth actual value must be a
 * constant; otherwise InvalidOperationException is thrown. The references are then added in
 * reverse argument order, with the first two arguments converted through
 * VariantOrPointerToNativeIndirect.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary> 
    /// This class represents the blockinstruction MOVE_BLK carrying out an memory move in the H-CPU core
    /// </summary>
    internal class Move_Block_At_Internal : VariantInstruction
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="dependency">Instruction dependency object for the instance</param>
        internal Move_Block_At_Internal(BaseInstructionDependency dependency)
             : base(dependency)
        {
        }
        #endregion Constructors

        #region Methods for Generating codes
        /// <summary>
        /// Generates the Instruction Statements for the MC7+ backend
        /// </summary>
        /// <param name="instructionCompilerStatementList">List of PLUS Operators</param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            IInstructionCompilerStatement localInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOV_BLK_AT);

            // Checking the template first guarantees the SizeType lookup below finds its key.
            if (InstructionTemplates.TemplateValueCount != 1 || !InstructionTemplates.OperandTypeDict.ContainsKey("SizeType"))
            {
                throw new InvalidOperationException($"Incorrect template parameters");
            }

            // The as-cast yields null for any non-constant operand, which the next check rejects.
            var constantValue = ActualValues[3].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;

            if (constantValue == null)
            {
                throw new InvalidOperationException("Direction must be specified as constant value");
            }

            int parameterValue = constantValue.ConstantValue.DintVal;

            TypeClass sizeType = InstructionTemplates.OperandTypeDict["SizeType"];
            localInstruction.Types = new[] { sizeType };

            // ENO output is generated when either flag is set.
            localInstruction.Eno = GenerateEno || AutomaticalENOGeneration;
            // Only a direction of 1 marks the move as a write; 0, 2 or any other value leaves
            // Write false.
            localInstruction.Write = parameterValue == 1/*OUT*/;
            // The references are added in this order: the direction constant, then the third
            // argument, then the second and first as native indirect references with offset 0.
            localInstruction.AddReference(ActualValues[3]);

            localInstruction.AddReference(ActualValues[2]);
            localInstruction.AddReference(VariantOrPointerToNativeIndirect(ActualValues[1], 0, false));

            localInstruction.AddReference(VariantOrPointerToNativeIndirect(ActualValues[0], 0, false));

            instructionCompilerStatementList.Add(localInstruction);
        }
        #endregion Methods for Generating codes
    }
}
