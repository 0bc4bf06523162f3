/*
 * Emits the MC7plus statements for a bitwise inversion into the caller's statement list.
 * GenerateMC7p first checks that the template carries exactly one SrcType parameter. It then picks
 * a path by the resolved basic type: a BOOL operand becomes an inverting load followed by a store,
 * and BYTE, WORD, DWORD or LWORD becomes a single TXOR against an all-ones constant from
 * GetXORMask. When EN is generated, the BOOL path brackets its statements with a negated
 * conditional statement and a LABEL that share one temporary label. The word path instead marks
 * its one statement as conditional.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Symbol;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.ProjectManager.PLCOPCModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Ext = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Inv : BaseInstruction
    {
        internal Inv(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Reports no ENO relevance for this instruction, yet the word path below still sets
        /// statement.Eno from GenerateEno or AutomaticalENOGeneration.
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Precondition: exactly one template value, and it must be keyed SrcType; any other
            // shape throws before a single statement is added to the list.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }
            // GetBasicType resolves the template type before the choice, so only a type that
            // resolves to BOOL takes the bit path. Every other type needs a mask, and GetXORMask
            // throws for anything outside BYTE, WORD, DWORD and LWORD.
            TypeClass typeSrc = PlusExpandUtilities.GetBasicType(this.InstructionTemplates.OperandTypeDict["SrcType"]);
            if (typeSrc == TypeClass.BOOL)
            {
                IInstructionCompilerStatement statement;
                // labelOut stays null when EN is not generated, and it is only read inside the two
                // GenerateEn blocks, so the null never reaches a reference.
                ILabel labelOut = null;
                if (GenerateEn)
                {
                    labelOut = (CompileUnit.Parent as IIECPLObject).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Temp) as ILabel;
                    // Opens the EN bracket: this negated conditional statement references
                    // labelOut, and the LABEL statement emitted after the store places that same
                    // label, so both must use the one ident created above.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT_CORRECTION_CC0_CC1);
                    statement.Negated = true;
                    statement.Cond = true;
                    statement.AddReference(new InstructionCompilerReference(GetEnUid(), labelOut));
                    instructionCompilerStatementList.Add(statement);
                }
                // ActualValues[0] is the input and ActualValues[1] is the output. The inversion
                // comes from the inverting load (L_IBIT); the store (AssignBoolToMemory) is plain.
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L_IBIT);
                statement.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(statement);
                statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignBoolToMemory);
                statement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(statement);
                if (GenerateEn)
                {
                    // Closes the EN bracket; it must come after the store so that the load and
                    // store sit between the two labelOut references.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
                    statement.AddReference(new InstructionCompilerReference(GetEnUid(), labelOut));
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else
            {
                // Type of ENO is the same, we don't care.  
                IConstant bitMask = CreateTempConstantForNumber((long)GetXORMask(typeSrc), typeSrc);

                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TXOR);
                statement.Cond = this.GenerateEn;
                statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
                statement.Types = new[] { typeSrc };
                // Reference order is destination first, then the source, then the mask; the mask
                // constant is tied to the input's UId.
                statement.AddReference(ActualValues[1]);
                statement.AddReference(ActualValues[0]);
                statement.AddReference(new InstructionCompilerReference(ActualValues[0].UId, bitMask));
                instructionCompilerStatementList.Add(statement);
            }
        }

        /// <summary>
        /// Returns the maximum unsigned value for the operand's width, which has every bit set:
        /// BYTE gives 255, WORD 65535, DWORD 4294967295 and LWORD 18446744073709551615. Any other
        /// type class throws.
        /// </summary>
        private UInt64 GetXORMask(TypeClass operandType)
        {
            switch (operandType)
            {
                case TypeClass.BYTE:
                    return Byte.MaxValue;
                case TypeClass.WORD:
                    return UInt16.MaxValue;
                case TypeClass.DWORD:
                    return UInt32.MaxValue;
                case TypeClass.LWORD:
                    return UInt64.MaxValue;
                default:
                    throw new InvalidOperationException("Can not generate XOR mask for data type: " + operandType.ToString());
            }
        }
    }
}
