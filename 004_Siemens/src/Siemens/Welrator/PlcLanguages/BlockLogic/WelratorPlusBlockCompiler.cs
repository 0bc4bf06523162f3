using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.DiscoverableServiceInterface;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Common.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.Compiler.Service;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Model.DOLExternal;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Toolbox.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.Analysis;
using Siemens.Welrator.PlcLanguages.BlockLogic.AttributeClasses;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Code;
using Siemens.Welrator.PlcLanguages.BlockLogic.JumpsInOutBooleanExpressions.Interfaces;
using Siemens.Welrator.PlcLanguages.IdentManager;
using Siemens.Welrator.PlcLanguages.IdentManager.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PlcFunctions;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using static Siemens.Welrator.PlcLanguages.Utilities.Collections;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using IBlock = Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
using PlusExpand = Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand.PlusExpand;

// ReSharper disable CheckNamespace
namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    // ReSharper disable once UnusedType.Global
    public class WelratorPlusBlockCompiler : SimaticPlusMultiNetworkBlockCompilerBase
    {
        private int m_LastNonEmptyCompileUnit = -1;

        /// <summary>
        /// STL block informations.
        /// </summary>
        private StlBlockInformation m_StlBlockInformation;

        private bool m_HasStlNetworks;

        /// <summary>
        /// UID to set to statements that shouldn't be removed during DOB, because of their side
        ///  effects.
        /// </summary>
        private const int s_BlindUid = 0;

        /// <summary>
        /// Attaches the specified block to the dlc.
        /// </summary>
        /// <param name="block">The block.</param>
        /// <returns></returns>
        protected override bool Attach(IBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException(nameof(block));
            }

            CheckCoreObjectId(block);

            // Only blocks with target context "PlusCode" are accepted. An online block without a
            // controller target is refused as well, so it is never compiled against an offline
            // target.
            if (block.TargetContext == "PlusCode")
            {
                // Enforce the use of an online target provider while compiling an online block
                if (block.CoreObject.Context.EnvironmentType == EnvironmentType.Online
                    && ((ITargetInfoProvider) block).ControllerTarget == null)
                {
                    return false;
                }

                CodeBlock = block as ICodeBlock;

                // The index is reset per attached block so a value from an earlier block can never
                // select the exit code for this one.
                m_LastNonEmptyCompileUnit = -1;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Detaches this instance from a dlc.
        /// </summary>
        protected override void Detach()
        {
            base.Detach();

            m_StlBlockInformation = null;

            CodeBlock = null;
        }

        /// <summary>
        /// Loads the STL networks and runs the block analyses before compiling.
        /// </summary>
        /// <returns></returns>
        protected override bool PreCompile()
        {
            var stlCompileUnits = new List<ICompileUnit>();
            foreach (var compileUnit in CodeBlock.CompileUnits)
            {
                if (compileUnit.ProgrammingLanguage == ProgrammingLanguage.STL)
                {
                    stlCompileUnits.Add(compileUnit);
                    var awlCompiler = (IAwlStatementCompilerInternal) compileUnit.GetAwlCompiler();
                    if (awlCompiler == null)
                    {
                        return false;
                    }

                    // STL statements are only loaded from XML when none are present yet. A failed
                    // load clears any partially loaded statements so later steps don't work on
                    // half a network, and the precompile fails.
                    if (!awlCompiler.HasStatements)
                    {
                        var loaded = awlCompiler.SetXml(false, false, true, false, true);
                        if (awlCompiler.HasStatements)
                        {
                            awlCompiler.GetXmlToCompileUnit(false);
                        }

                        if (!loaded)
                        {
                            //If loading failed, clean up to avoid subsequent failures
                            awlCompiler.ClearStatements();
                            return false;
                        }
                    }
                }
            }

            // This flag also decides whether the STL breakpoint and block check analyses run after
            // the base precompile.
            m_HasStlNetworks = stlCompileUnits.Count != 0;

            CodeBlock.AddBlockAnalysisToCompileContext(CompileContext);

            var result = base.PreCompile();

            if (m_HasStlNetworks)
            {
                ////STL Breakpoints:////
                result &= new STLBreakpointAnalyzer().Run(
                    (IPlusCodeBlock) CodeBlock,
                    (IEnumerable<ICompileUnit>)stlCompileUnits);

                result &= new BlockCheckAnalyzer().Run(CodeBlock);
            }

            return result;
        }

        /// <summary>
        /// Clones the dlc for the given working context.
        /// </summary>
        /// <param name="workingContext">The working context to clone IDLC</param>
        /// <returns>
        /// the cloned IDLC
        /// </returns>
        protected override IDlc IDlcClone(IWorkingContext workingContext)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            // The working context is stored on the clone as well as being attached to the
            // clone.
            var clonedObj = new WelratorPlusBlockCompiler();
            clonedObj.WorkingContext = workingContext;

            ((IDlc)clonedObj).Attach(workingContext);

            return clonedObj;
        }

        /// <summary>
        /// Gets working context of block compiler.
        /// </summary>
        /// <returns></returns>
        protected override IWorkingContext IDlcGetWorkingContext()
        {
            return WorkingContext ?? (WorkingContext = CodeBlock.GetWorkingContext());
        }

        /// <summary>
        /// Expands the statement list.
        /// </summary>
        protected virtual bool ExpandStatementList(List<IBaseStatement> codeblockStatements)
        {
            // The exit code has to be worked out from the unexpanded statements, before expansion
            // adds calls and other code at the end. It is appended only after expansion and
            // allocation.
            var exitStatements = GetBlockExitCode(codeblockStatements);

            // Fire an event to tell that compilation of the source has finished
            FireCommand(
                "IECPL.BlockLogic.CodeBlock.SourceCompiled",
                codeblockStatements,
                true,
                false,
                true,
                true,
                false);

            var expand = new PlusExpand(
                CodeBlock,
                IdentManager,
                null,
                AddNumberChangeBlockingIdent);

            // Expand nested statements:
            // (FCs; FBs; fb-in-net marker; UDTs; address operations...)
            var expOk = expand.ExpandStatements(codeblockStatements);

            // Allocate virtual variables:
            // (virtual memory variables -> actual variables)
            if (expOk)
            {
                // Virtual idents are allocated only when expansion succeeded. ExpandedList and
                // PenaltyBytes are taken over either way.
                expOk = AllocateVirtualIdents(expand.ExpandedList);
            }

            // Finally, the expanded statements are ready
            ExpandedList = expand.ExpandedList;
            PenaltyBytes = expand.PenaltyBytes;

            if (ExpandedList != null && exitStatements != null && exitStatements.Length > 0)
            {
                ExpandedList.AddRange(exitStatements);
            }

            return expOk;
        }

        /// <summary>
        /// In brivobex networks queries are allowed for the next label to be generated. To able to make such queries, the complete
        /// list of labels and labellines is needed in advance. Therefore this list of labels and labellines in stl networks is
        /// generated in advance in this procedure. This need to be done only once for each block.
        /// </summary>
        /// <param name="compileUnits">the compile units of the block</param>
        protected virtual bool CollectLabelsInStlNetworks(ICompileUnitCollection compileUnits)
        {
            return true;
        }

        /// <summary>
        /// Compiles compile unit.
        /// </summary>
        /// <param name="compileUnits">The compile unit collection</param>
        /// <param name="codeblockStatements">The statement list to append to</param>
        /// <returns>
        /// true if compile succeeded.
        /// </returns>
        protected virtual bool CompileNetworks(ICompileUnitCollection compileUnits, List<IBaseStatement> codeblockStatements)
        {
            // check, if there is anything to compile (otherwise return succeeded)
            if (compileUnits == null)
            {
                throw new ArgumentNullException(nameof(compileUnits));
            }

            if (codeblockStatements == null)
            {
                throw new ArgumentNullException(nameof(codeblockStatements));
            }

            var plusCodeBlock = (IPlusCodeBlock)CodeBlock;
            // STL block information is created for every block except pure BRIVOBEX blocks. The
            // mixed-network check in the loop below reads it, and only an STL network can set
            // lastStlNetwork there.
            if (CodeBlock.Language != ProgrammingLanguage.BRIVOBEX)
            {
                m_StlBlockInformation = new StlBlockInformation(plusCodeBlock, m_HasStlNetworks);
                CompileContext.AddService<IStlBlockInformation>(m_StlBlockInformation);
            }

            // indicates if all units could be compiled
            var compilationSucceeded = true;
            var hasFeedback = false;
            m_LastNonEmptyCompileUnit = -1;

            var jumpManager = CompileContext.GetService<IJumpsInOutBooleanExpressionManager>();
            if (jumpManager == null)
            {
                jumpManager = JumpsInOutBooleanExpressionManager.Create(plusCodeBlock);
                CompileContext.AddService(jumpManager);
            }

            // Add Context to JumpManager.
            foreach (var compileUnit in compileUnits)
            {
                // The jump manager is given every network's statements before any network is
                // compiled, so jumps into a later network can be resolved while earlier ones are
                // being compiled.
                jumpManager.AddStatementsToRefId(compileUnit.RefID, compileUnit.GetAwlCompiler().StatementArray);
            }

            ICompileUnit lastStlNetwork = null;

            // 1. Insert JumpAddOnEntry if applicable
            // (a) Loop on all blocks
            var prologList = Prolog(compileUnits);
            codeblockStatements.AddRange(prologList);

            for (var networkIndex = 0; networkIndex < compileUnits.Count; ++networkIndex)
            {
                try
                {
                    // get next compile unit
                    var unit = (ICompileUnitInternal)compileUnits[networkIndex];

                    jumpManager.AddCompileUnit(unit);

                    // check if we have a non-stl network after an stl network
                    // and the last stl network ends with an open bracket followed by an or operation
                    // then the or will interpret result of the following code with the result of previous boolean expression in stl
                    if (lastStlNetwork != null
                        && unit.ProgrammingLanguage != ProgrammingLanguage.STL
                        && m_StlBlockInformation.STLNetworkEndsWithOpenAndBeforeOR)
                    {
                        lastStlNetwork.LogMessage(
                            "FeedbackBlocklogic",
                            BlockLogicErrorConverter.GetString(BlockLogicError.BL_BOOLEXPRESSIONS_MIXED_OPERATION_AND_ORDER),
                            DisplayStrategy.Default,
                            lastStlNetwork.RefID,
                            lastStlNetwork.RefID);

                        hasFeedback = true;
                        continue;
                    }

                    // compile it. collect statements in list
                    var compiler = unit.GetPlusCompiler();
                    // compilationSucceeded is sticky: once one network fails it stays false, and
                    // the following check then leaves the loop.
                    compilationSucceeded &= unit.Compile();

                    int statementCount = compiler.StatementCount;

                    // The index is recorded before the failure check, so a failing network that
                    // still produced statements can become the target of the epilog's last-network
                    // flag.
                    if (statementCount > 0)
                    {
                        m_LastNonEmptyCompileUnit = networkIndex;
                    }

                    // break, if fatal errors
                    if (!compilationSucceeded)
                    {
                        break;
                    }

                    var statementListCompiler = unit.GetCompiler() as BaseStatementListCompiler;
                    var statements = statementListCompiler.StatementArray.ToArray();

                    // The statements are copied out before ClearStatements, because the clear
                    // empties the compiler's own list.
                    codeblockStatements.AddRange(statements);

                    // clear list properly
                    statementListCompiler.ClearStatements();

                    if (unit.ProgrammingLanguage == ProgrammingLanguage.STL)
                    {
                        // Only an STL network that compiled successfully is remembered, so the
                        // open-bracket check above looks at the most recent such network.
                        lastStlNetwork = unit;
                    }
                }
                catch (NotImplementedException)
                {
                    // A NotImplementedException from a known network is turned into a compile
                    // error for that network and stops the loop. If the unit at that index is
                    // null, the loop simply moves on. Outside the collection's range the exception
                    // is rethrown.
                    if (compileUnits != null && compileUnits.Count > networkIndex)
                    {
                        var failedUnit = compileUnits[networkIndex];
                        if (failedUnit == null)
                        {
                            continue;
                        }

                        failedUnit.LogMessage(
                            "FeedbackBlocklogic",
                            "BL_COMPILE_FAILED",
                            DisplayStrategy.Default,
                            0,
                            null);
                        compilationSucceeded = false;
                        break;
                    }

                    throw;
                }
            }

            ////  INSERT JUMP MARK AFTER BLOCK   ////

            // check, if a jump_add-on_exit would exist
            if (m_LastNonEmptyCompileUnit > -1)
            {
                // Insert at the end of the block
                List<IBaseStatement> epilogList = Epilog(compileUnits, m_LastNonEmptyCompileUnit);
                codeblockStatements.AddRange(epilogList);
            }

            // Check for too many jumps.
            bool isPlcSupportingJumpChecks = GetLanguageLevel() >= 5;
            if (isPlcSupportingJumpChecks && CodeBlock != null)
            {
                var jumpEvaluator = new JumpsAllowedEvaluator(new BlockCheckErrorLogger(CodeBlock));
                compilationSucceeded &= jumpEvaluator.EvaluateJumps(jumpManager);
            }

            if (hasFeedback)
            {
                return false;
            }

            return compilationSucceeded;
        }

        /// <summary>
        /// Checks or and sets life time at block end.
        /// </summary>
        protected virtual void CheckOrAndSetLifeTimeAtBlockEnd(List<IBaseStatement> codeblockStatements)
        {
            if (codeblockStatements == null)
            {
                throw new ArgumentNullException(nameof(codeblockStatements));
            }

            var blockInformations = m_StlBlockInformation;

            // a parse is necessary only when there is any ; because it is in this case that we handle the OR operation (SEMI) here!
            // we add this statement only when an or was created in the STL network, we check that with the property ORinProgress!
            if ((m_StlBlockInformation != null) && blockInformations.CurrentBracketStack.ORinProgress && codeblockStatements.Count > 0)
            {
                IPlusStatement statement = (IPlusStatement)codeblockStatements[codeblockStatements.Count - 1];
                statement.AddEndLifetime(blockInformations.CurrentBracketStack.OR);
            }
        }

        /// <summary>
        /// Method to do necessary procedures before compiling the networks.
        /// Including generating the complete label and label line list of the block.
        /// </summary>
        /// <returns>returns FALSE if error occured</returns>
        protected override bool ProceduresBeforeCompileNetworks()
        {
            if (!PreCompile())
            {
                return false;
            }

            if (!CollectLabelsInStlNetworks(CodeBlock.CompileUnits))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Compiles the block and returns the resulting statement list.
        /// </summary>
        protected override bool CompileNetworks(out List<IBaseStatement> codeblockStatements)
        {
            codeblockStatements = new List<IBaseStatement>();

            bool compilationSucceeded = CompileNetworks(CodeBlock.CompileUnits, codeblockStatements);

            CheckOrAndSetLifeTimeAtBlockEnd(codeblockStatements);

            return compilationSucceeded;
        }

        /// <summary>
        /// Expands the statements.
        /// </summary>
        protected override bool Expand(List<IBaseStatement> codeblockStatements)
        {
            try
            {
                var expOk = ExpandStatementList(codeblockStatements);

                return expOk;
            }
            catch (PlusExpandException)
            {
                this.CodeBlock?.FeedbackContext?.Log(
                                                        "FeedbackBlocklogic",
                                                        "BL_COMPILE",
                                                        DisplayStrategy.Default,
                                                        null);
            }
            catch (LStackExceededExpectedException e)
            {
                // The location comes from the UID and network ID carried by the exception, so the
                // message points at the statement that went over the local stack.
                var location = this.GetLocationNavigator(e.UID, e.NetID);
                var msgParams = new MessageCellParameters(location, e.Parameters.ToArray());

                this.CodeBlock?.FeedbackContext?.Log(
                                                        "FeedbackBlocklogic",
                                                        e.MessageId,
                                                        DisplayStrategy.Default,
                                                        msgParams);
            }
            catch (OutOfNativeResoucesException)
            {
                // Without a feedback context the resource error cannot be reported, so it is
                // rethrown instead of being turned into a plain false.
                if (this.CodeBlock?.FeedbackContext == null)
                {
                    throw;
                }

                this.CodeBlock.FeedbackContext.Log(
                                                   "FeedbackBlocklogic",
                                                   "BL_RESOURCE_INSUFFICIENCY",
                                                   DisplayStrategy.Default,
                                                   null);
            }

            return false;
        }

        /// <summary>
        /// Updates the block.
        /// </summary>
        protected override bool Update(bool updateDependencies)
        {
            bool success = true;

            this.GenerateBlockInterface();
            var compileResult = this.BlockInterface.Compile(updateDependencies);

            ProDiagUpdateService.UpdateSupervisionContainerIdentManager(this.CodeBlock);

            // Check if any adaption needed
            var targetIdentModified = IdentManager.CheckIdentsForMake(false);
            IdentManager.DoPreCompileProcedures(); // ProSys 45852

            IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged;
            // With no modified target idents, nothing has to be adapted. The empty dictionary
            // makes every compile unit be updated with an empty change list.
            if (targetIdentModified.Count == 0 == true)
            {
                originIdentsChanged = new PEDictionary<int, List<OperandUpdateInfo>>();
                IdentManager.ResetCrossTargetCopyFlagAfterCompile();
            }
            else
            {
                // Adapt changed idents
                originIdentsChanged = IdentManager.AdaptIdents(targetIdentModified);

                if (originIdentsChanged.Count > 0)
                {
                    // Any adapted ident resets the permanent timestamp to default(DateTime).
                    this.CodeBlock.TimeStamps.Set(TimestampType.Permanent, default(DateTime));
                }

                // if the idents of the block interface changed, update the declaration table
                if (originIdentsChanged.TryGetValue(0, out var interfaceIdentChanges))
                {
                    if (BlockInterface.AdaptIdents(interfaceIdentChanges))
                    {
                        // after the change of the block interface compile it again
                        compileResult = BlockInterface.Compile(false);

                        // Check if any adaption needed
                        targetIdentModified = IdentManager.CheckIdentsForMake(false);
                        if (targetIdentModified.Count > 0)
                        {
                            // Adapt changed idents
                            var originIdentsChanged2 = IdentManager.AdaptIdents(targetIdentModified);
                            if (originIdentsChanged2.Count > 0)
                            {
                                // Changes from the second adaption are merged with the first, so
                                // compile units see both.
                                originIdentsChanged = SimaticBlockCompilerBase.MergeOperandUpdateInfosAfterAdaption(originIdentsChanged, originIdentsChanged2);
                            }
                        }
                    }
                    else
                    {
                        compileResult = BlockInterface.Compile(false);
                    }
                }
            }

            // add all messages to feedbackManager
            if (compileResult.Messages.Count > 0)
            {
                compileResult.Messages.AddTo(this.CodeBlock.FeedbackContext);
                success = !compileResult.HasErrors;
            }

            success &= UpdateCompileUnits(updateDependencies, originIdentsChanged);

            if (success)
            {
                // The interface data is only written when the block has a Plus loadable binary.
                // Otherwise the update fails even though everything before it succeeded.
                if (this.CodeBlock.GetOrCreateLoadableBinary() is IPlusLoadableBinary compilationResult)
                {
                    compilationResult.SetOmspStructData(compileResult.OMSp);
                    this.CodeBlock.SetExpandoDataRaw("OMSpTypeInfoDownloadKeys", compileResult.OMSpTypeInfoDownloadKeys);
                }
                else
                {
                    return false;
                }
            }

            return success;
        }

        protected override void CleanAfterUpdate()
        {
            IdentManager.Purge();
        }

        protected virtual bool UpdateCompileUnits(bool updateDependencies, IDictionary<int, List<OperandUpdateInfo>> originIdentsChanged)
        {
            bool success = true;
            var emptySpan = new OperandUpdateInfo[0];
            if (originIdentsChanged == null)
            {
                throw new ArgumentNullException(nameof(originIdentsChanged));
            }

            foreach (var compileUnit in CodeBlock.CompileUnits)
            {
                // A unit with changed idents sets the permanent timestamp when only local symbols
                // changed, and the offline timestamp otherwise. Units without changes are still
                // updated, with an empty array.
                if (originIdentsChanged.TryGetValue(compileUnit.RefID, out var idents))
                {
                    if (!compileUnit.UpdateMake(idents.ToArray(), updateDependencies))
                    {
                        success = false;
                    }

                    TimestampType timestampType = BlockCompileSupport.IsOnlyLocalSymbolChange(idents)
                        ? TimestampType.Permanent
                        : TimestampType.Offline;

                    CodeBlock.TimeStamps.Set(timestampType, default(DateTime));
                }
                else if (!compileUnit.UpdateMake(emptySpan, updateDependencies))
                {
                    success = false;
                }
            }

            return success;
        }

        protected virtual void GenerateBlockInterface()
        {
            ////Empty as in PLus functionblocks generate their interface later
        }

        /// <summary>
        /// Provide specific code that must be executed at the end of the stl/plus compiled block, even if the block is empty
        /// </summary>
        private PlusStatement[] GetBlockExitCode(List<IBaseStatement> codeblockStatements)
        {
            IPlusStatement lastStatement = null;

            if (codeblockStatements.Count > 0)
            {
                // Walks backwards from the end, skipping CALL, CALL_FB and NOP statements and
                // entries that are not IPlusStatement, so the exit decision is based on the last
                // statement that can end control flow. The loop stops at the first match; if every
                // entry is skipped, lastStatement keeps the last one examined (a call or NOP) or
                // stays null.
                for (var inx = codeblockStatements.Count - 1; inx >= 0 && (lastStatement == null || lastStatement.Operation == PlusOperator.CALL || lastStatement.Operation == PlusOperator.CALL_FB || lastStatement.Operation == PlusOperator.NOP); inx--)
                {
                    lastStatement = codeblockStatements[inx] as IPlusStatement;
                }
            }

            // The block counts as ending in STL when the block language is STL or the last network
            // that produced statements is STL. With m_LastNonEmptyCompileUnit at -1 (no statements
            // at all) only the block language decides.
            var endsWithStl = CodeBlock.Language == ProgrammingLanguage.STL || (m_LastNonEmptyCompileUnit >= 0 && CodeBlock.CompileUnits[m_LastNonEmptyCompileUnit].ProgrammingLanguage == ProgrammingLanguage.STL);

            var validLastStmt = true;

            if (lastStatement != null)
            {
                // A conditional last statement never stops the exit code from being appended,
                // because the condition may be false at run time and execution would then fall
                // through.
                if (lastStatement.Cond)
                {
                    // if the last statement is a conditional leave outside of STL, it is made unconditional
                    if (!endsWithStl && lastStatement.Operation == PlusOperator.LEAVE)
                    {
                        // This mutates the statement already in the list. The LEAVE now always
                        // runs, so no further exit code is appended after it.
                        lastStatement.Cond = false;
                        validLastStmt = false;
                    }
                    else
                    {
                        validLastStmt = true;
                    }
                }
                else
                {
                    // An unconditional LEAVE, RET or JMP_BID already ends the block, so appending
                    // exit code would only add unreachable statements. Other unconditional
                    // statements still get the exit code.
                    if (lastStatement.Operation == PlusOperator.LEAVE || lastStatement.Operation == PlusOperator.RET || lastStatement.Operation == PlusOperator.JMP_BID)
                    {
                        validLastStmt = false;
                    }
                }
            }

            PlusStatement ret = null;
            PlusStatement setBidTrue = null;
            PlusStatement setBie = null;

            // if the block does not already end with an exit, add the exit code
            if (validLastStmt)
            {
                if (endsWithStl)
                {
                    // the BIE is set to 1 (true) before returning
                    var trueLocation = IdentManager.IdentFactory.CreateNativeIdent(Location.BOOL, OperandScope.Vbvp, 0x8);

                    setBie = new PlusStatement(PlusOperator.SET);

                    // this statement should be kept during low DOB
                    setBie.UId = s_BlindUid;
                    setBie.SetOperand(0, 0, trueLocation);
                }
                else
                {
                    // otherwise the code will select the correct bie
                    // and unconditionally return
                    setBidTrue = new PlusStatement(PlusOperator.JMP_BIE);

                    // this statement should be kept during low DOB
                    setBidTrue.UId = s_BlindUid;
                }

                // RET is used only when the block is an IPlusCodeBlock and also reports IsGlobal;
                // every other block ends with LEAVE.
                if (CodeBlock is IPlusCodeBlock && ((ICodeBlockInternal)CodeBlock).IsGlobal)
                {
                    ret = new PlusStatement(PlusOperator.RET); // global blocks
                }
                else
                {
                    ret = new PlusStatement(PlusOperator.LEAVE);  // local blocks
                }

                ret.UId = s_BlindUid;
            }

            // Output order is fixed: the BIE set (STL case) or the JMP_BIE (non-STL case), then
            // the return. At most one of the first two is ever created, so the array holds zero or
            // two statements.
            var exitStatements = new List<PlusStatement>();

            if (setBie != null)
            {
                exitStatements.Add(setBie);
            }

            if (setBidTrue != null)
            {
                exitStatements.Add(setBidTrue);
            }

            if (ret != null)
            {
                exitStatements.Add(ret);
            }

            return exitStatements.ToArray();
        }

        #region ######### JumpAddOn

        /// <summary>
        /// Enter position.
        /// </summary>
        private static List<IBaseStatement> Prolog(ICompileUnitCollection compileUnits)
        {
            var prologList = new List<IBaseStatement>();
            var languageDoneList = new List<ProgrammingLanguage>();

            // The prolog of each language is added once.
            foreach (ICompileUnit compileUnit in compileUnits)
            {
                // Each language's prolog is added once, in the order in which the language first
                // shows up among the networks.
                if (!languageDoneList.Contains(compileUnit.ProgrammingLanguage))
                {
                    languageDoneList.Add(compileUnit.ProgrammingLanguage);
                    var unitCompiler = compileUnit.GetUnitCompiler() as IUnitCompilerPlusExtension;

                    // Add Prolog list.
                    prologList.AddRange(unitCompiler?.Prolog() ?? new List<IBaseStatement>());
                }
            }

            return prologList;
        }

        /// <summary>
        /// Exit position.
        /// </summary>
        private static List<IBaseStatement> Epilog(ICompileUnitCollection compileUnits, int lastNotEmptyCompilerUnit)
        {
            var epilogList = new List<IBaseStatement>();
            var languageDoneList = new List<ProgrammingLanguage>();

            // The epilogs are collected from the last network back to the first. For each language
            // the last network producing a non-empty epilog is used, and only that network's
            // epilog gets isLast true when its index is the last non-empty one. A language whose
            // epilog is empty is tried again on earlier networks.
            for (int networkIndex = compileUnits.Count - 1; networkIndex >= 0; --networkIndex)
            {
                var compileUnit = compileUnits[networkIndex];
                if (!languageDoneList.Contains(compileUnit.ProgrammingLanguage))
                {
                    var unitCompiler = compileUnit.GetUnitCompiler() as IUnitCompilerPlusExtension;
                    List<IBaseStatement> locEpilog = unitCompiler?.Epilog(networkIndex == lastNotEmptyCompilerUnit);
                    if ((locEpilog != null) && (locEpilog.Count > 0))
                    {
                        epilogList.AddRange(locEpilog);

                        languageDoneList.Add(compileUnit.ProgrammingLanguage);
                    }
                }
            }

            return epilogList;
        }

        #endregion ######### JumpAddOn
    }
}
