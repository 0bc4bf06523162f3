/*
 * Lowers a MID string instruction into MC7p statements and appends them to the caller's list.
 * GenerateMC7p reads the string type from the template. It brings the integer operands
 * ActualValues[1] and ActualValues[2] to one common ordered type, using temps where needed. It
 * then passes ActualValues[0] through ConvertToString, so a CHAR or WCHAR can stand in for a
 * string. Last, it appends one MID statement that writes ActualValues[3]. Every helper statement
 * is appended before the MID statement, so it comes first in the list.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;

    internal class Mid : StringInstruction
    {
        internal Mid(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one template value, keyed "value_type", is required; any other template
            // shape throws before anything is added to the list.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass str_type = this.InstructionTemplates.OperandTypeDict["value_type"];

            IReference tempConvertStrIn1 = null;
            IReference tempConvertStrIn2 = null;
            IReference convert_in2 = ActualValues[2];
            IReference convert_in1 = ActualValues[1];

            // This starting value is replaced in both branches below.
            TypeClass expected_operator_type = (TypeClass)255;
            TypeClass int1_type = IdentInfo.SignedTypeFromIdent(ActualValues[1].Operand);
            TypeClass int2_type = IdentInfo.SignedTypeFromIdent(ActualValues[2].Operand);
            // The operand with the larger bit length supplies the common type, and a tie picks
            // int2's type. For example, if int1 is wider, expected_operator_type becomes int1's
            // ordered type and int2 gets converted.
            if (IdentInfo.BitLength(IdentInfo.WidthFromType(int1_type)) > IdentInfo.BitLength(IdentInfo.WidthFromType(int2_type)))
            {
                expected_operator_type = int1_type.GetOrderedType();
            }
            else
            {
                expected_operator_type = int2_type.GetOrderedType();
            }

            // Both operands are checked, not only the narrower one. If GetOrderedType returns a
            // type other than the operand's own, even the wider operand needs a temp.
            if (int2_type != expected_operator_type)
            {
                // create tempConvertStrIn2 whose type is expected_operator_type
                tempConvertStrIn2 = this.CompilerTempIdentProvider.GetNativeRef(convert_in2.UId, expected_operator_type);

                GenerateMC7pToMoveData(instructionCompilerStatementList, tempConvertStrIn2, convert_in2, expected_operator_type, int2_type, false, false);

                // From here on the temp, not the original operand, feeds the MID statement.
                convert_in2 = tempConvertStrIn2;
            }

            if (int1_type != expected_operator_type)
            {
                // create tempConvertStrIn1 whose type is expected_operator_type
                tempConvertStrIn1 = this.CompilerTempIdentProvider.GetNativeRef(convert_in1.UId, expected_operator_type);

                GenerateMC7pToMoveData(instructionCompilerStatementList, tempConvertStrIn1, convert_in1, expected_operator_type, int1_type, false, false);

                convert_in1 = tempConvertStrIn1;
            }

            IReference convertStrIn = ConvertToString(instructionCompilerStatementList, str_type, ActualValues[0]);

            IInstructionCompilerStatement midStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MID);
            // The statement follows the instruction's EN setting. ENO is produced when ENO is
            // requested or when automatic ENO generation is on.
            midStatement.Cond = this.GenerateEn;
            midStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
            midStatement.Types = new TypeClass[]
            {
                str_type,
                expected_operator_type,
            };

            // Reference order is output, converted string, then the value from ActualValues[2]
            // before the one from ActualValues[1].
            midStatement.AddReference(ActualValues[3]);
            midStatement.AddReference(convertStrIn);
            midStatement.AddReference(convert_in2);
            midStatement.AddReference(convert_in1);

            instructionCompilerStatementList.Add(midStatement);
        }
    }
}
