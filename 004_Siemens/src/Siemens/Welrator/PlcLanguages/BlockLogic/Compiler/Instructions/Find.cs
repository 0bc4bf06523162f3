#region Using Directives

using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInterface.Ast.Types;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;

#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
  /// <summary>
  /// Instruction class for instructions Find
  /// </summary>
  internal class Find : StringInstruction
  {
    #region Construction

    internal Find(BaseInstructionDependency dependency)
      : base(dependency)
    { }

    #endregion

    #region Methods

    #region Generation

    #region MC7+

    /// <summary>
    /// Emits Find, or FIF when the searched-for value is a one-character string constant. The
    /// position result in ActualValues[2] fixes the first statement type.
    /// </summary>
    protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
    {
      if ((InstructionTemplates.TemplateValueCount != 1) || (!InstructionTemplates.OperandTypeDict.ContainsKey(CompilerConstants.TemplateStringOperandType)))
        throw new InvalidOperationException("Incorrect template parameters");

      TypeClass stringType = InstructionTemplates.OperandTypeDict[CompilerConstants.TemplateStringOperandType];

      TypeClass positionType = (ActualValues[2].Operand as IOperand).Type.TypeClass.GetOrderedType();

      IReference str1 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[0]);
      IReference str2 = ConvertToString(instructionCompilerStatementList, stringType, ActualValues[1]);

      IInstructionCompilerStatement outputInstructionCompilerStatement;
      // The constant is rewritten as a char constant. The check must come before the rewrite,
      // because the rewrite replaces the string operand.
      if (IsSingleCharString(str2.Operand))
      {
        outputInstructionCompilerStatement =
          PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FIF);
        str2.Operand = CreateCharConstant(((IConstant)str2.Operand).ConstantValue);
      }
      else
      {
        outputInstructionCompilerStatement =
          PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.Find);
      }

      outputInstructionCompilerStatement.Cond = GenerateEn;
      outputInstructionCompilerStatement.Eno = GenerateEno || AutomaticalENOGeneration;
      outputInstructionCompilerStatement.Types = new TypeClass[] { positionType, stringType };
      outputInstructionCompilerStatement.AddReference(ActualValues[2]);
      outputInstructionCompilerStatement.AddReference(str1);
      outputInstructionCompilerStatement.AddReference(str2);
      instructionCompilerStatementList.Add(outputInstructionCompilerStatement);
    }

    /// <summary>
    /// Returns true if the constant passed in represents a one character string or wstring constant.
    /// This takes the fact into account that there is the length prefix and the cur size information.
    /// </summary>
    /// <param name="toBeFound"></param>
    /// <returns></returns>
    private bool IsSingleCharString(IIdent toBeFound)
    {
      if (toBeFound.Scope != OperandScope.Constant)
      {
        // a variable cant be single char string constant
        return false;
      }

      var constant = toBeFound as IConstant;

      if (constant == null)
      {
        return false;
      }

      // string case
      if (constant.ConstantValue.DataType == TypeClass.String)
      {
        var stringVal = constant.ConstantValue.StringVal;
        if (stringVal.Length != 3)
        {
          return false; // no single char array
        }

        return (stringVal[0] == 1 &&
                stringVal[1] == 1);
      }

      // wstring case
      if (constant.ConstantValue.DataType == TypeClass.Wstring)
      {
        var stringVal = constant.ConstantValue.StringVal;

        if (stringVal.Length != 6)
        {
          return false; // no single char array
        }

        return (stringVal[0] == 0 &&
                stringVal[1] == 1 &&
                stringVal[2] == 0 &&
                stringVal[3] == 1);
      }

      // Constants that are neither String nor Wstring throw instead of returning false.
      throw new ArgumentException("Unexpected type of constant", nameof(toBeFound));
    }

    /// <summary>
    /// Returns a char constant bases on the passed single char string constant
    /// </summary>
    /// <param name="singleCharString"></param>
    /// <returns></returns>
    private IConstant CreateCharConstant(IInitInfo singleCharString)
    {
      IInitInfo initInfo = CompilerTempIdentProvider.IdentManager.CreateInitInfo();

      // no matter if string or wstring, just create single char constant with the char and skip the length prefix
      if (singleCharString.DataType == TypeClass.String)
      {
        initInfo.DataType = TypeClass.Char;
        initInfo.ByteValue = singleCharString.StringVal[2];
      }
      else
      {
        initInfo.DataType = TypeClass.Wchar;
        initInfo.WordVal = (ushort)((singleCharString.StringVal[4] << 8) | singleCharString.StringVal[5]);
      }

      return CompilerTempIdentProvider.IdentManager.IdentFactory.CreateConstant(
        null, String.Empty, initInfo, FormatFlags.Default);
    }

    #endregion

    #endregion

    #endregion
  }
}
