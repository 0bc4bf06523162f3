/*
 * Lowers a RIGHT string instruction into MC7p. The string operand ActualValues[0] goes through
 * ConvertToString, then a RIGHT statement writes ActualValues[2] from that string and the integer
 * ActualValues[1]. Unlike MID and REPLACE, the integer operand keeps its own signed type and no
 * conversion is emitted for it.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

    internal class Right : StringInstruction
    {
        internal Right(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one template value, keyed "str_type", is required; anything else throws.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("str_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass str_type = this.InstructionTemplates.OperandTypeDict["str_type"];

            TypeClass int_type = IdentInfo.SignedTypeFromIdent(ActualValues[1].Operand);

            IReference convertStrIn = ConvertToString(instructionCompilerStatementList, str_type, ActualValues[0]);

            IInstructionCompilerStatement rightStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.RIGHT);
            rightStatement.Cond = this.GenerateEn;
            rightStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
            rightStatement.Types = new TypeClass[]
            {
                str_type,
                int_type
            };

            // Reference order is output, converted string, then the integer operand.
            rightStatement.AddReference(ActualValues[2]);
            rightStatement.AddReference(convertStrIn);
            rightStatement.AddReference(ActualValues[1]);

            instructionCompilerStatementList.Add(rightStatement);
        }
    }
}
