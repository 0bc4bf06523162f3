/*
 * Expands one block call statement into lower-level statements in the expanded list. ExpandCall
 * records lifetimes and debug state, opens the call frame and collects one formal and one actual
 * access info per parameter. It then picks a conversion helper from the call's programming
 * language and hands everything to the FC-style or FB-style expansion, chosen by the caller's
 * block type. Afterwards it finalizes ENO conversion, releases temporaries, closes the frame and
 * appends the collector's conversion statements. TransferBlockStringStructOut emits the copy-out
 * for one parameter, and CreateIEC_TimerRead reroutes timer actuals through local slots; a compile
 * unit ref id of -1 marks "no known compile unit".
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Ident;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.Util;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.Lang.Platform.DOLExternal.Installation;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.MC7plus.DOLExternal.Address;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;


namespace Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand

{
  public sealed partial class PlusExpand : PlusExpandBase
  {
    /// <summary>
    /// Adds the copy-out statements for one parameter, all at the copy-out position. Arrays that
    /// qualify for block moves get a MOVE_BLOCK of ArrayMoveCount elements of ArrayMoveType. STRING
    /// and WSTRING get either STR_COPY or an implicit conversion, followed by the copy-out
    /// callbacks. Every other type gets a byte-wise MOVE_BLOCK of actParamSizeBytes when both areas
    /// have the same type safety, and MOVE_STRUCT otherwise.
    /// </summary>
    private void TransferBlockStringStructOut(ActualAccessInfo actualParameter, FormalAccessInfo formalParameter,
      IIdent actParam,
      int actParamSizeBytes, bool generateInstructionForVariableIndex, ICallExpandImplicitConvertHelper impliciter)
    {
      // formalRef addresses the formal parameter's slot by parameter area and constant offset, and
      // every branch below passes it together with actParam.
      INativeIndirect formalRef = NewLocalPtrCallInstIndirectConstOffset(formalParameter.ParameterArea, formalParameter.Offset, formalParameter.IsByteBool); // formal param as GARNOVIO-Self-Indirect (PTR Slot)
      
      if (actualParameter.Type == TypeClass.ARRAY && PlusExpandUtilities.UseMoveBlockForArrayCopy(actualParameter.ArrayMemberType, LanguageLevel) )
      {
        ExpandedLinkList.AddPStmntCopyOut(CreateMOVE_BLOCK(actualParameter.ArrayMoveType, actParam, formalRef,  actualParameter.ArrayMoveCount, true));// send back
      }
      else if (actualParameter.Type == TypeClass.STRING || actualParameter.Type == TypeClass.WSTRING)
      {
        // Special Case if Actual Param is "Variable" or "Pointer Variable"
        if (!PlusExpandUtilities.IsStringLengthOfActualParamUnknownAndFormalParamKnown(actualParameter, formalParameter) &&
            PlusExpandUtilities.GetNumberOfCharsforStringOrWString(actualParameter.SizeInBytesActual, actualParameter.Type) >= PlusExpandUtilities.GetNumberOfCharsforStringOrWString(formalParameter.SizeInBytes,formalParameter.Type))
        {
          ExpandedLinkList.AddPStmntCopyOut(CreateSTR_COPY(actualParameter.Type, actParam, formalParameter.Type, formalRef));
        }
        else
        {
          IList<IPlusStatement> convertStmts;
          // Passed by ref because the helper may replace the target ident, but this method does
          // not read formalTarget after the call.
          IIdent formalTarget = formalRef;                                 // formalRef

          convertStmts = impliciter.ConvertOutIfNeeded(actParam, actualParameter.Type, formalParameter.Type, ref formalTarget,  // formalRef
            m_ParameterConvertCallback,
            m_ParameterLanguageElementId);
          // Conversion statements keep the order the helper returned them in.
          foreach (var plusStatement in convertStmts)
          {
            AddPStmnt(plusStatement, InsertPos.CopyOut);
          }
        }

        // The callback type is built from the actual's SwType and the operand's bit size, and any
        // statements it emits also go to the copy-out position.
        CallCopyOutCallBacks((IOperand)actParam, Type.FromTypeAndSize(actualParameter.SwType, actualParameter.Operand.BitSize), stmt => AddPStmnt(stmt, InsertPos.CopyOut), actualParameter);
        // Marks this formal parameter as watched for the current call; ExpandCall clears the set
        // at the start of each call.
        m_AlreadyWatchedParameters.Add(formalParameter.BlockParameterInfo);
      }
      else
      {
        // The comparison is true both when both areas are type safe and when neither is, so only
        // mixed areas reach MOVE_STRUCT.
        if (PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea) == PlusExpandUtilities.IsTypeSafe(formalParameter.ParameterArea)) // Both areas are typesafe or non typesafe
        {
          // Use MOVE_BLOCK in Byte Count if area matches or both are typesafe
          ExpandedLinkList.AddPStmntCopyOut(
            CreateMOVE_BLOCK(TypeClass.BYTE, actParam, formalRef, actParamSizeBytes, true));
        }
        else
        {
          if (generateInstructionForVariableIndex)
          {
            // Generate DB_Temp and NADDR_DIRECT: NADDR to size is only runtime-dependent
            if (!PlusExpandUtilities.NeedsArrayAccessOrReferenceSequence(actualParameter.Operand) && (actualParameter.Type != TypeClass.ARRAY))
            {
              ExpandedLinkList.AddPStmntCopyOut(
                CreateDB_Temp_NADDR_DIRECT_GRANT(true, actualParameter.AreaGrantLenFromOffset, true, actualParameter, out actParam, false, true));
            }
          }
          // Use MOVE_STRUCT otherwise
          ExpandedLinkList.AddPStmntCopyOut(
            CreateMOVE_STRUCT(actualParameter.TypeId, actParam, formalRef,
              actualParameter.Operand, actualParameter.GetPenaltyBytes()));
        }
      }
    }


    /// <summary>
    /// Returns true only when timer-read handling was needed and its statements were appended at
    /// the end of the list. In that case newIdent[index] is replaced by a local slot holding the
    /// value that was read.
    /// </summary>
    private bool CreateIEC_TimerRead(IPlusStatement plusStatement, IIdent[] newIdent,
          ActualAccessInfo[] actualInfos, int index)
    {
      bool timerReadExpanded = false;
      ActualAccessInfo actualParameter = actualInfos[index];
      // It starts as NULL and nothing in this method changes it before the TIMER branch, so that
      // branch sets NTT.
      Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator mc7CompatibleOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NULL;
      bool mustBeFirstOperand;
      bool needsReadAccess;
      if (PlusExpandUtilities.isIEC_TimerReadHandlingNecessary(plusStatement, actualParameter, out mustBeFirstOperand, out needsReadAccess))
      {
        //this is a Timervariable
        IIdent readFrom = newIdent[index];
        // Only a direct native OUTPUT ident is wrapped; an ident that is already indirect is used
        // as it is.
        if (readFrom is
          INativeIdent && !(readFrom is INativeIndirect) && ((INativeIdent) readFrom).Location == Location.OUTPUT)
        {
          //make it an indirect because we are going to write to it, not only read from it. Outputs cannot be read directly
          readFrom = NewPtrIndirectAccess(readFrom as INativeIdent, PlusExpandUtilities.IsTypeSafe(actualParameter.ParameterArea), actualParameter.GetOffset(),
            actualParameter.IsByteBool);
        }
        // The IEC TIMER sequence is ST tempIdent when read access is needed, then the timer
        // operator on readFrom. With read access it continues with ST readStorage and then L
        // tempIdent, which loads the saved value back after the result has been stored.
        if (actualParameter.Type == TypeClass.TIMER)
        {
          if (mc7CompatibleOperator == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NULL)
          {
            // "No conversion needed" result optimization handled. Set Default OP
            mc7CompatibleOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NTT;
          }
          // The CALL and SFB must calc I16 fom U16, some SFB need a len and TypeInfo.
          INativeIdent tempIdent = NewLocalSlot(TypeClass.TIMER);
          // here we need a temp variable
          if (needsReadAccess)
          {
            ExpandedLinkList.AddPStmntEnd(CreateST(tempIdent));
          }

          // INT is used when the operand's parent is a BLOCK_DB, otherwise WORD; for example, a
          // timer inside a data block is read as INT.
          TypeClass dataMcType =
            (((ISimaticStorage) actualParameter.Operand).ParentOperandType == TypeClass.BLOCK_DB)
              ? TypeClass.INT
              : TypeClass.WORD;
          // The operator's type array holds just the data type chosen above.
          ExpandedLinkList.AddPStmntEnd(NewPlusStatement(mc7CompatibleOperator, TypeArray(dataMcType), readFrom));

          if (needsReadAccess)
          {
            //create read
            INativeIdent readStorage = NewLocalSlot(TypeClass.TIMER); // here we need a temp variable
            ExpandedLinkList.AddPStmntEnd(CreateST(readStorage));
            // after the BTI the value is in the accu, transfer to local for CALL
            newIdent[index] = readStorage;
            if (needsReadAccess)
            {
              ExpandedLinkList.AddPStmntEnd(NewPlusStatement(Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L, null, tempIdent));
            }
          }
        }
        else // S5 Timer
        {
          //add a ET at the end
          INativeIdent readStorage = NewLocalSlot(actualParameter.Type);
          // For S5 timers a single ET statement reads readFrom into a fresh local slot of the
          // actual's type.
          ExpandedLinkList.AddPStmntEnd(CreateET(actualParameter.Type, readStorage, readFrom));
          newIdent[index] = readStorage;
        }
        timerReadExpanded = true;
      }
      // Runs whether or not the timer read was expanded; an NTT statement on a BLOCK_DB storage
      // has its first type narrowed to INT.
      if (plusStatement.Operation == Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.NTT && actualParameter.Operand is ISimaticStorage &&
          ((ISimaticStorage) actualParameter.Operand).ParentOperandType == TypeClass.BLOCK_DB)
      {
        plusStatement.Types[0] = TypeClass.INT; //change the I32 to I16
      }
      return timerReadExpanded;
    }
    
    /// <summary>
    /// Returns false when ExpandCallBegin refuses the call, and in that case nothing further is
    /// emitted. Otherwise it returns the FC or FB expansion result, forced to false when the call
    /// frame cannot be closed. The cleanup and the final statements still run in that case.
    /// </summary>
    private bool ExpandCall(IPlusStatement plusStatement)
    {
      bool expanded = false;

      DIManager.CreateIndexTCS = true;

      // Start lifetimes come from both the statement itself and its call info, and both are
      // handled before any call statement is emitted.
      PlusExpandUtilities.HandleStartLifetimes(plusStatement.LifetimeStarts);
      PlusExpandUtilities.HandleStartLifetimes(((Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo.ICallInfoInternal) plusStatement.CallInfo).LifetimeStarts);

      IDebugOperand rloBeforeCall = null;
      // The RLO is read before the call frame opens, and the result is passed on to the conversion
      // result collector.
      if (DIManager != null && this.DIManager.IsDebuggingEnabled && m_DebugOperandReader != null)
      {
        rloBeforeCall = CreateRloTcsBeforeCall();
      }

      if (ExpandCallBegin(plusStatement))
      {

        // The newest statement after ExpandCallBegin counts as the call's first statement. It gets
        // the source UId and the start lifetimes, and later receives the parameter debug info.
        var firstPStmnt = (IPlusStatement) ExpandedLinkList.Last.Value;
        firstPStmnt.UId = plusStatement.UId;
        DIManager.Reset();

        m_AlreadyWatchedParameters.Clear();

        firstPStmnt.AddStartLifetime(plusStatement.LifetimeStarts);

        ParamManager.SetCallee(plusStatement.CallInfo.BlockInterfaceInfo);
        var compileUnitRefId = GetCompileUnitRefId(plusStatement.UId);
        // Both lists hold one entry per parameter in the same order, so index i refers to the same
        // parameter in each.
        var formalAccessInfos = GetFormalAccessInfos(plusStatement.CallInfo, compileUnitRefId);
        var actualAccessInfos = GetActualAccessInfos(plusStatement.CallInfo, compileUnitRefId);

        ushort initialElementDebugValueCountHint;
        uint symbolSizeHintInBytes;
        // The two out values only size the symbol information and are used only when it is needed.
        if (IsSymbolInformationNeeded(plusStatement.CallInfo, out initialElementDebugValueCountHint, out symbolSizeHintInBytes))
        {
          InitSymbolInformation(true);
          GenerateSymbolInformation(plusStatement, initialElementDebugValueCountHint, symbolSizeHintInBytes);
        }

        

        var programmingLanguage = plusStatement.CallInfo.ProgrammingLanguage;

        // CreateConvertHelper throws on None, so the language is resolved from the compile unit or
        // the caller first.
        if (programmingLanguage == ProgrammingLanguage.None)
        {
          programmingLanguage = SuggestProgrammingLanguage(compileUnitRefId); // Fallback to default PLC language per compile unit or PLC program.
        }

        var convertHelperTuple = CreateConvertHelper(compileUnitRefId, programmingLanguage, plusStatement.CallInfo, rloBeforeCall);
        var resultCollector = convertHelperTuple.Item1;
        var callExpandConvertHelper = convertHelperTuple.Item2;
        callExpandConvertHelper.SetEnEno(plusStatement.CallInfo.ENConnected, plusStatement.CallInfo.ENOConnected);

        // SFC, FC, OB, PLCDT and UDT callers take the FC path; every other block class takes the
        // FB path.
        switch (Caller.Blocktype)
        {
          case BlockClass.SFC:
          case BlockClass.FC:
          case BlockClass.OB:
          case BlockClass.PLCDT:
          case BlockClass.UDT:
            expanded = ExpandCallFromFC(plusStatement, formalAccessInfos, actualAccessInfos, callExpandConvertHelper, resultCollector);
            break;
          default:
            expanded = ExpandCallFromFB(plusStatement, formalAccessInfos, actualAccessInfos, callExpandConvertHelper, resultCollector);
            break;
        }

        // Convert the ENO, if needed
        var eno2StatementsForInsert = callExpandConvertHelper.FinalizeCall(GetLanguageElementIdOfContext());
        if (eno2StatementsForInsert != null)
        {
          ExpandedLinkList.AddPStmntEnd(eno2StatementsForInsert);
        }

        // Natives used by the conversion helper are freed relative to the last added statement,
        // and local and global idents are released before the frame is closed.
        callExpandConvertHelper.FreeUsedNatives(LastAddedStatement);
        PatchInitLocalPointersDB_Temp();
        FillParameterDebugInfo(firstPStmnt, plusStatement.CallInfo);
        ReleaseExpandLocalIdents();
        ReleaseCallGlobalIdents();

        // A failed frame end only clears the result and does not skip the remaining steps.
        if (!ExpandCallFrameEnd())
        {
          expanded = false;
        }

        // Convert statements added
        foreach (var stmt in resultCollector.FinalizeCall())
        {
          ExpandedLinkList.AddPStmntEnd(stmt);
        }

        // End lifetimes go on whatever statement is last at this point, which includes the
        // collector's statements.
        var lastPStmnt = (IPlusStatement) ExpandedLinkList.Last.Value;
        lastPStmnt.AddEndLifetime(plusStatement.LifetimeEnds);
        PlusExpandUtilities.HandleEndLifetimes(plusStatement.LifetimeEnds);
        DIManager.CreateIndexTCS = false;
      }

      return expanded;
    }

    /// <summary>
    /// Appends the RLO read statements at the end of the list. It returns a read operand tied to
    /// the first of them, or to null when the reader produced none.
    /// </summary>
    private IDebugOperand CreateRloTcsBeforeCall()
    {
      var debugValue = m_DebugOperandReader.ReadRlo();
      foreach (var stmt in debugValue.PlusStatements)
      {
        ExpandedLinkList.AddPStmntEnd(stmt);
      }

      return DebugOperand.NewReadOperand(debugValue.Value, debugValue.PlusStatements.FirstOrDefault());
    }

    private ICompileUnit GetCompileUnit(int compileUnitRefId)
    {
      // First throws when no compile unit has this RefID, so callers pass only ids other than -1.
      ICompileUnit result = Caller.CompileUnits.First(cu => cu.RefID == compileUnitRefId);

      return result;
    }

    /// <summary>
    /// Selects the conversion helper by language. BRIVOBEX never records conversion debug info. Other
    /// languages record it only when debugging is on and a compile unit is known (not -1). None
    /// throws, so callers must resolve it first.
    /// </summary>
    private Tuple<ICallParameterConvertResultCollector, ICallExpandImplicitConvertHelper> CreateConvertHelper(int compileUnitRefId, ProgrammingLanguage programmingLanguage, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, IDebugOperand rloBeforeCall)
    {
      ICallExpandImplicitConvertHelper callExpandConvertHelper;
      ICallParameterConvertResultCollector resultCollector;

      // One dependency bundle serves either helper. It supplies ident access, the caller block,
      // the MC7plus UID provider, temp ident creation and factories that wrap messages in the
      // expansion and instruction-compiler exception types.
      var dependency = new Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency.ConvertHelperBaseDependency(
                                  source => new InstructionCompilerReference(source, false),
                                  new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentInfoAdapter(),
                                  IdentManager,
                                  Caller,
                                  GetMc7UidProvider(compileUnitRefId),
                                  () => new CompilerTempIdentProvider(IdentManager),
                                  new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.CompilerUtilityAdapter(),
                                  new InstructionInfoManager(),
                                  message => new PlusExpandException(message),
                                  message => new InstructionCompilerException(message),
                                  new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentFactoryExtensionsAdapter(IdentManager.IdentFactory));

      switch (programmingLanguage)
      {
        case ProgrammingLanguage.None:
          throw new InvalidOperationException("Unexpected programming language");
        case ProgrammingLanguage.BRIVOBEX:
          callExpandConvertHelper = new Siemens.Welrator.Lang.FLDiagram.Compiler.BRIVOBEXCallExpandImplicitConvertHelper(dependency);
          resultCollector = new BlindCallParameterConvertResultCollector();
          break;
        default:
          callExpandConvertHelper = new Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.TypeConverterFactory().GetNewCallExpandImplicitConvertHelper(dependency);
          // Languages other than BRIVOBEX get a debug-info collector only when debugging is on and
          // the compile unit is known. Its per-parameter providers combine several bool debug
          // values with an And into one calculated operand.
          if (this.DIManager.IsDebuggingEnabled && compileUnitRefId != -1)
          {
            resultCollector = new CallParameterConvertResultDiCollector(compileUnitRefId, callInfo, m_DebugInfoCreator, m_DebugOperandReader, rloBeforeCall,
              actualParameterId => new ParameterConvertCallbackDiProvider(compileUnitRefId, actualParameterId, m_DebugOperandReader,operandReaderAction => new ConvertDebugInfoCreator(new Siemens.Welrator.PlcLanguages.BlockServices.Common.Util.IdentInfoAdapter(), operandReaderAction, m_DebugInfoCreator), boolValues =>
              DebugOperand.NewCalculatedOperand(m_DebugInfoCreator.And(boolValues.Select(v => v.DebugValue).ToArray()))), m_CallExpandDiActions);
          }
          else
          {
            resultCollector = new BlindCallParameterConvertResultCollector();
          }
          break;
      }

      // The collector is Item1 and the helper is Item2, which is the order ExpandCall unpacks them
      // in.
      var resultTuple = new Tuple<ICallParameterConvertResultCollector, ICallExpandImplicitConvertHelper>(resultCollector, callExpandConvertHelper);

      return resultTuple;
    }
    /// <summary>
    /// Uses the compile unit's language when a unit is known, otherwise the caller block's
    /// language.
    /// </summary>
    private ProgrammingLanguage SuggestProgrammingLanguage(int compileUnitRefId)
    {
      ProgrammingLanguage result;

      if (compileUnitRefId != -1)
      {
        ICompileUnit compileUnit = GetCompileUnit(compileUnitRefId);
        result = compileUnit.ProgrammingLanguage;
      }
      else
      {
        result = Caller.Language;
      }

      return result;
    }

    /// <summary>
    /// With debugging off, every element UID maps to 0 instead of a generated MC7plus UID.
    /// </summary>
    private Func<int, int> GetMc7UidProvider(int compileUnitRefId)
    {
      if (DIManager.IsDebuggingEnabled)
      {
        return elementUid => m_DebugInfoCreator.CreateMc7PlusUid(compileUnitRefId, elementUid);
      }
      return elementUid => 0;
    }

    /// <summary>
    /// Returns -1 for Library callers, when debugging is off, when no language element exists for
    /// the UID, or when the element has both ids 0. For example, an element with CompileUnitId 3
    /// and ElementId 0 gives 3, while 0 and 0 gives -1.
    /// </summary>
    private int GetCompileUnitRefId(int mc7PlusUid)
    {
      if (Caller.Language == ProgrammingLanguage.Library)
      {
        return -1;
      }
      if (DIManager.IsDebuggingEnabled)
      {
        var languageElement = m_DebugInfoCreator.GetLanguageElements(mc7PlusUid).FirstOrDefault();
        if (languageElement != null)
        {
          if (languageElement.CompileUnitId == 0 && languageElement.ElementId == 0)
          {
            return -1;
          }
          return languageElement.CompileUnitId;
        }
      }
      return -1;
    }

    /// <summary>
    /// Actual parameters are fetched 1-based. A missing actual still adds an entry, with UID -1 and
    /// a null operand passed to GetActualInfos, so indexes stay aligned with the formal list.
    /// </summary>
    private List<UIdValuePair<ActualAccessInfo>> GetActualAccessInfos(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int compileUnitRefId)
    {
      var results = new List<UIdValuePair<ActualAccessInfo>>();
      for (var i = 0; i < callInfo.ParaNum; i++)
      {
        var uid = -1;
        IIdent op = null;
        var actP = callInfo.GetActPara(i + 1);
        if (actP != null)
        {
          uid = actP.UId;
          op = actP.Operand;
        }
        var actualAccessInfo = ParamManager.GetActualInfos(op, true);
        results.Add(new UIdValuePair<ActualAccessInfo>(compileUnitRefId, uid, actualAccessInfo));
      }
      return results;
    }

    /// <summary>
    /// BlockParameterInfos is indexed from 0 while GetUId takes the 1-based parameter number, so
    /// entry i pairs parameter i with UID i + 1.
    /// </summary>
    private List<UIdValuePair<FormalAccessInfo>> GetFormalAccessInfos(Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo callInfo, int compileUnitRefId)
    {
      var results = new List<UIdValuePair<FormalAccessInfo>>();
      for (var i = 0; i < callInfo.ParaNum; i++)
      {
        var formalAccessInfo = ParamManager.GetFormalInfos(callInfo.BlockInterfaceInfo.BlockParameterInfos[i]);
        results.Add(new UIdValuePair<FormalAccessInfo>(compileUnitRefId, callInfo.GetUId(i + 1), formalAccessInfo));
      }
      return results;
    }

    /// <summary>
    /// Creates the MC7plus UID directly, returning 0 when debugging is off, like the provider from
    /// GetMc7UidProvider.
    /// </summary>
    private int GetNextDebugInfoUid(int compileUnitRefId, int elementId)
    {
      if (this.DIManager.IsDebuggingEnabled)
      {
        return m_DebugInfoCreator.CreateMc7PlusUid(compileUnitRefId, elementId);
      }
      return 0;
    }


  }


}
