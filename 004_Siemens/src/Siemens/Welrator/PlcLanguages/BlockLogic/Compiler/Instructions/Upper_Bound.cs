/*
 * Emits the statement sequence for an upper-bound query on an array dimension. A conditional
 * return comes first, then a jump that can skip the rest. Otherwise the dimension value plus 2 is
 * computed into a compiler temp and used as the index of an indexed move from actual value 0 into
 * actual value 2. A closing no-op carries a new label that serves as the jump target, so the order
 * of the statements must stay as it is.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.Literals;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DesignInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
  internal class Upper_Bound : BaseInstruction {
    internal Upper_Bound(BaseInstructionDependency dependency) : base(dependency) { }

    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1118:ParameterMustNotSpanMultipleLines", Justification = "Refactoring tracked by unit tests")]
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      // The temp is keyed by the dimension operand's UId and typed UDInt, so the Add and the
      // indexed move below use the same slot.
      IReference dimensionTemp = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.UDInt);

      // An unnamed label is created through the parent object's ident factory, and this one object
      // must be shared by the jump and the closing no-op.
      ILabel jumpLabel = ((IIECPLObject)CompileUnit.Parent).IdentManager.IdentFactory.CreateIdent(null, null, OperandScope.Label) as ILabel;

      // When EN is generated, the multi-output return form is chosen.
      PlusOperator dimOperator = GenerateEn ? PlusOperator.Return_MultiOut : PlusOperator.Return_Out;
      IInstructionCompilerStatement retValStmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(dimOperator);
      // This return is guarded by Condition.CNZero and takes the dimension operand and a UDInt
      // constant 1 as its references.
      retValStmt.Condition = Condition.CNZero;
      retValStmt.Types = new TypeClass[] { TypeClass.UDInt };
      retValStmt.AddReference(ActualValues[1]);
      retValStmt.AddReference(new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(1, TypeClass.UDInt)));
      instructionCompilerStatementList.Add(retValStmt);


      IInstructionCompilerStatement jump = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MC_J);
      // Cond and Negated are both set, and when the jump is taken, control lands on the closing
      // no-op, which skips the Add and the indexed move.
      jump.Cond = true;
      jump.Negated = true;
      jump.AddReference(new InstructionCompilerReference(ActualValues[1].UId, jumpLabel));
      instructionCompilerStatementList.Add(jump);

      IInstructionCompilerStatement tempStmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Add_UInt32);
      tempStmt.Cond = GenerateEn;
      tempStmt.Eno = GenerateEno || AutomaticalENOGeneration;
      tempStmt.Types = new TypeClass[] { TypeClass.UDInt };
      // Stores dimension plus 2 into the temp, so a dimension value of 1 gives index 3.
      tempStmt.AddReference(dimensionTemp);
      tempStmt.AddReference(new InstructionCompilerReference(ActualValues[1], false));
      tempStmt.AddReference(new InstructionCompilerReference(ActualValues[1].UId, CreateTempConstantForNumber(2, TypeClass.UDInt)));
      instructionCompilerStatementList.Add(tempStmt);

      IInstructionCompilerStatement moveStmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Move_Indexed);
      // Cond is fixed to true here, while the Add above follows GenerateEn.
      moveStmt.Cond = true;
      moveStmt.Eno = GenerateEno || AutomaticalENOGeneration;
      moveStmt.AddReference(ActualValues[2]);
      moveStmt.AddReference(ActualValues[0]);
      moveStmt.AddReference(dimensionTemp);
      instructionCompilerStatementList.Add(moveStmt);

      // The no-op carries the jump label, so it must stay last in the sequence.
      IInstructionCompilerStatement noOpStmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CPP_No_Operation);
      noOpStmt.AddReference(new InstructionCompilerReference(ActualValues[1].UId, jumpLabel));
      instructionCompilerStatementList.Add(noOpStmt);
    }
  }
}
