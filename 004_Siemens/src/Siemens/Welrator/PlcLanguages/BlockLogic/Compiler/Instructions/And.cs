/*
 * Emits the MC7+ statement list for a two-input AND, choosing between a bit-logic sequence for
 * Boolean operands and a single typed binary statement for every other operand type. The template
 * must supply a cardinality of exactly 2 and a source type. ActualValues[0] and ActualValues[1]
 * are the inputs and ActualValues[2] receives the result. On the Boolean path, EN is handled by
 * placing a negated conditional jump before the load/and/assign sequence and its target label
 * after it. On the other path, Cond and Eno flags are set on the one statement instead.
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
    /// Implements the IEC 'And' instruction as TIA instrunction 'And'.
    /// </summary>
    internal class And : BaseInstruction
    {
        internal And(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// ENO is reported as not relevant here. The Boolean path never sets an Eno flag, while the
        /// non-Boolean path derives its own Eno flag from GenerateEno and AutomaticalENOGeneration.
        /// </summary>
        internal override bool IsENORelevant
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Generate StatementList for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Every template check must pass before any dictionary is indexed, so the lookups
            // below cannot hit a missing key. A missing Card or SrcType entry, or a template value
            // count other than 2, ends in InvalidOperationException.
            if (!InstructionTemplates.CardinalityDict.ContainsKey(@"Card") || InstructionTemplates.TemplateValueCount != 2 || !InstructionTemplates.OperandTypeDict.ContainsKey(@"SrcType"))
            {
                throw new InvalidOperationException(@"Incorrect template parameters");
            }
            // Only binary AND is generated. For example, a box with Card = 3 fails here with
            // NotSupportedException instead of producing code.
            if (InstructionTemplates.CardinalityDict[@"Card"] != 2)
            {
                throw new NotSupportedException(@"AND with cardinality !=2 is not supported");
            }
            TypeClass typeClass = InstructionTemplates.OperandTypeDict[@"SrcType"];
            // Boolean operands become a load/and/assign chain. Every other SrcType goes to the
            // single typed Binary statement in the else branch.
            if (typeClass == StandardTypeSystem.BooleanTypeClass)
            {
                // The opening jump and the closing label share this label, so both reference the
                // same ident. It stays null when EN is not generated, and in that case neither
                // statement is emitted.
                ILabel labelConstant = null;
                if (GenerateEn)
                {
                    // A fresh, unnamed label ident is created from the owning object's ident
                    // manager on each call, so two AND boxes never share a jump target.
                    labelConstant = ((IIECPLObject)this.CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label, AccessModifier.None) as ILabel;
                    // This is a negated conditional jump keyed by the EN uid. When EN is not set,
                    // control goes to the label past the assign, and ActualValues[2] is left
                    // untouched.
                    IInstructionCompilerStatement instructionCompilerStatement1 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Jump);
                    instructionCompilerStatement1.Negated = true;
                    instructionCompilerStatement1.Cond = true;
                    instructionCompilerStatement1.AddReference(new InstructionCompilerReference(this.GetEnUid(), labelConstant));
                    instructionCompilerStatementList.Add(instructionCompilerStatement1);
                }
                // The steps must run in the order load, and, assign, because each one works on the
                // result the previous one left: first input loaded, second input ANDed in, result
                // assigned to ActualValues[2].
                IInstructionCompilerStatement instructionCompilerStatement2 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LoadOp);
                instructionCompilerStatement2.AddReference(ActualValues[0]);
                instructionCompilerStatementList.Add(instructionCompilerStatement2);
                IInstructionCompilerStatement instructionCompilerStatement3 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AndOp);
                instructionCompilerStatement3.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(instructionCompilerStatement3);
                IInstructionCompilerStatement instructionCompilerStatement4 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AssignOp);
                instructionCompilerStatement4.AddReference(ActualValues[2]);
                instructionCompilerStatementList.Add(instructionCompilerStatement4);
                // This label is the EN jump target. It must come after the assign so that the
                // skipped region covers the whole sequence.
                if (GenerateEn)
                {
                    IInstructionCompilerStatement instructionCompilerStatement1 = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
                    instructionCompilerStatement1.AddReference(new InstructionCompilerReference(this.GetEnUid(), labelConstant));
                    instructionCompilerStatementList.Add(instructionCompilerStatement1);
                }
            }
            else
            {
                // References are listed result first (ActualValues[2]), then the two inputs. EN
                // and ENO travel as the Cond and Eno flags rather than as explicit jumps.
                IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Binary);
                instructionCompilerStatement.Cond = GenerateEn;
                instructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
                // The operator is typed with the basic type that PlusExpandUtilities.GetBasicType
                // derives from SrcType, not with SrcType itself.
                instructionCompilerStatement.Types = new TypeClass[] { PlusExpandUtilities.GetBasicType(typeClass) };
                instructionCompilerStatement.AddReference(ActualValues[2]);
                instructionCompilerStatement.AddReference(ActualValues[0]);
                instructionCompilerStatement.AddReference(ActualValues[1]);
                instructionCompilerStatementList.Add(instructionCompilerStatement);
            }
        }
    }
}
