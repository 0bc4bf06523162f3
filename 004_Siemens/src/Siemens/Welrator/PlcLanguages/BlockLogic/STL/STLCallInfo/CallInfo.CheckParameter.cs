/*
 * Validates the actual parameters of a call and parses the bracketed parameter list that follows
 * the call. CheckUserTokens walks the token list as a small state machine that moves through
 * formal name, assignment and actual tokens. For each parameter it cuts the actual out with
 * GetParaTokens, stores it through SetParameter and checks it with CheckParameter. CheckParameter
 * sets the Para entry to VALID, MISSING or UNKNOWN and logs any errors. Para is a zero-based
 * array, but every public check takes a one-based parameter number, so callers and helpers convert
 * between the two. A failed check marks the whole call UNKNOWN, and tokens left over after parsing
 * raise a syntax error for the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Regenerate;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo
{
  public partial class CallInfo : ICallInfo, ICallInfoInternal, ICallInfoRegenerate, ICallInfoUpload
  {
    #region ICallInfo implementation (Internal methods)

    #region CheckParameter
    /// <summary>
    /// ProofReader
    /// </summary>
    /// <param name="num">Parameternum</param>
    /// <returns>Is a parameter valid</returns>
    public bool CheckParameter(int num) // generic parameters
    {
      // Parameter numbers are one-based, so num 1 maps to Para[0]; 0, negative values or values
      // above Para.Length are rejected before any state is touched.
      if (num < 1 || ((Para == null) || (num > Para.Length)))
        return false;
      TokenProperty oldToken = Para[num - 1].OperandProperty;
      TokenProperty oldExpr = Para[num - 1].ExpressionProperty;
      try
      {
        // With LogOnlyError set, constant types are not refreshed, but the rest of the check still
        // runs.
        if (!LogOnlyError)
        {
          UpdateConstantType(num, null); //Must be called outside of the condition below! Otherwise no types are determined for constants and ALARM_XXX often need the definite type information
        }
        //So, we have a position in the parameter table
        num--;
        // Both properties start as VALID and are downgraded only on the failure paths below; the
        // finally block marks the actual tokens VALID only if the operand property is still VALID.
        Para[num].ExpressionProperty = TokenProperty.VALID;
        Para[num].OperandProperty = TokenProperty.VALID;
        // From here on num is the zero-based index, so helpers that take the one-based number are
        // passed num + 1.
        UpdateConstToAlarm(num + 1);

        // The section of the formal parameter decides further down whether operands in extension
        // memory are rejected.
        Section refSection = GetFormalSection(num + 1);
        //no actual parameter
        if (Para[num].Operand == null || Para[num].Operand.Operand == null)
        {
          // A missing actual is reported here only when the called type's class is FC; in every
          // other case the result comes from HandleMandatory.
          if (BlockInterfaceInfo != null)
          {
            ITypeOperand typeOperand = IdentManager.Get(BlockInterfaceInfo.TypeOperandRefId) as ITypeOperand;
            if (typeOperand != null && typeOperand.Type.TypeClass == TypeClass.FC)
            {
              SetFormalUId(num + 1);
              LogError(Para[num].FormalUId, BlockLogicError.ERR_PARAMETER_MISSING, GetFormalParaSymbol(num + 1));
              Para[num].ExpressionProperty = TokenProperty.MISSING;
              return false;
            }
          }
          // Example: Para[2] with no operand and a non-FC callee calls HandleMandatory(3) and
          // returns its result unchanged.
          return HandleMandatory(num + 1);
        }

        ISplSwType blockParaType = GetFormalSWType(num + 1);
        IIdent ident = Para[num].Operand.Operand;
        int paraError;
        // check first (partially) if the argument is supplied
        if (ParameterCheck.CheckIsIdentValid(this, num + 1, ident, blockParaType.TypeClass, out TokenProperty returnedValue, out List<ErrorInfo> msgList) != -1)
        {
          // Any result other than -1 from CheckIsIdentValid means the identifier itself was
          // rejected; its TokenProperty is written to both fields and no type check follows.
          Para[num].ExpressionProperty = Para[num].OperandProperty = returnedValue;
          return false;
        }

        // Extension memory is exempt only for a VARIANT formal in IN, or a V_STRING formal in
        // STAT, IN or IN_OUT. Example: a V_STRING formal in OUT fails the second exemption, so an
        // operand in extension memory is rejected.
        if ((refSection != Section.IN || blockParaType.TypeClass != TypeClass.VARIANT) &&
          (refSection != Section.STAT && refSection != Section.IN && refSection != Section.IN_OUT || blockParaType.TypeClass != TypeClass.V_STRING))
        {
          if (IdentInfo.IsExtensionMemoryActive(ident))
          {
            LogError(Para[num].Operand.UId, BlockLogicError.ERR_EXTENSION_MEMORY_NOT_SUPPORTED);
            Para[num].OperandProperty = Para[num].ExpressionProperty = TokenProperty.UNKNOWN;
            return false;
          }
        }

        // A result of 0 means success and logs the collected messages. A result of 5 returns false
        // at once, with nothing logged and both properties left VALID. Any other value is read as
        // a BlockLogicError code below.
        paraError = CheckParameterType(num + 1, out msgList, false);
        if (paraError == 0)
        {
          //message allways from first paraCheck
          if (msgList.Count > 0)
          {
            foreach (ErrorInfo error in msgList)
              ErrorObject.LogError(error);
          }
          return true;
        }
        else if (paraError == 5)
          return false;


        // Parameter-specific messages need the formal symbol; without it no such message is
        // logged, but msgList is still flushed and the warning test still applies.
        string paraNameString = GetFormalParaSymbol(num + 1);
        // IOperand identifiers get a message for the returned code; other identifiers go to the
        // shorter branch below.
        if (ident is IOperand operand && paraNameString != null)
        {
          switch ((BlockLogicError)paraError)
          {
            // These two codes add no message of their own; only the msgList entries, if any, are
            // logged for them.
            case BlockLogicError.ERR_BLOCK_RELEVANT:
            case BlockLogicError.ERR_NOT_ALLOWED_AS_PARAM:
              break;

            case BlockLogicError.ERR_AWL_BLOCK_INDIREKT:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_AWL_BLOCK_INDIREKT, ident.Display());
              break;

            case BlockLogicError.ERR_AWL_BLOCK_INDIREKT2:
              // The second operand is the actual at the position found by
              // FindCorrespondingParameterForEqualType with EqualVariable; for each operand, an
              // empty name is replaced by its type name in the message.
              IOperand firstOperand = GetActPara(num + 1).Operand as IOperand;
              IOperand secondOperand = GetActPara(CompilerUtility.FindCorrespondingParameterForEqualType(num + 1, this, DataTypeConditions.EqualVariable)).Operand as IOperand;
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_AWL_BLOCK_INDIREKT2, new object[]{ string.IsNullOrEmpty(firstOperand.Name) ? firstOperand.Type.Name : firstOperand.Name,
                                                                          string.IsNullOrEmpty(secondOperand.Name) ? secondOperand.Type.Name : secondOperand.Name });
              break;

            case BlockLogicError.ERR_LINEARSCALE_TYPE_CHECK_FAILED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_LINEARSCALE_TYPE_CHECK_FAILED, new object[] { ident.Display() });
              break;

            case BlockLogicError.ERR_SCALE_TYPE_CHECK_FAILED:
            // Both codes are reported under the generic parameter message, with the actual type
            // name, the formal type name and the formal symbol.
            case BlockLogicError.ERR_CALLINFO_AWLCHECKER_PARAMETER:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_CALLINFO_AWLCHECKER_PARAMETER,
                                              IdentInfo.GetTypeNameFromIdentForSyntaxCheck(operand, null), blockParaType.Name, paraNameString);
              break;

            case BlockLogicError.ERR_PARAMETER_AS_ARRAY_NOT_ALLOWED_HERE:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_PARAMETER_AS_ARRAY_NOT_ALLOWED_HERE, operand.Type.TypeClass.ToString(), blockParaType.TypeClass, paraNameString);
              break;

            case BlockLogicError.ERR_OLD_ADRESSING:
              // The cast to IAddress assumes the operand is an address; the message shows the
              // lexical text of the storage that address refers to.
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_OLD_ADRESSING, GetLexicalIdentString(IdentManager.Get(((IAddress)operand).SimaticStorageRefID)));
              break;

            case BlockLogicError.ERR_MEM_SECTION_MISMATCH:
              // The message puts the operand's own section next to the formal's section and the
              // formal symbol.
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_MEM_SECTION_MISMATCH, ((ISimaticStorage)operand).Section, refSection, paraNameString);
              break;

            case BlockLogicError.ERR_ALARM_S_TIMESTAMP:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_ALARM_S_TIMESTAMP);
              break;

            case BlockLogicError.ERR_NON_RETAIN_DATATYPE_NOT_AS_ACTUAL_INPUT_PARAMETER:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_NON_RETAIN_DATATYPE_NOT_AS_ACTUAL_INPUT_PARAMETER,
                                              IdentInfo.GetTypeNameFromIdentForSyntaxCheck(operand, null), blockParaType.Name);
              break;

            case BlockLogicError.ERR_INSTANCEOF_NOT_PERMITTED:
              // This code is reported as an invalid parameter type, not under its own code.
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_INVALID_PARAMETER_TYPE,
                          paraNameString);
              break;

            case BlockLogicError.ERR_TASQ_NOT_HANDLED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_TASQ_NOT_HANDLED);
              break;

            case BlockLogicError.ERR_MOVEX:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_MOVEX);
              break;

            case BlockLogicError.ERR_TIME_START_TIME_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_TIME_START_TIME_NEEDED);
              break;

            case BlockLogicError.ERR_TIME_DUR_NOT_ALLOWED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_TIME_DUR_NOT_ALLOWED);
              break;

            case BlockLogicError.ERR_ZERO_COUNTER_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_ZERO_COUNTER_NEEDED);
              break;

            case BlockLogicError.ERR_VALUE_COUNTER_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_VALUE_COUNTER_NEEDED);
              break;

            case BlockLogicError.ERR_NOT_CONSTANT_STRING_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_NOT_CONSTANT_STRING_NEEDED);
              break;

            case BlockLogicError.ERR_INVALID_SWITCH_ID:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_INVALID_SWITCH_ID);
              break;

            case BlockLogicError.ERR_DS_ADDRESSING:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_DS_ADDRESSING);
              break;

            case BlockLogicError.ERR_DC_ADDRESSING:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_DC_ADDRESSING);
              break;

            case BlockLogicError.ERR_ONLY_FULL_PIECE_ALLOWED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_ONLY_FULL_PIECE_ALLOWED, IdentInfo.GetTypeNameFromIdentForSyntaxCheck(operand, null));
              break;

            case BlockLogicError.ERR_ADDR_STORAGE_STRUCT_NOT_ALLOWED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_ADDR_STORAGE_STRUCT_NOT_ALLOWED);
              break;

            case BlockLogicError.ERR_SAVE_HANDLE_PARAMETER_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_SAVE_HANDLE_PARAMETER_NEEDED);
              break;

            case BlockLogicError.ERR_UPDATE_HANDLE_PARAMETER_NEEDED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_UPDATE_HANDLE_PARAMETER_NEEDED);
              break;

            case BlockLogicError.ERR_WITHIN_SECTION_BLOCK_ID_IS_NEEDED:
              // 0 is passed as the first message argument, followed by the identifier name and the
              // compile unit title.
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_WITHIN_SECTION_BLOCK_ID_IS_NEEDED, 0, ident.Name, CompileUnit.Title);
              break;

            case BlockLogicError.ERR_SECTION_SIZE_SHOULD_GREATER_THAN_ZERO:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_SECTION_SIZE_SHOULD_GREATER_THAN_ZERO, paraNameString);
              break;

            case BlockLogicError.ERR_PARAMETERBOUND_MISSMATCH:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_PARAMETERBOUND_MISSMATCH);
              break;

            case BlockLogicError.ERR_PARAMETERBOUND_MULTIDIM_NOT_SUPPORTED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_PARAMETERBOUND_MULTIDIM_NOT_SUPPORTED);
              break;

            case BlockLogicError.ERR_STRINGPARA_NOT_SUPPORTED_IN_THIS_INSTRUCTION:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_STRINGPARA_NOT_SUPPORTED_IN_THIS_INSTRUCTION);
              break;

            case BlockLogicError.ERR_VARIANT_NOT_SUPPORTED:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_VARIANT_NOT_SUPPORTED);
              break;

            case BlockLogicError.ERR_AT_NOT_SUPPORTED_IN_MNEMONIC:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_AT_NOT_SUPPORTED_IN_MNEMONIC);
              break;

            case BlockLogicError.ERR_INVALID_PARAMETER_TYPE:
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_INVALID_PARAMETER_TYPE, paraNameString);
              break;

            case BlockLogicError.ERR_NON_PERSISTENT_FBT_REFERENCE_NOT_ALLOWED:
              // The specific message is logged only when the PLC feature set supports
              // non-persistent references; otherwise the generic type-mismatch message is used.
              if (IsNonPersistentFbtReferenceSupported())
              {
                LogError(Para[num].Operand.UId, BlockLogicError.ERR_NON_PERSISTENT_FBT_REFERENCE_NOT_ALLOWED);
              }
              else
              {
                LogError(Para[num].Operand.UId, BlockLogicError.ERR_CALLINFO_AWLCHECKER_PARAMETER, operand.Type.TypeClass.ToString(), blockParaType.TypeClass, paraNameString);
              }

              break;

            default:
              // Any code not listed falls back to the generic message naming the actual and formal
              // type classes and the formal symbol.
              LogError(Para[num].Operand.UId, BlockLogicError.ERR_CALLINFO_AWLCHECKER_PARAMETER, operand.Type.TypeClass.ToString(), blockParaType.TypeClass, paraNameString);
              break;
          }
        }
        else if (paraNameString != null)
        {
          // For non-IOperand identifiers, only the multidimension code keeps its own message.
          // Every other code gets the generic one, where the actual is named "Instruction" for
          // IInstruction identifiers and left empty otherwise.
          if ((BlockLogicError)paraError == BlockLogicError.ERR_PARAMETERBOUND_MULTIDIM_NOT_SUPPORTED)
          {
            LogError(Para[num].Operand.UId, BlockLogicError.ERR_PARAMETERBOUND_MULTIDIM_NOT_SUPPORTED);
          }
          else
          {
            LogError(Para[num].Operand.UId, BlockLogicError.ERR_CALLINFO_AWLCHECKER_PARAMETER, Para[num].Operand.Operand is IInstruction ? "Instruction" : "", blockParaType.TypeClass, paraNameString);
          }
        }

        // The CheckParameterType messages are logged after the parameter-specific message,
        // whatever the code was.
        if (msgList.Count > 0)
        {
          foreach (ErrorInfo info in msgList)
            ErrorObject.LogError(info);
        }

        // Warning codes keep both properties VALID and fall through to return true; any other code
        // marks the parameter UNKNOWN and fails.
        if (!IsWarning(paraError))
        {
          Para[num].OperandProperty = Para[num].ExpressionProperty = TokenProperty.UNKNOWN;
          return false;
        }
      }
      finally
      {
        // Runs on every exit from the try, including the early returns; the actual tokens are
        // marked VALID only while the operand property is still VALID.
        if (Para[num].Operand != null && Para[num].ActualTokens != null && Para[num].OperandProperty == TokenProperty.VALID)
        {
          foreach (TokenBase tmp in Para[num].ActualTokens)
            tmp.TokenProp = TokenProperty.VALID;
        }
      }
      return true;
    }

    /// <summary>
    /// Reads the flag from the feature set of the PLC reached through the ident manager's external
    /// context.
    /// </summary>
    private bool IsNonPersistentFbtReferenceSupported()
    {
      IInternalFeatureSet featureSet = IdentManager.ExternalContext.ContextBL.PLC.GetFeatureSet<IInternalFeatureSet>();
      return featureSet.IsNonPersistentFbtReferenceSupported();
    }


    /// <summary>
    /// Returns the mnemonic setting of the current compile unit.
    /// </summary>
    private Mnemonic GetCurrentMnemonic()
    {
      // CompileUnit is a STLCompileUnit (because CallInfo is only used in STL compiler)
      return CompileUnit.Mnemonic;
    }

    /// <summary>
    /// Checks a parameter of a special call. It passes only for a symbolic address that is not an
    /// FC parameter access outside OUT, or for a POINTER or V_PTR constant, and only if the PLC and
    /// block conditions below set no error. Any failure logs ERR_OLD_ADRESSING and marks the
    /// parameter UNKNOWN.
    /// </summary>
    public bool CheckParameterSpecialCallInfo(int num)
    {
      if (num < 1 || Para == null || (num > Para.Length) || Para[num - 1].Operand == null)
        return false;

      num--;
      bool error = false;

      Para[num].ExpressionProperty = TokenProperty.VALID;
      Para[num].OperandProperty = TokenProperty.VALID;
      // On a plus PLC, or for a block that is neither system nor ordinary know-how protected, the
      // check fails whatever the operand is.
      if (m_Block.PLC.IsPlusPLC)
      {
        error = true;
      }

      if (m_Block is IBlockInternal blkInt && !blkInt.IsSystemKnowHowProtected && !blkInt.IsKnowHowProtected)
      {
        error = true;
      }
      if (Para[num].Operand.Operand is IAddress)
      {
        // source operand is symbolic
        IAddress address = Para[num].Operand.Operand as IAddress;
        ISimaticStorage simaticStorage = IdentManager.Get(address.SimaticStorageRefID) as ISimaticStorage;
        // An address into an FC parameter passes only when that parameter lies in the OUT section.
        if ((simaticStorage as IInterfaceAccess).IsFCParaAccess() && simaticStorage.Section != Section.OUT)
          error = true;
      }
      else if (Para[num].Operand.Operand is IConstant)
      {
        IConstant constVar = Para[num].Operand.Operand as IConstant;

        if (constVar.Type.TypeClass != TypeClass.POINTER && constVar.Type.TypeClass != TypeClass.V_PTR)   // RTE_FEASIBILITY pointer constructs not allowed
          error = true;
      }
      else
      {
        // Any operand kind other than an address or a constant fails.
        error = true;
      }

      if (error)
      {
        LogError(Para[num].Operand.UId, BlockLogicError.ERR_OLD_ADRESSING, GetLexicalIdentString(Para[num].Operand.Operand));
        Para[num].OperandProperty = Para[num].ExpressionProperty = TokenProperty.UNKNOWN;
        return false;
      }

      return true;
    }

    #endregion
    #endregion

    #region parsing user tokens

    /// <summary>
    /// Parses the list as formal := actual pairs separated by commas, up to a closing bracket. Each
    /// pass first drops comment tokens and then advances the state. Matched tokens are removed from
    /// the list, so anything left at the end counts as an error.
    /// </summary>
    internal void CheckUserTokens(TokenList list)
    {
      if (list.Current == null)
        return;

      UserTokenPart status = UserTokenPart.None;
      int paraNum = 0;
      TokenBase openBracket = null;
      TokenBase closingBracket = null;
      // A leading opening bracket is removed but kept, so it can be reinserted if the list cannot
      // be fully parsed.
      if (list.Current.Value == "(")
      {
        openBracket = list.Current;
        list.RemoveCurrent();
      }
      bool noError = false;

      do
      {
        while (list.Current != null && list.Current.Type == TokenType.COMMENT)
        {
          list.RemoveCurrent();
        }

        // This snapshot lets the end of the pass tell whether the pass consumed or moved anything.
        int count = list.Count;
        int currentIndex = list.CurrentIndex;

        switch (status)
        {
          case UserTokenPart.None:
            // When no formal name matches, CheckForFormalName logs the error itself and the state
            // stays None.
            if (CheckForFormalName(list, out paraNum))
            {
              list.RemoveCurrent();  // remove parameter name
              status = UserTokenPart.FormalName;
            }
            break;
          case UserTokenPart.FormalName:
            if (CheckForAssignment(list))
            {
              list.RemoveCurrent();  // remove assignment
              status = UserTokenPart.Assignment;
            }
            else if (list.Current != null)
            {
              // Any token other than an assignment after a formal name is logged, and parsing
              // restarts in the None state.
              LogError(list.Current.UId, BlockLogicError.ERR_PARAMETERNOT_ALLOWED_HERE, list.Current.Value);
              status = UserTokenPart.None;
            }
            break;
          case UserTokenPart.Assignment:
            // after assignment (having seen the formal parameter name), no other assignment can be detected as separator.
            // because otherwise error will be detected on comparator function blocks, for operator '>=', '<=' ','<', ':' etc..
            if (CheckForComma(list))
            {
              list.RemoveCurrent();
              status = UserTokenPart.None;
            }
            else if (CheckForClosingBracket(list))
            {
              closingBracket = list.Current;
              list.RemoveCurrent();
              // A closing bracket right after := ends the list, leaving that parameter with no
              // actual tokens.
              noError = true;
            }
            else
            {
              status = UserTokenPart.ActualTokens;
              // this sublist is used in parser for set the actual tokens (in the Parameter structure)
              TokenList actualParameterList = GetParaTokens(ref list); // remove complete actual parameter

              bool isCompletelyReplaceable = false;
              // paraNum is the one-based position from CheckForFormalName, so paraNum - 1 indexes
              // the formal just named.
              SetParameter(paraNum - 1, actualParameterList, out isCompletelyReplaceable);

              // if the parameter is used by an IAdress access (symbolic access), then the replace of the
              // complete parameter can not take place.
              // The remaining tokens must be saved explicit.
              for (int i = actualParameterList.CurrentIndex; i < actualParameterList.Count; i++)
              {
                Para[paraNum - 1].ActualTokens.Add(actualParameterList[i]);
              }

              // Parameters whose operand property is already VALID are not checked again; a failed
              // check marks the whole call UNKNOWN, but parsing continues.
              if ((Para[paraNum - 1].OperandProperty != TokenProperty.VALID)        // already checked
                  && (!CheckParameter(paraNum)))
              {
                Valid = TokenProperty.UNKNOWN;
              }
            }
            break;
          case UserTokenPart.ActualTokens:
            if (CheckForComma(list))
            {
              list.RemoveCurrent();
              status = UserTokenPart.None;
            }
            else if (CheckForClosingBracket(list))
            {
              closingBracket = list.Current;
              list.RemoveCurrent();
              noError = true;
            }
            else if (list.Current != null)
            {
              // Unexpected tokens after an actual are logged without a state change; the progress
              // guard below then steps past them.
              LogError(list.Current.UId, BlockLogicError.ERR_PARAMETERNOT_ALLOWED_HERE, list.Current.Value);
            }
            break;
        }

        // To avoid endless loop in case of unknown tokens do an increment that count and currentindex are not equal
        if (count == list.Count && currentIndex == list.CurrentIndex)
          list.Next();

      } while (!list.End && !noError);
      // A single opening bracket left over is dropped and does not count as leftover.
      if (list.Count == 1 && list[0].Value == "(")
        list.PopFirst();

      if (list.Count > 0)    // no error but leftover
      {
        // Anything else still in the list means parsing failed; the removed opening bracket is put
        // back at the front.
        LogError(UId, BlockLogicError.ERR_LASTPARAMETERLIST_SYNTAX_ERROR, ErrorObject);
        if (openBracket != null)
          list.Insert(0, openBracket);

      }
    }


    /// <summary>
    /// Copies the tokens from the current position and walks the copy to find where this actual
    /// ends. A comma counts as the separator only outside square brackets, so in A[1,2], B the
    /// inner comma stays part of the actual. Each token kept before the separator is also removed
    /// from the original list; from the separator on, the rest of the copy is dropped.
    /// </summary>
    private TokenList GetParaTokens(ref TokenList list)
    {
      TokenList parameter = new TokenList();
      parameter.AddRange(list);
      parameter.RemoveUpTo(list.CurrentIndex, false);
      bool complete = true;
      bool Comma = false;
      bool removeBrackets = true;
      while (!parameter.End)
      {
        if (!Comma)
        {
          if (parameter.Current.Type == TokenType.OPERATOR && parameter.Current.Value == "[")
          {
            complete = false;
          }
          if (parameter.Current.Type == TokenType.OPERATOR && parameter.Current.Value == "]")
          {
            complete = true;
          }
          if (complete && CheckForComma(parameter))
          {
            Comma = true;
          }
        }

        // A closing bracket is dropped from the copy at this step but left in the original list.
        if (CheckForClosingBracket(parameter))
        {
          parameter.RemoveCurrent(); // we dont want it as option
        }
        else if (Comma)
        {
          parameter.RemoveCurrent(); // remove all tokens related to this parameter

          if (removeBrackets)
          {
            if (!parameter.End)
            {
              // Only once, right after the separator, an opening bracket is stepped over in the
              // copy and removed from the original list.
              if (parameter.Current.Type == TokenType.BRACKET_OPEN)
              {
                parameter.Next();   // step over bracket (but not in list)
                list.Next();
                list.RemoveCurrent(); // remove bracket from original list
                list.Rewind();
              }
            }
            removeBrackets = false;
          }
        }
        else
        {
          parameter.Next();
          list.RemoveCurrent();
        }
      }
      parameter.Reset();
      return parameter;
    }

    /// <summary>
    /// Removes the cross-reference location of the parameter's operand within this compile unit;
    /// parameters without an operand are ignored.
    /// </summary>
    private void DeleteParameter(Parameter para)
    {
      if (para.Operand != null && para.Operand.Operand != null)
      {
        CrossRefLocation loc = new CrossRefLocation();
        loc.NetId = CompileUnit.RefID;
        loc.UId = para.Operand.UId;
        IdentManager.DeleteLocation(loc, para.Operand.Operand.RefId);
      }
    }

    /// <summary>
    /// Does the same removal for an explicit referenced ident id and token UId.
    /// </summary>
    private void DeleteParameter(int refID, int uID)
    {
      CrossRefLocation loc = new CrossRefLocation();
      loc.NetId = CompileUnit.RefID;
      loc.UId = uID;
      IdentManager.DeleteLocation(loc, refID);
    }

    /// <summary>
    /// Only an operator token "," separates parameters.
    /// </summary>
    private bool CheckForComma(TokenList list)
    {
      if (list.Current.Type == TokenType.OPERATOR && list.Current.Value == ",")
        return true;
      return false;
    }

    private bool CheckForClosingBracket(TokenList list)
    {
      // A closing bracket may arrive as an operator or as an arithmetic operator token, so both
      // types are accepted.
      if ((list.Current.Type == TokenType.OPERATOR || list.Current.Type == TokenType.ARITHMETIC_OPERATOR) && list.Current.Value == ")")
        return true;
      return false;
    }

    /// <summary>
    /// Compares the current token with every formal symbol without regard to case and returns the
    /// one-based position of the first match. Identifier tokens are first passed through ParseSKZ.
    /// When nothing matches, the error is logged here and paraNum is set back to 0.
    /// </summary>
    private bool CheckForFormalName(TokenList list, out int paraNum)
    {
      paraNum = 0;
      if (Para == null)
        return false;
      string paraName = list.Current.Value.ToUpperInvariant();
      if (list.Current.Type == TokenType.IDENTIFIER)
      {
        bool isConstant;
        paraName = ParserUtilities.ParseSKZ(paraName, out isConstant);
      }

      paraNum = 1;
      while (paraNum <= Para.Length)
      {
        if (GetFormalParaSymbol(paraNum).ToUpperInvariant() == paraName)
          return true;
        paraNum++;
      }

      LogError(list.Current.UId, BlockLogicError.ERR_PARAMETERNOT_ALLOWED_HERE, list.Current.Value);
      paraNum = 0;
      return false;
    }

    private bool CheckForAssignment(TokenList list)
    {
      if (list.Current.Type == TokenType.OPERATOR && list.Current.Value == ":=")
        return true;

      // V13 needed due to backward compatibility. In a multi-token the token interpretation is erroneous
      if (list.Current.Type == TokenType.OPERATOR && list.Current.Value == ":")
      {
        // Accepts ":" followed directly by an arithmetic "=" as an assignment; the ":" is removed
        // here, so the caller's RemoveCurrent drops the "=".
        int nextTokenIndex = list.CurrentIndex + 1;
        if (nextTokenIndex < list.Count && list[nextTokenIndex].Type == TokenType.ARITHMETIC_OPERATOR && list[nextTokenIndex].Value == "=")
        {
          list.RemoveCurrent(); // remove ":", next token will then be the "="
          return true;
        }
      }
      return false;
    }
    #endregion
  }
}
