/*
 * Generates code that loads, as Int, the type RID of the first actual value into the second. DTL
 * operands and structs named ResolvedSymbol are resolved at run time into a native Int temp.
 * CheckTypeIdentRid fills that temp for DTL, and the struct's dataType member fills it for
 * ResolvedSymbol. The temp then goes through the string-RID handling before it is loaded into the
 * output. Every other operand uses its static type RID, either through the MOVE_RID_OF macro for
 * block UDTs on newer targets or as a DWORD constant from HandleStringRIDs.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.DataContract;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.Public.BlockHandling.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  internal class TypeOf : VariantInstruction
  {
    /// <summary>
    /// Compared with the value loaded from dataType in GenerateInstructionForBBool.
    /// </summary>
    private const ulong m_BBoolRid = 33554472;
    /// <summary>
    /// Loaded into the temp in place of m_BBoolRid when that comparison holds.
    /// </summary>
    private const ulong m_BoolRid = 33554433;

    internal TypeOf(BaseInstructionDependency dependency)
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
      IInstructionCompilerStatement compilerStatement;
      IWelratorStorageInternal storage;
      IMemberList children;
      IMember member;
      bool isResolvedSymbol = false;
      TypeClass typeClass = (this.ActualValues[0].Operand as IOperand).Type.TypeClass;
      // A ResolvedSymbol is recognised only when it is a Struct whose type name matches exactly.
      if (typeClass == TypeClass.Struct && (this.ActualValues[0].Operand as IOperand).Type.Name == "ResolvedSymbol")
        isResolvedSymbol = true;
      if (typeClass == TypeClass.DTL || isResolvedSymbol)
      {
        IReference compilerTempRef = this.CompilerTempIdentProvider.GetNativeRef(this.ActualValues[0].UId, TypeClass.Int);
        if (typeClass == TypeClass.DTL)
        {
          compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CheckTypeIdentRid);
          compilerStatement.AddReference(compilerTempRef);
          compilerStatement.AddReference(this.ActualValues[0]);
          instructionCompilerStatementList.Add(compilerStatement);
        }
        else if (isResolvedSymbol)
        {
          member = (IMember) null;
          storage = this.ActualValues[0].Operand as IWelratorStorageInternal;
          // Any null along the way, such as storage that is not internal or a member without
          // children, leaves member null and leads to the exception below.
          children = storage != null ? ((IMemberContainer) ((ISimaticStorage) storage).GetMember())?.Children : null;
          if (children != null)
            member = children["dataType"];
          if (member != null)
          {
            // The dataType member is read through a temp reference for this member and loaded as
            // Int into the native temp.
            IReference operandRef = this.CompilerTempIdentProvider.GetTempReferenceForMember(this.ActualValues[0].UId, member, storage);
            compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
            compilerStatement.Types = new TypeClass[1]
            {
              TypeClass.Int
            };
            compilerStatement.AddReference(compilerTempRef);
            compilerStatement.AddReference(operandRef);
            instructionCompilerStatementList.Add(compilerStatement);
            // The BBool substitution runs only on the ResolvedSymbol path, and before the
            // string-RID handling below.
            this.GenerateInstructionForBBool(instructionCompilerStatementList, compilerTempRef);
          }
          else
            throw new InstructionCompilerException("The member dataType cannot be found in the ResolvedSymbol SDT!");
        }
        // Both runtime paths share this step. The temp is adjusted by
        // GenerateMC7ToHandleStringRIDs and only then loaded into the output.
        this.GenerateMC7ToHandleStringRIDs(instructionCompilerStatementList, compilerTempRef);
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
        compilerStatement.Types = new TypeClass[1]
        {
          TypeClass.Int
        };
        compilerStatement.AddReference(this.ActualValues[1]);
        compilerStatement.AddReference(compilerTempRef);
        instructionCompilerStatementList.Add(compilerStatement);
      }
      else
      {
        IReference operandRef1;
        ICalleeListIndexRetriever indexRetriever = new CalleeListIndexRetriever();
        uint rid = (uint) (this.ActualValues[0].Operand as IOperand).Type.Rid;
        bool isBlockUdt = indexRetriever.IsBlockUDT(rid);
        // Same condition as in Not_Type. Language level 6 or higher, PLC ES language level 14 or
        // higher and a block UDT RID together select the macro, and anything else gets a constant.
        if (this.LanguageLevel >= 6U && this.ESLanguageLevelVersionOfPLC >= (byte) 14 && isBlockUdt)
        {
          // The macro's result is wrapped in a new reference with false as its second argument,
          // the same wrapping that the BBool constants use.
          operandRef1 = (IReference) new InstructionCompilerReference(this.GenerateMOVE_RID_OF_Macro(instructionCompilerStatementList, indexRetriever, rid, this.ActualValues[0].UId), false);
        }
        else
        {
          // As in Not_Type, library conformance is disabled before a renumberable RID is embedded
          // as a constant.
          if (BaseInstruction.IsTypeRIDRenumberable(rid))
            this.DisableLibraryConformanceForBlock();
          bool usedDescriptor;
          operandRef1 = (IReference) new InstructionCompilerReference(this.ActualValues[0].UId, this.CompilerTempIdentProvider.CreateTempConstant(this.HandleStringRIDs(rid, out usedDescriptor), TypeClass.DWORD));
        }
        compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
        compilerStatement.Types = new TypeClass[1]
        {
          TypeClass.Int
        };
        compilerStatement.AddReference(this.ActualValues[1]);
        compilerStatement.AddReference(operandRef1);
        instructionCompilerStatementList.Add(compilerStatement);
      }
    }

    /// <summary>
    /// Method called from GenerateMC7p to replace the RID of a BBool variable by the RID of Bool.
    /// </summary>
    private void GenerateInstructionForBBool(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference destOperandRef)
    {
      IConstant constant1 = this.CompilerTempIdentProvider.CreateTempConstant(m_BBoolRid, TypeClass.Int);
      IReference operandRef1 = (IReference) new InstructionCompilerReference((IReference) new InstructionCompilerReference(destOperandRef.UId, constant1), false);
      // The Compare sets the condition that the following conditional load reads. Values other
      // than m_BBoolRid leave the temp unchanged.
      IInstructionCompilerStatement compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Compare);
      compilerStatement.Condition = Condition.EQ;
      compilerStatement.Types = new TypeClass[1]
      {
        TypeClass.DWORD
      };
      compilerStatement.AddReference(destOperandRef);
      compilerStatement.AddReference(operandRef1);
      instructionCompilerStatementList.Add(compilerStatement);
      IConstant constant2 = this.CompilerTempIdentProvider.CreateTempConstant(m_BoolRid, TypeClass.Int);
      IReference operandRef2 = (IReference) new InstructionCompilerReference((IReference) new InstructionCompilerReference(destOperandRef.UId, constant2), false);
      compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.L);
      // Cond = true makes this load depend on the EQ result. A temp holding m_BBoolRid is
      // overwritten with m_BoolRid, and any other RID stays as loaded.
      compilerStatement.Cond = true;
      compilerStatement.Types = new TypeClass[1]
      {
        TypeClass.Int
      };
      compilerStatement.AddReference(destOperandRef);
      compilerStatement.AddReference(operandRef2);
      instructionCompilerStatementList.Add(compilerStatement);
    }
  }
}
