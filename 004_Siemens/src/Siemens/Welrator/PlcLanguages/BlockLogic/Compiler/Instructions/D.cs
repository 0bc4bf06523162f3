/*
 * D emits two statements. The first is an Error_Return_Synchron in DINT width with the
 * CalleeAccu1Low condition, referencing the first two actual values. The second is a CalleeCall on
 * the third actual value. It therefore needs at least three actual values in that order, and it
 * declares through IsENORelevant that ENO does not apply to it.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler.ConverterBases.LegacyInlineCodeSupport;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockServices.Common.Util;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  class D : BaseInstruction
  {
    internal D(BaseInstructionDependency dependency)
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
      // The error-return statement is added to the list before the call statement, so it comes
      // first in the output.
      IInstructionCompilerStatement icstmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Error_Return_Synchron);

      icstmt.Types = new TypeClass[] { TypeClass.DINT };
      icstmt.Condition = Condition.CalleeAccu1Low;

      icstmt.AddReference(ActualValues[0]);
      icstmt.AddReference(ActualValues[1]);

      instructionCompilerStatementList.Add(icstmt);

      // icstmt is reused for the second statement; the first one is already in the list.
      icstmt = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CalleeCall);

      icstmt.AddReference(ActualValues[2]);
      instructionCompilerStatementList.Add(icstmt);
    }
  }
}
