/*
 * Imports a list of STL statement data into the statement list compiler of one compile unit and
 * writes the result back to that unit. WriteXmlToCompileUnit first gives every statement, label,
 * operand, comment, call info and call parameter a fresh uid, recording which original uid each
 * new one replaces. It stops if original uids repeat or pre-generation validation fails. Otherwise
 * it appends one compiler statement per data entry, filled by SetStatementData through the ident
 * factory, and builds call infos with template and actual parameters. A second pass validates each
 * generated statement, moves indirect idents to their reserved uid, updates cross references and
 * writes the XML; one error logger per import collects every error and provides the returned
 * result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Implementation;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Openness;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.ErrorHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation.Logger;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.Statement;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.STLCallInfo;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM.Implementation
{
  /// <summary>
  /// Holds no per-import state except the error logger, which WriteXmlToCompileUnit replaces on
  /// each call before any other method logs through it.
  /// </summary>
  internal sealed class STLStatementGeneratorEOM : ISTLStatementGeneratorEOM
  {
    /// <summary>
    /// Supplies the statement compiler, and its RefID is used as the network id of every
    /// cross-reference location built here.
    /// </summary>
    private readonly ICompileUnitInternal m_CompileUnit;

    /// <summary>
    /// A single provider hands out the new uids in MapUIds and is also given to every generated
    /// statement.
    /// </summary>
    private readonly IUIdProvider m_UidProvider;

    private readonly IPreGenerationValidator m_PreGenerationValidator;

    private readonly IPostGenerationValidator m_PostGenerationValidator;

    private readonly IFactoryForIdentsEOM m_FactoryForIdents;

    private readonly IIdentManagerExternal m_IdentManager;

    /// <summary>
    /// Not readonly because each import creates a new logger; every private method that logs
    /// assumes WriteXmlToCompileUnit has already set it.
    /// </summary>
    private IErrorLoggerEOM m_ErrorLogger;

    /// <summary>
    /// Converts template type strings to software types and is passed on to the post-generation
    /// validator.
    /// </summary>
    private readonly OperandStringToOperandSoftwareTypeEOM m_OperandTypeConverter;

    /// <summary>
    /// The ident manager and the PLC for the type converter both come from compileUnit.Parent, so
    /// the compile unit must already be attached to a parent.
    /// </summary>
    public STLStatementGeneratorEOM(ICompileUnitInternal compileUnit, IPreGenerationValidator preGenerationValidator, IPostGenerationValidator postGenerationValidator, IFactoryForIdentsEOM factoryForIdents)
    {
      m_CompileUnit = compileUnit;
      m_IdentManager = compileUnit.Parent.IdentManager;
      m_PreGenerationValidator = preGenerationValidator;
      m_PostGenerationValidator = postGenerationValidator;
      m_FactoryForIdents = factoryForIdents;
      m_UidProvider = new UIdProvider();
      var typeConverter = new OperandTypeStringConverter(m_CompileUnit.Parent.PLC);
      m_OperandTypeConverter = new OperandStringToOperandSoftwareTypeEOM(typeConverter);
    }

    public IImportResultEOM WriteXmlToCompileUnit(IStatementDataListEOM statementDataList)
    {
      // Logging happens before MapUIds rewrites the uids in place, so the logged data still
      // carries the original uids.
      if (LoggerConfig.LogDataIsActive)
      {
        STLLoggerEOM logger = new STLLoggerEOM($"Import_STL_Netowrk{m_CompileUnit.RefID}", LogSzenario.Import);
        logger.Log(m_CompileUnit.Title, statementDataList);
      }

      // After this call every uid in the data list is a new uid; the dictionary maps each new uid
      // back to its original for error reporting.
      var mappedUids = MapUIds(statementDataList);
      m_ErrorLogger = new ErrorHandling.ErrorLogger(mappedUids, statementDataList.Statements);

      // The duplicate check runs first and short-circuits, so validation is skipped when
      // duplicates exist; both checks depend on the logger created just above.
      if (DoDuplicatedUidsExist(mappedUids) || !CheckStatementDataList(statementDataList))
        return m_ErrorLogger.GetLoggingResult();

      var awlStatementCompiler = m_CompileUnit.CreateAwlCompiler();

      // Statements are appended in data-list order, which the next loop relies on to pair
      // StatementArray[i] with Statements[i].
      foreach (var statementData in statementDataList.Statements)
      {
        var statement = (IEOMSTLStatement)awlStatementCompiler.AppendNewStatement();
        SetStatementData(statement, statementData);
        // Only generate indirect ident after uid is fix. UIds will be remapped after the complete import is finished.
        statement.CreateSpecialIndirektIdentIfNeeded(m_IdentManager);
      }

      // Runs only after all statements exist, so each statement's uid and its operands' uids are
      // final before the indirect ident uid is derived from them.
      for (var index = 0; index < awlStatementCompiler.StatementArray.Count; index++)
      {
        var awlStatement = (IEOMSTLStatement)awlStatementCompiler.StatementArray[index];
        CheckGeneratedStatement(awlStatement, statementDataList.Statements[index]);
        // Set the correct uid for the indirect ident. Otherwise, the uid of the operator is used.
        SetUidForIndirectIdent(awlStatement);
      }

      // Cross references are refreshed after the indirect idents have their final uids and
      // locations.
      awlStatementCompiler.UpdateXRefLocations();

      // The boolean result is not used here; a failed write shows up only as an error in the
      // logger's result.
      WriteToCompileUnit(awlStatementCompiler);

      return m_ErrorLogger.GetLoggingResult();
    }

    /// <summary>
    /// Gives the indirect ident the uid just below the first operand's uid. In MapUIds one uid is
    /// drawn and discarded right before the first operand's uid when access is set. With a provider
    /// that counts up by one, a first operand mapped to 12 puts the indirect ident at 11. The
    /// ident's cross-reference locations in this network that still carry the old uid are then
    /// moved to the new one. Operands[0] must exist whenever IndirectIdent is set.
    /// </summary>
    private void SetUidForIndirectIdent(IEOMSTLStatement statement)
    {
      if (statement.IndirectIdent != null)
      {
        var oldUid = statement.IndirectIdent.UId;
        statement.IndirectIdent.UId = statement.Operands[0].UId - 1;
        // Iterates a snapshot, since the loop adds and deletes locations on the same operand.
        var crossRefLocations = statement.IndirectIdent.Operand.Locations.ToList();
        foreach (var crossRefLocation in crossRefLocations)
        {
          // Only locations in this network that still carry the ident's old uid are moved.
          // Locations from other networks or other uids stay untouched.
          if (crossRefLocation.UId == oldUid && crossRefLocation.NetId == m_CompileUnit.RefID)
          {
            // Copies every field of the old location except the uid, which becomes the indirect
            // ident's new uid.
            var newCrossrefLocation = new CrossRefLocation
            {
              AccessKind = crossRefLocation.AccessKind,
              LineNo = crossRefLocation.LineNo,
              Name = crossRefLocation.Name,
              NetId = crossRefLocation.NetId,
              OperationId = crossRefLocation.OperationId,
              UId = statement.IndirectIdent.UId,
              Hidden = crossRefLocation.Hidden
            };
            // The copy is added before the old entry is removed, and the removal is keyed by
            // network id and old uid.
            statement.IndirectIdent.Operand.AddLocation(newCrossrefLocation);
            statement.IndirectIdent.Operand.DeleteLocation(crossRefLocation.NetId, crossRefLocation.UId);
          }
        }
      }
    }

    /// <summary>
    /// Looks for repeated original uids, which are the dictionary values; the keys are new uids and
    /// cannot repeat. Zero is ignored, so several elements without a uid pass. For values {5, 7, 5,
    /// 0, 0}, uid 5 is logged once as an aborting DuplicatedUId error and the method returns true.
    /// If only 0 repeats, nothing is logged and it returns false.
    /// </summary>
    private bool DoDuplicatedUidsExist(IDictionary<int, int> mappedUids)
    {
      var duplicatedList =
        mappedUids.Values.GroupBy(uid => uid)
          .Where(group => group.Count() > 1)
          .Select(group => group.Key);
      if (duplicatedList.Any(id => id != 0))
      {
        foreach (var id in duplicatedList.Where(id => id != 0))
        {
          // ElementType is set to statement because this is the lowest level with an uid at this point.
          // It does not matter if there are duplicated operands or labels; the user grabs the part of the code with that element and fixes it.
          m_ErrorLogger.LogError(ElementTypeEOM.Statement, ErrorKindEOM.DuplicatedUId,
            new ExtendedErrorInfo { StatementUId = id }, true);
        }
        return true;
      }

      return false;
    }

    /// <summary>
    /// Maps the uids of the identdata to in TIA used uids
    /// </summary>
    /// <param name="statementDataList">The statement data.</param>
    /// <returns>Dictionary which saves the mapping from new uids to the old ones.</returns>
    private IDictionary<int, int> MapUIds(IStatementDataListEOM statementDataList)
    {
      var mappedUIds = new Dictionary<int, int>();

      foreach (var statementData in statementDataList.Statements)
      {
        statementData.UId = MapUid(m_UidProvider.GetUId(), statementData.UId, mappedUIds);

        if (statementData.Label != null)
        {
          statementData.Label.UId = MapUid(m_UidProvider.GetUId(), statementData.Label.UId, mappedUIds);
        }

        if (statementData.FirstOperand != null)
        {
          //only add a special ident is the access is active
          if (statementData.Access != STLAccessEOM.undef)
          {
            // Draws a uid only to skip it; SetUidForIndirectIdent later gives this slot to the
            // indirect ident, computed as first operand uid minus one.
            var unused = m_UidProvider.GetUId();
          }

          statementData.FirstOperand.UId = MapUid(m_UidProvider.GetUId(), statementData.FirstOperand.UId, mappedUIds);
        }

        if (statementData.SecondOperand != null)
        {
          statementData.SecondOperand.UId = MapUid(m_UidProvider.GetUId(), statementData.SecondOperand.UId, mappedUIds);
        }

        if (statementData.CommentArray != null)
        {
          foreach (var comment in statementData.CommentArray)
          {
            comment.Uid = MapUid(m_UidProvider.GetUId(), comment.Uid, mappedUIds);
          }
        }

        if (statementData.CallInfo != null)
        {
          statementData.CallInfo.UId = MapUid(m_UidProvider.GetUId(), statementData.CallInfo.UId, mappedUIds);

          foreach (var parameterData in statementData.CallInfo.ActualParameters)
          {
            parameterData.UId = MapUid(m_UidProvider.GetUId(), parameterData.UId, mappedUIds);

            foreach (var comment in parameterData.Comments)
            {
              comment.Uid = MapUid(m_UidProvider.GetUId(), comment.Uid, mappedUIds);
            }
          }
        }
      }

      return mappedUIds;
    }

    /// <summary>
    /// Dictionary.Add throws if the provider ever returns a key already used in this import.
    /// </summary>
    private static int MapUid(int newUid, int oldUid, IDictionary<int, int> mappedUIds)
    {
      mappedUIds.Add(newUid, oldUid);
      return newUid;
    }

    /// <summary>
    /// Fills one appended compiler statement from its data entry. The first operand may yield block
    /// interface info, which is kept for the call info. An unknown or unconvertible operator logs a
    /// non-aborting error and leaves Operation unset, but the statement still receives its uid,
    /// width, range, token, comments and label. Call info is built last because it reads the
    /// operands already set on the statement.
    /// </summary>
    private void SetStatementData(IEOMSTLStatement statement, IStatementDataEOM statementData)
    {
      statement.UIdProvider = m_UidProvider;
      statement.IdentManager = (IIdentManager)m_IdentManager;
      statement.OperandAccess = statementData.Access.ToAwlAccess(statementData.Range);

      IBlockInterfaceInfo blockInterfaceInfo = null;
      if (statementData.FirstOperand != null)
      {
        // CreateIdents may return block interface info for an instance operand; it is passed on to
        // CreateCallInfo so the call can use it as its interface.
        blockInterfaceInfo = CreateIdents(statementData, out var firstStatementOperand);
        // When ident creation fails, operand slot 0 stays empty; the error has already been
        // logged.
        if (firstStatementOperand != null)
        {
          statement.SetOperand(0, statementData.FirstOperand.UId, firstStatementOperand);
        }
      }
      if (statementData.SecondOperand != null)
      {
        SetOperand(1, statement, statementData.SecondOperand);
      }

      // Comments
      if (statementData.CommentArray != null)
      {
        statement.Comments = statementData.CommentArray.Select(NewCommentItem).ToArray();
      }

      SetLabel(statement, statementData);

      // The range is used twice: above to derive operand access and here as the statement's own
      // range.
      statement.Range = statementData.Range;
      statement.OperandToken = statementData.OperationToken;
      if (statementData.STLOperator == STLOperatorEOM.Undefined ||
          !statementData.STLOperator.TryToSTLOperator(out var awlOperator, out var condition))
      {
        m_ErrorLogger.LogError(ElementTypeEOM.Statement,
          ErrorKindEOM.UnsupportedOperation,
          new ExtendedErrorInfo { StatementUId = statementData.UId }, false);
      }
      else
      {
        statement.StatementCondition = condition;
        statement.Operation = awlOperator;
      }

      statement.UId = statementData.UId;
      statement.Width = statementData.Width;

      // No call info is built when there is no call data or when the logger's Abort flag is set.
      if (statementData.CallInfo != null && !m_ErrorLogger.Abort)
      {
        CreateCallInfo(statement, statementData, blockInterfaceInfo);
      }
    }

    /// <summary>
    /// A label with no operand data still produces a reference carrying the label's uid, just with
    /// a null ident.
    /// </summary>
    private void SetLabel(IEOMSTLStatement statement, IStatementDataEOM statementData)
    {
      if (statementData.Label == null)
        return;
      IIdent label = null;
      // set label name if it is not empty
      if (statementData.Label.OperandData != null)
      {
        label = CreateIdent(statementData.Label.OperandData, statementData.Label.UId);
      }

      statement.Label = new AwlReference(statementData.Label.UId, label);
    }

    /// <summary>
    /// The first operand is created with abort set, so a failure here is an aborting error. If the
    /// ident is block interface info, its type operand becomes the statement operand and the info
    /// is returned. Otherwise the ident itself is used and null is returned.
    /// </summary>
    private IBlockInterfaceInfo CreateIdents(IStatementDataEOM statementData, out IIdent firstStatementOperand)
    {
      // We need the real ident (not the indirect ident)
      TryGetIdent(statementData.FirstOperand, statementData.CallInfo, out var firstOperandIdent, true);
      var blockInterfaceInfo = firstOperandIdent as IBlockInterfaceInfoInternal;
      // If blockInterfaceInfo is null the operand is maybe a instance
      firstStatementOperand = blockInterfaceInfo?.TypeOperand ?? firstOperandIdent;
      return blockInterfaceInfo;
    }

    /// <summary>
    /// Used for the second operand; with no call info, TryGetIdent never takes the call ident path
    /// nor the instance check.
    /// </summary>
    private void SetOperand(int operandIndex, IEOMSTLStatement stlStatement, IOperandDataEOM operandData)
    {
      if (TryGetIdent(operandData, null, out var ident))
      {
        stlStatement.SetOperand(operandIndex, operandData.UId, ident);
      }
    }

    /// <summary>
    /// Returns true only when an ident is left after both steps. Missing operand data gives false
    /// without any error. When the import options lack CreateMissingCalls, an instance-scoped
    /// operand of a call whose instance was not found is logged and discarded. The abort argument
    /// is passed to both possible errors.
    /// </summary>
    private bool TryGetIdent(IOperandDataEOM operand, ISTLCallInfoDataEOM callInfo, out IIdent ident, bool abort = false)
    {
      ident = null;
      if (operand?.OperandData != null)
      {
        var identData = operand.OperandData;
        ident = CreateIdent(identData, operand.UId, callInfo?.UId, abort);
      }
      if (!OpnsStaticHelper2.SWImportOptions.HasFlag(SWImportOptions.CreateMissingCalls))
      {
        if (callInfo?.IdentData != null && ident?.Scope == OperandScope.Instance &&
            ident.IdentState == IdentStates.eNotFound)
        {
          m_ErrorLogger.LogError(ElementTypeEOM.Operand, ErrorKindEOM.TheInstanceForACallCanNotBeResolved,
            new ExtendedErrorInfo
            {
              OperandUId = operand.UId,
              Name = !string.IsNullOrEmpty(ident.Name) ? ident.Name : ident.Display(),
              IdentData = operand.OperandData
            },
            abort);
          ident = null;
        }
      }
      return ident != null;
    }

    /// <summary>
    /// Every ident gets a cross-reference location for its uid in this network. With a caller uid
    /// and call data, a call ident is created with both the caller's and the operand's locations.
    /// Otherwise the ident is created with its location, retried without one for instructions that
    /// failed. An error flag or a null ident is logged, yet any ident the factory returned is still
    /// handed back.
    /// </summary>
    private IIdent CreateIdent(IIdentDataEOM identData, int uid, int? biiUId = null, bool abort = false)
    {
      var crossRefLocation = CreateXRef(uid);
      IIdentFactoryResult factoryResult;
      if (biiUId.HasValue && identData.Call != null)
      {
        // we have to create an special data set for "Call" with multi instance
        var callerCrossRefLocation = CreateXRef(biiUId.Value);
        factoryResult = m_FactoryForIdents.TryCreateCallIdent(identData, callerCrossRefLocation, crossRefLocation);
      }
      else
      {
        factoryResult = m_FactoryForIdents.TryCreateIdent(identData, crossRefLocation);

        if (factoryResult.Error && factoryResult.Ident == null && identData.Instruction != null)
        {
          factoryResult = m_FactoryForIdents.TryCreateIdent(identData);
        }
      }

      if (factoryResult.Error || factoryResult.Ident == null)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.Operand,
          ErrorKindEOM.IdentCreationError,
          new ExtendedErrorInfo { IdentFactoryResult = factoryResult, OperandUId = uid }, abort);
      }

      return factoryResult.Ident;
    }

    /// <summary>
    /// Chooses the call's interface in priority order. An instruction gets a generic interface.
    /// Block interface info from the first operand marks an instance call. Otherwise plain call
    /// data creates a call ident. If none applies, no interface is set and SetCallInfoParameters
    /// adds nothing.
    /// </summary>
    private void CreateCallInfo(IEOMSTLStatement statement, IStatementDataEOM statementData, IBlockInterfaceInfo blockInterfaceInfo)
    {
      ICallInfo callInfo = new CallInfo(m_CompileUnit);
      statement.CallInfo = callInfo;
      ((CallInfo)callInfo).SetTemplateValuesOperands(statement.Operands);
      callInfo.UId = statementData.CallInfo.UId;

      if (statementData.CallInfo.IdentData?.Instruction != null)
      {
        // instructions are implemented as calls. But they need an IInstruction interface. 
        callInfo.GenericInterface = CreateInstructionIdent(statementData, statement.Operands?[0]?.Operand);
      }
      else if (blockInterfaceInfo != null)
      {
        // that is a call instance
        callInfo.BlockInterfaceInfo = blockInterfaceInfo;
        callInfo.Callee = (IIdent)((IBlockInterfaceInfoInternal)callInfo.BlockInterfaceInfo).TypeOperand;
      }
      else if (statementData.CallInfo.IdentData?.Call != null)
      {
        callInfo.BlockInterfaceInfo = (IBlockInterfaceInfo)CreateCallIdent(statementData, statement.Operands?[0]?.Operand);
        // The null-conditional keeps Callee null when call ident creation failed; that failure is
        // already logged as aborting.
        callInfo.Callee = (IIdent)((IBlockInterfaceInfoInternal)callInfo.BlockInterfaceInfo)?.TypeOperand;
      }
      // Must be set before SetTemplateParameters, because the operation check queries valid
      // operations for this template compiler.
      callInfo.TemplateCompiler = statementData.CallInfo.TemplateCompiler;

      SetTemplateParameters(statementData, callInfo);
      SetCallInfoParameters(statementData.CallInfo, callInfo);
    }

    /// <summary>
    /// Applies only to instruction calls. Operation values are checked and normalised before being
    /// copied. Type strings are converted to software types. The expanded library parameters are
    /// refreshed before cardinalities are compared. Then each template kind is compared with the
    /// generic interface's formal parameters. Cardinality names come from the data, while type and
    /// operation names come from the call info.
    /// </summary>
    private void SetTemplateParameters(IStatementDataEOM statementData, ICallInfo callInfo)
    {
      if (callInfo.GenericInterface != null)
      {
        CheckTemplateOperationsValues(callInfo, statementData.CallInfo);

        foreach (var templateOperand in statementData.CallInfo.TemplateOperation)
        {
          callInfo.TemplateOperation.Add(templateOperand.Item1, templateOperand.Item2);
        }
        foreach (var templateType in statementData.CallInfo.TemplateType)
        {
          ISplSwType type = m_OperandTypeConverter.GetOperandSoftwareType(templateType.Item2);
          callInfo.TemplateType.Add(templateType.Item1, type);
        }

        callInfo.UpdateLibraryParameterExpanded();
        CheckTemplateCardinalities(callInfo.TemplateCardinality, statementData.CallInfo);

        var templateDataType = callInfo.GenericInterface.TemplateParameterInfo
            .Where(templateParam => templateParam.Type == TemplateType.eType);
        CheckTemplateParameters(callInfo.TemplateType.Keys, templateDataType.Select(item => item.Name),
            TemplateType.eType, callInfo.UId);

        var templateOperationData = callInfo.GenericInterface.TemplateParameterInfo
            .Where(templateParam => templateParam.Type == TemplateType.ePlcOperation);
        CheckTemplateParameters(callInfo.TemplateOperation.Keys, templateOperationData.Select(item => item.Name),
            TemplateType.ePlcOperation, callInfo.UId);

        var templateCardinalityData = callInfo.GenericInterface.TemplateParameterInfo
            .Where(templateParam => templateParam.Type == TemplateType.eCardinality);
        CheckTemplateParameters(statementData.CallInfo.TemplateCardinality.Select(item => item.Item1),
            templateCardinalityData.Select(item => item.Name), TemplateType.eCardinality, callInfo.UId);
      }
    }

    /// <summary>
    /// Matches each operation value case-insensitively against the valid operations for its
    /// template name and compiler. A match stores the list's spelling, so "add" becomes "ADD" if
    /// the list holds "ADD". With no match, a non-aborting error is logged and the given value is
    /// kept. The data's operation list is replaced, and SetTemplateParameters then copies from the
    /// corrected list.
    /// </summary>
    private void CheckTemplateOperationsValues(ICallInfo callInfo, ISTLCallInfoDataEOM statementDataCallInfo)
    {
      var correctedTemplateOperations = new List<Tuple<string, string>>();
      foreach (var templateOperation in statementDataCallInfo.TemplateOperation)
      {
        var validOperationList = callInfo.GenericInterface.LibraryElementServices.GetTemplateOperations(templateOperation.Item1, callInfo.TemplateCompiler);
        var operationFound = validOperationList.Find(operation => operation.Equals(templateOperation.Item2, StringComparison.InvariantCultureIgnoreCase));
        if (operationFound == null)
        {
          m_ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.UnsupportedTemplateParameterValue,
            new ExtendedErrorInfo { CallInfoUId = callInfo.UId, TemplateName = templateOperation.Item1, TemplateType = TemplateType.ePlcOperation, TemplateValue = templateOperation.Item2 },
            false);

        }
        correctedTemplateOperations.Add(new Tuple<string, string>(templateOperation.Item1, operationFound ?? templateOperation.Item2));
      }
      statementDataCallInfo.TemplateOperation = correctedTemplateOperations;
    }

    /// <summary>
    /// Only names present in the call info's cardinalities are compared; unknown names are left to
    /// CheckTemplateParameters. For data ("N", 3) against a stored N of 2, a non-aborting error
    /// with value "3" is logged.
    /// </summary>
    private void CheckTemplateCardinalities(IDictionary<string, int> templateCardinalities, ISTLCallInfoDataEOM callInfoData)
    {
      foreach (var templateCardinality in callInfoData.TemplateCardinality)
      {
        var templateFound = templateCardinalities.TryGetValue(templateCardinality.Item1, out var cardinalityValue);
        if (templateFound && cardinalityValue != templateCardinality.Item2)
          m_ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.UnsupportedTemplateParameterValue,
            new ExtendedErrorInfo { CallInfoUId = callInfoData.UId, TemplateName = templateCardinality.Item1, TemplateType = TemplateType.eCardinality, TemplateValue = templateCardinality.Item2.ToString() },
            false);
      }
    }

    /// <summary>
    /// A callee given as a local or global variable marks a multi-instance, so the instruction data
    /// is rebuilt with the first operand's type name and otherwise unchanged instruction fields.
    /// Creation is tried with the call info's location, then without one. If both fail, an aborting
    /// error is logged, and null flows through the final cast.
    /// </summary>
    private IInstruction CreateInstructionIdent(IStatementDataEOM statementData, IIdent callStatementFirstOperand)
    {
      var callInfoData = statementData.CallInfo;
      IIdent ident = null;
      var crossRefLocation = CreateXRef(callInfoData.UId);

      if (callInfoData.CalleeData.LocalVariable != null || callInfoData.CalleeData.GlobalVariable != null)
      {
        //This instrutcion is a multiinstane. Set the correct type
        callInfoData.IdentData = callInfoData.IdentData.Factory.CreateInstructionData(GetTypeNameForMultiInstance(callStatementFirstOperand), callInfoData.IdentData.Instruction.Version, callInfoData.IdentData.Instruction.EnoIsDeactivateable, callInfoData.IdentData.Instruction.TemplateVariables, callInfoData.IdentData.Instruction.GenericInterface);
      }

      // We can do special checks for instructions here is necessary
      var factoryResult = m_FactoryForIdents.TryCreateIdent(callInfoData.IdentData, crossRefLocation);
      if (factoryResult != null && factoryResult.Success && factoryResult.Ident != null)
      {
        ident = factoryResult.Ident;
      }
      else
      {
        factoryResult = m_FactoryForIdents.TryCreateIdent(callInfoData.IdentData);
        if (factoryResult != null && factoryResult.Success && factoryResult.Ident != null)
        {
          ident = factoryResult.Ident;
        }
      }

      if (ident == null)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
          ErrorKindEOM.IdentCreationError,
          new ExtendedErrorInfo { IdentFactoryResult = factoryResult, StatementUId = statementData.UId, CallInfoUId = callInfoData.UId },
          true);
      }

      CheckIdentState(ident, callInfoData);

      return (IInstruction)ident;
    }

    /// <summary>
    /// Returns null when the operand is not an IOperand. For timers and counters the type name is
    /// cut before its first underscore, so "ABC_X" becomes "ABC"; names without an underscore are
    /// kept whole.
    /// </summary>
    private static string GetTypeNameForMultiInstance(IIdent callStatementFirstOperand)
    {
      string typeName = null;
      if (callStatementFirstOperand is IOperand operand)
      {
        typeName = operand.Type.Name;

        if (CallInfo.IsTimerOrCounter(operand))
        {
          //remove the language tag
          var index = typeName.IndexOf('_');
          if (index != -1)
          {
            typeName = typeName.Substring(0, index);
          }
        }
      }
      return typeName;
    }

    /// <summary>
    /// A local-variable callee whose call data has no name gets new call data built from the first
    /// operand's type name; if TryCreateCallData fails, the original data is used. The call ident
    /// is created with the call info's location and the first operand's location, with no retry. A
    /// failure is an aborting error.
    /// </summary>
    private IIdent CreateCallIdent(IStatementDataEOM statementData, IIdent callStatementFirstOperand)
    {
      var callInfoData = statementData.CallInfo;
      IIdent ident = null;
      var crossRefLocation = CreateXRef(callInfoData.UId);

      if (callInfoData.CalleeData.LocalVariable != null && string.IsNullOrEmpty(callInfoData.IdentData.Call.Name))
      {
        if (callInfoData.IdentData.Factory.TryCreateCallData(callInfoData.IdentData.Call.BlockType,
          ((IOperand)callStatementFirstOperand).Type.Name,
          callInfoData.IdentData.Call.ParameterModified,
          callInfoData.IdentData.Call.BlockNumber,
          callInfoData.IdentData.Call.CallParameterData,
          out var createdCallData)
          )
        {
          callInfoData.IdentData = createdCallData;
        }
      }

      var factoryResult = m_FactoryForIdents.TryCreateCallIdent(callInfoData.IdentData, crossRefLocation, CreateXRef(statementData.FirstOperand.UId));
      if (factoryResult != null && factoryResult.Success && factoryResult.Ident != null)
      {
        ident = factoryResult.Ident;
      }

      if (ident == null)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.CallInfo, ErrorKindEOM.IdentCreationError,
          new ExtendedErrorInfo { IdentFactoryResult = factoryResult, StatementUId = statementData.UId, CallInfoUId = callInfoData.UId },
          abortAfterError: true);
      }

      CheckIdentState(ident, callInfoData);

      return ident;
    }

    /// <summary>
    /// Only local-variable callees are checked; an ident that exists but is in the not-found state
    /// is logged as LinkedObjectNotFound.
    /// </summary>
    private void CheckIdentState(IIdent ident, ISTLCallInfoDataEOM callInfoData)
    {
      if (callInfoData.IdentData.LocalVariable != null && ident != null && ident.IdentState == IdentStates.eNotFound)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
          ErrorKindEOM.LinkedObjectNotFound,
          new ExtendedErrorInfo { CallInfoUId = callInfoData.UId, Name = ident.Name });
      }
    }

    /// <summary>
    /// Only the network id and uid are set; the other location fields keep their defaults.
    /// </summary>
    private CrossRefLocation CreateXRef(int uid)
    {
      var crossRefLocation = new CrossRefLocation
      {
        NetId = m_CompileUnit.RefID,
        UId = uid
      };
      return crossRefLocation;
    }

    /// <summary>
    /// Actual parameters are matched case-insensitively by pin name against the expanded library
    /// parameters for instructions, or against the block parameters for block calls. Positions are
    /// one-based: with parameters [IN1, IN2, OUT], pin "in2" is placed at position 2. Unmatched
    /// pins are logged without aborting and skipped.
    /// </summary>
    private void SetCallInfoParameters(ISTLCallInfoDataEOM callInfoData, ICallInfo callInfo)
    {
      if (callInfo.GenericInterface != null)
      {
        var parameters = GetLibraryParameterExpanded(callInfo);
        foreach (ParameterDataEOM parameterData in callInfoData.ActualParameters)
        {
          var libraryParameter = LibraryParameterExists(parameters, parameterData);
          if (libraryParameter != null)
          {
            // Uses the same predicate as LibraryParameterExists, so First finds the entry just
            // matched.
            var postion = parameters.IndexOf(parameters.First(param => string.Equals(param.Name, parameterData.PinName, StringComparison.OrdinalIgnoreCase))) + 1;
            SetActPara(callInfo, parameterData, postion);
            SetCommentsToCallInfoParameter(callInfo, parameterData, postion);
          }
          else// wrong input
          {
            m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
              ErrorKindEOM.NoLibraryParameterFound,
              new ExtendedErrorInfo { CallInfoUId = callInfoData.UId, Name = parameterData.PinName, Type = parameterData.Type },
              false);
          }
        }
      }
      else if (callInfo.BlockInterfaceInfo != null)
      {
        foreach (ParameterDataEOM parameterData in callInfoData.ActualParameters)
        {
          var blockParameter = BlockParameterExists(callInfo, parameterData);
          if (blockParameter != null)
          {
            var position = GetBlockParameterPosition(callInfo.BlockInterfaceInfo.BlockParameterInfos, parameterData.PinName);
            SetActPara(callInfo, parameterData, position);
            SetCommentsToCallInfoParameter(callInfo, parameterData, position);
          }
          else// wrong input
          {
            m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
              ErrorKindEOM.NoLibraryParameterFound,
              new ExtendedErrorInfo { CallInfoUId = callInfoData.UId, Name = parameterData.PinName, Type = parameterData.Type },
              false);
          }
        }
      }
    }

    /// <summary>
    /// A parameter without operand data still gets a reference with its uid and a null ident; ident
    /// errors here never abort.
    /// </summary>
    private void SetActPara(ICallInfo callInfo, ParameterDataEOM parameterData, int postion)
    {
      IIdent paramIdent = null;
      if (parameterData.OperandData != null)
      {
        paramIdent = CreateIdent(parameterData.OperandData, parameterData.UId);
      }

      callInfo.SetActPara(postion, new AwlReference(parameterData.UId, paramIdent));
    }

    /// <summary>
    /// Only called after BlockParameterExists found a match, so First does not run out of elements.
    /// </summary>
    private static int GetBlockParameterPosition(IList<IBlockParameterInfo> blockparameters, string parameterName)
    {
      return blockparameters.IndexOf(blockparameters.First(param => string.Equals(param.Name, parameterName, StringComparison.OrdinalIgnoreCase))) + 1;
    }

    /// <summary>
    /// Block comments map to block tokens and every other comment type to line tokens; the uid
    /// carries over from the data.
    /// </summary>
    private static ICommentItem NewCommentItem(ICommentItemEOM commentItemEom)
    {
      var tokenType = commentItemEom.CommentType == CommentType.BlockComment ? TokenType.eCommentBlock : TokenType.eCommentLine;
      return new CommentItem(0, commentItemEom.CommentString, commentItemEom.CommentPosition,
        commentItemEom.BlanksBeforeComment, 0, tokenType, commentItemEom.Uid);
    }

    /// <summary>
    /// All comments of a parameter are set at the same position, in their data order.
    /// </summary>
    private static void SetCommentsToCallInfoParameter(ICallInfo callInfo, IParameterDataEOM parameterData, int postion)
    {
      foreach (var element in parameterData.Comments)
      {
        callInfo.SetActParaComment(postion, CommentItemEOM.ToCommentItem(element));
      }
    }

    /// <summary>
    /// Template types and cardinalities are passed as parallel key and value arrays taken from the
    /// call info.
    /// </summary>
    private static ILibraryParameterInfo[] GetLibraryParameterExpanded(ICallInfo callInfo)
    {
      return callInfo.GenericInterface.GetLibraryParameterInfosAfterExpand(
        callInfo.TemplateType.Keys.ToArray(), callInfo.TemplateType.Values.ToArray(),
        callInfo.TemplateCardinality.Keys.ToArray(), callInfo.TemplateCardinality.Values.ToArray());
    }

    /// <summary>
    /// The XML is generated twice. The second run, after clearing statements and resetting the
    /// flags, must also succeed for the result to be true. If the first run fails, the second is
    /// not attempted. Any failure logs a StatementListCompilerXml error.
    /// </summary>
    private bool WriteToCompileUnit(IAwlStatementCompilerInternal statementListCompiler)
    {
      var parsingResult = statementListCompiler.GetXmlToCompileUnit();
      if (parsingResult)
      {
        // after the first try to generate this network, the statementListCompiler needs to be cleaned for the second run
        statementListCompiler.ClearStatements();
        statementListCompiler.SetXml(false, false, false, false, false);
        parsingResult &= statementListCompiler.GetXmlToCompileUnit();
      }
      if (!parsingResult)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.StatementList, ErrorKindEOM.StatementListCompilerXml);
      }

      return parsingResult;
    }

    private bool CheckStatementDataList(IStatementDataListEOM statementDataList)
    {
      var success = true;
      foreach (var statementData in statementDataList.Statements)
      {
        // The non-short-circuit &= validates every statement, so all pre-generation errors are
        // logged, not just the first.
        success &= m_PreGenerationValidator.Validate(statementData, m_ErrorLogger);
      }

      return success;
    }

    private void CheckGeneratedStatement(IEOMSTLStatement awlStatement, IStatementDataEOM statementData)
    {
      m_PostGenerationValidator.Validate(awlStatement, statementData, m_ErrorLogger, m_OperandTypeConverter);
    }

    private static IBlockParameterInfo BlockParameterExists(ICallInfo callInfo, IParameterDataEOM parameterData)
    {
      return callInfo.BlockInterfaceInfo.BlockParameterInfos.FirstOrDefault(param =>
        string.Equals(param.Name, parameterData.PinName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Compares used and formal template names as sets in both directions. For used {T1, T3} and
    /// formal {T1, T2}, T3 is logged as unsupported and T2 as missing, both without aborting. The
    /// comparison is case-sensitive and ignores duplicate names.
    /// </summary>
    private void CheckTemplateParameters(IEnumerable<string> templateParameters, IEnumerable<string> formalTemplateParmaters, TemplateType type, int callInfoUid)
    {
      // Output error for all not found formal templates
      var unknownTemplateParameters = templateParameters.Except(formalTemplateParmaters);
      foreach (var unknownTemplateParameter in unknownTemplateParameters)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
          ErrorKindEOM.UnsupportedTemplateParameter,
          new ExtendedErrorInfo { CallInfoUId = callInfoUid, TemplateName = unknownTemplateParameter, TemplateType = type },
          false);
      }
      // Output error for all not found used templates
      var missingTemplateParameters = formalTemplateParmaters.Except(templateParameters);
      foreach (var missingTemplateParameter in missingTemplateParameters)
      {
        m_ErrorLogger.LogError(ElementTypeEOM.CallInfo,
          ErrorKindEOM.MissingTemplateParameter,
          new ExtendedErrorInfo { CallInfoUId = callInfoUid, TemplateName = missingTemplateParameter, TemplateType = type },
          false);
      }
    }

    private static ILibraryParameterInfo LibraryParameterExists(IEnumerable<ILibraryParameterInfo> parameters, IParameterDataEOM parameterData)
    {
      // With no expanded parameter list, every actual parameter counts as not found and is logged
      // by SetCallInfoParameters.
      if (parameters == null)
      {
        return null;
      }
      return parameters.FirstOrDefault(param =>
        string.Equals(param.Name, parameterData.PinName, StringComparison.OrdinalIgnoreCase));
    }
  }
}
