/*
 * Compiles the SEL box, which picks one of two inputs by a selector, into MC7+ statements.
 * ActualValues holds the selector at 0, the candidates at 1 and 2 and the result at 3. After
 * checking for one template value with a "value_type" entry, GenerateMC7p takes one of three
 * routes. BOOL and CHAR/WCHAR each emit two conditional statements: the first follows a negated
 * load of the selector and pairs the result with input 1, and the second follows a plain load and
 * pairs it with input 2. Both routes add optional ENO assignment and an EN skip. Every other type
 * emits one SelectValueOperation.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    // result:=SEL_BF g, in0, in1
    internal class Sel : BaseInstruction
    {
        internal Sel(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Only value_type is read, with no cardinality entry, because the code fixes the
            // number of candidates at two.
            if (this.InstructionTemplates.TemplateValueCount != 1 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type"))
            {
                // das ist ein interner Fehler, der eigentlich nie auftreten drfte
                // Liegt vermutlich an einem falsch erzeugten Templete Code fr den Befehl
                throw new System.InvalidOperationException("Incorrect template parameters");
            }

            IInstructionCompilerStatement statement;

            var sourceType = this.InstructionTemplates.OperandTypeDict["value_type"];

            // Declared outside the branches so the BOOL and CHAR paths can share it. The third
            // path never uses it, because there EN is carried on the statement's Cond flag.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel enDestinationLabel = null;
            if (sourceType == TypeClass.BOOL)
            {
                // create jump over condition if en set
                if (this.GenerateEn)
                {
                    // Each call asks the ident factory for a new internal label with write access,
                    // and the skip and the closing reset both refer to it.
                    enDestinationLabel =
                        this.CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, 
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.INTERNAL_SECTION, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.WRITE_ACCESS) as
                            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;

                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SkipStatement);
                    statement.Negated = true;
                    statement.Cond = true;
                    statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                    instructionCompilerStatementList.Add(statement);
                }

                // Worked example: with selector FALSE, this negated load is true, so the
                // conditional statement after it pairs result [3] with input 1. With selector
                // TRUE, only the second pair, guarded by the plain load, applies with input 2.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadNegatedBoolFromMemory);
                statement.AddReference(this.ActualValues[0]);
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ConditionalJumpOfReferenceTypeStatement);
                statement.Cond = true;
                statement.Eno = false;
                // Cond ties this statement to the load just above. Here the result [3] is wrapped
                // with a false flag, while the second conditional statement passes it unwrapped.
                statement.AddReference(new InstructionCompilerReference(this.ActualValues[3], false));
                statement.AddReference(this.ActualValues[1]);
                instructionCompilerStatementList.Add(statement);

                // Both choices are emitted one after the other with no jump between them; which
                // one applies depends only on the load in front of each conditional statement.
                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadBoolFromMemory);
                statement.AddReference(new InstructionCompilerReference(this.ActualValues[0], false));
                instructionCompilerStatementList.Add(statement);

                statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ConditionalJumpOfReferenceTypeStatement);
                statement.Cond = true;
                statement.Eno = false;
                statement.AddReference(this.ActualValues[3]);
                statement.AddReference(this.ActualValues[2]);
                instructionCompilerStatementList.Add(statement);

                // ENO is assigned after both conditional statements and before the EN label, so it
                // lies inside the part that the EN skip covers.
                if (this.GenerateEno || AutomaticalENOGeneration)
                {
                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AssigneNoBitRlo);
                    instructionCompilerStatementList.Add(statement);
                }

                // create jump destination for EN
                if (this.GenerateEn)
                {
                    // Closes the skip opened at the top by referring to the same label object.
                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.ResetEnableBitRLO);
                    statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else
                if (sourceType == TypeClass.CHAR || sourceType == TypeClass.WCHAR)
                {
                    // create jump over condition if en set
                    if (this.GenerateEn)
                    {
                        enDestinationLabel =
                            this.CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, 
                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope.INTERNAL_SECTION, Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.AccessModifier.WRITE_ACCESS) as
                                Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;

                        statement =
                            PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SkipStatement);
                        statement.Negated = true;
                        statement.Cond = true;
                        statement.AddReference(new InstructionCompilerReference(this.GetEnUid(), enDestinationLabel));
                        instructionCompilerStatementList.Add(statement);
                    }

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadNegatedBoolFromMemory);
                    statement.AddReference(this.ActualValues[0]);
                    instructionCompilerStatementList.Add(statement);

                    // CHAR and WCHAR keep the BOOL layout but use typed LoadWithOptionsFromMemory
                    // statements with sourceType listed twice; neither reference is wrapped with
                    // the false flag.
                    statement =
                    PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadWithOptionsFromMemory);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new TypeClass[] { sourceType, sourceType };
                    statement.AddReference(this.ActualValues[3]);
                    statement.AddReference(this.ActualValues[1]);
                    instructionCompilerStatementList.Add(statement);

                    statement =
                       PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadBoolFromMemory);
                    statement.AddReference(this.ActualValues[0]);
                    instructionCompilerStatementList.Add(statement);

                    statement =
                          PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LoadWithOptionsFromMemory);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new TypeClass[] { sourceType, sourceType };
                    statement.AddReference(this.ActualValues[3]);
                    statement.AddReference(this.ActualValues[2]);
                    instructionCompilerStatementList.Add(statement);

                    if (this.GenerateEno || AutomaticalENOGeneration)
                    {
                        statement =
                            PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AssigneNoBitRlo);
                        instructionCompilerStatementList.Add(statement);
                    }

                    // create jump destination for EN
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
                    // Other types are mapped to their unordered form first. The EN and ENO
                    // handling that the other paths build from separate statements becomes the
                    // Cond and Eno flags on this single statement.
                    var typeclass = IdentInfo.UnorderedTypeFromType(sourceType);

                    // use new opcode
                    statement =
                        PlusStatementsGenerator.CreateInstructionCompilerStatement(Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.SelectValueOperation);
                    statement.Cond = this.GenerateEn;
                    statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
                    statement.Types = new TypeClass[] { typeclass };
                    // References are ordered result, selector, then both candidates, unlike the
                    // BOOL and CHAR paths, which pair the result with one candidate at a time.
                    statement.AddReference(this.ActualValues[3]);
                    statement.AddReference(this.ActualValues[0]);
                    statement.AddReference(this.ActualValues[1]);
                    statement.AddReference(this.ActualValues[2]);
                    instructionCompilerStatementList.Add(statement);
                }
        }
    }
}
