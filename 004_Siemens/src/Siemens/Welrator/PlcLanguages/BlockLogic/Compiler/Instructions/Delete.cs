/*
 * Emits one MC7+ Delete statement that writes ActualValues[3] from the string ActualValues[0] and
 * the two integer operands ActualValues[1] and ActualValues[2]. If the two integer operands differ
 * in width, the narrower one is first converted into a native temporary of the wider type and
 * replaces it, so both reach the statement at one width. The statement's second type is the
 * auto-mode type computed from both signed types.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions Delete
  /// </summary>
  internal class Delete : StringInstruction
  {
    #region Construction

    internal Delete(BaseInstructionDependency dependency)
      : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if ((InstructionTemplates.TemplateValueCount != 1) || (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType)))
        throw new InvalidOperationException("Incorrect template parameters");

      TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];

      IReference tempRef = null;

      IReference curLenRef = ActualValues[2];
      IReference positionRef = ActualValues[1];

      var convertToType = TypeClass.Undefined;
      // curLenType is the signed type of ActualValues[1] and positionType is that of
      // ActualValues[2]; the width branches below depend on this pairing.
      TypeClass curLenType = positionRef.Operand.SignedTypeFromIdent();
      TypeClass positionType = curLenRef.Operand.SignedTypeFromIdent();
      convertToType = CompilerUtility.GetAutoModeType(new List<TypeClass> {
          curLenType, positionType
      });



      // Example: if ActualValues[1] is wider, ActualValues[2] is converted into a temporary of
      // that type keyed by ActualValues[1].UId, and curLenRef, which held ActualValues[2], now
      // points at the temporary. With equal widths, neither branch runs.
      if (curLenType.WidthFromType() > positionType.WidthFromType() )
      {
        // find a temporary reference for the intermediate result

        // widen position to curLen
        tempRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, curLenType);
        GenerateConvert(instructionCompilerStatementList, curLenType, positionType.GetOrderedType(), tempRef,
          ActualValues[2], false, false);
        curLenRef = tempRef;
      }
      else if (positionType.WidthFromType() > curLenType.WidthFromType() )
      {
        // widen curLen to position
        tempRef = CompilerTempIdentProvider.GetNativeRef(ActualValues[2].UId, positionType);
        GenerateConvert(instructionCompilerStatementList, positionType, curLenType.GetOrderedType(), tempRef,
          ActualValues[1], false, false);
        positionRef = tempRef;
      }

      // The source is converted after any widening statements, so its conversion statements, if
      // any, follow them in the list.
      var str1 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);
      IInstructionCompilerStatement outputInstructionCompilerStatement =
        PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Delete);
      outputInstructionCompilerStatement.Cond = GenerateEn;
      outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      outputInstructionCompilerStatement.Types = new TypeClass[] { stringType, convertToType };
      // Reference order: destination, source string, then the ActualValues[2]-side operand, then
      // the ActualValues[1]-side operand, each possibly widened.
      outputInstructionCompilerStatement.AddReference(ActualValues[3]);
      outputInstructionCompilerStatement.AddReference(str1);        // source string
      outputInstructionCompilerStatement.AddReference(curLenRef);   // positionRef
      outputInstructionCompilerStatement.AddReference(positionRef); // curLen

      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    #endregion

    #endregion

    #endregion
  }
}
