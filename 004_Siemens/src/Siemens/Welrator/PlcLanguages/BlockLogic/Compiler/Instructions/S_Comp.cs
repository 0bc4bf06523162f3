/*
 * Lowers a string comparison into MC7p. One S_COMP statement compares ActualValues[0] with
 * ActualValues[1] using the relation from the template. A W_AND statement that references
 * ActualValues[2] follows it. The base class's RLO-setting and EN jump helpers are appended last,
 * in that order. The operands go in unchanged; ConvertToString is not used here.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.PlcLanguages.PLInterface;



    internal class S_Comp : StringInstruction
    {
        internal S_Comp(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Two template values are required: an operand type under "src_type" and a relation
            // under OperationDict "relation". A missing key throws before anything is emitted.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !this.InstructionTemplates.OperationDict.ContainsKey("relation"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass src_type = this.InstructionTemplates.OperandTypeDict["src_type"];

            Condition relation = this.InstructionTemplates.OperationDict["relation"];

            IInstructionCompilerStatement compStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S_COMP);
            // The comparison statement gets a Condition but no Cond or Eno. In this method EN
            // appears only through the jump helper call at the end.
            compStatement.Condition = relation;
            compStatement.Types = new TypeClass[]
            {
                src_type
            };

            compStatement.AddReference(ActualValues[0]);
            compStatement.AddReference(ActualValues[1]);

            instructionCompilerStatementList.Add(compStatement);

            IInstructionCompilerStatement andStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.W_AND);

            andStatement.AddReference(ActualValues[2]);
            instructionCompilerStatementList.Add(andStatement);

            // Both helpers run after the comparison and AND are added, so their statements follow
            // those two in the list.
            AddSET_RLO(instructionCompilerStatementList);

            GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
        }
    }
}
