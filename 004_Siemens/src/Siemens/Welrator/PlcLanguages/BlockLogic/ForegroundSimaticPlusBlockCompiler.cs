using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.Basics.Reflection;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Database.XmlFormat;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.ObjectFrame.Meta.Handlers;
using Siemens.Automation.XRef.BL.DAL;
using Siemens.Welrator.HwCn;
using Siemens.Welrator.Lang;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.Lang.Block.Compiler.SimaticS7Plc;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfoDB.External;
using Siemens.Welrator.Lang.BlockLogic.DebugInfoDB.External.Data;
using Siemens.Welrator.Lang.BlockLogic.DebugInfoDB.External.Data.SourcePosition;
using Siemens.Welrator.Lang.BlockLogic.DebugInfoDB.External.Entity;
using Siemens.Welrator.Lang.BlockLogic.IEC;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.ST;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.StlStatement.OpCode;
using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.Lang.ConditionalCompilation;
using Siemens.Welrator.Lang.Extensions;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.OperandRef;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.SM;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.Platform.Interfaces;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.ProDiagXmlElement;
using Siemens.Welrator.Lang.BRIVOBEXBfLang;
using Siemens.Welrator.Lang.BrivobexValueType;
using Siemens.Welrator.Lang.StlModContext;
using Siemens.Welrator.Lang.Toolbox.Event.DOLInternal;
using Siemens.Welrator.Lang.Toolbox.Tia;
using Siemens.Welrator.Lang.TypeInfrastructure;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLInternal.NamedValueTypes;
using Siemens.Welrator.Lang.Types.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.CodeBlock;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Service;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference.DAL;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DAL;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DAL.DBWriter;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DAL.Entities;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DAL.SourcePosition;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Code;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.PrimaryConstraintPropagation;
using Siemens.Welrator.PlcLanguages.BlockLogic.Properties;
using Siemens.Welrator.PlcLanguages.BlockLogic.UnitCompiler;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.Internal;
using Siemens.Welrator.PlcLanguages.Model.Internal;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInterface.BlockLogic.DebugInfo.DAL;
using Siemens.Welrator.PlcLanguages.Toolbox.DotNet;
using Siemens.Welrator.PlcLanguages.Toolbox.Runtime;
using Siemens.Welrator.PlcLanguages.UnitCompiler;
using Siemens.Welrator.PlcLanguages.Utilities;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Diagnostics;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public class ForegroundSimaticPlusBlockCompiler : ForegroundSimaticPlusMultiNetworkBlockCompilerBase
  {
    StlBlockInformation m_StlBlockInformation;
    bool m_HasStlNetworks;
    const int s_BlindUid = 0;

    #region IForegroundBlockCompiler Members

    protected override bool Attach(IBlock block)
    {
      if (block == null)
      {
        throw new ArgumentNullException("block");
      }

      CheckCoreObjectId(block);

      //special case: block compiler can also initiate update on OB1 (PLC-plc) etc.
      //So we need a block compiler attached to do this, but of course we only want to do this for our script compiler
      //so here we only attach FBs and FCs
      if (block.TargetContext == "PlusCode")
      {
        // Inside the IDE, a PlusCode block without a controller target is not attached.
        if (block.CoreObject.Context.EnvironmentType == EnvironmentType.IDE && ((ITargetInfoProvider)block).ControllerTarget == null)
        {
          return false;
        }
        CodeBlock = block as ICodeBlock;
        // Reset on attach so that exit-code generation never uses an index from an earlier block.
        m_LastNonEmptyCompileUnit = -1;
        return true;
      }

      return false;
    }

    protected override void Detach()
    {
      base.Detach();
      m_StlBlockInformation = null;
      CodeBlock = null;
    }

    protected override bool PreCompile()
    {
      // Before compiling one has to check whether each STL network has an XML description
      // because the compilation must be done based on Xml. No statement list is created in the
      // XML compiler (GS-11117)
      var stlCompileUnits = new System.Collections.Generic.List<ICompileUnit>();
      // Every STL unit must have statements derived from its XML before compiling. If the XML
      // cannot supply them, the statements are cleared and precompile fails.
      foreach (ICompileUnit compileUnit in CodeBlock.CompileUnits)
      {
        if (compileUnit.ProgrammingLanguage != ProgrammingLanguage.STL)
        {
          continue;
        }

        stlCompileUnits.Add(compileUnit);
        var compiler = (IAwlStatementCompilerInternal)compileUnit.GetAwlCompiler();
        if (compiler == null)
        {
          return false;
        }

        if (!compiler.HasStatements)
        {
          var hasStatements = compiler.SetXml(false, false, true, false, true);
          if (compiler.HasStatements)
          {
            compiler.GetXmlToCompileUnit();
          } 
          
          if (!hasStatements)
          {
            compiler.ClearStatements();
            return false;
          }
        }
      }
      // Set here because the STL analyzers below and StlBlockInformation in CompileNetworks rely
      // on it.
      m_HasStlNetworks = stlCompileUnits.Count != 0;

      BlockAnalysisCompileContextExtender.AddBlockAnalysisToCompileContext((ICodeBlock)this.CodeBlock, this.CompileContext);

      bool preCompileResult = base.PreCompile();

      // these analyzers are a break of modularisation:
      // they should in future not be performed in the compiler but on the code block data in combination
      // with the editable functions (placing of statements into compile units) where these analyzers should assist
      if (m_HasStlNetworks)
      {
        // &= keeps earlier failures; both analyzers run even if base.PreCompile failed.
        preCompileResult &= new STLBreakpointAnalyzer().Run((IPlusCodeBlock)CodeBlock, stlCompileUnits);
        preCompileResult &= new BlockCheckAnalyzer().Run(CodeBlock);
      }

      return preCompileResult;
    }

    protected override IDlc IDlcClone(IWorkingContext workingContext)
    {
      if (workingContext == null)
      {
        throw new ArgumentNullException("workingContext");
      }
      else
      {
        var idlc_result = new ForegroundSimaticPlusBlockCompiler();
        idlc_result.WorkingContext = workingContext;
        ((IDlc)idlc_result).Attach(workingContext);
        return idlc_result;
      }
    }

    protected override IWorkingContext IDlcGetWorkingContext()
    {
      // The working context is fetched from the code block once and cached.
      return WorkingContext ?? (WorkingContext = CodeBlock.GetWorkingContext());
    }
    #endregion

    #region Protected methods
    protected virtual bool ExpandStatementList(System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      // Computed from the unexpanded statements, before expansion replaces them. It is appended
      // only if expansion produced a list, even when expansion or virtual ident allocation
      // reported failure.
      PlusStatement[] blockEndCode = GetBlockExitCode(codeblockStatements);

      FireCommand("IECPL.BlockLogic.CodeBlock.SourceCompiled", codeblockStatements, true, false, true, true);

      var expander = new Lang.CodeGenPlus.DOL.Expand.PlusExpand(CodeBlock, IdentManager, null, AddNumberChangeBlockingIdent);
      bool expandIsOk = expander.ExpandStatements(codeblockStatements);

      if (expandIsOk)
      {
        // Virtual idents are allocated only when expansion succeeded.
        expandIsOk = AllocateVirtualIdents(expander.ExpandedList);
      }

      ExpandedList = expander.ExpandedList;
      PenaltyBytes = expander.PenaltyBytes;

      // check for return option was already done in outer level, so only to execute code generated previously only
      // but still return code is appended
      if (ExpandedList != null)
      {
        if (blockEndCode != null && blockEndCode.Length > 0)
        {
          ExpandedList.AddRange(blockEndCode);
        }
      }

      return expandIsOk;
    }

    /// <summary>
    /// Collects the labels of all STL compile units so that
    /// the statements compiled in the body can get the label address.
    /// Must only be called after CompileNetworks() is finished
    /// </summary>
    /// <param name="compileUnits"></param>
    /// <returns></returns>
    protected virtual bool CollectLabelsInStlNetworks(ICompileUnitCollection compileUnits)
    {
      return true;
    }

    /// <summary>
    /// Compiles all networks and creates the block return if needed
    /// </summary>
    /// <param name="compileUnits"></param>
    /// <param name="codeblockStatements"></param>
    /// <returns></returns>
    protected virtual bool CompileNetworks(ICompileUnitCollection compileUnits, System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      if (compileUnits == null)
      {
        throw new ArgumentNullException("compileUnits");
      }

      if (codeblockStatements == null)
      {
        throw new ArgumentNullException("codeblockStatements");
      }

      // all things that need to be done before each single network is compiled go here
      var plusCodeBlock = (IPlusCodeBlock)this.CodeBlock;

      if (CodeBlock.Language != ProgrammingLanguage.DB)
      {
        m_StlBlockInformation = new StlBlockInformation(plusCodeBlock, m_HasStlNetworks);
        CompileContext.AddService<IStlBlockInformation>(m_StlBlockInformation);
      }

      bool result = true;
      bool hasError = false;
      m_LastNonEmptyCompileUnit = -1;

      // setup the manager which helps JUMP and BlockReturn to determine if they need to set QBAD
      IJumpsInOutBooleanExpressionManager expressionManager = CompileContext.GetService<IJumpsInOutBooleanExpressionManager>();
      if (expressionManager == null)
      {
        expressionManager = JumpsInOutBooleanExpressionManager.Create(plusCodeBlock);
        CompileContext.AddService(expressionManager);
      }

      //step 1, get all statements of all compile units, all ordinary comments and conditional comments (e.g. #IF) is part of statements
      //so conditional compilation is considered
      foreach (var compileUnit in compileUnits)
      {
        expressionManager.AddStatementsToRefId(compileUnit.RefID, compileUnit.GetAwlCompiler().StatementArray);
      }

      //step 2, compile unit by compile unit is it's statement compiled
      //all conditional compilation stuff cancels here
      ICompileUnit lastSTL = null;
      var prologList = Prolog(compileUnits);
      codeblockStatements.AddRange(prologList);

      for (int i = 0; i < compileUnits.Count; i++)
      {
        try
        {
          var compileUnit = (ICompileUnitInternal)compileUnits[i];
          expressionManager.AddCompileUnit(compileUnit);
          // After an STL unit whose network ends with an open bracket before an OR, no non-STL
          // unit may follow. The error is reported on that STL unit, and the unit is skipped
          // without compiling. Skipping leaves lastSTL unchanged, so every later non-STL unit is
          // skipped as well.
          if (lastSTL != null && compileUnit.ProgrammingLanguage != ProgrammingLanguage.STL && m_StlBlockInformation.STLNetworkEndsWithOpenAndBeforeOR)
          {
            lastSTL.LogMessage("FeedbackBlocklogic",
                               BlockLogicErrorConverter.GetString(BlockLogicError.MULTIPLE_CONTEXT_OPENING), default(DisplayStrategy), lastSTL.RefID, lastSTL.RefID);
            hasError = true;
            continue;
          }

          IPlusStatementCompiler plusCompiler = compileUnit.GetPlusCompiler();
          result &= compileUnit.Compile();

          // The count is read after Compile and before the statements are cleared. A unit that
          // failed but produced statements still becomes the last non-empty unit.
          if (plusCompiler.StatementCount > 0)
          {
            m_LastNonEmptyCompileUnit = i;
          }

          // result accumulates across units, so the first failing unit stops the loop. The
          // statements of the failing unit are not moved to the block list.
          if (result == false)
          {
            //error already notified to user
            break;
          }

          //move statements to block statement list
          var baseCompiler = compileUnit.GetCompiler() as BaseStatementListCompiler;
          // Copies the statements before ClearStatements empties the compiler's list. Without the
          // copy, the block list would lose them.
          var statements = baseCompiler.StatementArray.ToArray();
          codeblockStatements.AddRange(statements);
          baseCompiler.ClearStatements();

          if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.STL)
          {
            lastSTL = compileUnit;
          }
        }
        catch (NotImplementedException)
        {
          // A NotImplementedException from a unit is turned into a compile error on that unit. It
          // is rethrown only when no unit exists at the index.
          if (compileUnits != null && compileUnits.Count > i)
          {
            var compileUnit = compileUnits[i];
            if (compileUnit != null)
            {
              compileUnit.LogMessage("FeedbackBlocklogic", "BL_COMPILE_FAILED", default(DisplayStrategy), 0, null);
              result = false;
              break;
            }
          }
          else
          {
            throw;
          }
        }
      }

      if (m_LastNonEmptyCompileUnit > -1)
      {
        // add epilog statements from the last non-empty compile unit
        var epilog = Epilog(compileUnits, m_LastNonEmptyCompileUnit);
        codeblockStatements.AddRange(epilog);
      }

      // evaluate distance constraints
      var isJumpError = (this.GetLanguageLevel() >= 5); // Jump error only allowed with V5.0 and higher
      if (isJumpError && CodeBlock != null)
      {
        var evaluator = new JumpsAllowedEvaluator(new BlockCheckErrorLogger(CodeBlock));
        result &= evaluator.EvaluateJumps(expressionManager);
      }
      // A context-opening error forces a false result even when every compiled unit succeeded.
      if (hasError)
      {
        return false;
      }

      return result;
    }

    /// <summary>
    /// If the OR-bin is set to true at the end of the block, FB and FC need to set it to false by setting the coil end life time.
    /// </summary>
    /// <param name="codeblockStatements"></param>
    protected virtual void CheckOrAndSetLifeTimeAtBlockEnd(System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      if (codeblockStatements == null)
      {
        throw new ArgumentNullException("codeblockStatements");
      }

      StlBlockInformation stlBlockInformation = m_StlBlockInformation;
      // Only after CompileNetworks has created m_StlBlockInformation, which DB blocks never get.
      // The OR bit's lifetime is ended on the last block statement, so an OR still in progress at
      // block end is closed there.
      if (m_StlBlockInformation != null &&
          stlBlockInformation.CurrentBracketStack.ORinProgress &&
          codeblockStatements.Count > 0)
      {
        var stmt = (IPlusStatement)codeblockStatements[codeblockStatements.Count - 1];
        stmt.AddEndLifetime(stlBlockInformation.CurrentBracketStack.OR);
      }
    }
    #endregion

    #region ForegroundSimaticPlusMultiNetworkBlockCompilerBase methods
    #region Template methods
    protected override bool ProceduresBeforeCompileNetworks()
    {
      if (!PreCompile())
      {
        return false;
      }

      // Collect the labels before compiling the networks because in case of jumps to other compile unit,
      // the label will be collected during the compilation of the networks. But labels in other compile
      // unit must be known before compiling the statements to point exactly at the label and do not point
      // to the end of the compile unit.
      if (CollectLabelsInStlNetworks(CodeBlock.CompileUnits) == false)
      {
        return false;
      }
      return true;
    }

    /// <summary>
    /// For all ProgrammingLanguage != STL, also the programming languages QMLXEL and IEC, this method
    /// produces the network statements which are used to produce the code for the block, can return
    /// null, which is a invalid return and must deliver operations and validation of the operations
    /// is done by "framework"
    /// 
    /// for these languages a full compiler is installed (see ~DattachCompilerForViewsOnly~) which does
    /// fill in the statementlist member of the BaseStatementListCompiler class, at the time this
    /// method is called
    /// </summary>
    /// <param name="codeblockStatements"></param>
    /// <returns></returns>
    protected override bool CompileNetworks(out System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      codeblockStatements = new System.Collections.Generic.List<IBaseStatement>();
      // The OR lifetime check must follow compilation, because it inspects the final statement and
      // the bracket state left by the last STL unit.
      var result = CompileNetworks(CodeBlock.CompileUnits, codeblockStatements); // fill statement collection (for all IEC)
      CheckOrAndSetLifeTimeAtBlockEnd(codeblockStatements);
      return result;
    }

    protected override bool Expand(System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      try
      {
        var result = ExpandStatementList(codeblockStatements);
        return result;
      }
      catch (PlusExpandException)
      {
        CodeBlock?.FeedbackContext?.Log("FeedbackBlocklogic", "BL_COMPILE");
      }
      catch (LStackExceededExpectedException ex)
      {
        var location = GetLocationNavigator(ex.UID, ex.NetID);
        MessageCellParameters wsc = new MessageCellParameters(location, ex.Parameters.ToArray());
        CodeBlock?.FeedbackContext?.Log("FeedbackBlocklogic", ex.MessageId, default(DisplayStrategy), wsc);
      }
      catch (OutOfNativeResoucesException)
      {
        // Without a feedback context, the resource error cannot be reported, so it is rethrown.
        if (CodeBlock?.FeedbackContext == null) { throw; }
        CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_RESOURCE_INSUFFICIENCY");
      }
      // Each handled expansion exception is logged and turns into a failed expand.
      return false;
    }

    protected override bool Update(bool updateDependencies)
    {
      ProgrammingLanguage language = CodeBlock.Language;

      // Only AWL, KOP, FUP and FLD blocks update their units; every other language reports success
      // without changes.
      if (language != ProgrammingLanguage.AWL &&
          language != ProgrammingLanguage.KOP &&
          language != ProgrammingLanguage.FUP &&
          language != ProgrammingLanguage.FLD)
      {
        Debug.WriteLine(String.Format("UPDATE is no-op for language '{0}'", Enum.GetName(typeof(ProgrammingLanguage), language)));
        return true;
      }

      bool result = true;

      // first check the idents instead of the whole block to avoid unnecessary adaption

      // update the ProDiag supervision container ident manager entries
      ProDiagUpdateService.UpdateSupervisionContainerIdentManager(CodeBlock);

      IList<IdentCheckResult> identCheckResults = IdentManager.CheckIdentsForMake();
      IdentManager.DoPreCompileProcedures();

      IDictionary<int, System.Collections.Generic.List<OperandUpdateInfo>> originOperandUpdateInfosChanged;

      // With no ident check results there is nothing to adapt, so every unit is updated with an
      // empty change list.
      if (identCheckResults.Count == 0)
      {
        originOperandUpdateInfosChanged = new PEDictionary<int, System.Collections.Generic.List<OperandUpdateInfo>>();
        IdentManager.ResetCrossTargetCopyFlagAfterCompile();
      }
      else
      {
        originOperandUpdateInfosChanged = IdentManager.AdaptIdents(identCheckResults);

        if (originOperandUpdateInfosChanged.Count > 0)
        {
          // Any adaption invalidates the symbol timestamp.
          CodeBlock.TimeStamps.Set(TimestampType.Symbols, DateTime.MinValue);
        }

        System.Collections.Generic.List<OperandUpdateInfo> originOperandUpdateInfosChangedForUnit;

        // Changes keyed by UId 0 belong to the block interface, not a compile unit. They must
        // never arise during body update.
        if (originOperandUpdateInfosChanged.TryGetValue(s_BlindUid, out originOperandUpdateInfosChangedForUnit))
        {
          throw new InvalidOperationException(@"BlockInterface requires Ident Adaption in Body-Phase - this should never happen");
        }
      }
      result &= UpdateCompileUnits(updateDependencies, originOperandUpdateInfosChanged);
      return result;
    }

    protected override void CleanAfterUpdate()
    {
      IdentManager.Purge();
    }

    protected virtual bool UpdateCompileUnits(bool updateDependencies, IDictionary<int, System.Collections.Generic.List<OperandUpdateInfo>> originIdentsChanged)
    {
      bool result = true;
      OperandUpdateInfo[] emptyOriginIdentsChanged = { };
      if (originIdentsChanged == null)
      {
        throw new ArgumentNullException("originIdentsChanged");
      }
      foreach (var compileUnit in CodeBlock.CompileUnits)
      {
        System.Collections.Generic.List<OperandUpdateInfo> originIdentsChangedForUnit;

        // A unit with changes gets them passed in. It then invalidates only the symbol timestamp
        // when the changes are local symbol changes, otherwise the original-body timestamp. Units
        // without changes are still updated, with an empty array.
        if (originIdentsChanged.TryGetValue(compileUnit.RefID, out originIdentsChangedForUnit))
        {
          if (!compileUnit.UpdateMake(originIdentsChangedForUnit.ToArray(), updateDependencies))
          {
            result = false;
          }

          TimestampType timestampType = BlockCompileSupport.IsOnlyLocalSymbolChange(originIdentsChangedForUnit) ? TimestampType.Symbols : TimestampType.OriginalBody;
          CodeBlock.TimeStamps.Set(timestampType, DateTime.MinValue);
        }
        else if (!compileUnit.UpdateMake(emptyOriginIdentsChanged, updateDependencies))
        {
          result = false;
        }
      }
      return result;
    }

    #endregion
    #endregion

    #region Private There follow private methods specific to SimaticPlusBlockCompiler only
    /// <summary>
    /// Builds the code appended after all expanded statements. Scans backwards past UC, CC and
    /// LAVIRT to the last real instruction. If that instruction is an unconditional BE, BEU or SPA,
    /// nothing is appended. Otherwise the result is LAR1 (last non-empty unit is STL) or BLD (other
    /// languages), followed by BEU or BE. An empty statement list always gets the full exit code.
    /// </summary>
    PlusStatement[] GetBlockExitCode(System.Collections.Generic.List<IBaseStatement> codeblockStatements)
    {
      IPlusStatement lastOptimizableInstruction = null;
      // True for an STL block, or when the last unit that produced statements was STL. It depends
      // on m_LastNonEmptyCompileUnit, so this must run after CompileNetworks has set that index.
      bool lastCompileUnitIsStl =
        (CodeBlock.Language == ProgrammingLanguage.STL || (m_LastNonEmptyCompileUnit >= 0 && CodeBlock.CompileUnits[m_LastNonEmptyCompileUnit].ProgrammingLanguage == ProgrammingLanguage.STL));

      if (codeblockStatements.Count > 0)
      {
        // The loop stops at the first statement that is an IPlusStatement other than UC, CC or
        // LAVIRT. If every statement is skipped, the variable keeps the last value seen, which may
        // still be one of those three operators.
        for (int index = codeblockStatements.Count - 1;
            index >= 0 && (lastOptimizableInstruction == null ||
            lastOptimizableInstruction.Operation == PlusOperator.UC ||
            lastOptimizableInstruction.Operation == PlusOperator.CC ||
            lastOptimizableInstruction.Operation == PlusOperator.LAVIRT);
            index--)
        {
          lastOptimizableInstruction = codeblockStatements[index] as IPlusStatement;
        }
      }

      // always append block return code to an STL compile unit, but never to KOP compile unit =>
      // For last STL:
      // if last intruction is BE, set BEU
      // if last instruction is BEU, leave it
      // if last instruction is unconditional ( JU, JUO, SPA, LOOP, BLD <> 102, LOOP ), append no code
      // else append BE, or BEU if dest == DB or other DB
      // For last KOP: append BEU

      // in case there are no statements
      // At least BEU is needed after a STL compile unit when std compile units are following
      // In case before we had a network in LAD/FBD we can append BE here
      bool addCode = true;
      if (lastOptimizableInstruction != null)
      {
        if (lastOptimizableInstruction.Cond)
        {
          // last instruction is conditional
          // regard "simplified EN" means cond flag is used by BEB|DB
          if (lastCompileUnitIsStl == false && lastOptimizableInstruction.Operation == PlusOperator.BE)
          {
            lastOptimizableInstruction.Cond = false;
            addCode = false;
          }
          else
          {
            // append regardless whether or not in DB or other DB is in accu to have only a BEU at the end
            addCode = true;
          }
        }
        else
        {
          if (lastOptimizableInstruction.Operation == PlusOperator.BE ||
            lastOptimizableInstruction.Operation == PlusOperator.BEU ||
            lastOptimizableInstruction.Operation == PlusOperator.SPA)
          {
            addCode = false;
          }
        }
      }

      // MC7plus words to append in sequence are: LAR1 (STL) or BLD (other languages),
      //                                          BE|BEU

      PlusStatement operationBLD7particular = null;
      PlusStatement operationVREF = null;           // LAR1 to remove user values from accu 1
      PlusStatement operationBlockEnd = null;
      if (addCode)
      {
        if (lastCompileUnitIsStl)
        {
          var nativeReturnVariableIdent = IdentManager.IdentFactory.CreateNativeIdent(Location.L, OperandScope.Local, 8);
          operationVREF = new PlusStatement(PlusOperator.LAR1);
          // The exit statements carry UId 0 (s_BlindUid), the same key that Update treats as a
          // body-phase adaption of the block interface.
          operationVREF.UId = s_BlindUid;// must be 0 so that BEU can be eliminated
          operationVREF.SetOperand(0, 0, nativeReturnVariableIdent);
        }
        else
        {
          operationBLD7particular = new PlusStatement(PlusOperator.BLD);
          operationBLD7particular.UId = s_BlindUid;
        }

        if ((CodeBlock is IPlusCodeBlock) && ((ICodeBlockInternal)CodeBlock).IsGlobal)
        {
          operationBlockEnd = new PlusStatement(PlusOperator.BEU);
        }
        else
        {
          operationBlockEnd = new PlusStatement(PlusOperator.BE);
        }
        operationBlockEnd.UId = s_BlindUid;
      }

      System.Collections.Generic.List<PlusStatement> result = new System.Collections.Generic.List<PlusStatement>();
      if (operationVREF != null)
      {
        result.Add(operationVREF);
      }
      if (operationBLD7particular != null)
      {
        result.Add(operationBLD7particular);
      }
      if (operationBlockEnd != null)
      {
        result.Add(operationBlockEnd);
      }

      return result.ToArray();
    }

    /// <summary>
    /// Takes one prolog per programming language, in the order the languages first appear among the
    /// units. For example, units STL, KOP, STL give the STL prolog and then the KOP prolog. A unit
    /// without IUnitCompilerPlusExtension adds nothing but still marks its language as seen.
    /// </summary>
    static System.Collections.Generic.List<IBaseStatement> Prolog(ICompileUnitCollection compileUnits)
    {
      var statements = new System.Collections.Generic.List<IBaseStatement>();
      var prologs = new System.Collections.Generic.List<ProgrammingLanguage>();
      foreach (var unit in compileUnits)
      {
        if (!prologs.Contains(unit.ProgrammingLanguage))
        {
          prologs.Add(unit.ProgrammingLanguage);

          var extension = unit.GetUnitCompiler() as IUnitCompilerPlusExtension;
          statements.AddRange(extension?.Prolog() ?? new System.Collections.Generic.List<IBaseStatement>());
        }
      }
      return statements;
    }

    static System.Collections.Generic.List<IBaseStatement> Epilog(ICompileUnitCollection compileUnits, int lastNotEmptyCompilerUnit)
    {
      var statements = new System.Collections.Generic.List<IBaseStatement>();
      var epilogs = new System.Collections.Generic.List<ProgrammingLanguage>();
      // epilog must be collected in reverse order, because epilog SPB is converted to BLD 102 and SPB can not
      // take a over from previous statement since it copies a to old a regardless whether or not previous statement
      // supports combining with a
      for (int i = compileUnits.Count - 1; i >= 0; i--)
      {
        var unit = compileUnits[i];
        if (!epilogs.Contains(unit.ProgrammingLanguage))
        {
          var extension = unit.GetUnitCompiler() as IUnitCompilerPlusExtension;
          var epilog = extension?.Epilog(i == lastNotEmptyCompilerUnit);
          if (epilog != null && epilog.Count > 0)
          {
            statements.AddRange(epilog);
            epilogs.Add(unit.ProgrammingLanguage);
          }
        }
      }
      return statements;
    }
    #endregion

    #region Fields
    /// <summary>
    /// Index of the last compile unit containing statements. Used to add code not to empty compile cunits.
    /// An emty compile unit can not have a NextNetwork() in any case, if KOP follows an STL compile unit, it is
    /// a new KOP compile unit.
    /// </summary>
    int m_LastNonEmptyCompileUnit = -1;
    #endregion
  }
}
