/*
 * Emits the MC7plus statements for a multiplexer that copies one of Card data inputs, picked by a
 * selector, to the output. ActualValues holds the selector at index 0, the data inputs at 1
 * through Card, an optional extra input at Card+1 whose presence sets thirdInputUsed, and the
 * output last. BOOL, INT16/ANY and INT32/UINT32 values are unrolled into an equal-compare plus a
 * conditional copy for each index, followed by the optional extra-input write, a LIMIT for ENO
 * and, in LADDER, a copy between two JMPC statements. Every other value type becomes one MUX or
 * MUX_ELSE statement. When EN is generated, a negated conditional statement at the start and a
 * LABEL at the end share one temporary label around whichever path ran.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using Ext = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Mux : BaseInstruction
    {
        internal Mux(BaseInstructionDependency dependency)
            : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // Precondition: exactly three template values, namely the selector type, the value
            // type and the input count Card; anything else throws before output is produced.
            if (this.InstructionTemplates.TemplateValueCount != 3 ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("sel_type") ||
                !this.InstructionTemplates.OperandTypeDict.ContainsKey("value_type") ||
                !this.InstructionTemplates.CardinalityDict.ContainsKey("Card"))
            {
                throw new InvalidOperationException("Incorrect template parameters");
            }

            TypeClass selType = this.InstructionTemplates.OperandTypeDict["sel_type"];
            TypeClass valueType = this.InstructionTemplates.OperandTypeDict["value_type"];
            Int32 cardinality = this.InstructionTemplates.CardinalityDict["Card"];

            // Only the five listed types are kept as they are. Any other value type is passed
            // through IdentInfo.UnorderedTypeFromType, and the result then chooses the branch
            // below, so it reaches the single MUX/MUX_ELSE path unless it maps onto a type the
            // unrolled branches test for.
            switch (valueType)
            {
                case TypeClass.BOOL:
                case TypeClass.INT16:
                case TypeClass.ANY:
                case TypeClass.INT32:
                case TypeClass.UINT32:
                    break;
                default:
                    valueType = IdentInfo.UnorderedTypeFromType(valueType);
                    break;
            }

            ProgrammingLanguage prgLanguage = this.CompileUnit.ProgrammingLanguage;
            // Reads index 1 + cardinality on every path, so ActualValues must have at least
            // cardinality + 2 entries. A null entry there means the extra input is absent; with
            // Card 3 this checks ActualValues[4].
            bool thirdInputUsed = ActualValues[1 + cardinality] != null;

            ILabel labelOut = null;
            if (GenerateEn)
            {
                // Opens the EN bracket; the LABEL emitted at the end of the method references the
                // same labelOut, so every branch below sits between the two.
                labelOut = (CompileUnit.Parent as IIECPLObject).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Temp) as ILabel;
                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT_CORRECTION_CC0_CC1);
                statement.Negated = true;
                statement.Cond = true;
                statement.AddReference(new InstructionCompilerReference(GetEnUid(), labelOut));
                instructionCompilerStatementList.Add(statement);
            }

            // Reassigned for each emitted statement. Across the unrolled branches the original
            // selector reference goes only into the first compare, and the original output
            // reference goes only into the one final write to the output; every other use wraps
            // them in a new InstructionCompilerReference with false.
            IReference actualValue0;
            IReference actualValueRef;

            if (valueType == TypeClass.BOOL)
            {
                for (Int32 i = 0; i < cardinality; i++)
                {
                    if (i == 0)
                    {
                        actualValue0 = ActualValues[0];
                    }
                    else
                    {
                        actualValue0 = new InstructionCompilerReference(this.ActualValues[0], false);
                    }

                    // The original output reference is used here only on the last index, and only
                    // when no later write follows: no extra input and not LADDER. In those other
                    // cases the extra-input block or the LADDER block takes it.
                    if (i == cardinality - 1 && !thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                    {
                        actualValueRef = ActualValues[ActualValues.Count - 1];
                    }
                    else
                    {
                        actualValueRef = new InstructionCompilerReference(ActualValues[ActualValues.Count - 1], false);
                    }

                    // One compare per index. With Card 3 the selector is compared for equality
                    // with constants 0, 1 and 2, and each conditional LA_L that follows copies
                    // ActualValues[1], [2] or [3] into the output.
                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.EQ;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(i, selType)));
                    instructionCompilerStatementList.Add(statement);

                    // Cond true makes the copy depend on the compare just before it; Eno is false
                    // because ENO comes from the LIMIT emitted later.
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LA_L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ActualValues[1 + i]);
                    instructionCompilerStatementList.Add(statement);
                }

                // Emitted after every per-index copy, so when its condition holds it is the last
                // write to the output. In LADDER this write is skipped and the LADDER block
                // handles the extra input instead.
                if (thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.LT;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    // The constant is tied to the selector's UId here, as in the INT16/ANY and
                    // INT32 branches.
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LA_L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ActualValues[1 + cardinality]);
                    instructionCompilerStatementList.Add(statement);
                }

                // ENO 
                if (this.GenerateEno || AutomaticalENOGeneration || prgLanguage == ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
                    statement.Types = new[] { selType };
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(0, selType)));
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);
                }

                // In LADDER a write follows the loop between two JMPC statements that carry no
                // references. It copies the extra input or, when there is none, falls back to the
                // first data input, ActualValues[1].
                if (prgLanguage == ProgrammingLanguage.LADDER)
                {
                    // if input i for MUX is not set...
                    IReference ladderThirdInputDataRef;
                    if (thirdInputUsed)
                    {
                        ladderThirdInputDataRef = ActualValues[1 + cardinality];
                    }
                    else
                    {
                        ladderThirdInputDataRef = ActualValues[1];
                    }

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);

                    // Every loop write in LADDER used a wrapped output reference, so the original
                    // output reference is placed here, on the last write.
                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    //  copy value of last input to the OUT parameter
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LA_L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ladderThirdInputDataRef);
                    instructionCompilerStatementList.Add(statement);

                    // resume the RLO
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else if (valueType == TypeClass.ANY || valueType == TypeClass.INT16)
            {
                // Same unrolled scheme as the BOOL branch, but each copy is an L statement typed
                // with valueType for both operands instead of LA_L.
                for (Int32 i = 0; i < cardinality; i++)
                {
                    if (i == 0)
                    {
                        actualValue0 = ActualValues[0];
                    }
                    else
                    {
                        actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    }

                    if (i == cardinality - 1 && !thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                    {
                        actualValueRef = ActualValues[ActualValues.Count - 1];
                    }
                    else
                    {
                        actualValueRef = new InstructionCompilerReference(ActualValues[ActualValues.Count - 1], false);
                    }

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.EQ;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(i, selType)));
                    instructionCompilerStatementList.Add(statement);

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new[] { valueType, valueType };
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ActualValues[1 + i]);
                    instructionCompilerStatementList.Add(statement);
                }

                // Extra-input write for INT16/ANY, with the same ordering rule as in the BOOL
                // branch: it comes after all per-index copies and is skipped in LADDER.
                if (thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.LT;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new[] { valueType, valueType };
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ActualValues[1 + cardinality]);
                    instructionCompilerStatementList.Add(statement);
                }

                // ENO 
                if (this.GenerateEno || AutomaticalENOGeneration || prgLanguage == ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
                    statement.Types = new[] { selType };
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(0, selType)));
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);
                }

                // LADDER tail for INT16/ANY: the same JMPC, copy, JMPC sequence as in the BOOL
                // branch, with the copy typed by valueType.
                if (prgLanguage == ProgrammingLanguage.LADDER)
                {
                    // if input i for MUX is not set...
                    IReference ladderThirdInputDataRef;
                    if (thirdInputUsed)
                    {
                        ladderThirdInputDataRef = ActualValues[1 + cardinality];
                    }
                    else
                    {
                        ladderThirdInputDataRef = ActualValues[1];
                    }

                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);

                    //  copy value of last input to the OUT parameter
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new[] { valueType, valueType };
                    statement.AddReference(actualValueRef);
                    statement.AddReference(ladderThirdInputDataRef);
                    instructionCompilerStatementList.Add(statement);

                    // resume the RLO
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else if (valueType == TypeClass.INT32 || valueType == TypeClass.UINT32)
            {
                // For INT32/UINT32 each copy is built by GenerateMC7pToMoveData rather than by a
                // single statement. The rest of the sequence matches the other unrolled branches.
                for (Int32 i = 0; i < cardinality; i++)
                {
                    if (i == 0)
                    {
                        actualValue0 = ActualValues[0];
                    }
                    else
                    {
                        actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    }

                    if (i == cardinality - 1 && !thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                    {
                        actualValueRef = ActualValues[ActualValues.Count - 1];
                    }
                    else
                    {
                        actualValueRef = new InstructionCompilerReference(ActualValues[ActualValues.Count - 1], false);
                    }

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.EQ;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(i, selType)));
                    instructionCompilerStatementList.Add(statement);

                    // indirect addressing from 'ES xxx' to 'EDxxx'
                    Int32 instCountBeforeMove = instructionCompilerStatementList.Count;
                    GenerateMC7pToMoveData(instructionCompilerStatementList, actualValueRef, ActualValues[1 + i], valueType, valueType, false, false);
                    for (Int32 j = instCountBeforeMove; j < instructionCompilerStatementList.Count; j++)
                    {
                        instructionCompilerStatementList[j].Cond = true;
                    }
                }

                // Extra-input write for INT32/UINT32. It uses the same count snapshot so that
                // every statement of the move is conditional.
                if (thirdInputUsed && prgLanguage != ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.LT;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);

                    // indirect addressing from 'ES xxx' to 'EDxxx'
                    Int32 instCountBeforeMove = instructionCompilerStatementList.Count;
                    GenerateMC7pToMoveData(instructionCompilerStatementList, actualValueRef, ActualValues[1 + cardinality], valueType, valueType, false, false);
                    for (Int32 j = instCountBeforeMove; j < instructionCompilerStatementList.Count; j++)
                    {
                        instructionCompilerStatementList[j].Cond = true;
                    }
                }

                // ENO 
                if (this.GenerateEno || AutomaticalENOGeneration || prgLanguage == ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
                    statement.Types = new[] { selType };
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(0, selType)));
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);
                }

                // LADDER tail for INT32/UINT32. Its middle copy is a multi-statement move, each
                // statement marked conditional, placed between the two JMPC statements.
                if (prgLanguage == ProgrammingLanguage.LADDER)
                {
                    // if input i for MUX is not set...
                    IReference ladderThirdInputDataRef;
                    if (thirdInputUsed)
                    {
                        ladderThirdInputDataRef = ActualValues[1 + cardinality];
                    }
                    else
                    {
                        ladderThirdInputDataRef = ActualValues[1];
                    }

                    IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);

                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    //  copy value of last input to the OUT parameter
                    Int32 instCountBeforeMove = instructionCompilerStatementList.Count;
                    GenerateMC7pToMoveData(instructionCompilerStatementList, actualValueRef, ladderThirdInputDataRef, valueType, valueType, false, false);
                    for (Int32 j = instCountBeforeMove; j < instructionCompilerStatementList.Count; j++)
                    {
                        instructionCompilerStatementList[j].Cond = true;
                    }

                    // resume the RLO
                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMPC);
                    instructionCompilerStatementList.Add(statement);
                }
            }
            else if (!thirdInputUsed)
            {
                actualValue0 = ActualValues[0];
                // In LADDER the output in the MUX is wrapped, because the original output
                // reference goes to the later MOVE instead.
                if (prgLanguage != ProgrammingLanguage.LADDER)
                {
                    actualValueRef = ActualValues[ActualValues.Count - 1];
                }
                else
                {
                    actualValueRef = new InstructionCompilerReference(ActualValues[ActualValues.Count - 1], false);
                }

                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUX);
                statement.Cond = false;
                statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
                statement.Types = new[] { selType, valueType };
                statement.AddReference(actualValue0);
                statement.AddReference(actualValueRef);
                // The input count is passed as a UINT16 constant tied to the selector's UId, and
                // it is followed by inputs 1 through Card. With Card 3 that gives the selector,
                // the output, 3, and ActualValues[1], [2] and [3].
                statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality, TypeClass.UINT16)));
                for (Int32 i = 1; i <= cardinality; i++)
                {
                    statement.AddReference(ActualValues[i]);
                }
                instructionCompilerStatementList.Add(statement);

                // LADDER adds a conditional MOVE of the first data input, wrapped, into the output
                // after the MUX, on the same compare against cardinality - 1 used elsewhere for
                // the extra input.
                if (prgLanguage == ProgrammingLanguage.LADDER)
                {
                    actualValue0 = new InstructionCompilerReference(ActualValues[0], false);
                    actualValueRef = ActualValues[ActualValues.Count - 1];

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.COMPARE);
                    statement.Condition = Condition.LT;
                    statement.Types = new[] { selType };
                    statement.AddReference(actualValue0);
                    statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                    instructionCompilerStatementList.Add(statement);

                    statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
                    statement.Cond = true;
                    statement.Eno = false;
                    statement.Types = new[] { valueType };
                    statement.AddReference(actualValueRef);
                    statement.AddReference(new InstructionCompilerReference(ActualValues[1], false));
                    instructionCompilerStatementList.Add(statement);

                    // ENO 
                    if (this.GenerateEno || AutomaticalENOGeneration)
                    {
                        actualValue0 = new InstructionCompilerReference(ActualValues[0], false);

                        statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LIMIT);
                        statement.Types = new[] { selType };
                        statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(0, selType)));
                        statement.AddReference(actualValue0);
                        statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality - 1, selType)));
                        instructionCompilerStatementList.Add(statement);
                    }
                }
            }
            else
            {
                // MUX_ELSE path: the extra input is read as ActualValues[Count - 2], which is the
                // same slot as 1 + cardinality when the output directly follows it. With Card 3
                // and six entries both give index 4. This path has no LADDER-specific handling.
                actualValue0 = ActualValues[0];
                actualValueRef = ActualValues[ActualValues.Count - 1];

                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUX_ELSE);
                statement.Cond = false;
                statement.Eno = this.GenerateEno || AutomaticalENOGeneration;
                statement.Types = new[] { selType, valueType };
                statement.AddReference(actualValue0);
                statement.AddReference(actualValueRef);
                statement.AddReference(ActualValues[ActualValues.Count - 2]);
                statement.AddReference(new InstructionCompilerReference(actualValue0.UId, CreateTempConstantForNumber(cardinality, TypeClass.UINT16)));
                for (Int32 i = 1; i <= cardinality; i++)
                {
                    statement.AddReference(ActualValues[i]);
                }
                instructionCompilerStatementList.Add(statement);
            }
            
            // Closes the EN bracket opened before the branches. labelOut is non-null here because
            // both blocks test the same GenerateEn.
            if (GenerateEn)
            {
                IInstructionCompilerStatement statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
                statement.AddReference(new InstructionCompilerReference(GetEnUid(), labelOut));
                instructionCompilerStatementList.Add(statement);
            }
        }
    }
}
