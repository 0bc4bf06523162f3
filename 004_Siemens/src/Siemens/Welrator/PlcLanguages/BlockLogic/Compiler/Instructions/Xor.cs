/*
 * Compiles a two-input XOR box into MC7+ statements, following the same validation and type split
 * as the OR box. The template must give two template values, a "Card" of exactly 2 and a
 * "SrcType". BOOL operands become a load, exclusive-or and assign sequence, with an optional EN
 * skip and a label-closing reset around it. Any other type becomes one exclusive-or statement
 * whose Cond and Eno flags carry EN and ENO. ActualValues holds the inputs at 0 and 1 and the
 * result at 2.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // XOR_BF "ValueIn1 ~ ValueInN"
    internal class Xor : BaseInstruction
    {
        internal Xor(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Entschaidet, ob im Code ein ENO-Attribut gst werden muss. Dies kann aus ausschlaggebend fr
        /// weitere Unterschiede bei der Codeerzeugung sein.
        /// </summary>
        internal override bool IsENORelevant
        {
            // Returns false for every operand type, although the non-BOOL statement below still
            // gets Eno from GenerateEno or AutomaticalENOGeneration.
            get { return false; }
        }

        /// <summary>
        /// Intruction compile for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // These checks guard the dictionary lookups for "Card" and "SrcType" below, which
            // would otherwise throw KeyNotFoundException on a malformed template.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                    !this.InstructionTemplates.CardinalityDict.ContainsKey("Card") ||
                    !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
            {
                // das ist ein interner Fehler, der eigentlich nie auftreten drfte
                // Liegt vermutlich an einem falsch erzeugten Templete Code fr den Befehl
                throw new System.InvalidOperationException("Incorrect template parameters");
            }

            if (this.InstructionTemplates.CardinalityDict["Card"] != 2)
            {
                // XOR is only generated for cardinality 2. PLUS has exactly this operator to do such operation in one instruction and execution time fast
                // the other for card greater than 2 is very complicated
                throw new System.NotSupportedException("XOR with cardinality !=2 is not supported");

            }

            IInstructionCompilerStatement statement;

            var sourceTypelass = this.InstructionTemplates.OperandTypeDict["SrcType"];

            if (sourceTypelass == TypeClass.BOOL)
            {
                // Remains null when EN is not generated; when it is, this single label is shared
                // by the skip statement and the closing reset so the two refer to the same target.
                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel enDestinationLabel = null;
                // create jump over condition if en set
                if (this.GenerateEn)
                {
                    enDestinationLabel =
                        this.CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, 
                            null, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.INTERNAL_SECTION,
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.WRITE_ACCESS) as
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;

                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SkipStatement);
                    statement.Negated = true;
                    statement.Cond = true;
                    statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                    instructionCompilerStatementList.Add(statement);
                }
                // The exclusive-or and assign statements below carry one operand each, so they
                // rely on this load being emitted first and on their order staying unchanged.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadBoolFromMemory);
                statement.AddReference(this.ActualValues[0]);
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LogicalBoolOperationExclusiveOr);
                statement.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AssignBoolToMemory);
                statement.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(statement);

                // Closes the EN skip after the assign, so the whole load, exclusive-or and assign
                // sequence lies between the skip and its label.
                if (this.GenerateEn)
                {
                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ResetEnableBitRLO);
                    statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else
            {
                // Non-BOOL operands use one statement with the destination ActualValues[2] first,
                // then both inputs, typed by GetBasicType applied to SrcType.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.BooleanOperationExclusiveOr);
                statement.Cond = this.GenerateEn;
                statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
                statement.Types = new TypeClass[] { Lang.CodeGenPlus.DOL.Expand.PlusExpandUtilities.GetBasicType(sourceTypelass) };
                statement.AddReference((ActualValues[2]));
                statement.AddReference((ActualValues[0]));
                statement.AddReference((ActualValues[1]));
                instructionCompilerStatementList.Add(statement);
            }
        }
    }
}
