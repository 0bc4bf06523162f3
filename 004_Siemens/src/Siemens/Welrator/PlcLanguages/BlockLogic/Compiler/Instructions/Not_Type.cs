/*
 * Generates a type test between two operands: the one whose type class is VARIANT and the one
 * whose static type RID gives the type to test against. When the language level is at least 6, the
 * PLC's ES language level is at least 14 and the RID belongs to a block UDT, the test is delegated
 * to GenerateCheckTypeIndexForUDT. In all other cases the RID becomes a DWORD constant. That
 * constant is compared with the variant's type under the NEQ condition, so the test holds when the
 * two types differ.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.DataContract;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class Not_Type : VariantInstruction
  {
    internal Not_Type(BaseInstructionDependency dependency)
      : base(dependency)
    {
    }

    internal override bool IsENORelevant
    {
      get
      {
        return false;
      }
    }

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      IReference operandRef1;
      IReference operandRef2;
      // The operands may come in either order; whichever is a VARIANT is treated as the variant side,
      // and the other supplies the type RID.
      if ((this.ActualValues[0].Operand as IOperand).Type.TypeClass == TypeClass.VARIANT)
      {
        operandRef1 = this.ActualValues[0];
        operandRef2 = this.ActualValues[1];
      }
      else
      {
        operandRef1 = this.ActualValues[1];
        operandRef2 = this.ActualValues[0];
      }
      ICalleeListIndexRetriever indexRetriever = new CalleeListIndexRetriever();
      // The RID comes from the non-variant operand's static type, and the same value is passed to
      // HandleStringRIDs further down.
      uint rid = (uint) (operandRef2.Operand as IOperand).Type.Rid;
      bool isBlockUDT = indexRetriever.IsBlockUDT(rid);
      if (this.LanguageLevel >= 6 && this.ESLanguageLevelVersionOfPLC >= (byte) 14 && isBlockUDT)
      {
        this.GenerateCheckTypeIndexForUDT(instructionCompilerStatementList, indexRetriever, operandRef1, rid, false, operandRef2.UId);
      }
      else
      {
        // Library conformance is switched off for the block before a renumberable RID is embedded
        // as a constant.
        if (BaseInstruction.IsTypeRIDRenumberable(rid))
          this.DisableLibraryConformanceForBlock();
        bool usedDescriptor;
        IReference operandRef3 = (IReference) new InstructionCompilerReference(operandRef2.UId, this.CompilerTempIdentProvider.CreateTempConstant(this.HandleStringRIDs((uint) (ulong) (operandRef2.Operand as IOperand).Type.Rid, out usedDescriptor), TypeClass.DWORD));
        this.GenerateMC7pToCompareVariantTypeWithRid(instructionCompilerStatementList, operandRef1, operandRef3, Condition.NEQ, usedDescriptor);
      }
    }
  }
}
