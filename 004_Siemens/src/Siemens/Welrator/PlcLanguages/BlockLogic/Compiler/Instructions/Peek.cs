/*
 * Emits the statement list for the Peek instruction, appending statements in order to the list
 * passed in. It converts the DB-number and position operands and range-checks the position against
 * the address and DB number. It then preloads a typed temporary with IrC0 and emits a conditional
 * load of the value through a pointer built from the byte offset. Finally it copies the temporary
 * into the fourth actual operand.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DOL.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{

  internal class Peek : PeekPokeBase
  {
    internal Peek(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    protected override void GenerateMC7p(System.Collections.Generic.IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // The ret_val type sets the temporary's type and the type of its first load.
      TypeClass retValType = CheckTemplatesAndReturnRetValType("ret_val");
      IInstructionCompilerStatement /* local */ machineInstruction;
      IReference addrRef = ActualValues[0];
      IReference dbidRef = ConvertDBNumberIfNeeded(ActualValues[1]);
      // The position operand is converted to UDInt when needed, before the range check uses it.
      IReference pos = ConvertInputIfNeeded(instructionCompilerStatementList, ActualValues[2], TypeClass.UDInt);
      IReference dbWithOffsetRef = ActualValues[3];
      IReference byteOffsetRef = null;

      IReference errorJumpDestRef = CommonRangeCheck(instructionCompilerStatementList, pos, addrRef, dbidRef,
        true, OperandRange.CxB, true, out byteOffsetRef);
    
      // Native temporary slot 0 holds the value read until it is copied to the output operand.
      IReference retValTemp = CompilerTempIdentProvider.GetNativeRef(0, retValType);

      TypeClass retValTypeUnand = IdentInfo.UnorderedTypeFromType(retValType);

      // The preload gives the temporary a value even when the conditional load further down does
      // not run.
      machineInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
      machineInstruction.Types = new TypeClass[] { retValType };
      machineInstruction.AddReference(retValTemp);
      machineInstruction.AddReference(IrC0);
      instructionCompilerStatementList.Add(machineInstruction);

      // The returned reference is the target of the unconditional jump emitted after the
      // conditional load.
      IReference nonErrorJumpDestRef = GenJumpOnRangeError(instructionCompilerStatementList);

      IReference addrRefIcr = new InstructionCompilerReference(addrRef, false);
      IReference dbidRefIcr = new InstructionCompilerReference(dbidRef, false);
      IReference iolRibbit = CommonByteOffsetGenerate(instructionCompilerStatementList, byteOffsetRef);
      bool rtlv = false;
      bool persist = true;
      IReference innerDoubleWordPtrRef = GetGrantedPtr(instructionCompilerStatementList, retValType, addrRefIcr, dbidRefIcr,
        iolRibbit, OperandRange.CxB, rtlv, persist);

      machineInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
      // Cond marks this load as conditional, unlike the preload and the final copy.
      machineInstruction.Cond = true;
      machineInstruction.Types = new TypeClass[] { retValTypeUnand };
      machineInstruction.AddReference(retValTemp);
      machineInstruction.AddReference(innerDoubleWordPtrRef);
      instructionCompilerStatementList.Add(machineInstruction);

      machineInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JU);
      machineInstruction.AddReference(nonErrorJumpDestRef);
      instructionCompilerStatementList.Add(machineInstruction);

      // References follow the same destination-then-source order as the earlier loads, so the
      // temporary is written into ActualValues[3].
      machineInstruction = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
      machineInstruction.Types = new TypeClass[] { retValTypeUnand };
      machineInstruction.AddReference(dbWithOffsetRef);
      machineInstruction.AddReference(retValTemp);
      instructionCompilerStatementList.Add(machineInstruction);
    }
  }
}
