/*
 * Lowers S_CONV, a conversion between the character types CHAR/WCHAR and the string types
 * STRING/WSTRING. It picks one of four lowerings from the template's source and destination types.
 * In every branch the source is ActualValues[0] and the destination is ActualValues[1]. Character
 * to string moves the character into a temp string, then writes a one-character LEFT result to the
 * destination. String to character emits S_CTOB, string to string emits S_CONV, and character to
 * character emits a MOVE on byte or word widths. Any other pairing throws.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    using System;
    using System.Collections.Generic;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

   

    internal class S_Conv : BaseInstruction
    {
        internal S_Conv(BaseInstructionDependency dependency)
            : base(dependency)
        {

        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Exactly two template values are required, and both "src_type" and "dest_type" must
            // be present.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("src_type") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("dest_type"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass src_type = this.InstructionTemplates.OperandTypeDict["src_type"];
            TypeClass dest_Type = this.InstructionTemplates.OperandTypeDict["dest_type"];

            IInstructionCompilerStatement convertStatement;

            // The branch is chosen from the template types only; the operands' own types are not
            // consulted.
            if ((src_type == TypeClass.TypeCHAR || src_type == TypeClass.TypeWCHAR) && (dest_Type == TypeClass.TypeWSTRING || dest_Type == TypeClass.TypeSTRING))
            {                

                // The temp has the destination string type and is keyed to the source operand's
                // UId. This call passes a TypeClass, unlike the ISplSwType-based GetTempRef call
                // in ConvertToString.
                IReference tempRef = this.CompilerTempIdentProvider.GetTempRef(ActualValues[0].UId, dest_Type);

                convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S_MOVE);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                // The types list the destination first, then the source, then WORD for the
                // constant reference added third.
                convertStatement.Types = new TypeClass[]
                {
                    dest_Type,
                    src_type,
                    TypeClass.TypeWORD
                };

                convertStatement.AddReference(tempRef);
                convertStatement.AddReference(ActualValues[0]);
                // The third reference is a WORD constant 1, tied to the temp's UId.
                convertStatement.AddReference(new InstructionCompilerReference(tempRef.UId, this.CreateTempConstantForNumber(1L, TypeClass.TypeWORD)));
                instructionCompilerStatementList.Add(convertStatement);

                // The same variable is reused here; the first statement is already in the list.
                convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LEFT);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                convertStatement.Types = new TypeClass[]
                {
                    dest_Type,
                    TypeClass.TypeWORD
                };

                // LEFT reads the temp with length constant 1 and writes straight into the
                // destination. ConvertToString emits the same two steps but writes the LEFT result
                // back into its temp.
                convertStatement.AddReference(ActualValues[1]);
                convertStatement.AddReference(tempRef);
                convertStatement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, this.CreateTempConstantForNumber(1L, TypeClass.TypeWORD)));
                instructionCompilerStatementList.Add(convertStatement);
            }
            else if ((src_type == TypeClass.TypeWSTRING || src_type == TypeClass.TypeSTRING) && (dest_Type == TypeClass.TypeCHAR || dest_Type == TypeClass.TypeWCHAR))
            {
                // S_CTOB writes the character destination from the string source. Its third
                // reference is a WORD constant 1 keyed to the source's UId.
                convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S_CTOB);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                convertStatement.Types = new TypeClass[]
                {
                    dest_Type,
                    src_type,
                    TypeClass.TypeWORD
                };

                convertStatement.AddReference(ActualValues[1]);
                convertStatement.AddReference(ActualValues[0]);
                convertStatement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, this.CreateTempConstantForNumber(1L, TypeClass.TypeWORD)));
                instructionCompilerStatementList.Add(convertStatement);
            }
            else if ((src_type == TypeClass.TypeWSTRING || src_type == TypeClass.TypeSTRING) && (dest_Type == TypeClass.TypeWSTRING || dest_Type == TypeClass.TypeSTRING))
            {
                // STRING and WSTRING in any combination, same-to-same included, take this single
                // S_CONV statement.
                convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.S_CONV);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                convertStatement.Types = new TypeClass[]
                {
                    dest_Type,
                    src_type
                };
                convertStatement.AddReference(ActualValues[1]);
                convertStatement.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(convertStatement);
            }
            else if ((src_type == TypeClass.TypeCHAR || src_type == TypeClass.TypeWCHAR) && (dest_Type == TypeClass.TypeCHAR || dest_Type == TypeClass.TypeWCHAR))
            {
                convertStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
                convertStatement.Cond = this.GenerateEn;
                convertStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
                // Each side maps CHAR to BYTE and WCHAR to WORD, destination first. For example,
                // CHAR to WCHAR gives Types {WORD, BYTE}.
                convertStatement.Types = new TypeClass[]
                {
                    dest_Type == TypeClass.TypeCHAR ? TypeClass.TypeBYTE : TypeClass.TypeWORD,
                    src_type == TypeClass.TypeCHAR ? TypeClass.TypeBYTE : TypeClass.TypeWORD,
                };
                convertStatement.AddReference(ActualValues[1]);
                convertStatement.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(convertStatement);
            }
            else
            {
                // Reached for any pairing outside the four above, such as a template source type
                // other than CHAR, WCHAR, STRING or WSTRING.
                throw new InvalidOperationException("Unsupported type combination in S_CONV in Instruction Compiler.");
            }
        }
    }
}
