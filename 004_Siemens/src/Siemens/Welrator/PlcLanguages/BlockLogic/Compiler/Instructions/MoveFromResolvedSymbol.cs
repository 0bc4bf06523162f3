/*
 * Emits the statements for a move whose source is a resolved symbol, reusing the move sequence
 * built by the MoveResolvedSymbol base. GenerateMC7p wraps the first three actual values as
 * source, destination and known-type references and hands them to GenerateMoveInstructions. The
 * base can then call the two overrides below, one to pick the statement for a Bool array and one
 * to set the order of the move operands.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DesignInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions {
  internal class MoveFromResolvedSymbol : MoveResolvedSymbol {
    internal MoveFromResolvedSymbol(BaseInstructionDependency dependency) : base(dependency) { }

    /// <summary>
    /// Actual values 0, 1 and 2 are read by position, so the instruction must supply at least three
    /// of them, in the order source, destination, known type.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList) {
      IReference src = new InstructionCompilerReference(ActualValues[0], false);
      IReference dest = new InstructionCompilerReference(ActualValues[1], false);
      IReference knownTypeReference = new InstructionCompilerReference(ActualValues[2], false);
      GenerateMoveInstructions(instructionCompilerStatementList, src, dest, knownTypeReference);
    }

    /// <summary>
    /// There are four cases. An optimized target with a byte-bool known type gives DCP typed Byte.
    /// An optimized target without one gives Move_Block_VARIANT. A non-optimized target with a
    /// byte-bool type gives Move_VARIANT_Byte_To_Bool, and the last case gives plain Move. The last
    /// three are all typed String.
    /// </summary>
    protected override IInstructionCompilerStatement GenerateMoveForArrayOfBoolType(bool isKnownTypeByteBool, bool isResolvedSymbolPointingToOptimized) {
      PlusOperator operatorCode;
      TypeClass typeClass;
      if (isResolvedSymbolPointingToOptimized) {
        if (isKnownTypeByteBool) {
          operatorCode = PlusOperator.DCP;
          typeClass = TypeClass.Byte;
        }
        else {
          operatorCode = PlusOperator.Move_Block_VARIANT;
          typeClass = TypeClass.String;
        }
      }
      else {
        if (isKnownTypeByteBool) {
          operatorCode = PlusOperator.Move_VARIANT_Byte_To_Bool;
          typeClass = TypeClass.String;
        }
        else {
          operatorCode = PlusOperator.Move;
          typeClass = TypeClass.String;
        }
      }
      var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(operatorCode);
      instructionCompilerStatement.Types = new[] { typeClass };
      return instructionCompilerStatement;
    }

    /// <summary>
    /// Returns a new two-element list with the known-type reference first and the resolved pointer
    /// second, and the caller gets them in this order.
    /// </summary>
    protected override IList<IReference> GetMoveReferences(IReference resolvedSymbolPointer, IReference knownTypeReference) {
      List<IReference> moveRefs = new List<IReference>();
      moveRefs.Add(knownTypeReference);
      moveRefs.Add(resolvedSymbolPointer);
      return moveRefs;
    }
  }
}
