/*
 * Emits the statement sequence for the lower-bound instruction: a bound check on the dimension
 * parameter, a conditional jump to a fresh exit label, a conversion to a zero-based value, and a
 * LOWER_WRITE. The check uses LOWER_BOUND_LD when EN is generated and LOWER_BOUND otherwise, and
 * it compares the dimension against the constant 1. If the check fails, the jump skips the
 * subtraction, move and write. Otherwise the dimension minus one is stored in a LINT temporary,
 * which is then passed to LOWER_WRITE with parameters 2 and 0. The label statement is appended
 * last, so every jump lands after the write.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.Interface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Block.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    internal class Lower_Bound : BaseInstruction
    {
        internal Lower_Bound(BaseInstructionDependency dependency) : base(dependency)
        {
        }

        protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
        {
            // A native LINT temporary keyed by the dimension parameter's UId; it holds the
            // zero-based value used by the move and the write.
            var tempLOWERNumber = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.PLC_LINT);

            IInstructionCompilerStatement statement;

            // Label to exit(for statement LOWER_BOUND)
            var exitLabel = CompileUnit.Parent.IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.LABEL) as ILabel;

            // The variant with the EN input is chosen only when EN is generated.
            var tslOperator = GenerateEn
                ? PlusOperator.LOWER_BOUND_LD
                : PlusOperator.LOWER_BOUND;

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(tslOperator);           
            // The check has no condition of its own, so it always runs and produces the result
            // that the jump tests.
            statement.Condition = Condition.NA;
            statement.Types = new[] { TypeClass.PLC_LINT };
            statement.AddReference(ActualValues[1]);                      // Index
            statement.AddReference(
                    new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(1, TypeClass.PLC_LINT)));
            instructionCompilerStatementList.Add(statement);

            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JUMP_RELATIVE_COND);
            // Together with Negated, the jump is taken when the check result is false, going
            // straight to the exit label.
            statement.Cond = true;
            statement.Negated = true;
            statement.AddReference(
                    new InstructionCompilerReference(ActualValues[1].UId, exitLabel));
            instructionCompilerStatementList.Add(statement);

            // Subtracting the constant 1 from the dimension, for example dimension 3 giving 2,
            // produces the 0-based index.
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SUBTRACT);
            statement.Cond = GenerateEn;
            statement.Eno = GenerateEno || AutomaticalENOGeneration;
            statement.Types = new[] { TypeClass.PLC_LINT };
            statement.AddReference(tempLOWERNumber);            
            // The dimension is wrapped in a new reference rather than used directly, and 1 is
            // subtracted from it; for example, dimension 1 gives index 0.
            statement.AddReference(new InstructionCompilerReference(ActualValues[1], false));
            statement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(1, TypeClass.PLC_LINT)));            
            instructionCompilerStatementList.Add(statement);

            //move converted index
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE);
            // Runs unconditionally, moving the temporary onto itself as LINT with the constant 1
            // as the third operand.
            statement.Cond = true;
            statement.Eno = GenerateEno || AutomaticalENOGeneration;
            statement.Types = new[] { TypeClass.PLC_LINT };
            statement.AddReference(tempLOWERNumber);
            statement.AddReference(tempLOWERNumber);
            statement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(1, TypeClass.PLC_LINT)));
            instructionCompilerStatementList.Add(statement);

            
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LOWER_WRITE);
            statement.Cond = true;
            statement.Eno = GenerateEno || AutomaticalENOGeneration;
            // Parameters 2 and 0 go first, then the zero-based temporary.
            statement.AddReference(ActualValues[2]);
            statement.AddReference(ActualValues[0]);
            statement.AddReference(tempLOWERNumber);            
            instructionCompilerStatementList.Add(statement);

            //Mark of exit (for statement LOWER_BOUND) 
            statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
            // Appended after all other statements, so a taken jump skips the subtraction, move and
            // write.
            statement.AddReference(new InstructionCompilerReference(ActualValues[1].UId, exitLabel));
            instructionCompilerStatementList.Add(statement);
        }
    }
}
