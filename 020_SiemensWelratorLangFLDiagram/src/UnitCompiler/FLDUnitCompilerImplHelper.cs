/*
 * Compiles an FLD network stored in a compile unit's XML either to a Plus target or to a classic
 * statement-list target, and decides whether a network may be converted to or read back as
 * statement list. Both compile entry points follow the same path: GetNetForCompile loads the net
 * from the network cache or from XML, UpdateInstructionLocationForCompile registers instruction
 * locations, an optional XRef consistency check runs, every instruction part's polymorphic
 * interface is checked, and then target-specific code generation runs. For Plus,
 * Net.NewCompileRules selects between the flooding-only old rules and the tree-based new rules.
 * The new rules register a Plus fragment, and the entry point registers the resulting tree, with
 * an initial-values acquisition service kept in the block's compile context. The static switch
 * properties are shared by every compile that goes through these methods. Separate helpers check
 * call-part instances and build replacement ident infos for call parts.
 */
namespace Siemens.Welrator.Lang.FLDiagram.UnitCompiler
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.Linq;
  using System.Text;
  using Siemens.Automation.Basics.Collections.Generic;
  using Siemens.Automation.CommonServices;
  using Siemens.Automation.ObjectFrame.Extensions;
  using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
  using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL;
  using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache;
  using Siemens.Welrator.Lang.FLDiagram.DOL.CompileCache.Network;
  using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;
  using Siemens.Welrator.Lang.FLDiagram.DOL.InitialValueAcquisition.Graph;
  using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert;
  using Siemens.Welrator.Lang.FLDiagram.DOL.LangConvert.DebugInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
  using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.IdentData;
  using Siemens.Welrator.Lang.FLDiagram.DOL.Text.Ident.Interface;
  using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
  using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.FLD;
  using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph;
  using Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.Graph.Interfaces;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Notification;
  using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;
  using Siemens.Welrator.Lang.Toolbox;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
  using Siemens.Welrator.PlcLanguages.Context;
  using Siemens.Welrator.PlcLanguages.Internal;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInternal;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
  using LanguageEventArgs = Siemens.Welrator.PlcLanguages.PLInterface.LanguageEventArgs;
  using ValidType = Siemens.Welrator.PlcLanguages.PLInterface.TokenProperty;

  /// <summary>
  /// All members are static, so the switch properties below act process-wide on every compile
  /// routed through this helper.
  /// </summary>
  internal static class FLDUnitCompilerImplHelper
  {
    #region Internal Properties

    // (Condition) Warning: SA0055: Component '%': field '%' can be 'readonly'.
    // Ignored since it's used by unit tests.
    #pragma warning disable SA0055
    internal static bool DisableNetCheck
    {
      get;
      set;
    }
    #pragma warning restore SA0055

    internal static bool ImplicitConvertEnabled
    {
      get;
      set;
    } = true;

    internal static bool ImplicitCanFailConvertEnabled
    {
      get;
      set;
    } = true;

    // (Condition) Warning: SA0055: Component '%': field '%' can be 'readonly'.
    // Ignored since it's used by unit tests.
    #pragma warning disable SA0055
    /// <summary>
    /// This property is only for unit tests. It must not be used in production code.
    /// </summary>
    internal static bool CheckForIIdentXRefLocationsConsistence
    {
      // Read by both compile entry points. When true, a failed or missing XRef check result stops
      // the compile with an inconsistent-XRef message before any code is generated.
      get;
      set;
    } = true;
    #pragma warning restore SA0055

    /// <summary>
    /// Defaults to false. While false, the new-rule Plus compile logs FLD_TOOLONG and fails instead
    /// of falling back to the flooding algorithm when no Plus compile tree can be built or the PSTL
    /// conversion failed.
    /// </summary>
    internal static bool FloodingAllowed
    {
      get;
      set;
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Writes the unit's XML into the statement list compiler and returns whether the network is
    /// usable as STL. In the incomplete-net path with an AWL compiler, a failed SetXml sets
    /// foundErrorInSTL, but the result turns false only when an error message points at something
    /// other than a label or operand reference. In the other path, a false SetXml gives false and
    /// foundErrorInSTL is left as passed in. In both paths the compiler's XML is written back when
    /// it differs.
    /// </summary>
    internal static bool ReadSTLNetIfConvertable(IBaseStatementListCompiler statementListCompiler, ICompileUnit compileUnit, ref bool foundErrorInSTL, bool readIncompleNets)
    {
      bool retVal = true;
      if (statementListCompiler == null)
      {
        throw new ArgumentNullException("statementListCompiler");
      }
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      // Read FLDNet as XML
      string xml = compileUnit.Xml;

      // Write the XML to the statement list compiler
      var statementListCompilerInternal = statementListCompiler as IBaseStatementListCompilerInternal;

      // The XML is written completely with XML which is XML-correckt but not IL-correct.
      // The FLDNet must be compiled. After this the XML can contain only correct statements because
      // all wrong statements are removed during compiling.

      // In general, an incomplete network should be converted, but when an STL net contains an error, 
      // we will not put the pure STL rungs into an FLD net when FLD is not compiled at the curren moment.
      if ((readIncompleNets) && (statementListCompiler is IAwlStatementCompiler))
      {
        // Prepare errormessage container and clear all messages
        if (statementListCompilerInternal.ErrorLogger != null)
        {
          // If an ErrorLogger is given from the outside (in fact, the Lang item), it should not be cleared.
          // But Lang should not be added to the FLD net.
          if (statementListCompilerInternal.ErrorLogger.FeedbackContext != null &&
            statementListCompilerInternal.ErrorLogger.FeedbackContext.Name != null &&
            statementListCompilerInternal.ErrorLogger.FeedbackContext.Name != "CompileMessages" &&
            statementListCompilerInternal.ErrorLogger.FeedbackContext.ActiveMessageList != null)
          {
            statementListCompilerInternal.ErrorLogger.FeedbackContext.ActiveMessageList.Clear();
          }

          // Resetting first makes ErrorMessages after SetXml contain only the messages produced by
          // this read.
          statementListCompilerInternal.ErrorLogger.Reset();
        }

        // A false result marks an STL error, but the net can still be accepted, depending on which
        // elements the error messages refer to.
        if (!statementListCompilerInternal.SetXml(xml, false, false, true, false, false))
        {
          foundErrorInSTL = true;

          LanguageEventArgs[] errorMessages = statementListCompilerInternal.ErrorLogger.ErrorMessages;
          if (errorMessages != null)
          {
            // Collect network parts and network parts which can have error messages
            // Dictionary of all existing labels: label UId -> reference
            IDictionary<int, Siemens.Welrator.PlcLanguages.BlockLogic.IReference> refLabelDict = new PEDictionary<int, Siemens.Welrator.PlcLanguages.BlockLogic.IReference>(statementListCompiler.StatementCount);

            // Dictionary of all existing references whithout labels: reference UId -> reference
            IDictionary<int, Siemens.Welrator.PlcLanguages.BlockLogic.IReference> refOpDict = new PEDictionary<int, Siemens.Welrator.PlcLanguages.BlockLogic.IReference>(statementListCompiler.StatementCount * 2);

            // Dictionary of all existing statements: reference UId -> statement
            IDictionary<int, IAwlStatement> awlStatementDict = new PEDictionary<int, IAwlStatement>(statementListCompiler.StatementCount);

            IDictionary<int, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo> callinfoDict = new PEDictionary<int, Siemens.Welrator.PlcLanguages.PLInterface.ICallInfo>();
            // Collect all parts and create networkPartDict and partswitherrURefDict dictionaries
            foreach (IAwlStatement statement in statementListCompiler.StatementArray)
            {
              awlStatementDict.Add(statement.UId, statement);

              if (statement.Label != null)
              {
                refLabelDict.Add(statement.Label.UId, statement.Label);
              }

              if (statement.Operands[0] != null)
              {
                refOpDict.Add(statement.Operands[0].UId, statement.Operands[0]);
              }

              if (statement.Operands[1] != null)
              {
                refOpDict.Add(statement.Operands[1].UId, statement.Operands[1]);
              }

              if (statement.CallInfo != null)
              {
                callinfoDict.Add(statement.CallInfo.UId, statement.CallInfo);
              }
            }

            bool errorFoundInNet = false;
            // The loop stops at the first message that disqualifies the net.
            for (int i = 0; i < errorMessages.Length && !errorFoundInNet; i++)
            {
              LanguageEventArgs errorMessage = errorMessages[i];
              Debug.Assert(errorMessage != null);
              int messageUId = errorMessage.UId;
              // Messages on labels or operand references are ignored. A message on a statement or
              // call info counts only if its Valid flags contain OpErrAW. A UId found in none of
              // the tables counts as an error. For example, a message with the UId of a
              // statement's first operand is skipped, while a message whose UId matches nothing
              // makes the method return false.
              if (!refLabelDict.ContainsKey(messageUId))
              {
                // Abfragen Referenz
                if (!refOpDict.ContainsKey(messageUId))
                {
                  if (awlStatementDict.ContainsKey(messageUId))
                  {
                    if ((awlStatementDict[messageUId].Valid & ValidType.OpErrAW) == ValidType.OpErrAW)
                    {
                      errorFoundInNet = true;
                    }
                  }
                  else
                  {
                    if (callinfoDict.ContainsKey(messageUId))
                    {
                      if ((callinfoDict[messageUId].Valid & ValidType.OpErrAW) == ValidType.OpErrAW)
                      {
                        errorFoundInNet = true;
                      }
                    }
                    else
                    {
                      errorFoundInNet = true;
                    }
                  }
                }
              }
            }

            if (errorFoundInNet)
            {
              retVal = false;
            }
          }

          // Reset again so this read's messages do not carry over into later compiles that use the
          // same logger.
          statementListCompilerInternal.ErrorLogger.Reset();
        }
      }
      else
      {
        if (!statementListCompiler.SetXml(xml))
        {
          retVal = false;
        }
      }

      // If there are any ongoing changes in the BlockLogic, the XML of the FLDNet and the statement list compiler differ.
      // The current changes of the FLD unit compiler are ongoing changes in the BlockLogic, too.
      // FLD unit compiler must not change the network.
      string updatedXml = statementListCompiler.GetXml();

      // The comparison is invariant and ignores case, so the compile unit is only written when the
      // content really differs.
      if (!string.Equals(xml, updatedXml, StringComparison.InvariantCultureIgnoreCase))
      {
        compileUnit.Xml = updatedXml;
      }

      return retVal;
    }

    /// <summary>
    /// For each instruction part whose Kind is not Undefined, registers an implementation-details
    /// location keyed by the compile unit's RefID and the part's UId, with the part's compiler type
    /// or its default. Null entries in Parts are filtered out, and a null net, null part map or
    /// missing compile unit makes this a no-op.
    /// </summary>
    internal static void UpdateInstructionLocationForCompile(IFLDNet net)
    {
      if (net != null && net.Parts != null && net.Dependency.CompileUnit != null)
      {
        foreach (var instructionPartN in net.Parts.Values.Select(a => a == null ? null : a.AsInstructionPart)
          .Where(a => a != null && a.Kind != LREFState.Undefined))
        {
          var compilerType = instructionPartN.PartAttributes.GetCompilerTypeOrDefault();
          instructionPartN.GenericInterface.SetImplementationDetailsForLocation(net.Dependency.CompileUnit.RefID, instructionPartN.UId, compilerType);
        }
      }
    }

    /// <summary>
    /// Returns whether the net may be converted to AWL. If the net check passes, the result is true
    /// and foundErrorInFLDNet is false. If the check fails without convertIncompleteNets, the
    /// result is false. With convertIncompleteNets, the result stays true unless an error message
    /// refers to a reference that has a display name but no resolved ident. So a net whose only
    /// errors sit on unnamed or resolved references is still converted, with foundErrorInFLDNet
    /// set.
    /// </summary>
    internal static bool CheckNetForConvertToAwl(IFLDNet net, bool convertIncompleteNets, out bool foundErrorInFLDNet)
    {
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      if (!net.NetCheck.Check())
      {
        foundErrorInFLDNet = true;

        // Migration is so special that all parts of a net are converted when at lease one error is found.
        // This can be incomplete.
        if (convertIncompleteNets)
        {
          // A null message array leaves the result true even though the check failed.
          LanguageEventArgs[] errorMessages = net.Dependency.ErrorLogger.ErrorMessages;
          if (errorMessages != null)
          {
            bool errorFoundInNet = false;
            for (int i = 0; i < errorMessages.Length && !errorFoundInNet; i++)
            {
              int messageUId = errorMessages[i].UId;
              // Only non-negative UIds are looked up as reference keys.
              if (messageUId >= 0)
              {
                if (net.References.ContainsKey(messageUId))
                {
                  IFLDReference reference = net.References[messageUId];
                  if (reference.Ident == null && !string.IsNullOrEmpty(reference.DisplayName))
                  {
                    // Referenzname ist vorhanden, aber Reference kann nicht aufgelöst werden.
                    errorFoundInNet = true;
                  }
                }
              }
            }

            // Result
            if (errorFoundInNet)
            {
              // A netwerk with invalid references in the parts cannot be converted completely. 
              // Alternatives are: Convert unconverted parts to Invalid parts, compress this net to a STL net or compile it as FLD net.
              return false;
            }
          }
        }
        else
        {
          // Don't convert this net to STL
          return false;
        }
      }
      else
      {
        foundErrorInFLDNet = false;
      }

      return true;
    }

    /// <summary>
    /// Entry point for a Plus compile. Loading, location registration, the XRef check and the
    /// polymorphic check run even when loading reported invalid XML, but code generation only runs
    /// when loading succeeded. Generator and block-logic exceptions are turned into logged messages
    /// and a false result instead of propagating.
    /// </summary>
    internal static bool InternalCompileToPlusTarget(IPlusStatementCompiler statementListCompiler, ICompileUnit compileUnit, IDebugInfoCreator debugInformationCreator, IDebugOperandReader debugOperandReader)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      IFLDNet net;
      bool retVal = GetNetForCompile(compileUnit, out net);
      UpdateInstructionLocationForCompile(net);

      // Check if XRef locations are consistent with the network locations.
      // This must be checked by FLD unit tests because tests may violate this rule.
      // As soon as there is a corresponding check in the IdentManager and Blocklogic
      // as checks after an editing operation, it is better and faster to perform this only there.
      bool performXRefCheck = CheckForIIdentXRefLocationsConsistence;
      if (performXRefCheck)
      {
        // Location details are excluded from the check. A null result is treated the same as a
        // failed check.
        var checkResult = net.CheckXRefForFLDNet(new BaseXRefCheckConfiguration() { CheckLocationDetails = false });
        if (checkResult == null || !checkResult.Success)
        {
          // The message is logged on the parent block's feedback context, using the
          // location-navigator overload by default.
          LogInconsistentXRefErrorMessage(compileUnit, compileUnit.Parent.FeedbackContext, DisplayStrategy.DlgDelayed);
          return false;
        }
      }

      foreach (IFLDPart part in net.Parts.Values)
      {
        if (part.AsInstructionPart != null)
        {
          // Runs on every instruction part before generation; its result is not used here.
          part.AsInstructionPart.CheckPolymorphicInterface();
        }
      }

      if (retVal)
      {
        try
        {
          retVal = InternalCompileToPlusTarget(compileUnit, statementListCompiler, debugInformationCreator, debugOperandReader, ref net);
          // The tree is registered whenever generation returned without an exception, including
          // when it returned false. The overload may have replaced net through ref, so this reads
          // the tree of the net actually compiled.
          if (net.Tree != null)
          {
            FLDUnitCompilerImplHelper.AddTreeToCompileContext(compileUnit, net.Tree);
          }
        }
        catch (PlusGeneratorException)
        {
          compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
          retVal = false;
        }
        catch (BlockLogicException)
        {
          // A block-logic exception produces two messages, a resource-insufficiency message
          // followed by a general compile message, both with the extra argument -1.
          compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_RESOURCE_INSUFFICIENCY, DisplayStrategy.DlgDelayed, -1);
          compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE, DisplayStrategy.DlgDelayed, -1);
          retVal = false;
        }
      }

      return retVal;
    }

    /// <summary>
    /// Does nothing when either the compile unit or the feedback context is null, so a call that
    /// relies on the default null context logs nothing. useLocationNavigator selects the overload
    /// that passes 0 and null, or the shorter one that passes only the context.
    /// </summary>
    internal static void LogInconsistentXRefErrorMessage(ICompileUnit compileUnit, IFeedbackContext feedbackContext = null, DisplayStrategy displayStrategy = DisplayStrategy.DlgDelayed, bool useLocationNavigator = true)
    {
      if (compileUnit != null && feedbackContext != null)
      {
        if (useLocationNavigator)
        {
          ((ICompileUnitInternal)compileUnit).LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_INCONSISTENT_XREF, displayStrategy, 0, feedbackContext, null);
        }
        else
        {
          ((ICompileUnitInternal)compileUnit).LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_INCONSISTENT_XREF, displayStrategy, feedbackContext);
        }
      }
    }

    /// <summary>
    /// Dispatcher for Plus code generation. An empty net succeeds without generating anything. net
    /// is passed by ref because the new-rule path can replace it with a freshly read net, and the
    /// caller must continue with that replacement.
    /// </summary>
    internal static bool InternalCompileToPlusTarget(ICompileUnit compileUnit, IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader, ref IFLDNet net)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      if (statementListCompiler == null)
      {
        throw new ArgumentNullException("statementListCompiler");
      }
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      bool retVal;

      if (net.AccessHelper.IsEmpty())
      {
        retVal = true;
      }
      else if (Net.NewCompileRules())
      {
        retVal = InternalCompileToPlusTargetNewCompilerRules(compileUnit, statementListCompiler, debugInfoCreator, debugOperandReader, ref net);
      }
      else
      {
        retVal = InternalCompileToPlusTargetOldCompilerRules(compileUnit, statementListCompiler, debugInfoCreator, debugOperandReader, ref net);
      }

      return retVal;
    }

    /// <summary>
    /// Entry point for a classic compile. After loading and the same checks as the Plus path, it
    /// runs CompileToAwl into an AwlFragment, then the statement list Compile, then
    /// CreateDIClassic, and finally collects DI elements. Each step runs only if all earlier steps
    /// succeeded. A false result from the statement list Compile logs nothing here.
    /// </summary>
    internal static bool InternalCompileToClassicTarget(IAwlStatementCompiler statementListCompiler, ICompileUnit compileUnit, Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugUnitInformationCreator debugUnitInformationCreator)
    {
      if (statementListCompiler == null)
      {
        throw new ArgumentNullException("statementListCompiler");
      }

      IFLDNet net;
      bool retVal = GetNetForCompile(compileUnit, out net);
      // The creator stays assigned on the net after return; unlike the new-rule Plus path, it is
      // not reset here.
      net.DebugUnitInformationCreator = debugUnitInformationCreator;
      UpdateInstructionLocationForCompile(net);

      // Check if XRef locations are consistent with the network locations.
      // This must be checked by FLD unit tests because tests may violate this rule.
      // As soon as there is a corresponding check in the IdentManager and Blocklogic
      // as checks after an editing operation, it is better and faster to perform this only there.
      bool performXRefCheck = CheckForIIdentXRefLocationsConsistence;
      if (performXRefCheck)
      {
        var checkResult = net.CheckXRefForFLDNet(new BaseXRefCheckConfiguration() { CheckLocationDetails = false });
        if (checkResult == null || !checkResult.Success)
        {
          LogInconsistentXRefErrorMessage(compileUnit, compileUnit.Parent.FeedbackContext, DisplayStrategy.DlgDelayed);
          return false;
        }
      }

      foreach (IFLDPart part in net.Parts.Values)
      {
        if (part.AsInstructionPart != null)
        {
          part.AsInstructionPart.CheckPolymorphicInterface();
        }
      }

      if (retVal && !net.CompileToAwl(new AwlFragment(statementListCompiler, net)))
      {
        compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
        retVal = false;
      }

      ((IAwlStatementCompilerForDebugInfo)statementListCompiler).DebugUnitInformationCreator = debugUnitInformationCreator;

      if (retVal && !statementListCompiler.Compile())
      {
        retVal = false;
      }

      ((IAwlStatementCompilerForDebugInfo)statementListCompiler).DebugUnitInformationCreator = null;

      if (retVal && !net.CreateDIClassic())
      {
        compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
        retVal = false;
      }

      if (retVal)
      {
        net.CollectDIElementsFromElementsForClassicCompile();
      }

      return retVal;
    }

    /// <summary>
    /// True only when the call part has a DataBlock reference whose ident exists with state
    /// Existing. A missing reference, a null ident or any other state gives false.
    /// </summary>
    internal static bool IsValidInstance(this IFLDCallPart callPart)
    {
      IFLDReference instance = callPart.DataBlock;

      // Informational max.
      // Let the IPERun on Event not fail
      if (instance == null)
      {
        return false;
      }

      // Using the ident instead of the displayName.
      if (instance.Ident?.IdentState == IdentStates.Existing)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// True only when block interface info is present and its state is Invalid. Missing info gives
    /// false, so an absent interface is not reported as invalid.
    /// </summary>
    internal static bool IsInvalidBlockInterfaceInfo(this IFLDCallPart callPart)
    {
      IBlockInterfaceInfo blockInterfaceInfo = callPart.BlockIF;

      // Informational max.
      // Let the IPERun on Event not fail
      if (blockInterfaceInfo == null)
      {
        return false;
      }

      if (blockInterfaceInfo.IdentState == IdentStates.Invalid)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// Builds a replacement ident info for a call part, using a factory chosen by the instance
    /// ident's state. The block name stays empty for ident kinds that are neither a DB block, an
    /// interface access nor an operand. For a DB block it is the name of the instance DB's source
    /// block. For an operand it is the operand's type name. The null-conditional chains can leave
    /// it null. The old block parameter infos are reused.
    /// </summary>
    internal static ICallPartIdentInfo GetCallPartNewIdentInfo(ICompileUnit compileUnit, IIdent instanceIdent, IBlockInterfaceInfo oldBlockInterfaceInfo, int callPartUId, int calleeUId)
    {
      ICallPartIdentFactory callPartIdentFactory = TextLadCompilerServices.Instance.GetCallPartIdentFactory(compileUnit, instanceIdent.IdentState);

      string blockName = string.Empty;

      IDBBlock dbBlock = instanceIdent as IDBBlock;
      if (dbBlock != null)
      {
        blockName = dbBlock.GetBlockBL()?.CoreObject.GetSourceOfIDB()?.GetName();
      }
      else if (instanceIdent is IInterfaceAccess || instanceIdent is IOperand)
      {
        blockName = (instanceIdent as IOperand)?.Type?.Name;
      }

      return callPartIdentFactory.CreateCallPartIdent(blockName, oldBlockInterfaceInfo.BlockParameterInfos, callPartUId, calleeUId);
    }

    /// <summary>
    /// Returns two update infos, both with reason Edit and no change types. One maps the call
    /// part's current block interface RefId to the new one, and the other maps the code block
    /// ident's RefId to the new type operand's RefId.
    /// </summary>
    internal static List<OperandUpdateInfo> GetCodeBlockAndDataBlockOperandInfosToUpdate(IFLDCallPart callPart, ICallPartIdentInfo partIdentInfo)
    {
      List<OperandUpdateInfo> retVal = new List<OperandUpdateInfo>()
      {
        new OperandUpdateInfo(SyntaxCheckReason.Edit, callPart.BlockIF.RefId, partIdentInfo.BlockInterfaceInfo.RefId, IdentChangeTypes.None, ExtendedIdentChangeTypes.None),
        new OperandUpdateInfo(SyntaxCheckReason.Edit, callPart.CodeBlock.Ident.RefId, partIdentInfo.TypeOperand.RefId, IdentChangeTypes.None, ExtendedIdentChangeTypes.None)
      };

      return retVal;
    }

    /// <summary>
    /// Removes the XRef locations of the two idents that the update infos above point to.
    /// </summary>
    internal static void DeleteCallPartIdentInfoXRefLocations(this ICallPartIdentInfo callPartIdentInfo)
    {
      TextLadCompilerServices.Instance.RemoveIdentXRefLocations(callPartIdentInfo.BlockInterfaceInfo);
      TextLadCompilerServices.Instance.RemoveIdentXRefLocations(callPartIdentInfo.TypeOperand);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Obtains the net from the compile unit's network cache when there is one, and otherwise
    /// builds a new FLD Net and reads the unit's XML into it. Invalid XML is logged and returns
    /// false, but net is still assigned in both branches.
    /// </summary>
    private static bool GetNetForCompile(ICompileUnit compileUnit, out IFLDNet net)
    {
      bool retVal = true;

      IFeedbackContext feedbackContext = compileUnit.GetFeedbackContextForCompile();
      IFLDCompileCacheForNetwork networkCache = compileUnit.GetNetworkCache();

      if (networkCache != null)
      {
        if (!networkCache.TryGetOrCreateNetAndReadXMLAndCopy(out net, feedbackContext))
        {
          net.Serialization.LogMessageForInvalidXml();
          retVal = false;
        }
      }
      else
      {
        net = new Net(compileUnit, ProgrammingLanguage.FLD, feedbackContext, null);
        if (net.Serialization.TryReadXmlFromCompileUnit().Error)
        {
          net.Serialization.LogMessageForInvalidXml();
          retVal = false;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Old rules: after clearing variables and a successful Calc, language-conversion debug info is
    /// discarded through a null creator, and code is produced directly by the flooding algorithm.
    /// Unlike the new rules, FloodingAllowed is not consulted and the creator is not reset
    /// afterwards.
    /// </summary>
    internal static bool InternalCompileToPlusTargetOldCompilerRules(ICompileUnit compileUnit, IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader, ref IFLDNet net)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      if (statementListCompiler == null)
      {
        throw new ArgumentNullException("statementListCompiler");
      }
      if (debugInfoCreator == null)
      {
        throw new ArgumentNullException("debugInfoCreator");
      }
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      bool retVal = true;

      net.ClearVariables();

      if (!net.Calc())
      {
        retVal = false;
        compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
      }

      if (retVal)
      {
        net.DebugUnitInformationCreator = new NullLangConvertDebugInfoCreator(compileUnit);

        IFldDebugInfoServices fldDebugInfoServices = CreatePlusDebugInfoServices(statementListCompiler, debugInfoCreator, debugOperandReader, net);
        retVal = net.FloodingAlgorithm(fldDebugInfoServices);
      }

      return retVal;
    }

    /// <summary>
    /// New rules: clear variables, Calc, register a Plus fragment without debug info, convert to
    /// PSTL unless the net already uses it, Calc again, then compile from a tree. If conversion or
    /// tree building fails, the flooding algorithm runs only when FloodingAllowed is set; otherwise
    /// FLD_TOOLONG is logged. For example, an FLD net whose conversion fails is replaced by a
    /// re-read net, Calc runs on it, and then flooding or FLD_TOOLONG follows.
    /// </summary>
    internal static bool InternalCompileToPlusTargetNewCompilerRules(ICompileUnit compileUnit, IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader, ref IFLDNet net)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }
      if (statementListCompiler == null)
      {
        throw new ArgumentNullException("statementListCompiler");
      }
      if (debugInfoCreator == null)
      {
        throw new ArgumentNullException("debugInfoCreator");
      }
      if (net == null)
      {
        throw new ArgumentNullException("net");
      }

      bool retVal = true;

      net.ClearVariables();

      if (!net.Calc())
      {
        retVal = false;
        compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
      }

      if (retVal)
      {
        IFldDebugInfoServices fldDebugInfoServices = CreatePlusDebugInfoServices(statementListCompiler, debugInfoCreator, debugOperandReader, net);
        IFLDPlusFragment plusFragment = GetPlusFragmentWithoutDebugInfo(statementListCompiler, debugInfoCreator, net);
        // The fragment is registered before conversion, so it stays in the compile context even
        // when the later steps fail.
        FLDUnitCompilerImplHelper.AddPlusFragmentToCompileContext(compileUnit, plusFragment);

        bool convertOk = true;
        // The original language is recorded before Convert changes the net's language.
        net.OriginalPlusCompileLanguage = net.Language;
        net.DebugUnitInformationCreator = (Siemens.Welrator.Lang.FLDiagram.DebugInfo.IDebugUnitInformationCreator)fldDebugInfoServices.LangConvertDebugInfo;
        if (net.Language != ProgrammingLanguage.PSTL)
        {
          convertOk = net.Convert(ProgrammingLanguage.PSTL);
          if (!convertOk)
          {
            // The replacement is read as FLD from the compile unit's XML and reaches the caller
            // through ref. The debug services created above keep the net they were created with.
            net = new Net(compileUnit, ProgrammingLanguage.FLD, compileUnit.GetFeedbackContextForCompile(), null);
            if (net.Serialization.TryReadXmlFromCompileUnit().Error)
            {
              net.Serialization.LogMessageForInvalidXml();
              retVal = false;
            }
            else
            {
              net.OriginalPlusCompileLanguage = net.Language;
              net.ClearVariables();
            }
          }

          // Runs whenever the language was not PSTL, including after a failed reload.
          if (!net.Calc())
          {
            retVal = false;
            compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_COMPILE_FAILED, DisplayStrategy.DlgDelayed);
          }
        }

        if (retVal && convertOk)
        {
          if (net.Tree != null)
          {
            // An existing FLD-to-tree is expanded from its check form to a full tree before Plus
            // code is generated from it.
            if (net.Tree is IFLDFldToTree)
            {
              ((IFLDFldToTree)net.Tree).ConvertCheckTreeToFullTree();
            }

            // The tree is marked as targeting Plus before compiling from it.
            net.Tree.PlusTarget = true;
            retVal = net.CompilePlusfromTree(fldDebugInfoServices);
          }
          else
          {
            // Creates a fresh tree on the net, which the next line expects to be an IFLDFldToTree.
            net.AccessHelper.GetNewFldToTree();
            if (((IFLDFldToTree)net.Tree).ToPlusCompileTree())
            {
              retVal = net.CompilePlusfromTree(fldDebugInfoServices);
            }
            else
            {
              if (FloodingAllowed)
              {
                retVal = net.FloodingAlgorithm(fldDebugInfoServices);
              }
              else
              {
                compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, BlockLogicError.FLD_TOOLONG.ToString(), DisplayStrategy.DlgDelayed);
                retVal = false;
              }
            }
          }
        }
        else if (retVal)
        {
          if (FloodingAllowed)
          {
            retVal = net.FloodingAlgorithm(fldDebugInfoServices);
          }
          else
          {
            compileUnit.LogMessage(FeedbackImplementationDetails.FeedbackBlocklogic, BlockLogicError.FLD_TOOLONG.ToString(), DisplayStrategy.DlgDelayed);
            retVal = false;
          }
        }
      }

      // Cleared on every path, including failures, on whichever net net refers to at this point.
      net.DebugUnitInformationCreator = null;

      return retVal;
    }

    /// <summary>
    /// Logs warning BL_CHECK_1051 for the compile unit's parent block and flushes it for immediate
    /// display. The feedback context is the compile context's own, or else the block's when a
    /// compile context service exists; otherwise it is the default context of the common feedback
    /// service. Without a parent block or core object, nothing is logged.
    /// </summary>
    internal static void PrintWaringForDisabledFLDCompileSyntaxCheck(ICompileUnit compileUnit)
    {
      var parentBlock = compileUnit?.Parent;
      if (parentBlock?.CoreObject == null)
      {
        return;
      }

      var contextService = parentBlock.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext>();
      // The is test is false for a null service, so a missing compile context falls through to the
      // default feedback context.
      IFeedbackContext feedbackContext =
        contextService is Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext
          ? contextService.FeedbackContext ?? parentBlock.FeedbackContext
          : parentBlock.DlcLocater().GetCommonService<IFeedbackService>().DefaultContext;
      MessageCellParameters messageCellParameters =
        new MessageCellParameters(
          ((ILocationNavigatorFactoryProvider)parentBlock.DlcLocater().WorkingContext.DlcResolver.Get<IBlockLogicExtractionInterface>())
            .CreateStandardLocationNavigatorFactory().Create(parentBlock));
      var errIncompatInlineFLD = feedbackContext?.Log(
        FeedbackImplementationDetails.FeedbackBlocklogic, FLDLanguageMessages.BL_CHECK_1051, DisplayStrategy.DlgDelayed,
        messageCellParameters);
      if (feedbackContext != null)
      {
        feedbackContext.FlushDelayed(errIncompatInlineFLD, DisplayStrategy.DlgImmediate);
      }
    }

    /// <summary>
    /// Always uses the fast-code-execution services, whatever the block's debug switch is, so the
    /// fragment carries no full debug information.
    /// </summary>
    private static IFLDPlusFragment GetPlusFragmentWithoutDebugInfo(IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IFLDNet net)
    {
      IFldDebugInfoServicesFactory fldDebugInfoServicesFactory = new FldDebugInfoServicesFactory();
      var fldDebugInfoServices = fldDebugInfoServicesFactory.CreateForFastCodeExecution(net, debugInfoCreator);
      return new PlusFragment(statementListCompiler, net.Dependency.CompileUnit, fldDebugInfoServices);
    }

    /// <summary>
    /// A block debug switch of Off gives fast-code-execution services. Any other value gives full
    /// services that also use the statement compiler and the operand reader.
    /// </summary>
    private static IFldDebugInfoServices CreatePlusDebugInfoServices(IPlusStatementCompiler statementListCompiler, IDebugInfoCreator debugInfoCreator, IDebugOperandReader debugOperandReader, IFLDNet net)
    {
      IFldDebugInfoServicesFactory fldDebugInfoServicesFactory = new FldDebugInfoServicesFactory();
      if (GetPlusDebugLevel(net.Dependency.CompileUnit) == DebugSwitch.Off)
      {
        return fldDebugInfoServicesFactory.CreateForFastCodeExecution(net, debugInfoCreator);
      }
      else
      {
        return fldDebugInfoServicesFactory.Create(net, statementListCompiler, debugInfoCreator, debugOperandReader);
      }
    }

    /// <summary>
    /// The parent must implement both ICodeBlock and IPlusCodeBlock; otherwise the casts throw
    /// InvalidCastException.
    /// </summary>
    private static DebugSwitch GetPlusDebugLevel(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit)
    {
      ICodeBlock block = (ICodeBlock)compileUnit.Parent;
      return ((IPlusCodeBlock)block).DebugSwitch;
    }

    /// <summary>
    /// The acquisition service is created and added to the compile context the first time it is
    /// needed, and later calls reuse it. The fragment is keyed by the parent block. Without a
    /// compile context, nothing is stored.
    /// </summary>
    private static void AddPlusFragmentToCompileContext(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, IFLDPlusFragment plusFragment)
    {
      Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext context = compileUnit.Parent.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext>();
      if (context != null)
      {
        IFLDInitialValuesAcquisitionCompileService compileContextManager = context.GetService<IFLDInitialValuesAcquisitionCompileService>();
        if (compileContextManager == null)
        {
          compileContextManager = new FLDInitialValuesAcquisitionCompileServiceImpl();
          context.AddService(compileContextManager);
        }

        compileContextManager.AddPlusFragment(compileUnit.Parent, plusFragment);
      }
    }

    /// <summary>
    /// Same lazy service lookup as for fragments, but the tree is stored under the compile unit
    /// instead of its parent block.
    /// </summary>
    private static void AddTreeToCompileContext(Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit compileUnit, IFLDTree tree)
    {
      Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext context = compileUnit.Parent.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.ICompileContext>();
      if (context != null)
      {
        IFLDInitialValuesAcquisitionCompileService compileContextManager = context.GetService<IFLDInitialValuesAcquisitionCompileService>();
        if (compileContextManager == null)
        {
          compileContextManager = new FLDInitialValuesAcquisitionCompileServiceImpl();
          context.AddService(compileContextManager);
        }

        compileContextManager.AddCompileTree(compileUnit, tree);
      }
    }

    #endregion
  }
}
