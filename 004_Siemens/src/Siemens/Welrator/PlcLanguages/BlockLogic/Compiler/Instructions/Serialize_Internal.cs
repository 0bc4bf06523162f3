/*
 * Generates code that copies a source operand into a buffer at a given position and then updates
 * that position. The copy is skipped when the position is not below the buffer size. Operands that
 * are not DTL are turned into native pointers, and DTL operands get dedicated statements. The
 * position is converted to DWORD when needed, and the buffer pointer is offset by it. Entries in
 * ActualValues are replaced with temporaries as the method goes, and later steps read those
 * replaced references, so the order of the steps matters.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.DataContract;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Serialize_Internal : VariantInstruction
  {
    internal Serialize_Internal(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      // Parameters 0 and 1 are checked first, and if CheckParameters fails this method generates
      // nothing more.
      if (!this.CheckParameters(instructionCompilerStatementList, new int[2]{ 0, 1 }))
        return;
      IInstructionCompilerStatement compilerStatement = (IInstructionCompilerStatement) null;
      IReference compilerTempRef = (IReference) null;
      IReference operandRef = (IReference) null;
      // For a buffer that is not DTL, the size is GetArraySize divided by 8 and rounded up. For
      // example, 20 gives ceil(2.5) = 3. The result is kept in operandRef as a DWORD constant for
      // the range check.
      if ((this.ActualValues[1].Operand as IOperand).Type.TypeClass != TypeClass.DTL)
      {
        uint arraySize = (uint) Math.Ceiling((double) this.GetArraySize(this.ActualValues[1].Operand) / 8.0);
        IConstant constant = this.CompilerTempIdentProvider.CreateTempConstant((ulong) arraySize, TypeClass.DWORD);
        operandRef = (IReference) new InstructionCompilerReference(this.ActualValues[1].UId, constant);
        compilerTempRef = this.GetTempNativePointerRef(this.ActualValues[1].UId, OperandScope.LocalWhole, -1);
        this.SetNativePointerToVarOrArray(instructionCompilerStatementList, compilerTempRef, this.ActualValues[1], operandRef, true, false);
        // From here on ActualValues[1] is the native pointer to the buffer, which PTR_ADD below
        // offsets.
        this.ActualValues[1] = compilerTempRef;
      }
      else
      {
        // For a DTL buffer, operandRef is instead a native DWORD temp filled by OUUD. It serves as
        // the same limit in the compare and in SL below.
        operandRef = this.CompilerTempIdentProvider.GetNativeRef(this.ActualValues[1].UId, TypeClass.DWORD);
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.OUUD);
        compilerStatement.AddReference(operandRef);
        compilerStatement.AddReference(this.ActualValues[1]);
        instructionCompilerStatementList.Add(compilerStatement);
      }
      IReference tempRef1 = this.ActualValues[2];
      // When CheckForImplicitConverts returns a reference, that reference replaces the position
      // operand. A null result leaves the operand unchanged, and tempRef1 still holds the caller's
      // operand.
      IReference operandRef1 = this.CheckForImplicitConverts(instructionCompilerStatementList, this.ActualValues[2], TypeClass.DWORD);
      if (operandRef1 != null)
        this.ActualValues[2] = operandRef1;
      IConstant constant1 = this.CompilerTempIdentProvider.CreateTempConstant(8UL, TypeClass.DWORD);
      IReference operandRef2 = (IReference) new InstructionCompilerReference(this.ActualValues[2].UId, constant1);
      IReference operandRef3 = this.CompilerTempIdentProvider.GetNativeRef(this.ActualValues[2].UId, TypeClass.DWORD);
      // The position is multiplied by 8 into operandRef3, a bit offset, and that value is added to the
      // buffer pointer below.
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
      compilerStatement.Types = new TypeClass[1]{ TypeClass.DWORD };
      compilerStatement.AddReference(operandRef3);
      compilerStatement.AddReference(this.ActualValues[2]);
      compilerStatement.AddReference(operandRef2);
      instructionCompilerStatementList.Add(compilerStatement);
      // tempRef2 receives the buffer pointer plus the offset. For example, position 3 gives 24.
      // tempRef2 then becomes the buffer reference.
      IReference tempRef2 = this.GetTempNativePointerRef(this.ActualValues[1].UId, OperandScope.LocalWhole, -1);
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PTR_ADD);
      compilerStatement.Types = new TypeClass[1]{ TypeClass.UDINT };
      compilerStatement.AddReference(tempRef2);
      compilerStatement.AddReference(this.ActualValues[1]);
      compilerStatement.AddReference(operandRef3);
      instructionCompilerStatementList.Add(compilerStatement);
      this.ActualValues[1] = tempRef2;
      // The position is compared with the size using LT. The negated conditional jump goes to the
      // final label when the comparison fails. For example, with size 10, position 10 jumps and
      // position 9 continues.
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
      compilerStatement.Condition = Condition.LT;
      compilerStatement.Types = new TypeClass[1]{ TypeClass.DWORD };
      compilerStatement.AddReference(this.ActualValues[2]);
      compilerStatement.AddReference(operandRef);
      instructionCompilerStatementList.Add(compilerStatement);
      IReference operandRef4 = (IReference) new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempLabel());
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JumpConditional);
      compilerStatement.Negated = true;
      compilerStatement.Cond = true;
      compilerStatement.AddReference(operandRef4);
      instructionCompilerStatementList.Add(compilerStatement);
      IReference operandRef5 = this.CompilerTempIdentProvider.GetNativeRef(this.ActualValues[2].UId, TypeClass.DWORD);
      // SL combines the size and the position into operandRef5. operandRef5 is the first data
      // operand of the copy and the value that AD combines with the position.
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SL);
      compilerStatement.Types = new TypeClass[1]{ TypeClass.DWORD };
      compilerStatement.AddReference(operandRef5);
      compilerStatement.AddReference(operandRef);
      compilerStatement.AddReference(this.ActualValues[2]);
      instructionCompilerStatementList.Add(compilerStatement);
      bool sourcePointerSet = true;
      // When the pointer cannot be set up for a source that is not DTL, sourcePointerSet is false and no copy
      // is emitted, but the label is still emitted.
      if ((this.ActualValues[0].Operand as IOperand).Type.TypeClass != TypeClass.DTL)
      {
        IReference tempRef3 = this.GetTempNativePointerRef(this.ActualValues[0].UId, OperandScope.LocalWhole, -1);
        // The source size is its bit size divided by 8 and rounded up, so 12 gives 2. This pointer
        // setup differs from the buffer's only in its last argument, true, and its result decides
        // sourcePointerSet.
        uint operandBitSize = (uint) Math.Ceiling((double) this.GetOperandBitSize(this.ActualValues[0].Operand as ISimaticStorage) / 8.0);
        IConstant constant2 = this.CompilerTempIdentProvider.CreateTempConstant((ulong) operandBitSize, TypeClass.DWORD);
        IReference operandRef6 = (IReference) new InstructionCompilerReference(this.ActualValues[0].UId, constant2);
        sourcePointerSet = this.SetNativePointerToVarOrArray(instructionCompilerStatementList, tempRef3, this.ActualValues[0], operandRef6, true, true);
        // ActualValues[0] is replaced only when the setup succeeds, so a failure leaves the
        // original operand in place.
        if (sourcePointerSet)
          this.ActualValues[0] = tempRef3;
      }
      if (sourcePointerSet)
      {
        // Language level 6 or higher selects AND, with an extra WORD constant as its first
        // reference. Lower levels select O.
        uint languageLevel = SimaticPlusBlockCompilerBase.GetLanguageLevel(this.CompileUnit.Parent as IPlusCodeBlock);
        PlusOperator plusOperator = languageLevel >= 6U ? PlusOperator.AND : PlusOperator.O;
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
        // The copy depends on EN when GenerateEn is set. It produces ENO when GenerateEno or
        // AutomaticalENOGeneration is set.
        compilerStatement.Cond = this.GenerateEn;
        compilerStatement.Eno = this.GenerateEno || this.AutomaticalENOGeneration;
        compilerStatement.Write = false;
        compilerStatement.Types = new TypeClass[1]{ TypeClass.DWORD };
        if (languageLevel >= 6U)
        {
          IConstant constant2 = this.CompilerTempIdentProvider.CreateTempConstant(4UL, TypeClass.WORD);
          IReference operandRef6 = (IReference) new InstructionCompilerReference(0, constant2);
          compilerStatement.AddReference(operandRef6);
        }
        compilerStatement.AddReference(operandRef5);
        compilerStatement.AddReference(this.VariantOrPointerToNativeIndirect(this.ActualValues[1], 0U, false));
        compilerStatement.AddReference(this.VariantOrPointerToNativeIndirect(this.ActualValues[0], 0U, false));
        instructionCompilerStatementList.Add(compilerStatement);
        // AD writes its result back into the DWORD position, using operandRef5 as the other input.
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.AD);
        compilerStatement.Types = new TypeClass[1]{ TypeClass.DWORD };
        compilerStatement.AddReference(this.ActualValues[2]);
        compilerStatement.AddReference(this.ActualValues[2]);
        compilerStatement.AddReference(operandRef5);
        instructionCompilerStatementList.Add(compilerStatement);
      }
      // This move runs only when a converted copy replaced the position, and it transfers data
      // between tempRef1 and that copy. It comes before the label, so the out-of-range jump skips
      // it too.
      if (tempRef1 != this.ActualValues[2])
        this.GenerateMC7pToMoveData(instructionCompilerStatementList, tempRef1, this.ActualValues[2], (tempRef1.Operand as IOperand).Type.TypeClass, (this.ActualValues[2].Operand as IOperand).Type.TypeClass, false, false);
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Label);
      compilerStatement.AddReference(operandRef4);
      instructionCompilerStatementList.Add(compilerStatement);
    }
  }
}
