/*
 * Compiles a two-input OR box into MC7+ statements. GenerateMC7p first checks that the template
 * has exactly two template values, a "Card" cardinality of 2 and a "SrcType" operand type, and
 * then picks a form by that type. BOOL operands become a load, OR and assign sequence, which can
 * be wrapped in an EN skip whose label is closed by a matching reset statement. Any other type
 * becomes a single OR statement that carries EN and ENO handling in its own flags. ActualValues
 * holds the inputs at 0 and 1 and the result at 2.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // OR_BF "ValueIn1 ~ ValueInN"
    internal class Or : BaseInstruction
    {
        /// <summary>
        /// internal ctor
        /// </summary>
        /// <param name="dependency"></param>
        internal Or(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        /// <summary>
        /// Entschaidet, ob im Code ein ENO-Attribut gst werden muss. Dies kann aus ausschlaggebend fr
        /// weitere Unterschiede bei der Codeerzeugung sein.
        /// </summary>
        internal override bool IsENORelevant
        {
            // Fixed at false for every operand type, even though the non-BOOL path below still
            // sets Eno on its statement from GenerateEno or AutomaticalENOGeneration.
            get { return false; }
        }

        /// <summary>
        /// Intruction compile for MC7+
        /// </summary>
        /// <param name="instructionCompilerStatementList"></param>
        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // All three checks must pass before the dictionaries are indexed below; otherwise a
            // missing key would surface as a KeyNotFoundException instead of this error.
            if (this.InstructionTemplates.TemplateValueCount != 2 ||
                !this.InstructionTemplates.CardinalityDict.ContainsKey("Card") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("SrcType"))
            {
                // das ist ein interner Fehler, der eigentlich nie auftreten drfte
                // Liegt vermutlich an einem falsch erzeugten Templete Code fr den Befehl
                throw new System.InvalidOperationException("Incorrect template parameters");
            }

            // Only two inputs are compiled: a box with three inputs has Card 3 and fails here, so
            // below ActualValues[0] and [1] are inputs and [2] is the output.
            if (this.InstructionTemplates.CardinalityDict["Card"] != 2)
            {
                throw new System.NotSupportedException("OR with cardinality !=2 is not supported");
            }

            IInstructionCompilerStatement statement;

            var sourceTypelass = this.InstructionTemplates.OperandTypeDict["SrcType"];

            if (sourceTypelass == TypeClass.BOOL)
            {
                // Stays null unless EN is generated. The same label object is referenced by both
                // the skip statement and the closing reset, and that shared reference is what
                // pairs the two.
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

                // The OR and assign statements each carry only one operand, so they depend on this
                // load coming first and on the three staying in this order inside the EN skip.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadBoolFromMemory);
                statement.AddReference(this.ActualValues[0]);
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LogicalBoolOperationOr);
                statement.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AssignBoolToMemory);
                statement.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(statement);

                if (GenerateEn)
                {
                    statement =
                       PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ResetEnableBitRLO);
                    statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                    instructionCompilerStatementList.Add(statement);
                }


            }
            else
            {
                // Non-BOOL operands need only one statement. The destination ActualValues[2] is
                // added first, then the two inputs, and the type is reduced to its basic type with
                // GetBasicType.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.BooleanOperationOr);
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
