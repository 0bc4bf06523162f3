#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions Max_Len
  /// </summary>
  internal class Max_Len : StringInstruction
  {
    #region Construction

    internal Max_Len(BaseInstructionDependency dependency)
      : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    /// <summary>
    /// Generate Max_Len
    ///
    /// There are 2 cases: string constant and string variable
    ///
    /// 1) For string constant, the Max_Len value is constant
    ///    We only need to assign the Max_Len constant to the return variable
    ///
    /// 2) For string varaible, the Max_Len value is read from the leading max length of the string
    /// </summary>
    /// <param name="instructionCompilerStatementList"></param>
    protected override void GenerateMC7p(
      IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if ((InstructionTemplates.TemplateValueCount != 2) ||
          (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType)) ||
          (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateReturnOperandType)))
      {
        throw new InvalidOperationException("Incorrect template parameters");
      }

      TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];
      TypeClass returnType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateReturnOperandType];

      IReference str1 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);

      IConstant maxLenConstant;
      IReference maxLenRef;

      // A constant's maximum length is read at compile time from its header. A variable's maximum
      // length is read from its header at run time.
      if (str1.Operand is IConstant)
      {
        // maxLen version1 for string constant case

        if (stringType == TypeClass.String) // CHAR
        {
          // CHR#02 is string constant's maxLen number, maxlen=2
          int maxLen = (int)(str1.Operand as IConstant).ConstantValue.StringVal[0];

          // maxLen version1: string 3
          IConstant maxLenConstant3 = CompilerTempIdentProvider.CreateTempConstant((ulong)maxLen, TypeClass.Byte);
          IReference maxLenRef3 = new InstructionCompilerReference(ActualValues[0].UId, maxLenConstant3);

          GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1],
              maxLenRef3, returnType, TypeClass.Byte, false, false);
        }
        else if (stringType == TypeClass.Wstring) // WCHAR
        {
          // WCHR#0002 is wstring constant's maxLen number, maxlen=2
          int maxLen = (((int)(str1.Operand as IConstant).ConstantValue.StringVal[0])) * 256 +
            ((int)(str1.Operand as IConstant).ConstantValue.StringVal[1]);

          // maxLen version1: wstring
          IConstant maxLenConstant2 = CompilerTempIdentProvider.CreateTempConstant((ulong)maxLen, TypeClass.Word);
          IReference maxLenRef2 = new InstructionCompilerReference(ActualValues[0].UId, maxLenConstant2);

          GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1],
              maxLenRef2, returnType, TypeClass.Word, false, false);
        }
        else
        {
          throw new InvalidOperationException("Incorrect string type");
        }

      }
      else
      {
        // maxLen version2 for string variable case

        maxLenConstant = CompilerTempIdentProvider.CreateTempConstant(2, TypeClass.U_Int_2);
        maxLenRef = new InstructionCompilerReference(ActualValues[0].UId, maxLenConstant);

        if (stringType == TypeClass.String) // CHAR
        {
          // The move reads str1 as a Byte, which is the leading maximum length, and
          // converts it to the return type.
          GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1],
            str1, returnType, TypeClass.Byte, false, false);
        }
        else if (stringType == TypeClass.Wstring) // WCHAR
        {
          // For Wstring, the leading Word of the variable is the maximum length.
          GenerateMC7pToMoveData(instructionCompilerStatementList, ActualValues[1],
            str1, returnType, TypeClass.Word, false, false);
        }
        else
        {
          throw new InvalidOperationException("Incorrect string type");
        }
      }
    }

    #endregion
    #endregion
    #endregion
  }
}
