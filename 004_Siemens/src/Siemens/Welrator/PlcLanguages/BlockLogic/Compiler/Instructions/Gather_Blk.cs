/*
 * Emits a single GATHER statement over a block, in one pass with no conversion, redirection or
 * post-processing. It requires exactly three template values, with "src_type", "dest_type" and
 * "count_type" all present, and throws otherwise. The source type is always ANY, whatever
 * "src_type" holds.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Gather_Blk : BaseInstruction
    {
        internal Gather_Blk(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            var srcType = TypeClass.PLC_ANY;

            TypeClass destType, lengthType;
            // TryGetValue fills destType and lengthType during the check itself, so once the check
            // passes both are assigned; "src_type" is only checked for presence.
            if (InstructionTemplates.TemplateValueCount != 3 ||
                !InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !InstructionTemplates.OperandTypeDict.TryGetValue("dest_type", out destType) ||
                !InstructionTemplates.OperandTypeDict.TryGetValue("count_type", out lengthType))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            IInstructionCompilerStatement instruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GATHER);
            instruction.Cond = GenerateEn;
            instruction.Eno = GenerateEno || AutomaticalENOGeneration;            
            // Same type order as in the single-element Gather, but the third type is the count
            // type taken from the template instead of ULINT.
            instruction.Types = new[] { destType, srcType, lengthType };
            // Operands are added as parameters 2, 0 and 1, in the order the operator expects.
            instruction.AddReference(ActualValues[2]);
            instruction.AddReference(ActualValues[0]);
            instruction.AddReference(ActualValues[1]);
            instructionCompilerStatementList.Add(instruction);
        }
    }
}
