/*
 * Runs the classic failsafe compile and check for a controller behind the ICompile interface. Init
 * stores the feedback context, the message path factory, the message parent and the selected
 * objects. Compile then fetches the failsafe program for the compile ID and forces every message
 * class into the message list. Inside an activated classifier cache, it dispatches by compile
 * state to a single-block check, a driver delta compile or a full compile with postprocessing.
 * Afterwards it increments the compile count, resumes notifications, logs a ready message, writes
 * the changelog and restores the message settings. The stored state comes from Init, so Init has
 * to run before Compile, and Dispose ends the run by firing the compile-finished event and
 * clearing that state.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback.Resources;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
using Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping;
using Siemens.Welrator.Safety.Interface.TypeConverter;
using System;
using System.Collections.Generic;
using System.Linq;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Classic
{
    /// <summary>
    /// This class encapsulates the classic implementation of the failsafe compile and the failsafe check.
    /// </summary>
    internal class F_BlockConsistencyService : F_BlockConsistencyServiceBase, ICompile, IF_BlockConsistencyService
    {
        #region private fields

        /// <summary>
        /// Core object that the message navigator points to. Init takes it from the compile data.
        /// When no parent message cell is passed, Compile replaces it with the controller's core
        /// object, or with the controller's failsafe info core object when one exists. Dispose
        /// clears it.
        /// </summary>
        private ICoreObject m_ParentForMessages;

        /// <summary>
        /// Feedback context taken from the message path factory in Init. It keeps its previous
        /// value when Init gets no factory or the factory has no context, and Dispose clears it.
        /// </summary>
        private IFeedbackContext m_CompileFeedbackContext;

        /// <summary>
        /// Error count written by the last DoConsistencyCheck through the out parameter of the
        /// program check; any value above zero fails that check.
        /// </summary>
        int m_CheckErrCount = 0;

        /// <summary>
        /// Warning count of the last check; it is stored but never decides whether the check
        /// passes.
        /// </summary>
        int m_CheckWarnCount = 0;

        /// <summary>
        /// Set only by Init when a factory is given; Compile uses it to build a message cell for
        /// the controller when no parent cell was passed.
        /// </summary>
        private IMessagePathFactory m_MessagePathFactory;

        #endregion

        #region private properties
        /// <summary>
        /// The changelistener object factory.
        /// </summary>
        private IChangeListenerBlFactory ChangeListenerBlFactory { get; }

        /// <summary>
        /// Both properties are resolved on every access, so the changelog service is looked up from
        /// the log service each time WriteFChangelogEntry runs.
        /// </summary>
        private IFailsafeLogService FailsafeLogService => BlockConsistencyServiceDependencies.FailsafeLogService;
        private IChangelogServiceProvider ChangelogService => FailsafeLogService.GetService<IChangelogServiceProvider>();

        #endregion

        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="F_BlockConsistencyService"/> class.
        /// </summary>
        /// <param name="consistencyServiceDependencies">The service's dependencies.</param>
        public F_BlockConsistencyService(IBlockConsistencyServiceDependencies consistencyServiceDependencies) :
            base(consistencyServiceDependencies)
        {
            this.ChangeListenerBlFactory = consistencyServiceDependencies.ChangeListenerBlFactory;
        }
        #endregion

        #region public and protected methods

        /// <summary>
        /// Ends a compile run. The compile-finished event is fired first, while the selected
        /// compile objects are still set. Only then are the feedback context, the message parent
        /// and the selection cleared before the base disposal.
        /// </summary>
        void ICompile.Dispose(int id)
        {
            FireCompileFinishedEvent();
            m_CompileFeedbackContext = null;
            m_ParentForMessages = null;

            SelectedCompileObjects = null;
            Dispose();
        }

        /// <summary>
        /// Compiles the finsafe program contained in the compile object with the given ID.
        /// </summary>
        /// <param name="id">The ID of the compile object containing the FC</param>
        /// <param name="parentMessageCell">Forwarded to base for FB Check</param>
        /// <returns>Indicating if the compile was successfull.</returns>
        protected virtual CompileReturnValue Compile(int id, IMessageCell parentMessageCell)
        {
            // Starts pessimistic: any path that does not set a result explicitly reports that the
            // safety program needs a recompile.
            CompileReturnValue compile_result = CompileReturnValue.SafetyNeedsRecompile;
            IMessageCell failsafe_messagecell = null;

            bool sth_wrong_found = true;
            bool fmessage_default = true;
            bool wmessage_default = true;
            bool imessage_default = true;

            // The four message-class flags of the feedback context are saved here and forced to
            // true for the whole compile, so every class reaches the message list. They are
            // restored at the end of the method; the error-class flag is kept in sth_wrong_found.
            IFeedbackContext feedback = m_CompileFeedbackContext;
            if (feedback != null)
            {
                fmessage_default = feedback.GetShallAddToMessageList(MessageClass.FailsafeMessage);
                wmessage_default = feedback.GetShallAddToMessageList(MessageClass.WarningMessage);
                imessage_default = feedback.GetShallAddToMessageList(MessageClass.InformationMessage);
                sth_wrong_found = feedback.GetShallAddToMessageList(MessageClass.ErrorMessage);

                feedback.SetShallAddToMessageList(MessageClass.FailsafeMessage, true);
                feedback.SetShallAddToMessageList(MessageClass.WarningMessage, true);
                feedback.SetShallAddToMessageList(MessageClass.InformationMessage, true);
                feedback.SetShallAddToMessageList(MessageClass.ErrorMessage, true);
            }

            Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
            // When there is no program for this ID, the else branch below runs instead; it only
            // checks whether a recompile is still needed.
            GetFailsafeProgram(id, out prog);
            if (prog != null)
            {
                if (parentMessageCell == null)
                {
                    //only if nothing was passed to this function from the Hwcn Communicator Tia, done in Context Menu - Siemens.Automation.HardwareSystemEditor.CommonConfigEditor.UI
                    var cpu = prog.GetControllerTarget();
                    ICoreObject failsafeInfoCore = cpu.CpuModel.FailsafeInfoCore;

                    //need to remember the original parent object for writing after compile
                    m_ParentForMessages = (cpu as IFObject).ExtractEncapsulatedCoreObject();

                    // The cell is built from the controller's core object before
                    // m_ParentForMessages may be replaced by the failsafe info core, so the cell
                    // and the navigator target can be different objects.
                    parentMessageCell = m_MessagePathFactory.GetMessageCell(m_ParentForMessages);
                    if (failsafeInfoCore != null)
                    {
                        m_ParentForMessages = failsafeInfoCore;
                    }
                }
                // CreateFeedbackSubcell logs a compile hint under the parent cell and returns that
                // hint cell, or the parent cell itself when logging returns null. All later
                // messages of this compile go into it.
                failsafe_messagecell = CreateFeedbackSubcell(parentMessageCell, prog, out feedback);

                // Without access the compile is skipped and a warning that the action stopped is
                // logged instead; compile_result stays SafetyNeedsRecompile.
                if (CheckAccess(id))
                {
                    try
                    {
                        // The classifier cache is active only while DoCompile runs. The finally
                        // block increments the compile count, resumes signature and access
                        // notifications and deactivates the cache even when DoCompile throws.
                        FailsafeClassifierCache.Activate();
                        compile_result = DoCompile(prog, id, failsafe_messagecell, feedback);
                    }
                    finally
                    {
                        FailsafeChange4Event(prog);
                        EnableSignatureNotifications(prog.GetControllerTarget());
                        FailsafeClassifierCache.Deactivate();
                    }

                    // Errors are counted from the parent cell rather than from the subcell; the
                    // post compile step runs only when that count is zero.
                    FailsafeErrorInformation info = new FailsafeErrorInformation(parentMessageCell);
                    if (info.ErrorCount == 0)
                    {
                        SplPostCompile(prog.GetControllerTarget(), feedback);
                    }
                }
                else if (feedback != null)
                {
                    MultiLanguageString headline = new MultiLanguageString(FeedbackFCompiler.S7FCO_HINT_FCOMPILE, typeof(FeedbackFCompiler));
                    this.ProgressBar.ActionInfo = headline.ToString();
                    MessageCellParameters parameters = new MessageCellParameters(null, headline.ToString());
                    feedback.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7F_WARN_ACTION_STOPPED_FACCESS,
                                 DisplayStrategy.DisplayOnce, parameters);
                }

                // The ready message is logged for every program, whether it was compiled or
                // stopped for lack of access, and it carries the formatted safety program version.
                LogReadyMessage(failsafe_messagecell, feedback, compile_result, prog.GetControllerTarget());

                this.ProgressBar.ActionInfo = " ";
                // The program object is disposed here; its entry for the ID is removed later by
                // RemoveFailsafeProgram.
                prog.Dispose();
            }
            else
            {
                // Without a program, the result is SafetyDoesNotNeedRecompile with one exception.
                // When the selected CPU's program is not in NeedsRecompile state but its global DB
                // block is not consistent, a UDT recompile error is logged and
                // SafetyNeedsRecompile is returned.
                compile_result = CompileReturnValue.SafetyDoesNotNeedRecompile;
                if (SelectedCompileObjects.Count > 0)
                {
                    IFCpu cpu = GetCpu(SelectedCompileObjects);
                    if (cpu != null && cpu.IsValid)
                    {
                        FProgram prog2 = CompileFactory.CreateFailsafeProgram(cpu) as FProgram;
                        if (prog2.CompileState != FailsafeCompileState.NeedsRecompile)
                        {
                            prog2.ReadGlobDB(false, false);
                            if (prog2.GlobDB.Block != null && prog2.GlobDB.Block.CompileState != ChangeState.Consistent)
                            {
                                feedback.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_ERR_RECOMPILE_NEEDED_FOR_UDT, DisplayStrategy.DisplayOnce);
                                compile_result = CompileReturnValue.SafetyNeedsRecompile;
                            }
                        }
                        prog2.Dispose();
                    }
                }
            }

            // Any result other than SafetyDoesNotNeedRecompile advances the bar by 400 here. A
            // successful full compile instead advances it by 700 within its own steps, seven steps
            // of 100 each.
            if (compile_result != CompileReturnValue.SafetyDoesNotNeedRecompile)
            {
                this.StepProgress(this.ProgressBar, 400);
            }

            // These cleanup steps run on every path, with or without a program; prog == null tells
            // the changelog that nothing was compiled.
            this.WriteFChangelogEntry(prog == null);
            this.RemoveFailsafeProgram(id);
            RemoveChangedFModulesFromCommand();

            if (feedback != null)
            {
                feedback.SetShallAddToMessageList(MessageClass.FailsafeMessage, fmessage_default);
                feedback.SetShallAddToMessageList(MessageClass.WarningMessage, wmessage_default);
                feedback.SetShallAddToMessageList(MessageClass.InformationMessage, imessage_default);
                feedback.SetShallAddToMessageList(MessageClass.ErrorMessage, sth_wrong_found);
            }

            return compile_result;
        }

        /// <summary>
        /// Dispatches on the program's compile state. NeedsRecompile runs only the block check and
        /// returns at once, so neither the compilation infos nor the used objects are updated.
        /// DeltaForDriver and every other state update the compile infos and, unless the result is
        /// SafetyNeedsRecompile, store the used objects. A program that is not an
        /// IFailsafeInternProgram yields SafetyNeedsRecompile.
        /// </summary>
        private CompileReturnValue DoCompile(IFailsafeProgram prog, int id,
                                             IMessageCell cell, IFeedbackContext feedback)
        {
            var returnvalue = CompileReturnValue.SafetyNeedsRecompile;
            var myProg = prog as IFailsafeInternProgram;
            if (myProg != null)
            {
                switch (myProg.CompileState)
                {
                    case FailsafeCompileState.NeedsRecompile:
                        {
                            returnvalue = DoBlockCompile(id, cell, feedback);
                            return returnvalue;
                        }
                    case FailsafeCompileState.DeltaForDriver:
                        {
                            returnvalue = DoDriverDeltaCompile(id, cell, feedback);
                            break;
                        }
                    default:
                        {
                            returnvalue = DoFullCompile(id, cell, feedback);
                            break;
                        }
                }

                //update Compile Count of failsafe program
                myProg.UpdateCompilationInfos();
                if (returnvalue != CompileReturnValue.SafetyNeedsRecompile)
                {
                    //Store used objects after succesful compile
                    StoreUsedObjects(myProg);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Maps the delta compile's bool onto the result enum and steps the progress bar by 100
        /// only on success.
        /// </summary>
        private CompileReturnValue DoDriverDeltaCompile(int id, IMessageCell cell, IFeedbackContext feedback)
        {
            if (FailsafeDriverDeltaCompile(id, cell, feedback))
            {
                StepProgress(this.ProgressBar);
                return CompileReturnValue.SafetyDoesNotNeedRecompile;
            }
            return CompileReturnValue.SafetyNeedsRecompile;
        }

        /// <summary>
        /// A full compile is the compile followed by postprocessing. The program is fetched again
        /// by ID for the postprocessing, and a missing program or a failed postprocessing reports
        /// SafetyNeedsRecompile.
        /// </summary>
        private CompileReturnValue DoFullCompile(int id, IMessageCell cell, IFeedbackContext feedback)
        {
            if (FailsafeCompile(id, cell, feedback))
            {
                StepProgress(this.ProgressBar);
                Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
                GetFailsafeProgram(id, out prog);
                if (prog != null && FailsafePostprocessing(prog, cell))
                {
                    return CompileReturnValue.SafetyDoesNotNeedRecompile;
                }
            }
            return CompileReturnValue.SafetyNeedsRecompile;
        }

        /// <summary>
        /// Same bool-to-result mapping as the delta compile, here for the single-block check.
        /// </summary>
        private CompileReturnValue DoBlockCompile(int id, IMessageCell cell, IFeedbackContext feedback)
        {
            if (FailsafeBlockCompile(id, cell, feedback))
            {
                StepProgress(this.ProgressBar);
                return CompileReturnValue.SafetyDoesNotNeedRecompile;
            }
            return CompileReturnValue.SafetyNeedsRecompile;
        }

        //having an IOfflineBlockBase argument allows the method to also be used in other context than a loop
        private bool IsBlockToBeCheckedSingle(
            IOfflineBlockBase blk,
            IFailsafeInternProgram myProg)
        {
            // Only DB, FLBDB and APPLICATION block types are checked one by one; every other type
            // returns false and is skipped by FailsafeBlockCompile.
            var x = myProg.GetS7FBlkType(blk);
            if ((x == FailsafeBlockType.DB) || (x == FailsafeBlockType.FLBDB) ||
                (x == FailsafeBlockType.APPLICATION))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches the proxies of every runtime group in order and returns the first F_ProxyBlock
        /// whose wrapped block has the same absolute name, or null if none matches. Names are
        /// compared as strings, so two blocks with equal absolute names are not told apart.
        /// </summary>
        private F_ProxyBlock GetProxyBlock(IFBlock block, IFailsafeInternProgram myProg)
        {
            foreach (IFailsafeRuntimegroup alg in myProg.Algs)
            {
                foreach (F_ProxyBlock proxyFsc in alg.Proxies.Values.OfType<F_ProxyBlock>())
                {
                    if (proxyFsc.Block.AbsoluteName == block.AbsoluteName)
                    {
                        return proxyFsc;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Called from the finally block of Compile, so the overall signature event and the access
        /// control notifications are resumed for the controller even after a failed compile.
        /// </summary>
        private void EnableSignatureNotifications(IFCpu controllerTarget)
        {
            if (ConsistencyCheckService != null)
            {
                (ConsistencyCheckService as Siemens.Welrator.Safety.Interface.ConsistencyCheckService.IOverallSignatureEvent).ResumeConsistencyChangedEvent(controllerTarget);
            }
            FailsafeAccessControlProviderService.ResumeNotifications(controllerTarget);
        }

        /// <summary>
        /// The summary counts come from the given subcell, so only messages under the compile hint
        /// cell affect the ready message.
        /// </summary>
        private void LogReadyMessage(IMessageCell subCell, IFeedbackContext feedback,
                                     CompileReturnValue compileSuccessfull,
                                     IFCpu fCpu)
        {

            FailsafeErrorInformation info = new FailsafeErrorInformation(subCell);
            info.LogReady(compileSuccessfull, feedback, this.ReleaseManagementService.GetSafetyProgramVersionFormatted(fCpu));
        }

        /// <summary>
        /// Creates the messagecell for the failsafe feedback.
        /// </summary>
        /// <param name="parentMessageCell">The message cell of the failsafe compile object (SCE_System/Failsafe)</param>
        /// <param name="prog">the failsafe program</param>
        /// <param name="feedback"></param>
        private IMessageCell CreateFeedbackSubcell(IMessageCell parentMessageCell,
                                                   Siemens.Welrator.Safety.Interface.IFailsafeProgram prog,
                                                   out IFeedbackContext feedback)
        {
            // The out parameter always receives the stored compile feedback context. The message
            // target is m_ParentForMessages when set, otherwise the compile object's core object.
            // With neither, the hint is logged without a navigator or name parameter.
            feedback = m_CompileFeedbackContext;
            ILocationNavigator locationNavigator = null;
            Object[] parameters = null;

            ICoreObject coreObject = null;
            if (m_ParentForMessages != null)
            {
                coreObject = m_ParentForMessages;
            }
            else if (MyCompileObject != null)
            {
                coreObject = MyCompileObject.ExtractEncapsulatedCoreObject();
            }

            if (coreObject != null)
            {
                // When the core object has no attributes, the navigator gets an empty name and the
                // message gets no parameters.
                string name = string.Empty;
                ICoreAttributes attributes = coreObject.GetCoreAttributes(true);
                if (attributes != null)
                {
                    parameters = new Object[1];
                    parameters[0] = name = attributes.Name;
                }

                ILocationNavigator innerLocationNavigator = new FailsafeLocationNavigator(name);
                // The navigator wraps an edit command for the target object, opened with
                // FailsafeLeaf.SourceExpert, and uses the name-based navigator as its inner
                // navigator.
                locationNavigator = new CommandLocationNavigator(prog.CreateEditCommand(coreObject, null, FailsafeLeaf.SourceExpert, null), innerLocationNavigator);
            }
            MessageCellParameters messageCellParameters = new MessageCellParameters(locationNavigator, parameters);

            IMessageCell subMessageCell = m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_HINT_COMPILE,
                                                                   DisplayStrategy.DisplayOnce, messageCellParameters, null, parentMessageCell);
            if (subMessageCell == null)
            {
                subMessageCell = parentMessageCell;
            }
            return subMessageCell;
        }

        /// <summary>
        /// Driver delta compile sequence: init, reread the compilation info, rebuild the used-block
        /// list, run the interface and parameter check, then recompile only the changed modules. A
        /// missing program counts as success and returns true.
        /// </summary>
        private bool FailsafeDriverDeltaCompile(int id, IMessageCell parentMessageCell, IFeedbackContext feedback)
        {
            Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
            GetFailsafeProgram(id, out prog);
            if (prog != null)
            {

                prog.Init(parentMessageCell, feedback, this, this.ProgressBar, false);
                prog.ReadCompilationInfo();

                var internProg = prog as IFailsafeInternProgram;
                UpdateUsedBlockListInProgram(internProg);

                if (!DoConsistencyCheck(prog, parentMessageCell, this.ProgressBar))
                {
                    return false;
                }
                // Post-processing and the program update run only when every changed module
                // compiled; a failing module makes this method return false.
                if (CompileChangedModuleInfos(prog))
                {
                    FailsafeDeltaCompilePostprocessing(prog);
                    if (internProg != null)
                    {
                        internProg.Update(this.ProgressBar);
                    }
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the block list of the controller's program block folder through a second program
        /// object. Every IFBlock marked as failsafe in its loadable binary is added to the given
        /// program's used blocks. A null block list adds nothing, and entries that are not IFBlock
        /// are ignored.
        /// </summary>
        private void UpdateUsedBlockListInProgram(IFailsafeInternProgram program)
        {
            IFolder blockFolder = program.GetControllerTarget().ProgamBlockFolder;
            var comParserBlockFolder =
                CompileFactory.CreateFailsafeProgram(blockFolder);
            var dict = comParserBlockFolder.GetBlockList();
            if (dict != null)
            {
                foreach (IFBlock blk in dict.Values.OfType<IFBlock>())
                {
                    if (CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary(blk, false))
                    {
                        program.AddUsedBlock(blk);
                    }
                }
            }
        }

        /// <summary>
        /// Handles each changed module with a user-relevant instance whose instance DB has a
        /// function block. It fills the library block parameter values, compiles the instance DB,
        /// restores its failsafe-in-loadable-binary flag, stores the new signature in the block
        /// info and adds the module's F-signature. The first failure returns false, and modules
        /// handled before it keep their changes; modules without an instance or a function block
        /// are skipped.
        /// </summary>
        private bool CompileChangedModuleInfos(IFailsafeProgram prog)
        {
            foreach (IClassicModule mod in GetChangedModulesFromCommand(0))
            {
                if (mod.HasUserRelevantInstance)
                {
                    IFInstanceDataBlock idb = (mod.UserRelevantInstance as ICoverConceptInstance).Block;
                    if ((idb != null) && idb.HasFunctionBlock)
                    {
                        // The FB is looked up in the program by the instance DB's function block
                        // number, and the module data info by the module's IDB number; either
                        // lookup may give null and is passed on as it is.
                        int bnr = idb.FunctionBlock.BlockNumber;
                        IFCodeBlock fb = prog.GetBlock(BlockClass.FB, bnr) as IFCodeBlock;
                        IFailsafeModuledataInfo filod = (prog as IFailsafeInternProgram).GetBgInfoByIDBNr(mod.Module.IDBNr);
                        long res = CompileFactory.CreateClassicDataBlockHelper().ProvideFLibBlkParamValues(fb, idb, prog, null, mod.Module, filod, null,
                            CompileFactory.LoadGlobalHwcnInfo(),CompileFactory.LoadSyntaxCheck());
                        // Any non-zero result from the parameter provision counts as a failure.
                        if (res != 0)
                        {
                            return false;
                        }

                        // The flag is read before CompileBlock and written back after it, so the
                        // instance DB keeps the flag value it had before compiling.
                        bool isFailsafe = CompileFactory.CreateClassicBlockHelper().GetFailsafeInLoadableBinary(idb, false);
                        if (!CompileFactory.CreateClassicBlockHelper().CompileBlock(idb, (prog as IFailsafeInternProgram).MakeArtifactsResetter))
                        {
                            return false;
                        }

                        CompileFactory.CreateClassicBlockHelper().SetFailsafeInLoadableBinary(idb, isFailsafe);
                        UpdateBlockInfo(idb);

                        // A module without data info skips the signature step but still counts as
                        // compiled.
                        if (filod != null)
                        {
                            if (!filod.AddFSignature("Signatures"))
                            {
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails when the program check itself returns false, when it reports any error, or when
        /// the message cell holds any error afterwards; warnings alone never fail it. Example: a
        /// check returning true with 0 errors and 3 warnings passes, unless an error is already
        /// logged under the cell.
        /// </summary>
        private bool DoConsistencyCheck(IFailsafeProgram prog, IMessageCell parentMessageCell,
            IDomainServiceProcessState progress)
        {
            // start the interface and parameter check
            if (!prog.Check(parentMessageCell, progress, BlockConsistencyServiceDependencies.FailsafeKnowHowFactory,
                FailsafeObjectFactory, out m_CheckErrCount, out m_CheckWarnCount))
            {
                return false;
            }

            var info = new FailsafeErrorInformation(parentMessageCell);
            if (m_CheckErrCount > 0 || info.ErrorCount > 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Converts the block's CRC string to a number with SignatureConverter and stores it as the
        /// MC7 signature in the block info. In the default unchecked context the UInt16 cast keeps
        /// only the low 16 bits, so a converted value of 0x12345 is stored as 0x2345.
        /// </summary>
        private void UpdateBlockInfo(Siemens.Welrator.Safety.Interface.FOM.IFDataBlock db)
        {
            Siemens.Welrator.Safety.Interface.FOM.IFailsafeBlockInfo blkInfo = db.BlockInfo;
            var converter = new SignatureConverter();
            var converted = (int)converter.ConvertFromString(this.GetCRC(db));
            blkInfo.BlockMC7Signature = (UInt16)converted;
        }

        /// <summary>
        /// Full compile sequence: user-break check, pre-compile steps, recreation of missing
        /// blocks, Init, consistency check, program compile and module signatures. Each step ends
        /// the compile with false when it fails. With a progress bar that is not stopping, it
        /// advances 300 steps; a missing program advances 700 steps and still returns true.
        /// </summary>
        private bool FailsafeCompile(int id, IMessageCell parentMessageCell, IFeedbackContext feedback)
        {
            Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
            GetFailsafeProgram(id, out prog);
            if (prog != null)
            {
                // A stop request on the progress bar is reported as a user break error and ends
                // the compile before any program step runs.
                if (this.ProgressBar != null)
                {
                    if (this.ProgressBar.ActualProcessState == ProcessState.Stopping)
                    {
                        m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_ERR_USER_BREAK, DisplayStrategy.DisplayOnce);
                        return false;
                    }
                    StepProgress(this.ProgressBar);
                }
                prog.PreCompileSteps();

                RecreateMissingBlocks(false);

                if (!prog.Init(parentMessageCell, feedback, this, this.ProgressBar, false))
                {
                    return false;
                }
                StepProgress(this.ProgressBar);

                if (!DoConsistencyCheck(prog, parentMessageCell, this.ProgressBar))
                {
                    return false;
                }
                StepProgress(this.ProgressBar);

                if (!prog.Compile(this, this.ProgressBar))
                {
                    return false;
                }

                if (!AddModuleSignatures(prog))
                {
                    return false;
                }
            }
            else
            {
                this.StepProgress(this.ProgressBar, 700);
            }

            return true;
        }

        /// <summary>
        /// Adds the F-signature to each module data info of an internal program and stops at the
        /// first failure; modules before it keep their signature. A non-internal program or an
        /// empty list returns true.
        /// </summary>
        private bool AddModuleSignatures(IFailsafeProgram prog)
        {
            var myProg = prog as IFailsafeInternProgram;
            if (myProg != null)
            {
                foreach (Siemens.Welrator.Safety.Interface.KnowHow.ModuleAddressMapping.IFailsafeModuledataInfo bgInfo in myProg.BgInfos)
                {
                    if (!bgInfo.AddFSignature("Signatures"))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Default step of 100; the larger jumps of 400 and 700 use the overload directly.
        /// </summary>
        private void StepProgress(IDomainServiceProcessState progress)
        {
            StepProgress(progress, 100);
        }

        /// <summary>
        /// A null progress object is ignored, so callers can pass ProgressBar without checking it.
        /// </summary>
        private void StepProgress(IDomainServiceProcessState progress, Int32 stepCount)
        {
            if (progress != null)
            {
                progress.IncreaseProgressValue(this, stepCount);
            }
        }

        /// <summary>
        /// Single-block check used when the program needs a recompile. Only a user break or a
        /// failed Init returns false. The outcome of the check itself goes into the message cell
        /// and does not change the return value, and a missing or non-internal program also returns
        /// true.
        /// </summary>
        private bool FailsafeBlockCompile(int id, IMessageCell parentMessageCell, IFeedbackContext feedback)
        {
            Siemens.Welrator.Safety.Interface.IFailsafeProgram prog;
            GetFailsafeProgram(id, out prog);
            var myProg = prog as IFailsafeInternProgram;
            if ((prog != null) && (myProg != null))
            {
                if (this.ProgressBar != null)
                {
                    if (this.ProgressBar.ActualProcessState == ProcessState.Stopping)
                    {
                        m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_ERR_USER_BREAK, DisplayStrategy.DisplayOnce);
                        return false;
                    }
                    StepProgress(this.ProgressBar);
                }

                if (!prog.Init(parentMessageCell, feedback, this, this.ProgressBar, false))
                {
                    return false;
                }

                FConsistencyCheck fConsistencyCheck = new FConsistencyCheck(prog, CompileFactory);
                IOfflineBlockBase errorBlock = null;
                // The block to check comes from the compile block object. Without one, or for a
                // block type that IsBlockToBeCheckedSingle rejects, nothing is checked.
                if (MyCompileBlockObject != null)
                {
                    errorBlock = FailsafeObjectFactory.Create<IOfflineBlockBase>(MyCompileBlockObject as IFObject);
                }
                if ((errorBlock != null) && IsBlockToBeCheckedSingle(errorBlock, myProg))
                {
                    if (errorBlock is IFDataBlock)
                    {
                        fConsistencyCheck.Check(errorBlock as IFDataBlock, parentMessageCell);
                    }
                    else if (errorBlock is IFCodeBlock)
                    {
                        // Code blocks are checked through their proxy in a runtime group. A code
                        // block without a proxy gets a warning only when the program does not use
                        // it; a used block without a proxy is passed over without a message.
                        F_ProxyBlock proxy = GetProxyBlock(errorBlock as IFBlock, myProg);
                        if (proxy != null)
                        {
                            fConsistencyCheck.Check(proxy, parentMessageCell, FailsafeObjectFactory);
                        }
                        else if (!myProg.IsBlockUsed(errorBlock))
                        {
                            m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_WARN_BLOCK_NOT_USED_NO_FCHECK,
                                         DisplayStrategy.DisplayOnce);
                        }
                    }
                    // in the standard OM case we don't have to call fBlkOriginOverlook.CheckBlockCombination() because we will check if there is
                    // interface or parameter which uses a fb, fc or udt and check if it is in use
                }

                // Advances 700 steps whether or not a block was checked. Together with the first
                // 100 and DoBlockCompile's 100, a run with a progress bar adds 900.
                this.StepProgress(this.ProgressBar, 700);
            }
            return true;
        }

        /// <summary>
        /// Delta postprocessing only frees the shadow blocks; unlike the full postprocessing, it
        /// neither deletes blocks nor recalculates signatures.
        /// </summary>
        private void FailsafeDeltaCompilePostprocessing(IFailsafeProgram prog)
        {
            var myProg = prog as IFailsafeInternProgram;
            if (myProg != null)
            {
                // free internal lists for failsafe classifier
                myProg.ReleaseShadowBlocks();
            }
        }

        /// <summary>
        /// Full postprocessing: write the F calls, release the shadow blocks, delete or finish each
        /// block, run the post compile consistency check, then update the program and reset its
        /// artifacts. A user break at either check point, or a failed post check, returns false
        /// before the program is updated. A non-internal program returns true without doing
        /// anything.
        /// </summary>
        private Boolean FailsafePostprocessing(IFailsafeProgram prog,
                                               IMessageCell parentMessageCell)
        {
            var myProg = prog as IFailsafeInternProgram;

            if (myProg != null)
            {
                // this one needs the error count, which is stored in IFCD
                myProg.WriteFCalls(this.ProgressBar);

                if (this.ProgressBar != null)
                {
                    // This now 'll used for post check 
                    MultiLanguageString headline = new MultiLanguageString(FeedbackFCompiler.S7FCO_HINT_POST_CONSISTENCY_CHECK, typeof(FeedbackFCompiler));
                    this.ProgressBar.ActionInfo = headline.ToString();
                    // user break?
                    if (this.ProgressBar.ActualProcessState == ProcessState.Stopping)
                    {
                        m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_ERR_USER_BREAK, DisplayStrategy.DisplayOnce);
                        return false;
                    }
                    StepProgress(this.ProgressBar);
                }
                myProg.ReleaseShadowBlocks();

                bool programStructureChanged = false;

                // The values are copied into a list first, so the loop runs over a fixed set while
                // blocks are deleted. The block to delete is looked up again by name in the
                // program's block list.
                var values = prog.GetBlockList().Values.ToList();
                foreach (IOfflineBlockBase block in values)
                {
                    if (IsToDelete(myProg, block))
                    {
                        prog.GetBlockList()[block.Name].Delete();
                        programStructureChanged = true;
                    }
                    else
                    {
                        // An interface checksum is computed through the controller's signature
                        // service for each non-UDT block that is an IFBlock. Nothing is computed
                        // when the factory or the service is null.
                        if ((FSignatureFactory != null) && (block.BlockType != BlockClass.UDT))
                        {
                            IFailsafeSignature failsafeSignature = FSignatureFactory.GetOrCreateSignatureService(myProg.GetControllerTarget());
                            if (failsafeSignature != null)
                            {
                                var b = block as IFBlock;
                                if (b != null)
                                {
                                    failsafeSignature.CalculateInterfaceChecksum(b);
                                }
                            }
                        }

                        HandleUnusedFBlock(myProg, block);
                    }
                }

                // The cached block list is reset only when at least one block was deleted.
                if (programStructureChanged)
                {
                    myProg.ResetBlockList();
                }

                // The using block disposes the post check object even when Check returns false.
                using (FPostCompileConsistencyCheck postConsistencyCheck = new FPostCompileConsistencyCheck(CompileFactory))
                {
                    if (!postConsistencyCheck.Check(prog, parentMessageCell))
                    {
                        return false;
                    }
                }

                if (this.ProgressBar != null)
                {
                    // user break?
                    if (this.ProgressBar.ActualProcessState == ProcessState.Stopping)
                    {
                        m_CompileFeedbackContext.Log(FeedbackFCompiler.FeedbackNode, FeedbackFCompiler.S7FCO_ERR_USER_BREAK, DisplayStrategy.DisplayOnce);
                        return false;
                    }
                    StepProgress(this.ProgressBar);
                }

                // The program update runs only after the post check passed and no stop was
                // requested; the artifacts resetter is reset right after it.
                UpdateFProgram(myProg);
                myProg.MakeArtifactsResetter.Reset();
                StepProgress(this.ProgressBar);
            }

            return true;
        }

        /// <summary>
        /// For a valid IFBlock that the program does not use, the instance DB is first recompiled
        /// if its display version changed. The block then gets its entry in the failsafe info
        /// table.
        /// </summary>
        private void HandleUnusedFBlock(IFailsafeInternProgram myProg, IOfflineBlockBase block)
        {
            // For unused blocks yet an entry in the failsafe info table is needed.
            if (block is IFBlock && block.IsValid && !myProg.IsBlockUsed(block))
            {
                RecompileChangedIdbs(block);
                myProg.AddFBlockInfo(block);
            }
        }

        /// <summary>
        /// A block is deleted only when every condition holds: it is a valid IFBlock, the program
        /// does not use it, it is written in STL, and its block extension has failsafe role, manual
        /// origin and system-specific group. Any other block is kept.
        /// </summary>
        private bool IsToDelete(IFailsafeInternProgram myProg, IOfflineBlockBase block)
        {
            if (block is IFBlock && block.IsValid && !myProg.IsBlockUsed(block) &&
                block.Language == ProgrammingLanguage.STL)
            {
                Siemens.Welrator.Safety.Interface.FOM.IFBlock fblock = block as IFBlock;
                if (fblock.HasBlockExtension)
                {
                    var s = fblock.FBlockExtension;
                    if (s.Role == BlockMainRole.Failsafe && s.Origin == BlockOrigin.Manual &&
                        s.Group == BlockGroup.SystemSpecific)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only instance DBs are recompiled, and only when the encapsulated block reports a changed
        /// display version; other blocks pass through unchanged.
        /// </summary>
        private void RecompileChangedIdbs(IOfflineBlockBase block)
        {
            var idb = block as IFInstanceDataBlock;
            if (idb != null)
            {
                Siemens.Welrator.PlcLanguages.BlockLogic.IBlock encapsulatedBlock = idb.ExtractEncapsulatedBlock<Siemens.Welrator.PlcLanguages.BlockLogic.IBlock>();
                if (HasDisplayVersionChanged(encapsulatedBlock))
                {
                    encapsulatedBlock.Compile();
                }
            }
        }

        /// <summary>
        /// Updates the given program. This function exists to call F_Program.update
        /// which is only accessible from within this Package.
        /// </summary>
        /// <param name="myProg"></param>
        private void UpdateFProgram(IFailsafeInternProgram myProg)
        {
            myProg.Update(ProgressBar);
        }

        /// <summary>
        /// Increments the compile count in the controller's F-program settings; a controller
        /// without settings is left untouched. Because this runs in the finally block of Compile,
        /// the count also grows when the compile fails or throws. In the default unchecked context
        /// the UInt32 counter wraps to 0 after its maximum.
        /// </summary>
        private void FailsafeChange4Event(Siemens.Welrator.Safety.Interface.IFailsafeProgram prog)
        {
            if (prog != null && prog.GetControllerTarget().HasFProgramSettings)
            {
                UInt32 value = prog.GetControllerTarget().FProgramSettings.CompileCount;
                prog.GetControllerTarget().FProgramSettings.CompileCount = ++value;
            }
        }

        /// <summary>
        /// Marks outdated F-blocks in the changelog of the selected CPU and logs a compile entry.
        /// When nothing was compiled the outdated list is empty; otherwise it holds the Rid of
        /// every block of the CPU. Without a CPU nothing is written.
        /// </summary>
        private void WriteFChangelogEntry(bool nothingCompiled)
        {
            IFCpu cpu = GetCpuFromSelectedObjects();
            if (cpu != null)
            {
                ChangelogService.SetOutdatedFBlocks(cpu, nothingCompiled ? new List<uint>() :
                                                    cpu.GetAllBlocks().Select(block => block.Rid).ToList());
                FailsafeLogService.Get(cpu.ExtractEncapsulatedCoreObject()).Log(Category.Compile);
            }
        }
        #endregion

        /// <summary>
        /// Returns a fixed size of 1100 for every ID, and CanCalculateTotalCompileSize always
        /// answers true for it.
        /// </summary>
        long ICompile.CalculateTotalCompileSize(int id)
        {
            return 1100;
        }

        bool ICompile.CanCalculateTotalCompileSize(int id)
        {
            return true;
        }

        /// <summary>
        /// Interface entry point: no parent cell is passed, so Compile attaches its messages to the
        /// controller through the message path factory.
        /// </summary>
        CompileReturnValue ICompile.Compile(int id)
        {
            return Compile(id, null);
        }

        /// <summary>
        /// Stores the message path factory and its feedback context, the compile base as message
        /// parent and the selected objects, then forwards to the base Init. A null factory or
        /// context leaves the previous ones in place, while null compile data clears the parent and
        /// the selection.
        /// </summary>
        void ICompile.Init(int id, ICommand command, IMessagePathFactory messagePathFactory,
                            IDomainServiceProcessState domainServiceProcessState, ICompileData compileData,
                            ICompileCommonData compileCommonData)
        {
            IFeedbackContext feedback = null;
            if (messagePathFactory != null)
            {
                m_MessagePathFactory = messagePathFactory;
                feedback = messagePathFactory.FeedbackContext;
            }

            if (feedback != null)
            {
                m_CompileFeedbackContext = feedback;
            }

            if (compileData != null)
            {
                m_ParentForMessages = compileData.CompileBase;
                SelectedCompileObjects = compileData.SelectedObjectsToCompile;
            }
            else
            {
                m_ParentForMessages = null;
                SelectedCompileObjects = null;
            }

            Init(id, domainServiceProcessState, command, compileData, compileCommonData);
        }

        private void FireCompileFinishedEvent()
        {
            var targetCpu = GetCpuFromSelectedObjects();

            // When none of the selected objects yields a CPU, no event is raised.
            if (targetCpu != null)
            {
                this.CompileNotificationTrigger.OnCompileFinished(targetCpu);
            }
        }

        /// <summary>
        /// Runs the compiler from CreatePostSplCompiler for the controller, with the compile
        /// feedback context and the progress bar.
        /// </summary>
        private void SplPostCompile(IFCpu cpu, IFeedbackContext feedback)
        {
            IPostSplCompiler splcomp = CompileFactory.CreatePostSplCompiler(feedback);
            splcomp.Compile(cpu, this.ProgressBar);
        }

        /// <summary>
        /// Collects object and type IDs into two sets from three sources: the used modules, the
        /// used UDTs and the used-objects collector. It then stores them in the CPU's failsafe
        /// program together with the collector's library GUIDs and UsedNvtIds. The sets drop
        /// duplicates, and the second object list passed is always empty.
        /// </summary>
        private void StoreUsedObjects(IFailsafeInternProgram myProg)
        {
            IFCpu cpu;
            FailsafeObjectFactory.TryCreate(myProg.GetControllerTarget(), out cpu);
            var usedObjectIds = new HashSet<ObjectId>();
            var usedTypeIds = new HashSet<TypeId>();
            // runtime groups (first part to delete the "usedObjects" folder)
            var usedModules = new List<IFailsafeModuledataInfo>();
            myProg.GetUsedModules(usedModules);
            foreach (var usedModule in usedModules)
            {
                usedObjectIds.Add(usedModule.CoreObject.Id);
                usedTypeIds.Add(usedModule.CoreObject.GetObjectType().Id);
            }

            var listofusedUdtObjects = myProg.GetUsedUdts();
            // Distinct is applied before adding, though the sets would also drop repeated IDs.
            foreach (IUdt udt in listofusedUdtObjects.Distinct())
            {
                usedObjectIds.Add(udt.Id);
                usedTypeIds.Add(udt.TypeId);
            }

            var collector = ChangeListenerBlFactory.CreateUsedFObjectsCollector(cpu);
            collector.Collect();
            collector.UsedObjectIds.ForEach(t => usedObjectIds.Add(t));
            collector.UsedTypeIds.ForEach(t => usedTypeIds.Add(t));
            cpu.FailsafeProgram.StoreUsedObjectsInfo(
                usedObjectIds,
                Enumerable.Empty<ObjectId>(),
                usedTypeIds,
                collector.UsedLibraryGuids,
                collector.UsedNvtIds);
        }
    }
}
