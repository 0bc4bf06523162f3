/*
 * Lowers a REPLACE string instruction into MC7p statements. The integer operands ActualValues[2]
 * and ActualValues[3] are compared by width, and the narrower one is converted into a temp of the
 * wider one's type. Both string operands, ActualValues[0] and ActualValues[1], go through
 * ConvertToString. One REPLACE statement that writes ActualValues[4] is then appended after all
 * helper statements.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;

    internal class Replace : StringInstruction
    {
        internal Replace(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly one template value, keyed "str_type", is required; otherwise the method
            // throws before emitting anything.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("str_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass str_type = this.InstructionTemplates.OperandTypeDict["str_type"];

            IReference convert_in1 = ActualValues[2];
            IReference convert_in2 = ActualValues[3];
            IReference tempConvertStrIn = null;
            TypeClass expected_in2_type = (TypeClass)255;
            TypeClass in1_type = IdentInfo.SignedTypeFromIdent(ActualValues[2].Operand);
            TypeClass in2_type = IdentInfo.SignedTypeFromIdent(ActualValues[3].Operand);
            // The statement's integer type comes from GetAutoModeType over both integer types.
            // This is separate from the width comparison below, which only decides which operand
            // gets converted.
            expected_in2_type = CompilerUtility.GetAutoModeType(new List<TypeClass>() { in1_type, in2_type });

            // Equal widths take neither branch. No conversion is emitted and both operands are
            // used as they are.
            if (IdentInfo.WidthFromType(in1_type) > IdentInfo.WidthFromType(in2_type))
            {
                // create tempConvertStrIn whose type is equal to in1_type
                tempConvertStrIn = this.CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, in1_type);

                // ActualValues[3] is converted into the temp of in1_type, and the temp replaces it
                // as the second integer reference.
                GenerateConvert(instructionCompilerStatementList, in1_type, in2_type.GetOrderedType(), tempConvertStrIn, ActualValues[3], false, false);
                convert_in2 = tempConvertStrIn;
            }
            else if (IdentInfo.WidthFromType(in2_type) > IdentInfo.WidthFromType(in1_type))
            {
                // create tempConvertStrIn whose type is equal to in2_type
                tempConvertStrIn = this.CompilerTempIdentProvider.GetNativeRef(ActualValues[3].UId, in2_type);

                // Mirror case: ActualValues[2] is converted into a temp of in2_type, and the temp
                // replaces the first integer reference.
                GenerateConvert(instructionCompilerStatementList, in2_type, in1_type.GetOrderedType(), tempConvertStrIn, ActualValues[2], false, false);

                convert_in1 = tempConvertStrIn;
            }

            // Either string operand may be a CHAR or WCHAR. Any helper statements from
            // ConvertToString land here, after any integer conversion.
            IReference convertStrIn = ConvertToString(instructionCompilerStatementList, str_type, ActualValues[0]);
            IReference convertStrOut = ConvertToString(instructionCompilerStatementList, str_type, ActualValues[1]);

            IInstructionCompilerStatement replaceStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.REPLACE);
            replaceStatement.Cond = this.GenerateEn;
            replaceStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
            replaceStatement.Types = new TypeClass[]
            {
                str_type,
                expected_in2_type
            };

            // References run output, first string, second string, then the value from
            // ActualValues[3] before the one from ActualValues[2].
            replaceStatement.AddReference(ActualValues[4]);
            replaceStatement.AddReference(convertStrIn);
            replaceStatement.AddReference(convertStrOut);
            replaceStatement.AddReference(convert_in2);
            replaceStatement.AddReference(convert_in1);

            instructionCompilerStatementList.Add(replaceStatement);
        }
    }
}
