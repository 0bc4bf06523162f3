/*
 * Builds the decode result with one BitShiftOp that shifts a constant 1 of the return type by the
 * input value. ActualValues[0] is the shift input and ActualValues[1] the result. EN and ENO are
 * expressed through the statement's Cond and Eno flags rather than through jumps.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.FLDiagram.DOL;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using DOL = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Implements the IEC Decode instruction as TIA instrunction 'Deco'.
    /// </summary>
    internal class Deco : BaseInstruction
    {
        internal Deco(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly two template values are required, with both value_type and return_type
            // present, because both are indexed without further checks below.
            if (InstructionTemplates.TemplateValueCount != 2 || !InstructionTemplates.OperandTypeDict.ContainsKey(@"value_type") || !InstructionTemplates.OperandTypeDict.ContainsKey(@"return_type"))
            {
                throw new InvalidOperationException(@"Incorrect template parameters");
            }

            IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BitShiftOp);
            instructionCompilerStatement.Cond = GenerateEn;
            instructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
            // The types are given result type first, then input type, which matches the order of
            // the references added below.
            instructionCompilerStatement.Types = new TypeClass[]
            {
                InstructionTemplates.OperandTypeDict[@"return_type"],
                InstructionTemplates.OperandTypeDict[@"value_type"]
            };
            instructionCompilerStatement.AddReference(ActualValues[1]);
            // The constant 1 is created in return_type and bound to ActualValues[1]'s uid, so it
            // belongs to the result operand. For example, an input of 3 shifts it to 8, which sets
            // only bit 3.
            instructionCompilerStatement.AddReference(
                new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(1, InstructionTemplates.OperandTypeDict[@"return_type"])));
            instructionCompilerStatement.AddReference(ActualValues[0]);
            instructionCompilerStatementList.Add(instructionCompilerStatement);
        }
    }
}
