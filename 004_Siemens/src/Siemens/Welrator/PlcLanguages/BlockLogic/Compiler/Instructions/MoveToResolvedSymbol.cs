/*
 * Stores the value of the known-type operand into the resolved symbol by reusing the base move
 * sequence. GetMoveReferences puts the dereferenced pointer first as the target and the known-type
 * operand second as the source. The Bool-array operator is chosen from byte-Bool storage and the
 * optimized flag.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.ExceptionLogging;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.ErrorDescription;
using static Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// This class represents the MoveStatement which contains the logic for generating the D+ statements
  /// that store the value of the known type operand in the resolved symbol.
  /// </summary>
  internal class MoveToResolvedSymbol : MoveResolvedSymbol
  {

    internal MoveToResolvedSymbol(BaseInstructionDependency dependency) : base(dependency)
    {
    }

    /// <summary>
    /// ActualValues supplies the known type at index 0, the result at index 1 and the resolved
    /// symbol at index 2. The base method takes them in a different order: resolved symbol, result,
    /// known type.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      var knownTypeReference = new InstructionCompilerReference(ActualValues[0], false);
      var resultReference = new InstructionCompilerReference(ActualValues[1], false);
      var reference = new InstructionCompilerReference(ActualValues[2], false);
      GenerateMoveInstructions(instructionCompilerStatementList, reference, resultReference, knownTypeReference);
    }

    /// <summary>
    /// Byte Bool gives ARR_MOVE_NAT with Byte for an optimized target and ARR_MOV_BIN_BOOL
    /// otherwise. Bit Bool gives ARR_MOV_BOOL_1 for an optimized target and ARR_MOV_BOOL_2
    /// otherwise. Every case except the first is typed DInt.
    /// </summary>
    protected override IInstructionCompilerStatement GenerateMoveForArrayOfBoolType(bool isKnownTypeByteBool, bool isResolvedSymbolPointingToOptimized)
    {
      PlusOperator plusOperator;
      TypeClass typeClass;

      if (isKnownTypeByteBool)
      {
        if (isResolvedSymbolPointingToOptimized)
        {
          plusOperator = ARR_MOVE_NAT; // move_nat
          typeClass = TypeClass.Byte;
        }
        else
        {
          plusOperator = ARR_MOV_BIN_BOOL;
          typeClass = TypeClass.DInt;
        }
      }
      else
      {
        if (isResolvedSymbolPointingToOptimized)
        {
          plusOperator = ARR_MOV_BOOL_1;
          typeClass = TypeClass.DInt;
        }

        else
        {
          plusOperator = ARR_MOV_BOOL_2;
          typeClass = TypeClass.DInt;
        }
      }
      var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
      instructionCompilerStatement.Types = new[] { typeClass };
      return instructionCompilerStatement;
    }

    protected override IList<IReference> GetMoveReferences(IReference resolvedSymbolPointer,
                                                           IReference knownTypeReference)
    {
      // The resolved symbol pointer is index 0, the written memory, and the known-type operand is
      // index 1, the moved data; this makes the move go into the resolved symbol.
      var references = new List<IReference> { resolvedSymbolPointer, knownTypeReference };
      return references;
    }
  }
}
