/*
 * Compiles a code block's expanded statement list into a loadable binary, as an abstract base
 * whose virtual members derived compilers can override. PreCompile resets the block name offset,
 * may place the quoted block name and a version entry into the immediate long table, and may split
 * that table. PostCompile expands B-Bool statements, fires a command carrying the expanded list,
 * and runs PostCompileInternal. PostCompileInternal builds a chain of exchangers around a binary
 * writer, picks one of three optimizer paths, feeds the statements through it, records the
 * detectors' findings on the block, and then writes code, optimization info and immediate long
 * table parts into the loadable binary. Compiler settings, the PLC scope, the language level and
 * MDD target attributes decide which wrappers, optimizer properties and optimizations are used.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess.Blocks;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Hwcn.Item.Hwh;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Exceptions;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.LongJumpCollector;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.SingleAttributes;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using IdentSearchMode = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IdentSearchMode;

using LanguageFeature = Siemens.Welrator.PlcLanguages.BlockLogic.LanguageFeature;
using BlockClass = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass;
using PlcLanguageLevel = Siemens.Welrator.Lang.Platform.DOLInternal.PlcLanguageLevel;
using IPlusOptimize = Siemens.Welrator.PlcLanguages.PlusOptimizer.IPlusOptimize;
using Mc7PlusExchangeAdapter = Siemens.Welrator.Lang.Compiler.DOL.BlockLogic.Mc7PlusExchangeAdapter;

using ArrayLengthRelevantStatementDetector = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ArrayLengthRelevantStatementDetector;
using CheckInstructions = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.CheckInstructions;
using ImmediateCropper = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ImmediateCropper;
using ImmediateLongToImmediateSwitcher = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ImmediateLongToImmediateSwitcher;
using ISplittable = Siemens.Welrator.PlcLanguages.MC7plus.CodeGenerator.ISplittable;
using InstructionDetector = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionDetector;
using LanguageChangeableCheck = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LanguageChangeableCheck;
using LifeTimesExchanger = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.LifeTimes.IExchanger;
using LibraryConformant = Siemens.Welrator.PlcLanguages.BlockLogic.LibraryConformant;
using MC7plusDistributor = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.MC7plusDistributor;
using OffsetCheck = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.OffsetCheck;
using PenaltyBytesCollector = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.PenaltyBytesCollector;
using PlusOperator = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
using PSTLReader = Siemens.Welrator.PlcLanguages.BlockLogic.PSTLReader;
using PSTLVirtualToTsl = Siemens.Welrator.PlcLanguages.BlockLogic.PSTLVirtualToTsl;
using RealLRealSwitcher = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.RealLRealSwitcher;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using TimerCounterToImmediateSwitcher = Siemens.Welrator.PlcLanguages.BlockLogic.TimerCounterToImmediateSwitcher;
using TISHintCollector = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.TISHintCollector;
using TISHintCollectorOnTcs = Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.TISHintCollectorOnTcs;
using UnrenumberableBlocksDetector = Siemens.Welrator.PlcLanguages.BlockLogic.UnrenumberableBlocksDetector;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.AssemblyVersion;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LongJumpCollector;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    public abstract class SimaticPlusBlockCompilerBase : SimaticBlockCompilerBase, IIECPLPlusCodeBlockCompiler
    {
        /// <summary>
        /// Pairs the object returned by a command, viewed once as IMC7plusExchange2 and once as
        /// IDisposable, so a using block can dispose it. Either view may be null when the command
        /// result is not of that type.
        /// </summary>
        private struct OptiSinkLifetimeController : IDisposable
        {
            private readonly IDisposable m_Disposable;

            public OptiSinkLifetimeController(IMC7plusExchange2 plusExchange, IDisposable disposable)
            {
                PlusExchange = plusExchange;
                m_Disposable = disposable;
            }

            public IMC7plusExchange2 PlusExchange { get; }

            void IDisposable.Dispose()
            {
                // The null-conditional call means a sink that is not IDisposable, or no sink at
                // all, disposes without error at the end of the using block.
                m_Disposable?.Dispose();
            }
        }

        /// <summary>
        /// Wraps one of the delegates built in GetOptimizerInterface, so PostCompileInternal calls
        /// Optimize the same way whichever optimizer path was chosen.
        /// </summary>
        private class OptimizerInterface
        {
            private readonly Action<IList<IBaseStatement>, IMC7plusExchange2> m_OptimizeAction;

            public OptimizerInterface(Action<IList<IBaseStatement>, IMC7plusExchange2> optimizeAction)
            {
                m_OptimizeAction = optimizeAction;
            }

            /// <summary>
            /// Runs the stored delegate with the statements and the outermost exchanger of the
            /// chain. Exceptions thrown by the delegate are not caught here; PostCompileInternal's
            /// catch blocks turn them into logged messages.
            /// </summary>
            public void Optimize(IList<IBaseStatement> statements, IMC7plusExchange2 output)
            {
                m_OptimizeAction(statements, output);
            }
        }

        /// <summary>
        /// A set of arguments for IDebugInfoCollector.Integrate() method, exchanger, and callback action 
        /// of a debug information integrator on block level.
        /// </summary>
        private class BlockDebugInfoIntegrator : IBlockDebugInfoIntegrator
        {
            /// <summary>
            /// Callback built in GetBlockDebugInfoIntegrator. It serializes the standard debug info
            /// first and then runs any custom integrator.
            /// </summary>
            private readonly Action m_OnIntegrateAction;

            public BlockDebugInfoIntegrator(IMC7plusExchange2 output, Action onIntegrateAction)
            {
                Mc7PlusExchanger = output;
                m_OnIntegrateAction = onIntegrateAction;
            }

            /// <summary>
            /// Returns an MC7+ exchanger for the debug information integrator on block level.
            /// </summary>
            public IMC7plusExchange2 Mc7PlusExchanger { get; }

            /// <summary>
            /// Integrates the debug information collector and invokes registered custom callback actions.
            /// </summary>
            public void Integrate()
            {
                // See DebugInfoGenerator.MemorizeBinaryImage() for callback action calling pattern.
                // Attention: due to branching, integration needs to take place BEFORE
                //            all DONE()-calling objects (like splittMc7BinaryWriter
                //            or haspCryptSession) are disposed; otherwise, optimized away
                //            information cannot be gathered anymore because it has already
                //            been deallocated.
                m_OnIntegrateAction();
            }
        }

        /// <summary>
        /// Statement list shared by BBoolExpand, FireCommand and the optimizer. PostCompileInternal
        /// clears it after a successful optimization, and Detach drops the reference.
        /// </summary>
        private IList<IBaseStatement> m_ExpandedList;

        /// <summary>
        /// Get the background stream to which the resulting binary is written.
        /// </summary>
        /// <param name="sacProvider">Service provider which provides IMc7PlusWithSAC.</param>
        /// 
        /// <returns>Returns the background stream to which the resulting binary is written</returns>
        private OptiSinkLifetimeController GetOptiOutputSink(IMC7plusSACProvider sacProvider)
        {
            var codeBlock = CodeBlock;
            ICommandProcessor cmdProc = GetCommandProcessor();
            // The BinaryGenerated command receives the project, block and PLC names together with
            // the SAC provider. Whatever the command returns becomes the sink; a result of another
            // type leaves PlusExchange null, and PostCompileInternal then builds the distributor
            // without it.
            var createChildCommand = cmdProc.CreateCommand("IECPL.BlockLogic.CodeBlock.BinaryGenerated");
            createChildCommand.CommandObjects = new List<Object>() {
                BlockUtilities.GetProjectName(CodeBlock), codeBlock.Name, codeBlock.PLC.Name, sacProvider };
            CommandResult result = cmdProc.Execute(createChildCommand).CommandResult;

            return new OptiSinkLifetimeController(result.ReturnValue as IMC7plusExchange2, result.ReturnValue as IDisposable);
        }
        /// <summary>
        /// Get the background stream to which the resulting binary is written.
        /// </summary>
        /// <returns>Returns the background stream to which the resulting binary is written</returns>
        private OptiSinkLifetimeController GetBeforeOptiOutputSink()
        {
            var codeBlock = CodeBlock;
            ICommandProcessor cmdProc = GetCommandProcessor();
            // Follows the same pattern as GetOptiOutputSink but uses the BeforeOpti command and
            // passes no SAC provider. Its exchanger is combined with the optimizer input only in
            // the full optimizer path of GetOptimizerInterface.
            var createChildCommand = cmdProc.CreateCommand("IECPL.BlockLogic.CodeBlock.BeforeOpti");
            createChildCommand.CommandObjects = new List<Object>() {
                BlockUtilities.GetProjectName(CodeBlock), codeBlock.Name, codeBlock.PLC.Name };
            CommandResult result = cmdProc.Execute(createChildCommand).CommandResult;

            return new OptiSinkLifetimeController(result.ReturnValue as IMC7plusExchange2, result.ReturnValue as IDisposable);
        }
        /// <summary>
        /// Count of penalty bytes needed by the jump target fixup list (e.g. test instruction)
        /// </summary>
        protected int PenaltyBytes { get; set; }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="cmdName"></param>
        /// <param name="baseStatement"></param>
        /// <param name="writeLineNumbers"></param>
        /// <param name="writeUIds"></param>
        /// <param name="showTCS">true -> Tcs as XElement in the response msg. false -> returns TCS only in the response message (not as XEelement) </param>
        /// <param name="getXMLForNotExpandedStatements"></param>
        protected virtual void FireCommand(
            string cmdName,
            IList<IBaseStatement> baseStatement,
            bool writeLineNumbers,
            bool writeUIds,
            bool showTCS = false,
            bool getXMLForNotExpandedStatements = false,
            bool writeRealStatIDs = false)
        {
            if (baseStatement == null)   // no stl so dont do anything
                return;

            var codeBlock = CodeBlock;
            ICommandProcessor cmdProc = GetCommandProcessor();
            var createChildCommand = cmdProc.CreateCommand(cmdName);
            // The list is positional. getXMLForNotExpandedStatements comes before showTCS, the
            // reverse of the parameter order, and a literal false fills the sixth slot ahead of
            // writeRealStatIDs and the three names.
            createChildCommand.CommandObjects = new List<Object>()
                {
                  baseStatement,
                  writeLineNumbers,
                  writeUIds,
                  getXMLForNotExpandedStatements,
                  showTCS,
                  false,
                  writeRealStatIDs,
                  BlockUtilities.GetProjectName(CodeBlock),
                  codeBlock.Name,
                  codeBlock.PLC.Name
                };

            // The immediate long table is added as a named argument only when the block already
            // has a plus loadable binary that carries one; otherwise the command is sent without
            // it.
            var plusCodeBlock = CodeBlock.LoadableBinary as IPlusLoadableCodeBlockBinary;
            var immediateLongTable = plusCodeBlock?.ImmediateLongTable;
            if (immediateLongTable != null)
            {
                createChildCommand.Arguments.Add("ImmediateLongTable", immediateLongTable);
            }

            cmdProc.Execute(createChildCommand);
        }
        /// <summary>
        /// Describes if a structured array shall use its ARRAY[...] calling convention
        /// </summary>
        protected bool UseCallNaddrIndex { get { return GetLanguageLevel() >= 3; } }
        /// <summary>
        /// Gets or sets the expanded list.
        /// </summary>
        /// <value>
        /// The expanded list -> the list must be filled in BBoolExpand
        /// so it's initialized in PostCompie
        /// </value>
        protected IList<IBaseStatement> ExpandedList
        {
            get { return m_ExpandedList; }
            set { m_ExpandedList = value; }
        }

        /// <summary>
        /// Checks the binding capability of the target and reports an error if it is missing.
        /// </summary>
        protected override bool BindingCheck()
        {
            // Delegates to the virtual CheckBindingCapabilityInternal so a derived compiler can
            // replace the test. On failure BL_ERROR_BINDING_V1 is logged and false goes back to
            // the base compiler.
            if (!CheckBindingCapabilityInternal(this.CodeBlock))
            {
                (CodeBlock as IBlockBase).FeedbackContext.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_V1",
                                                              DisplayStrategy.Show, null);
                return false;
            }

            return true;
        }

        protected override void Detach()
        {
            // Releases the expanded list once the compiler is detached; any later read of
            // ExpandedList returns null.
            m_ExpandedList = null;
        }

        /// <summary>
        /// Check copy protection
        /// </summary>
        /// <returns>Check result (allowed to copy or not).</returns>
        internal static bool CheckCopyProtection(IBlock codeBlock)
        {
            // Null is rejected up front. The result is false only when binding data exists, its
            // copy protection mode is not None, and the block itself has Protection None. For
            // example, a mode other than None with Protection None gives false, while the same
            // mode with any protection set gives true.
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            // This direct cast throws InvalidCastException if the block does not implement
            // IBusinessLogicObject.
            ICoreObject coreObject = ((IBusinessLogicObject)codeBlock).CoreObject;
            ICoreAttributes attributes = coreObject.GetCoreAttributes();
            IGeneralBindingData binding = coreObject.GetAttributeSet<IGeneralBindingData>(false);

            // AG_S/KH is not allowed to be copied, so if the CPU that tries to download
            // it is not capable of knowing (via key number asking) then show an error message
            if (binding != null &&
                binding.CopyProtectionMode != BindingMode.None &&
                attributes.Protection == ProtectionMode.None)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// check btpv1 binding capability
        /// </summary>
        internal static bool CheckBindingCapability(IBlock blockObject)
        {
            // Returns true without consulting the target when the block has no binding data or its
            // copy protection mode is None. Only a bound block requires the target's download
            // attributes to report a BindingCapability above zero.
            IGeneralBindingData binding = blockObject.CoreObject.GetAttributeSet<IGeneralBindingData>(false);

            if (binding == null)
            {
                return true;
            }

            if (binding.CopyProtectionMode == BindingMode.None)
            {
                return true;
            }

            // This is a direct cast, so download attributes that are not IMDDPlusServiceDownload
            // throw InvalidCastException here rather than returning false.
            IMDDPlusServiceDownload plusMDDService = (IMDDPlusServiceDownload)blockObject.PLC.MDD.DownloadAttributes;

            return plusMDDService.BindingCapability > 0;
        }

        /// <summary>
        /// Reads whether the plus optimizer is enabled in the settings.
        /// </summary>
        internal static bool GetOptimizerEnabled(IWorkingContext workingContext, bool defaultValue = true)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // The setting overrides defaultValue only when it exists, so an absent setting yields
            // true unless the caller passes another default. AllocateVirtualIdents reads the same
            // key with the same absent-means-enabled rule.
            bool isEnabled = defaultValue;
            ISettingsService settingsService = workingContext.GetCommonService<ISettingsService>();
            if (settingsService.SettingExists("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled"))
            {
                isEnabled = settingsService.GetValue<bool>("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled");
            }

            return isEnabled;
        }

        /// <summary>
        /// Logs an ident that prevents renumbering of the block.
        /// </summary>
        /// <param name="ident">The ident.</param>
        protected void AddNumberChangeBlockingIdent(IIdent ident)
        {
            // Passed as the callback of UnrenumberableBlocksDetector in PostCompileInternal, so
            // every ident that detector reports arrives here. A null ident is treated as a caller
            // error and raises ArgumentException.
            if (ident == null)
            {
                throw new ArgumentException("A valid ident must be passed!", "ident");
            }

            // ignore temporary idents
            if (ident.RefId < 0)
            {
                // Do not check temporary idents, e.g. "#MSP-TempIdent#3"
                return;
            }

            // Without a CompileContext, the ident is skipped without any message.
            CompileContext?.LogNumberBlockingIdent(ident);
        }

        protected override bool PreCompile()
        {
            // reset block name offset before compiling this block
            ResetBlockNameOffset();

            // save block name
            StoreBlockName();

            // The version entry and the split happen here only when the target supports encrypted
            // constants and VersionInfo.Unveiled is false. In the other case, PostCompileInternal
            // appends the version to the serialized table binary instead.
            if (IsProtectionOfImmediateLongAllowed())
            {
                SaveCompilerVersionImmediateLongTable();
                SplitImmediateLongTable();
            }

            // The base PreCompile runs last, after the table changes above.
            return base.PreCompile();
        }

        protected override bool PostCompile()
        {
            bool isPostCompile = PostCompileInternal();

            if (!isPostCompile)
            {
                // CompileFinalCleanUp runs only when PostCompileInternal returns false; a
                // successful compile does not reach it from here.
                CompileFinalCleanUp();
            }

            return isPostCompile;
        }

        /// <summary>
        /// Called once in PreCompile and twice in PostCompileInternal. Each call re-reads the MDD
        /// and VersionInfo, so the three answers agree only while those stay unchanged during one
        /// compile. Download attributes that are not plus attributes give false.
        /// </summary>
        private bool IsProtectionOfImmediateLongAllowed()
        {
            var plusMDDService = CodeBlock.PLC.MDD.DownloadAttributes as IMDDPlusServiceDownload;

            if (plusMDDService == null)
            {
                return false;
            }

            return plusMDDService.SupportsEncryptedConstants && !VersionInfo.Unveiled;
        }

        private bool PostCompileInternal()
        {
            // binary holds the serialized immediate long table, codeBinary the emitted code and
            // signatureBinary the signature. signatureBinary is assigned only inside the try, and
            // every catch returns, so it is definitely assigned when it is used after the usings.
            byte[] binary;
            byte[] codeBinary;
            byte[] signatureBinary;
            // BBoolExpand works on m_ExpandedList, and only for the S71200 scopes, before the same
            // list is sent with the Compiled command and later optimized.
            BBoolExpand();

            // Fired with line numbers and TCS shown, but without UIDs.
            this.FireCommand("IECPL.BlockLogic.CodeBlock.Compiled", this.m_ExpandedList, true, false, true);

            // A missing ident depository is raised as a BlockLogicException rather than logged as
            // feedback, so no return value reports it.
            var identDepository = GetIdentDepository();
            if (identDepository == null)
            {
                throw new BlockLogicException("IdentDepository unavailable");
            }
            // generate compiled binary of code block and copy it into a byte array
            var codeStream = new MemoryStream();

            // The table from the compile context may be a SplittableImmediateLongTable wrapper.
            // Unwrapping gives the writer and the later Write call the inner table, while the
            // loadable callback obtains the wrapper again from the context to split the serialized
            // bytes.
            IImmediateLongTable immLong = CompileContext.GetService<IImmediateLongTable>();

            // Lunte backend provides a splittable immediate long table, we have to get the actual table
            if (immLong is Compiler.SplittableImmediateLongTable splittableImmediateLongTable)
            {
                immLong = splittableImmediateLongTable.ImmediateLongTable;
            }

            // The usings nest optimization info, ident depository registration, binary writer and
            // opti sink. Sink, writer and registration are disposed before codeStream is read,
            // while optiInfo stays open until its Write inside the loadable callback.
            using (IOptimizationInfo optiInfo = this.CreateOptimizationInfoInstance())
            {
                using (identDepository.Register(CodeBlock.CoreObject))
                {
                    // The writer emits into codeStream and resolves immediates against immLong. It
                    // also serves as the SAC provider for every collector built below.
                    using (IMC7plusBinaryWriter splitMc7BinaryWriter = GetMC7plusFactory().CreateMC7plusBinaryWriter(codeStream, immLong))
                    {
                        var independentFragments = optiInfo.GetIndependentFragments();
                        // The independent fragments receive this first TISHint call before any
                        // statement reaches the chain; the LongJumpCollector and the
                        // TISHintCollector later add to the same object.
                        independentFragments.TISHint(0, true, false);

                        // A limit of 0 leaves the writer itself as the output; this happens with
                        // no core object, no controller target, or compile attributes that are not
                        // plus attributes. A nonzero limit inserts a LongJumpCollector that
                        // reports each long jump distance to the independent fragments.
                        uint jmp = GetShortJumpDistanceLimit();

                        IMC7plusSACProvider sacCollector = splitMc7BinaryWriter;
                        IMC7plusExchange2 output = jmp != 0
                            ? new LongJumpCollector(splitMc7BinaryWriter, jmp, sacCollector,
                                                    jumpDistance => independentFragments.LongJump(jumpDistance))
                            : (IMC7plusExchange2)splitMc7BinaryWriter;

                        // The signature collector is built around the writer-side output, and the
                        // TIS hint collector around it. The signature is read only after Optimize
                        // returns.
                        var signatureCollector = new SignatureCreator(output);
                        // The delegate flushes splitMc7BinaryWriter whenever the TIS hint
                        // collector invokes it.
                        var tisHintCollector = new TISHintCollector(
                            signatureCollector, sacCollector, independentFragments,
                            delegate ()
                            {
                                splitMc7BinaryWriter.Flush();
                            });
                        // Built before the opti sink so that its exchanger can become one target
                        // of the distributor. Its Integrate call comes after optimization, while
                        // the writer is still alive.
                        IBlockDebugInfoIntegrator blockDebugInfoIntegrator = GetBlockDebugInfoIntegrator(sacCollector);
                        using (var sink = GetOptiOutputSink(sacCollector))
                        {
                            var luntePlusExchange = sink.PlusExchange;

                            IMC7plusUsedLanguageLevelDetector mc7pluslanguagelevelDetector = CreateLanguageLevelDetector();
                            // The distributor always receives the TIS chain, the debug info
                            // exchanger and the language level detector. It also receives the
                            // sink's exchanger, but only when the BinaryGenerated command returned
                            // one.
                            MC7plusDistributor plusOutputDistributor = luntePlusExchange != null ?
                                new MC7plusDistributor(tisHintCollector, blockDebugInfoIntegrator.Mc7PlusExchanger,
                                   mc7pluslanguagelevelDetector, luntePlusExchange) :
                                new MC7plusDistributor(tisHintCollector, blockDebugInfoIntegrator.Mc7PlusExchanger,
                                   mc7pluslanguagelevelDetector);
                            // At language level 3 or higher, a StationInserter is placed in front
                            // of the distributor; PSTLVirtualToTsl wraps whichever of the two
                            // results.
                            var ptslpstl = new PSTLVirtualToTsl(CreateStationInserterIfNecessary(plusOutputDistributor), IdentManager);

                            // From here on, each wrapper is constructed around the one built just
                            // before it. The optimizer therefore writes into the last one built,
                            // with the penalty bytes collector, offset check, library conformance
                            // and language checks lying between it and the PSTL converter.
                            var penaltyBytesCollector = new PenaltyBytesCollector(ptslpstl);

                            var offsetCheck = new OffsetCheck(penaltyBytesCollector);

                            var libraryConformant = new LibraryConformant(offsetCheck);

                            // Uses the project context's default language. Its CodePage is copied
                            // to the block after a successful optimization and also decides
                            // renumbering possibility.
                            var languageChangeableCheck = new LanguageChangeableCheck(libraryConformant, this.CodeBlock.CoreObject.Context.DefaultLanguage);
                            var checker = new UnrenumberableBlocksDetector(AddNumberChangeBlockingIdent, IdentManager, languageChangeableCheck);
                            // This detector watches St_OB_FB_FC and RetErr, and its IsDetected
                            // result becomes the block's LocalErrorHandling attribute.
                            InstructionDetector localErrorHandlingDetector = this.GetLocalErrorHandlingDetector(checker);
                            InstructionDetector usesSignatureDetector = null;

                            IMC7plusExchange2 optimizerOutput;
                            // For optimization info versions at or above 0x01000003, a Call and
                            // CallIndex detector is added around the error handling detector and
                            // becomes the optimizer output.
                            if (NeedsTargetSignatureKnowledge() == true)
                            {
                                usesSignatureDetector = this.GetUsesSignatureDetector(localErrorHandlingDetector);
                                optimizerOutput = usesSignatureDetector;
                            }
                            else
                            {
                                optimizerOutput = localErrorHandlingDetector;
                            }
                            
                            // Adds the array length detector around the current output only when
                            // the feature set supports CodeOffsetArray and the version is at least
                            // 0x01000004. Otherwise optimizerOutput stays unchanged and the
                            // returned detector is null.
                            var arrayLengthRelevantStatementDetector = CreateArrayLengthRelevantStatementDetectorAndChangeOutput(CompileContext, sacCollector, ref optimizerOutput);

                            // CheckInstructions is added for blocks that fail the ll3_0_0 language
                            // level check; its error callback logs BL_CHECK_1044 at the reported
                            // UID.
                            if (!Compiler.IdentInfo.CheckLanguageLevel(CodeBlock, PlcLanguageLevel.ll3_0_0))
                            {
                                optimizerOutput = new CheckInstructions(optimizerOutput, LogCheckInstructionError);
                            }

                            if (UseCallNaddrIndex == true)
                            {
                                /// The RegularToIndexOperatorConverter currently works only if it received regular call and return instructions.
                                /// Therefore, it needs to be applied before the optimization step is performed.
                                optimizerOutput = new Compiler.InstructionTransformer.RegularToIndexIntructionsTransformer(optimizerOutput,
                                    (((Lang.IdentManager.DOLInternal.Workflow.ICompileIdentManagerInternalBase)CodeBlock.IdentManager).AddInfoManager as IAddInfoManagerInternal),
                                    new Compiler.InstructionTransformer.RIDResover((IAddInfoManagerInternal)((Lang.IdentManager.DOLInternal.Workflow.ICompileIdentManagerInternalBase)CodeBlock.IdentManager).AddInfoManager,
                                        (IPlusCodeBlock)CodeBlock, GetSDTList()));
                            }

                            // The path is chosen from the optimizer setting, the PLC scope and the
                            // language level; see GetOptimizerInterface.
                            var optimizer = GetOptimizerInterface(optiInfo);

                            try
                            {
                                // The list is cleared only after Optimize returns normally; an
                                // exception skips the clear and leaves the statements in place.
                                optimizer.Optimize(ExpandedList, optimizerOutput);
                                ExpandedList.Clear();
                                // The detector and checker results are complete only once Optimize
                                // has returned, so they are read here and stored on the block.
                                CodeBlock.CodePage = languageChangeableCheck.CodePage;
                                SetCalleeRenumberingPossibility(libraryConformant.IsRenumberingPossible(languageChangeableCheck.CodePage));
                                SetHasExternalDependencies(libraryConformant.HasGlobalDbAccess, libraryConformant.HasGlobalTagAccess);
                                SetLocalErrorHandling(localErrorHandlingDetector.IsDetected);

                                // Boolean single attribute 3 is added to the optimization info
                                // only when the signature detector exists and saw a Call or
                                // CallIndex.
                                if (usesSignatureDetector != null && usesSignatureDetector.IsDetected == true)
                                {
                                    IExchanger KUMmodify = optiInfo?.GetSingleAttributes();
                                    if (KUMmodify != null)
                                    {
                                        KUMmodify.AddBooleanAttribute(3u);
                                    }
                                }

                                this.EvaluateArrayLengthRelevantStatementDetector(arrayLengthRelevantStatementDetector, optiInfo);
                            
                                // Uses += so that penalty bytes already held by the property are
                                // kept; CreateAndFillPlusLoadableBinary passes the total into the
                                // loadable binary.
                                this.PenaltyBytes += (int)penaltyBytesCollector.GetPenaltyBytes();

                                // The detector's highest level is converted through
                                // ToLanguageLevel; for example, 3 becomes the PlcLanguageLevel
                                // value 3.
                                CodeBlock.SetBlockLanguageLevel(ToLanguageLevel(mc7pluslanguagelevelDetector.HighestLanguageLevel), true);

                                // after optimization, get signature binary
                                signatureBinary = signatureCollector.CreateBinarySignature();
                                // This runs inside the writer's using, as the note in
                                // BlockDebugInfoIntegrator.Integrate requires, and after the
                                // signature has been read.
                                blockDebugInfoIntegrator.Integrate();
                            }
                            catch (Lang.CodeGenPlus.DOLInternal.PlusOptimizer.ExpectedErrorException expectedErrorException)
                            {
                                // The reason of the optimizer's expected error becomes the message
                                // id. A location is attached only when TryToGetUIdFromException
                                // finds a UID for that reason; otherwise the navigator stays null.
                                ILocationNavigator locationNavigator = null;
                                int mc7PlusUid;
                                if (TryToGetUIdFromException(expectedErrorException, out mc7PlusUid))
                                {
                                    locationNavigator = GetLocationNavigator(mc7PlusUid);
                                }
                                var cellParameters = new MessageCellParameters(locationNavigator,
                                                                               expectedErrorException.Parameters.ToArray());
                                (CodeBlock as IBlockBase).FeedbackContext.Log("FeedbackBlocklogic", expectedErrorException.reason, 
                                                                              DisplayStrategy.Show, cellParameters);
                                return false;
                            }
                            catch (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException expectedErrorException)
                            {
                                // The compiler's own ExpectedErrorException, such as BL_COMPILE
                                // from the PlusOptimizer path, has its whole Parameters value
                                // wrapped as one cell parameter.
                                var cellParameters = new MessageCellParameters(null, new object[] { expectedErrorException.Parameters });
                                (CodeBlock as IBlockBase).FeedbackContext.Log("FeedbackBlocklogic", expectedErrorException.MessageId,
                                                                              DisplayStrategy.Show, cellParameters);
                                return false;
                            }
                            catch (MC7plusException mc7PlusException)
                            {
                                // Optimizer and compiler internal exceptions are logged as
                                // BL_INT_ERROR with their message. Returning inside the usings
                                // still disposes the sink, writer, registration and optiInfo; any
                                // other exception type propagates to the caller.
                                var cellParameters = new MessageCellParameters(null, new object[] { mc7PlusException.Message });
                                (CodeBlock as IBlockBase).FeedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR",
                                                                              DisplayStrategy.Show, cellParameters);
                                return false;
                            }
                            catch (CompilerException compilerException)
                            {
                                var cellParameters = new MessageCellParameters(null, new object[] { compilerException.Message });
                                (CodeBlock as IBlockBase).FeedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR",
                                                                              DisplayStrategy.Show, cellParameters);
                                return false;
                            }
                        }
                    }
                }

                // codeStream is read only after the writer's using has ended.
                codeBinary = codeStream.ToArray();

                var memoryStream = new MemoryStream();
                // The unwrapped table is serialized here; these bytes are what GetParts splits
                // later.
                immLong.Write(memoryStream);
                binary = memoryStream.ToArray();

                // Without immediate long protection, the version is appended to the serialized
                // table here instead of being added in PreCompile. While the protection answer
                // stays the same, only one of these two places stores it.
                if (!IsProtectionOfImmediateLongAllowed())
                {
                    SaveCompilerVersionImmediateLongTable(ref binary);
                }

                // Ident post-compile procedures and the local stack check can still fail after
                // code has been emitted; a failure here returns before any loadable binary is
                // written.
                if (!IdentManager.DoPostCompileProcedures())
                {
                    return false;
                }

                if (!CheckLStack())
                {
                    return false;
                }

                // The callback receives four streams from WriteLoadableBinary, and its return
                // value becomes isLoadableBinaryWritten.
                bool isLoadableBinaryWritten = this.WriteLoadableBinary(
                    (binaryStream, optiInfoStream, immLongStream, closedImmLongStream) =>
                    {
                        // The splittable table is fetched again from the compile context because
                        // immLong may already be the unwrapped inner table.
                        var splittable = GetSplittableImmediateLongTable(CompileContext);

                        // Part 0 always goes to the open stream. A second part goes to the closed
                        // stream under immediate long protection; without protection it is
                        // appended to the open stream as well.
                        byte[][] parts = splittable.GetParts(binary).ToArray();

                        immLongStream.Write(parts[0], 0, parts[0].Length);
                        if (parts.Length > 1)
                        {
                            // Is it protection of the ImmediateLongTable allowed?
                            if (IsProtectionOfImmediateLongAllowed())
                            {
                                closedImmLongStream.Write(parts[1], 0, parts[1].Length);

                                // We don't want to write a zero-length closed immediate long
                                // table, because this would result in an obscured immediate
                                // long table with zero-length.
                                if (parts[1].Length != 0)
                                {
                                    // A nonempty closed part sets the block language level to
                                    // ll1_2_0. The second argument is false here, whereas the
                                    // level set after optimization passes true.
                                    CodeBlock.SetBlockLanguageLevel(PlcLanguageLevel.ll1_2_0, false);
                                }
                            }
                            else
                            {
                                immLongStream.Write(parts[1], 0, parts[1].Length);
                            }
                        }

                        // optiInfo is still open at this point because the callback runs inside
                        // its using.
                        optiInfo.Write(optiInfoStream);
                        binaryStream.Write(codeBinary, 0, codeBinary.Length);

                        return true;
                    });
                // The table is disposed only if it implements IDisposable, and only after the
                // loadable binary callback has run.
                if (immLong is IDisposable disposable)
                {
                    disposable.Dispose();
                }


                if (isLoadableBinaryWritten == false)
                {
                    return false;
                }

                // The signature from the optimization step is combined with the own signature in
                // CreateAndFillPlusLoadableBinary.
                if (!CreateAndFillPlusLoadableBinary(signatureBinary))
                {
                    return false;
                }

                // IdentManager is purged only on this fully successful path; any earlier false
                // return leaves it unpurged.
                IdentManager.Purge();

                // Check if the block is allowed to be copied.
                if (!CheckCopyProtectionInternal())
                {
                    // show Error message (copyright protected).
                    CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_COPYPROTECTION_NO_KHP",
                                                  DisplayStrategy.ShowAsWarning, null);
                }

                // A copy protection failure produces only a warning, so implementation details are
                // still updated and the method still returns true.
                InstructionsImplementationDetails.UpdateAndCheckImplementationDetails(IdentManager);
            }
            return true;
        }

        private IMC7plusExchange2 CreateStationInserterIfNecessary(MC7plusDistributor output)
        {
            // Language level 3 and above gets a StationInserter with s_StationDistance, the same
            // threshold UseCallNaddrIndex uses. Levels 1 and 2 return the distributor unchanged.
            if (GetLanguageLevel() >= 3)
            {
                return new Compiler.StationInserter(output, s_StationDistance);
            }
            return output;
        }

        private IIdentDepository GetIdentDepository()
        {
            // PostCompileInternal treats a null result as fatal and throws.
            return WorkingContext.TryLoadDlc<IIdentDepository>("PlcLanguages.IdentManager.IdentDepository");
        }

        private static Lang.Platform.DOLInternal.PlcLanguageLevel ToLanguageLevel(int highestLanguageLevel)
        {
            // The cast through byte keeps only the low 8 bits. For example, 3 maps to enum value
            // 3, and 259 would also map to 3.
            return (Lang.Platform.DOLInternal.PlcLanguageLevel) (byte) highestLanguageLevel;
        }

        private IMC7plusUsedLanguageLevelDetector CreateLanguageLevelDetector()
        {
            return GetMC7plusFactory().CreateMc7PlusUsedLanguageLevelDetector();
        }

        private void SetLocalErrorHandling(bool isOn)
        {
            // Stores the detector's result directly, so a block without St_OB_FB_FC or RetErr gets
            // the attribute set to false.
            CodeBlock.SetBlockAttribute(BlockAttribute.LocalErrorHandling, isOn);
        }

        private static CoreBlob WriteCoreBlob(Action<Stream> writeAction)
        {
            // The blob stream is disposed before the blob is returned, so writeAction must
            // complete all of its writes before it returns.
            var blob = new CoreBlob();
            using (var blobStream = blob.GetStream(BlobMode.Write))
            {
                writeAction(blobStream);
            }
            return blob;
        }

        private ILoadableDependentDataAccess CreatePlcLoadableAccess()
        {
            return LoadableDependentDataAccess.PlcLoadableFromCodeBlock(CodeBlock.CoreObject).CreateIfNecessary();
        }

        private bool IsSimulationLoadableAllowed()
        {
            bool isSimulationBinaryDesired = ((IPlusCodeBlock)this.CodeBlock).IsSimulationBinaryDesired();

            return isSimulationBinaryDesired;
        }

        private ILoadableDependentDataAccess CreateSimulationLoadableAccess()
        {
            // When the block wants no simulation binary, a blind access is returned instead, so
            // callers receive an access object in both cases.
            if (this.IsSimulationLoadableAllowed())
                {
                return LoadableDependentDataAccess.SimulationLoadableFromCodeBlock(CodeBlock.CoreObject).CreateIfNecessary();
            }
            else
            {
                return LoadableWriter.BlindLoadableDependentDataAccess.SimulationLoadableFromCodeBlock(CodeBlock.CoreObject);
            }
        }

        private ILoadableDependentDataAccess CreateVPlcLoadableAccess()
        {
            // Mirrors the simulation case: a blind access is returned when no VPlc binary adaption
            // is needed.
            if (AdditionalBinaryHelper.IsVPlcBinaryAdaptionNeeded(CodeBlock.CoreObject))
            {
                return LoadableDependentDataAccess.VPlcLoadableFromCodeBlock(CodeBlock.CoreObject).CreateIfNecessary();
            }
            else
            {
                return LoadableWriter.BlindLoadableDependentDataAccess.VPlcLoadableFromCodeBlock(CodeBlock.CoreObject);
            }
        }

        private CrcStream CreateCrcStream(Stream origStream)
        {
            return GetMC7plusFactory().CreateCrcStream(origStream, 1);
        }

        private Stream WrapStream(Stream origStream, object pubId, object targetId, int csiMode, ref byte[] tag)
        {
            // csiMode 0 returns the original stream and leaves tag as it is. Any other mode wraps
            // the stream, and a null tag is filled with the new stream's MAC, so a caller passing
            // the same variable again hands that MAC to the next stream.
            if (csiMode == 0)
            {
                return origStream;
            }
            var stream = CreateCsiStream(origStream, pubId, targetId, csiMode, tag);
            if (tag == null)
            {
                tag = stream.GetMac();
            }
            return stream;
        }

        private CsiStream CreateCsiStream(Stream origStream, object pubId, object targetId, int csiMode, byte[] tag)
        {
            return GetMC7plusFactory().CreateCsiStream(origStream, pubId, targetId, csiMode, tag);
        }

        private IFactory GetMC7plusFactory()
        {
            // The factory is loaded on every call; CreateOptimizationInfoInstance loads the same
            // name directly.
            return WorkingContext.LoadDlc<IFactory>("Siemens.Simatic.PlcLanguages.MC7plus.Factory");
        }

        private static ISplittable GetSplittableImmediateLongTable(ICompileContext compileContext)
        {
            // This is a direct cast, so a compile context whose table is not ISplittable throws
            // InvalidCastException.
            return (ISplittable)compileContext.GetService<IImmediateLongTable>();
        }

        protected override void InitializeDebugInformationCreators(ICodeBlock block)
        {
            // Debug information for this compiler is gathered through GetBlockDebugInfoIntegrator
            // during PostCompileInternal; this override performs no setup.
            return;
        }

        /// <summary>
        /// B-Bool statements are expanded
        /// </summary>
        protected virtual void BBoolExpand()
        {
            if (this.GetPlcType() != PlcScope.S71200 && this.GetPlcType() != PlcScope.S71200G)
            {
                return; // Only S7-1200 and S7-1200G need B-Bool expansion.
            }

            var plusBBoolExpand = new SimaticPlusBlockBBOOLExpand(this.m_ExpandedList);
            plusBBoolExpand.Expand();
        }

        protected virtual void SetCalleeRenumberingPossibility(bool isCalleeRenumberingNotPossible)
        {
            // The flag is only ever set, never cleared: a true argument leaves the provider as it
            // is. PostCompileInternal passes IsRenumberingPossible, so a false result from it sets
            // the not-possible mark.
            if (!isCalleeRenumberingNotPossible)
            {
                ((ICodeBlockInternal)CodeBlock).LibraryConformanceProvider.SetCalleeRenumberingNotPossible();
            }
        }

        protected virtual void SetHasExternalDependencies(bool hasDbAccess, bool hasTagAccess)
        {
            // Each flag only sets, never clears, its mark on the library conformance provider.
            if (hasDbAccess)
            {
                ((ICodeBlockInternal)CodeBlock).LibraryConformanceProvider.SetAccessToGlobalDB();
            }
            if (hasTagAccess)
            {
                ((ICodeBlockInternal)CodeBlock).LibraryConformanceProvider.SetAccessToGlobalTag();
            }
        }

        protected virtual bool CheckLStack()
        {
            // The limit is the larger of MaxLCycle and MaxLEvent, capped for the S71200 scopes by
            // a positive MaxLperBlock. Without a controller target or edit attributes it stays 0,
            // so any local data fails the check. For example, with MaxLCycle 16000, MaxLEvent
            // 32000 and MaxLperBlock 16000, the limit is 16000, and 10000 classic plus 7000
            // typesafe units fails.
            uint localClassicDataLength = CodeBlock.LocalClassicDataLength;
            uint localTypesafeDataLength = CodeBlock.LocalTypesafeDataLength;
            int maxLStackElements = 0;

            if (CodeBlock.ControllerTarget != null)
            {
                IMDDService mddService = CodeBlock.PLC.MDD;
                IMDDServiceEdit targetAttributes = mddService.EditAttributes;

                if (targetAttributes != null)
                {
                    maxLStackElements = Math.Max(targetAttributes.MaxLCycle, targetAttributes.MaxLEvent);

                    PlcScope plcType = this.CodeBlock.PLC.PlcScope;
                    if (plcType == PlcScope.S71200 || plcType == PlcScope.S71200G)
                    {
                        IMDDPlusServiceEdit plusMDDService = mddService.EditAttributes as IMDDPlusServiceEdit;

                        if (plusMDDService != null)
                        {
                            if (plusMDDService.MaxLperBlock > 0)
                            {
                                maxLStackElements = Math.Min(maxLStackElements, plusMDDService.MaxLperBlock);
                            }
                        }
                    }
                }
            }

            if (localClassicDataLength + localTypesafeDataLength > maxLStackElements)
            {
                LogLStackError();

                return false;
            }

            // A dynamic index on any interface access ident in this address space or the globals
            // also fails the check, with the same message.
            foreach (var iface in CodeBlock.IdentManager.GetIdentsByType(typeof(IInterfaceAccess), true, IdentSearchMode.ThisAddrSpaceAndGlobals))
            {
                if ((((IInterfaceAccess)iface).IdentState & IdentStates.DynamicIndexUsed) == IdentStates.DynamicIndexUsed)
                {
                    LogLStackError();

                    return false;
                }
            }

            return true;
        }

        private void LogLStackError()
        {
            // Without a feedback context nothing is logged, but the caller still returns false.
            IFeedbackContext feedback = (CodeBlock as IBlockBase)?.FeedbackContext;
            if (feedback != null)
            {
                var cellParameter = new MessageCellParameters(StandardLocationNavigator.SelectInPNV(CodeBlock), "", "");
                IMessageCell message = feedback.Log("FeedbackBlocklogic",
                                                    "BL_ERROR_BLOCK_LSTACK_SIZE_EXCEEDED_S71500",
                                                    DisplayStrategy.Show,
                                                    cellParameter);
            }
        }

        /// <summary>
        /// vb_IsThereAnyUnlinkedDBIdent
        /// </summary>
        private bool IsThereAnyUnlinkedDBIdent()
        {
            // Returns true at the first global access or DB ident that has a positive RefId and
            // the NoOffset flag; RefId 0 and negative RefIds are ignored. A true result makes
            // SetAvailableSlots skip the replaced pointer properties.
            var identsWithPossibleOffset = new List<Type>
            {
                typeof(IGlobalAccess),
                typeof(IAufDBBlock)
            };
            foreach (Type identSearchType in identsWithPossibleOffset)
            {
                foreach (IIdent ident in CodeBlock.IdentManager.GetIdentsByType(identSearchType, true))
                {
                    if (ident.RefId > 0 && (ident.IdentState & IdentStates.NoOffset) == IdentStates.NoOffset)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        private bool TryToGetLanguageElement(int uid, out int netId, out int elementId)
        {
            // Both outputs stay 0 on every false path. Only the first language element recorded
            // for the UID is used.
            netId = 0;
            elementId = 0;

            var debugServices = CompileContext?.GetService<IDebugInfoCompilerService>();
            if (debugServices == null)
            {
                return false;
            }

            var debugInfos = debugServices.GetDebugInfoCreator();
            var languageElements = debugInfos.GetLanguageElements(uid);
            var languageElement = languageElements.FirstOrDefault();
            if (languageElement == null)
            {
                return false;
            }

            netId = languageElement.CompileUnitId;
            elementId = languageElement.ElementId;

            return true;
        }

        /// <summary>
        /// Create stl source location navigator from runtime error info.
        /// </summary>
        protected ILocationNavigator GetLocationNavigator(int mc7PlusUid)
        {
            int networkId;
            int elementId;

            // Falls back to a navigator for the whole block when the compile context has no debug
            // service or no element is recorded for the UID.
            if (TryToGetLanguageElement(mc7PlusUid, out networkId, out elementId))
            {
                return StandardLocationNavigator.Create(CodeBlock, networkId, elementId, (int)ResultViewConstants.CompileResultView.StatementListSegment);
            }
            else
            {
                return StandardLocationNavigator.Create(CodeBlock);
            }
        }

        /// <summary>
        /// Create stl source location navigator from DLs IEC FBD/LAD parser info.
        /// </summary>
        protected ILocationNavigator GetLocationNavigator(int editorUId, int compileUnitId)
        {
            // The arguments are reordered: compileUnitId serves as the network and editorUId as
            // the element.
            return StandardLocationNavigator.Create(CodeBlock, compileUnitId, editorUId, (int)ResultViewConstants.CompileResultView.StatementListSegment);
        }

        private void SetLanguageLevel(IMC7PlusOptimizer optimizer)
        {
            // Both values are passed as decimal strings. SetProperty's result is not checked here,
            // unlike in SetAvailableSlots and SetDynDbRange.
            optimizer.SetProperty("instructions/languagelevel", this.GetLanguageLevel().ToString());
            optimizer.SetProperty("instructions/subset", this.GetInstructionsSubset().ToString());
        }

        private uint GetInstructionsSubset()
        {
            // Only PlcScope.S7300, mapped to 2, and the two S71200 scopes, mapped to 5, have a
            // subset. Any other scope throws InvalidOperationException, which none of
            // PostCompileInternal's catch blocks handles.
            var plcType = this.GetPlcType();
            switch (plcType)
            {
                case PlcScope.S7300:
                    return 2;
                case PlcScope.S71200:
                case PlcScope.S71200G:
                    /// This subset has been chosen to reflect the current feature set of the S7-1200 and
                    /// S7-1200G device compared to the S7-1500 device.
                    return 5;
                default:
                    throw new InvalidOperationException("A subset is not defined for " + plcType);
            }
        }

        protected void SetAvailableSlots(IMC7PlusOptimizer optimizer)
        {
            // Used only in the full optimizer path; edit attributes that are not plus attributes
            // throw a BlockLogicException.
            var plusMDDService = this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit;
            if (plusMDDService == null)
            {
                throw new BlockLogicException("plusMDDService = null");
            }

            // NativeSlotsLocal is read by index in slotTags order, so it needs at least seven
            // entries. Each entry is set as registers/ followed by its tag, and any rejected
            // property throws.
            byte[] slots = plusMDDService.NativeSlotsLocal;
            string[] slotTags = {"slotbit", "slot8", "slot16", "slot32", "slot64", "slotreal", "pointer"};

            for (int i = 0; i < slotTags.Length; i++)
            {
                string key = "registers/" + slotTags[i];
                if (!optimizer.SetProperty(key, slots[i].ToString()))
                {
                    throw new BlockLogicException("Setting of optimizer property '" + key + "' failed");
                }
            }

            // The replaced pointer bounds are set only when no unlinked DB ident exists.
            if (IsThereAnyUnlinkedDBIdent())
            {
                return;
            }

            // A bound of 0 is not sent to the optimizer; each nonzero bound must be accepted or a
            // BlockLogicException is thrown.
            if (plusMDDService.ReplacedPointerMin != 0)
            {
                if (!optimizer.SetProperty("registers/replacedpointermin", plusMDDService.ReplacedPointerMin.ToString()))
                {
                    throw new BlockLogicException(
                        "Setting of optimizer property 'registers/replacedpointermin' failed");
                }
            }

            if (plusMDDService.ReplacedPointerMax != 0)
            {
                if (!optimizer.SetProperty("registers/replacedpointermax", plusMDDService.ReplacedPointerMax.ToString()))
                {
                    throw new BlockLogicException(
                        "Setting of optimizer property 'registers/replacedpointermax' failed");
                }
            }
        }

        private void SetDynDbRange(IMC7PlusOptimizer optimizer)
        {
            var plusMDDService = this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit;
            if (plusMDDService == null)
            {
                throw new BlockLogicException("plusMDDService = null");
            }

            // Max is set before Min; both must be accepted or a BlockLogicException is thrown.
            MDDMinMax range = plusMDDService.DBnumberDynRange;

            string key = "DBnumberDynRange/Max";
            if (!optimizer.SetProperty(key, range.MaxValue.ToString()))
            {
                throw new BlockLogicException("Setting of optimizer property '" + key + "' failed");
            }

            key = "DBnumberDynRange/Min";
            if (!optimizer.SetProperty(key, range.MinValue.ToString()))
            {
                throw new BlockLogicException("Setting of optimizer property '" + key + "' failed");
            }
        }

        private void LogCheckInstructionError(int uid)
        {
            // The message parameters are fixed: expected length 0 and the type text '(W)String
            // Array' form the BL_CHECK_1044 message at the UID's location. A null feedback context
            // logs nothing.
            const int expectedArrayLength = 0;
            const string actualMC7PlusType = "(W)String Array";
            var locator = GetLocationNavigator(uid);
            var cellParameter = new MessageCellParameters(locator, expectedArrayLength, actualMC7PlusType);
            this.CodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_CHECK_1044",
                DisplayStrategy.Show, cellParameter);
        }

        private IEnumerable<int> GetSDTList()
        {
            // This as-cast is followed by a member access, so edit attributes that are not plus
            // attributes throw NullReferenceException here.
            return (this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit).SDTList;
        }

        private OptimizerInterface GetOptimizerInterface(IOptimizationInfo optimizationInfo)
        {
            // There are three paths. With the optimizer disabled, statements go straight through
            // PSTLReader and the switcher chain to the output. For PlcScope.S7300 below level 3,
            // the PlusOptimizer module rewrites them first. Otherwise the MC7Plus optimizer is
            // configured, fed and run. The path is fixed when this method runs, but each delegate
            // loads its optimizer only when Optimize is called.
            if (GetOptimizerEnabled() == false)
            {
                return new OptimizerInterface((stmts, output) =>
                {
                    // The switchers are nested so that ImmediateLongToImmediateSwitcher is handed
                    // the statements first and ImmediateCropper last, before the output.
                    var closedMethod = new PSTLReader(new ImmediateLongToImmediateSwitcher(
                                                            new TimerCounterToImmediateSwitcher(
                                                                new RealLRealSwitcher(
                                                                new ImmediateCropper(output)))));
                    closedMethod.Run(stmts);
                });
            }

            if (PlcScope.S7300 == GetPlcType() && GetLanguageLevel() < 3)
            {
                return new OptimizerInterface((stmts, output) =>
                {
                    var plusOptimizer = GetPlusOptimizer();
                    IBaseStatement[] resultOfPlusOptimizer;
                    // Called with a null first argument and a fresh statement factory; the
                    // rewritten statements come back through the out array.
                    plusOptimizer.Optimize(null, stmts, out resultOfPlusOptimizer, new PlusStatementFactory(),
                        IdentManager);

                    if (resultOfPlusOptimizer != null)
                    {
                        var closedMethod = new PSTLReader(new ImmediateLongToImmediateSwitcher(
                                                                new TimerCounterToImmediateSwitcher(
                                                                    new RealLRealSwitcher(
                                                                    new ImmediateCropper(output)))));
                        closedMethod.Run(resultOfPlusOptimizer);
                    }
                    else
                    {
                        // A null result becomes BL_COMPILE, which PostCompileInternal catches as
                        // the compiler's ExpectedErrorException.
                        throw new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException("BL_COMPILE");
                    }
                });
            }
            else
            {
                return new OptimizerInterface((stmts, output) =>
                {
                    // The optimizer and the before-opti sink are both disposed when the delegate
                    // ends, after Optimize has written to the output.
                    using (IMC7PlusOptimizer mc7PlusOptimizer = CreateMC7PlusOptimizer())
                    {
                        using (var beforeOptiSink = GetBeforeOptiOutputSink())
                        {
                            var beforeOptiExchange = beforeOptiSink.PlusExchange;
                            // Slots, DB range and language level are set before any statement is
                            // fed, since reader.Run below fills the optimizer's input exchanger.
                            SetAvailableSlots(mc7PlusOptimizer);
                            SetDynDbRange(mc7PlusOptimizer);
                            SetLanguageLevel(mc7PlusOptimizer);

                            // This is the same switcher chain as in the other paths, but it ends
                            // in the optimizer's input exchanger instead of the output.
                            IMC7plusExchange2 optimizerInput = new ImmediateLongToImmediateSwitcher(
                                                                    new TimerCounterToImmediateSwitcher(
                                                                        new RealLRealSwitcher(
                                                                        new ImmediateCropper(mc7PlusOptimizer.GetInputExchanger()))));
                            // The before-opti exchanger, which may be null, is combined with the
                            // input chain by Mc7PlusExchangeAdapter, and PSTLReader feeds the
                            // combination.
                            var reader = new PSTLReader(Mc7PlusExchangeAdapter.InsertNotNullElementBeforeTheChain(beforeOptiExchange, optimizerInput));
                            reader.Run(stmts);

                            // Optimizer results pass through their own PSTLVirtualToTsl before
                            // entering the outer chain.
                            output = new PSTLVirtualToTsl(output, IdentManager);
                            IEnumerable<MC7PlusOptimization> optimizations = GetOptimizations();
                            string tempOutput = GetOptimizerTempOutput();
                            // The lifetimes exchanger belongs to the optimization info that
                            // PostCompileInternal later writes into the loadable binary.
                            LifeTimesExchanger lifeTimesExchanger = optimizationInfo.GetLifeTimes();
                            mc7PlusOptimizer.SetLifeTimesExchanger(lifeTimesExchanger);
                            mc7PlusOptimizer.Optimize(output, optimizations, tempOutput);
                        }
                    }
                });
            }
        }

        private IPlusOptimize GetPlusOptimizer()
        {
            return WorkingContext.TryLoadDlc<IPlusOptimize>("Siemens.Simatic.PlcLanguages.PlusOptimizer");
        }

        private IMC7PlusOptimizer CreateMC7PlusOptimizer()
        {
            // Unlike GetPlusOptimizer's result, a missing factory is reported here as a
            // BlockLogicException.
            IMC7PlusOptimizerFactory optimizerFactory =
                WorkingContext.TryLoadDlc<IMC7PlusOptimizerFactory>("Siemens.Simatic.PlcLanguages.MC7PlusOptimizerFactory");

            if (optimizerFactory == null)
            {
                throw new BlockLogicException("Can't load Siemens.Simatic.PlcLanguages.MC7PlusOptimizerFactory");
            }

            return optimizerFactory.CreateMC7PlusOptimizer();
        }

        protected static bool TryToGetUIdFromException(Lang.CodeGenPlus.DOLInternal.PlusOptimizer.ExpectedErrorException expectedErrorException, out int mc7PlusUid)
        {
            // The UID's position depends on the reason: index 0 for endless loop, nil pointer and
            // resource insufficiency, 1 for an unknown access violation, 2 for a DB access
            // violation. Entries are cast to string, and unparsable text gives false. Other
            // reasons, or too few parameters, give 0 and false. For example,
            // BL_ACCESS_VIOLATION_DB with a third parameter "57" yields 57 and true.
            switch (expectedErrorException.reason)
            {
                case "BL_ENDLESS_LOOP_DETECTED":
                case "BL_ACCESS_VIOLATION_NIL_POINTER":
                    if (expectedErrorException.Parameters.Any())
                    {
                        return int.TryParse((string)expectedErrorException.Parameters.ElementAt(0), out mc7PlusUid);
                    }
                    break;
                case "BL_ACCESS_VIOLATION_UNKNOWN":
                    if (expectedErrorException.Parameters.Count() > 1)
                    {
                        return int.TryParse((string)expectedErrorException.Parameters.ElementAt(1), out mc7PlusUid);
                    }
                    break;
                case "BL_ACCESS_VIOLATION_DB":
                    if (expectedErrorException.Parameters.Count() > 2)
                    {
                        return int.TryParse((string)expectedErrorException.Parameters.ElementAt(2), out mc7PlusUid);
                    }
                    break;
                case "BL_RESOURCE_INSUFFICIENCY":
                {
                    if (expectedErrorException.Parameters.Any())
                    {
                        return int.TryParse((string)expectedErrorException.Parameters.ElementAt(0), out mc7PlusUid);
                    }
                    break;
                }
            }

            mc7PlusUid = 0;
            return false;
        }

        protected static bool TryToGetUIdNetIdFromException(Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException expectedErrorException, out int uid, out int netId)
        {
            // Always returns true and takes element 0 as the network id and element 1 as the uid,
            // so it suits only exceptions that carry both in that order.
            netId = (int) expectedErrorException.Parameters.ElementAt(0);
            uid = (int) expectedErrorException.Parameters.ElementAt(1);
            return true;
        }

        protected virtual IBlockDebugInfoIntegrator GetCustomBlockDebugInfoIntegrator(IMC7plusSACProvider sacProvider)
        {
            // Hook for derived compilers; null means only the standard debug info integrator is
            // used.
            return null;
        }

        private IBlockDebugInfoIntegrator GetBlockDebugInfoIntegrator(IMC7plusSACProvider sacProvider)
        {
            IBlockDebugInfoIntegrator customDebugInfoIntegrator = GetCustomBlockDebugInfoIntegrator(sacProvider);
            // The lambda reads the provider's current SAC each time it is invoked, not once here.
            IDebugInfoIntegrator debugInfoIntegrator = this.GetDebugInfoCompilerService().GetDebugInfoIntegrator(() => sacProvider.GetCurrentSAC());
            IMC7plusExchange2 output = debugInfoIntegrator.Mc7PlusExchanger;
            // With a custom integrator, a distributor feeds both exchangers, and the callback
            // serializes the standard debug info before calling the custom Integrate.
            if (customDebugInfoIntegrator != null)
            {
                output = new MC7plusDistributor(output, customDebugInfoIntegrator.Mc7PlusExchanger);
            }
            return new BlockDebugInfoIntegrator(output,
                                                delegate
                                                {
                                                    SerializeDebugInfo(debugInfoIntegrator.Integrate());
                                                    if (customDebugInfoIntegrator != null)
                                                    {
                                                        customDebugInfoIntegrator.Integrate();
                                                    }
                                                });
        }

        protected virtual bool CreateAndFillPlusLoadableBinary(byte[] signatureBinary)
        {

            IPlusLoadableCodeBlockBinary loadableBinary =
                CodeBlock.GetOrCreateLoadableBinary() as IPlusLoadableCodeBlockBinary;

            // Returns false when the block's loadable binary is not a plus binary;
            // PostCompileInternal then returns false too.
            if (loadableBinary == null)
            {
                return false;
            }

            var plusAddInfoManager = (AddInfoManager)IdentManager.AddInfoManager;
            // The local stack is initialized from the block before the signature and callee list
            // are built, and Clear afterwards empties the add info manager once its data is in the
            // binary.
            plusAddInfoManager.InitLStackFromCodeBlock();

            // The combined signature adds the enhanced own signature only for FBs that use
            // implicit register passing; PenaltyBytes carries the total accumulated during
            // optimization.
            loadableBinary.SetCommonBinaryData(null,
                plusAddInfoManager.CombineBinarySignature(signatureBinary, DoGenerateEnhancedOwnSignature()),
                                               plusAddInfoManager.CreateBinaryCalleeList(),
                                               PenaltyBytes);

            var plusCodeBlock = (IPlusCodeBlock)CodeBlock;
            loadableBinary.LocalNenaDataLength = (int)plusCodeBlock.LocalTypesafeDataLength;
            loadableBinary.LocalClassicDataLength = (int)plusCodeBlock.LocalClassicDataLength;

            plusAddInfoManager.Clear();

            return true;
        }

        /// <summary>
        /// Calculates the MAC value to be written into the block loadable binary.
        /// </summary>
        /// <returns>MAC of the block loadable binary.</returns>
        protected virtual byte[] GetMac()
        {
            // Returns null when there is no copy protection, when the assignment is not
            // ActualSerialNumber, or when there is no loadable binary. A binary without a MAC, or
            // not of the internal type, yields a new 16-byte array; otherwise GetMAC(null)
            // supplies the value.
            IGeneralBindingData generalBindingData = ((ICodeBlockInternal)(IPlusCodeBlockInternal)this.CodeBlock).GeneralBindingData;

            if (generalBindingData.CopyProtectionMode == BindingMode.None)
            {
                return null;
            }

            if (generalBindingData.CopyProtectionAssignment != AssignSerialNumber.ActualSerialNumber)
            {
                return null;
            }

            if (this.CodeBlock.LoadableBinary == null)
            {
                return null;
            }

            IPlusLoadableCodeBlockBinaryInternal loadableBinary = this.CodeBlock.LoadableBinary as IPlusLoadableCodeBlockBinaryInternal;

            if (loadableBinary?.MAC == null)
            {
                return new byte[16];
            }

            return loadableBinary.GetMAC(null);
        }

        protected virtual bool GetOptimizerEnabled()
        {
            // Reads this compiler's working context settings with the default true.
            return GetOptimizerEnabled(this.WorkingContext);
        }

        protected virtual PlcScope GetPlcType()
        {
            var plcType = this.CodeBlock.PLC.PlcScope;
            return plcType;
        }

        private ICommandProcessor GetCommandProcessor()
        {
            return WorkingContext.GetCommonService<ICommandProcessor>();
        }

        protected virtual bool CheckBindingCapabilityInternal(IBlock blockObject)
        {
            return SimaticPlusBlockCompilerBase.CheckBindingCapability(blockObject);
        }

        protected virtual bool CheckCopyProtectionInternal()
        {
            return SimaticPlusBlockCompilerBase.CheckCopyProtection(this.CodeBlock);
        }

        /// <summary>
        /// The offset is reset to -1 before each compile so an offset from an earlier compile is
        /// not kept; SetBlockNameToImmediateLongTable overwrites it when the block name is stored.
        /// </summary>
        protected virtual void ResetBlockNameOffset()
        {
            ((ICodeBlockInternal)CodeBlock).BlockNameOffset = -1;
        }

        protected void StoreBlockName()
        {
            // We check if the Ident Manager containes the 'GetBlockName'-Instruction-Ident,
            // because it seems that this is the only case, where we need the blockname
            if (IdentManagerContainsGetBlockNameInstruction())
            {
                SetBlockNameToImmediateLongTable(CodeBlock as IPlusCodeBlock);
            }
        }

        public static int SetBlockNameToImmediateLongTable(IPlusCodeBlock plusCodeBlock)
        {
            // The name is quoted, encoded as a WString with capacity 128 in the target's byte
            // order, and added with 2. For example, block Motor becomes "Motor" with 7 characters
            // in a 260-byte buffer.
            string blockName = "\"" + plusCodeBlock.Name + "\"";
            ICompileContext
                compileContext = plusCodeBlock.GetLanguageService<ICompileContext>();
            if (compileContext == null)
            {
                throw new PlusExpandException("Expect valid CompileContext");
            }
            bool targetIsLittleEndian = plusCodeBlock.PLC.MDD.TisAttributes.LittleEndian;
            //max. identifier length is 128 chars. we must have a array char[128+1], just for save. reason -> see KUM_SearchblockName

            byte[] blockNameByteString = GetWStringBytes(blockName, targetIsLittleEndian, 128);

            IImmediateLongTable il = compileContext.GetService<IImmediateLongTable>();
            // Setting the search point before the add marks where the block name entry begins.
            il.SetSearchPoint();
            // The result of Add is cast to int, stored on the block as BlockNameOffset, and
            // returned.
            int offset = (int) il.Add(blockNameByteString, 2);
            // restore search point, prevent later equal immediate to be added
            il.SetSearchPoint();

            ((ICodeBlockInternal)plusCodeBlock).BlockNameOffset = offset;
            return offset;
        }

        protected void SplitImmediateLongTable()
        {
            // This as-cast yields null for any other table type, and the following Split call then
            // throws NullReferenceException.
            IImmediateLongTable immediateLongTable = GetSplittableImmediateLongTable(CompileContext) as Compiler.SplittableImmediateLongTable;

            (immediateLongTable as ISplittable).Split();
        }

        protected void SaveCompilerVersionImmediateLongTable()
        {
            IImmediateLongTable immediateLongTable = GetSplittableImmediateLongTable(CompileContext) as Compiler.SplittableImmediateLongTable;

            // Save version in immediate long table.
            var version = PortalVersionInfoProvider.Instance.GetVersionInfo(true);
            // The version is added with index 1. PreCompile calls this overload only under
            // immediate long protection, and before the split.
            byte compilerVersionTableIndex = 1;
            immediateLongTable.Add(version, compilerVersionTableIndex);
        }

        protected void SaveCompilerVersionImmediateLongTable(ref byte[] immediateLongBinary)
        {
            // A null binary becomes the version bytes alone; otherwise the version bytes are
            // appended. For example, a 10-byte table and an 8-byte version give 18 bytes.
            if (immediateLongBinary == null)
            {
                immediateLongBinary = PortalVersionInfoProvider.Instance.GetVersionInfo(true);
            }
            else
            {
                // Save version in immediate long table.
                var version = PortalVersionInfoProvider.Instance.GetVersionInfo(true);
                immediateLongBinary = immediateLongBinary.Concat(version).ToArray();
            }
        }

        protected bool IdentManagerContainsGetBlockNameInstruction()
        {
            // Any nonzero result from FindIdentByName counts as found.
            return CodeBlock.IdentManager.FindIdentByName("GetBlockName", OperandScope.LibraryGlobals, IdentSearchMode.None) != 0;
        }

        protected uint GetLanguageLevel()
        {
            return GetLanguageLevel(CodeBlock);
        }

        protected bool DoGenerateEnhancedOwnSignature()
        {
            // True only for FBs that use implicit register passing; the loadable binary's
            // signature uses this flag.
            return CodeBlock.Blocktype == BlockClass.FB && PlusExpand.UsesImplicitRegisterPassing(CodeBlock);
        }

        internal static uint GetLanguageLevel(ICodeBlock codeBlock)
        {
            // Defaults to 1 when Target.LanguageLevel is null or empty. Unparsable text yields 0,
            // because TryParse sets its output to zero on failure. For example, "3" gives 3 and
            // "x" gives 0.
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }
            uint languageLevel = 1;
            ICompilerSettings settings = ((IBlock)codeBlock).GetCompilerSettings();
            string text = settings.Get("Target.LanguageLevel");
            if (string.IsNullOrEmpty(text))
            {
                return languageLevel;
            }
            uint.TryParse(text, out languageLevel);
            return languageLevel;
        }

        protected virtual IOptimizationInfo CreateOptimizationInfoInstance()
        {
            // create OptimizationInformation writer for OB, FC, FB
            IFactory factory = WorkingContext.LoadDlc<IFactory>("Siemens.Simatic.PlcLanguages.MC7plus.Factory");
            // The 32-bit version is split into four bytes, most significant first. The default
            // 0x01000000 gives 1, 0, 0, 0, and 0x01000004 gives 1, 0, 0, 4.
            int version = GetOptiInfoVersionFromMdd();
            return factory.CreateOptimizationInfo((byte)((version >> 24) & 0xff),
                                                  (byte)((version >> 16) & 0xff),
                                                  (byte)((version >> 8) & 0xff),
                                                  (byte)(version & 0xff));
        }

        protected virtual bool AllocateVirtualIdents(IList<IBaseStatement> plusStatementList)
        {
            var settingsService = GetSettingsService();
            var doSkipOptimization = false;

            // Native identifiers are allocated only when the optimizer setting exists and is
            // false, or for PlcScope.S7300 below level 3. In every other case nothing happens and
            // true is returned; an absent setting counts as enabled.
            if (settingsService.SettingExists("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled") &&
                !settingsService.GetValue<bool>("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled"))
            {
                doSkipOptimization = true;
            }

            // The cutted compiler does not support native identifiers for LL < 3
            else if(3 > GetLanguageLevel() && PlcScope.S7300 == GetPlcType())
            {
                doSkipOptimization = true;
            }

            if (doSkipOptimization)
            {
                // deactivate the PlusOptimizer
                // allocate all native identifiers
                IList<KeyValuePair<IBaseStatement, IIdent>> virtualIdentAssignmentList = new List<KeyValuePair<IBaseStatement, IIdent>>();
                // A failed allocation returns false; the assignment list is filled by the
                // allocator and not used afterwards.
                if (!Compiler.NativeIdentAllocator.Run(plusStatementList, IdentManager, virtualIdentAssignmentList))
                {
                    return false;
                }
            }
            return true;
        }

        private ISettingsService GetSettingsService()
        {
            return WorkingContext.GetCommonService<ISettingsService>();
        }

        protected int GetDebugMode()
        {
            // Off and Implicit map to 0, On maps to 2, and any other switch value, as well as a
            // block that is not a plus block, maps to 1.
            var debugMode = 1;

            if (CodeBlock is IPlusCodeBlock)
            {
                switch (((IPlusCodeBlock)CodeBlock).DebugSwitch)
                {
                    case DebugSwitch.Off:
                    case DebugSwitch.Implicit:
                        debugMode = 0;
                        break;
                    case DebugSwitch.On:
                        debugMode = 2;
                        break;
                    default:
                        debugMode = 1;
                        break;
                }
            }

            return debugMode;
        }

        protected uint GetShortJumpDistanceLimit()
        {
            // A result of 0 comes from a missing core object, a missing controller target or
            // compile attributes that are not plus attributes, and makes PostCompileInternal skip
            // the LongJumpCollector.
            uint limit = 0;

            var coreObject = CodeBlock.CoreObject;
            if (coreObject == null)
            {
                return limit;
            }

            if (CodeBlock.ControllerTarget != null)
            {
                var mddService = CodeBlock.PLC.MDD.CompileAttributes as IMDDPlusServiceCompile;
                if (mddService != null)
                {
                    limit = (uint)mddService.ShortJumpDistanceLimit;
                }
            }

            return limit;
        }

        internal InstructionDetector CreateArrayLengthRelevantStatementDetectorAndChangeOutput
            (ICompileContext compileContext, IMC7plusSACProvider sacProvider, ref IMC7plusExchange2 output)
        {
            // output is passed by ref so that a newly created detector becomes the new outermost
            // exchanger. The caller must keep the returned detector to evaluate it after
            // optimization.
            InstructionDetector arrayLengthRelevantStatementDetector = null;

            if (TargetNeedsArrayLengthInfo() == true)
            {
                arrayLengthRelevantStatementDetector = GetArrayLengthRelevantStatementDetector(output, compileContext, sacProvider);
                output = arrayLengthRelevantStatementDetector;
            }
            return arrayLengthRelevantStatementDetector;
        }

        internal void EvaluateArrayLengthRelevantStatementDetector(InstructionDetector arrayLengthRelevantStatementDetector, IOptimizationInfo optimizationInfo)
        {
            // Entries are copied only when the detector exists, saw a relevant operator and is an
            // ArrayLengthRelevantStatementDetector. Each entry adds its SAC and element count to
            // the optimization info's array length exchanger.
            if (arrayLengthRelevantStatementDetector != null && arrayLengthRelevantStatementDetector.IsDetected == true)
            {
                var arrayLengthExchanger = optimizationInfo?.GetArrayLength();
                var entries = (arrayLengthRelevantStatementDetector as ArrayLengthRelevantStatementDetector)?.Entries;

                if (entries != null)
                {
                    for (int i = 0; i < entries.Count; i++)
                    {
                        if (arrayLengthExchanger != null)
                        {
                            arrayLengthExchanger.AddArrayElementCount(entries[i].Sac, entries[i].ArrayElements);
                        }
                    }
                }
            }
        }

        private IDebugInfoCompilerService GetDebugInfoCompilerService()
        {
            IDebugInfoCompilerService debugServices = CompileContext.GetService<IDebugInfoCompilerService>();

            return debugServices;
        }

        private void SerializeDebugInfo(IDebugInfoSerializer diSerializer)
        {
            // Serialization uses the serializer's own data version.
            CodeBlock.DebugBlockInformation.Serialize(diSerializer.Serialize, diSerializer.DataVersion);
        }

        private int GetOptiInfoVersionFromMdd()
        {
            // A nonzero OptiInfoVersion from plus optimize attributes takes precedence; zero, or
            // attributes that are not plus attributes, give 0x01000000. This value drives the
            // signature detector threshold, the array length threshold and the optimization info's
            // version bytes.
            int defaultOptiInfoVersion = 0x01000000;

            var plusMDDService = CodeBlock.PLC.MDD.OptimizeAttributes as IMDDPlusServiceOptimize;

            if (plusMDDService != null)
            {
                int optiInfoVersion = plusMDDService.OptiInfoVersion;
                if (optiInfoVersion != 0)
                {
                    return optiInfoVersion;   // this target profile desires a specific version
                }
            }

            return defaultOptiInfoVersion;
        }

        private bool NeedsTargetSignatureKnowledge()
        {
            // For example, 0x01000003 and 0x01000004 give true, while the default 0x01000000 gives
            // false.
            int version = GetOptiInfoVersionFromMdd();

            if (version >= 0x01000003)
            {
                return true;
            }

            return false;
        }

        private InstructionDetector GetUsesSignatureDetector(IMC7plusExchange2 output)
        {
            // Only Call and CallIndex are filtered; IsDetected is read after Optimize to decide on
            // the single attribute.
            HashSet<PlusOperator> filteredOperators = new HashSet<PlusOperator>();

            filteredOperators.Add(PlusOperator.Call);
            filteredOperators.Add(PlusOperator.CallIndex);

            return new InstructionDetector(output, filteredOperators);
        }

        private InstructionDetector GetLocalErrorHandlingDetector(IMC7plusExchange2 output)
        {
            // Only St_OB_FB_FC and RetErr are filtered; the result becomes the block's
            // LocalErrorHandling attribute.
            HashSet<PlusOperator> filteredOperators = new HashSet<PlusOperator>();

            filteredOperators.Add(PlusOperator.St_OB_FB_FC);
            filteredOperators.Add(PlusOperator.RetErr);

            return new InstructionDetector(output, filteredOperators);
        }

        private bool IsTargetSupportingArrayLengthCodingInOptimizationInfo()
        {
            // Reads the PLC's internal feature set; CodeOffsetArray support is the first gate in
            // TargetNeedsArrayLengthInfo.
            var featureProvider = CodeBlock.PLC.FeatureSetProvider;
            IInternalFeatureSet featureSet = featureProvider.GetFeatureSet<IInternalFeatureSet>();
            bool isTargetSupportedToCodeStructuredVariables = featureSet.IsLanguageFeatureSupported(LanguageFeature.CodeOffsetArray);
            return isTargetSupportedToCodeStructuredVariables;
        }

        private bool TargetNeedsArrayLengthInfo()
        {
            // Both conditions are needed. For example, a target with the feature but the default
            // version 0x01000000 gives false.
            if (IsTargetSupportingArrayLengthCodingInOptimizationInfo() == false)
            {
                return false;
            }
            int version = GetOptiInfoVersionFromMdd();
            if (version >= 0x01000004)
            {
                return true;
            }

            return false;
        }

        private static InstructionDetector GetArrayLengthRelevantStatementDetector(IMC7plusExchange2 output, ICompileContext context, IMC7plusSACProvider sacProvider)
        {
            // The six operators listed below count as array length relevant; the detector also
            // gets the compile context and SAC provider for its entries.
            HashSet<PlusOperator> filteredOperators = new HashSet<PlusOperator>();
            filteredOperators.Add(PlusOperator.Length);
            filteredOperators.Add(PlusOperator.NrOfCallerBlocks);
            filteredOperators.Add(PlusOperator.PtrCalleeBlocks);
            filteredOperators.Add(PlusOperator.PtrCallerBlocks);
            filteredOperators.Add(PlusOperator.GetVar);
            filteredOperators.Add(PlusOperator.GetVarPlusOffs);

            return new ArrayLengthRelevantStatementDetector(output, filteredOperators, context, sacProvider);
        }

        private HashSet<MC7PlusOptimization> GetOptimizations()
        {
            //Check compiler settings for optimization parameter settings
            IPlusCodeBlock plusCodeBlock = CodeBlock as IPlusCodeBlock;
            if (plusCodeBlock == null)
            {
                throw new BlockLogicException("Expect plus code block");
            }

            // Each enum name is enabled unless the compiler setting MC7PlusOptimizations followed
            // by that name is false, because the lookup defaults to true.
            ICompilerSettings compilerSettings = plusCodeBlock.GetCompilerSettings();

            HashSet<MC7PlusOptimization> allOptimizations = new HashSet<MC7PlusOptimization>();
            var optimizationNames = Enum.GetNames(typeof(MC7PlusOptimization));
            foreach (var optimizationName in optimizationNames)
            {
                if (compilerSettings.GetBooleanValue("MC7PlusOptimizations." + optimizationName, true))
                {
                    allOptimizations.Add((MC7PlusOptimization)Enum.Parse(typeof(MC7PlusOptimization), optimizationName));
                }
            }

            // S7-300, compiled with LL < 3.0.
            if (PlcScope.S7300 == GetPlcType() && GetLanguageLevel() < 3)
            {
                // OpenMethod for loading ALU1 and ALU2, because of CallIndex and CallNaddrIndex calls.
                allOptimizations.Remove(MC7PlusOptimization.M48LoadSimplificationMethodClosed_OpenMethod12);
            }

            return allOptimizations;
        }

        private string GetOptimizerTempOutput()
        {
            string tempOutput = string.Empty;

            return tempOutput;
        }

        private static string MakeFileAndFolderNameCompatible(string inputString, string replaceString)
        {
            if (inputString == null) throw new ArgumentNullException("inputString");
            // Only the first character of replaceString is used, and a reserved character there is
            // swapped for '_'. A null or empty replaceString removes each reserved character
            // instead. For example, ("a/b:c", "-") gives "a-b-c", and ("a/b", "?") gives "a_b".
            string str = "";

            if (!string.IsNullOrEmpty(replaceString))
                str = replaceString[0].ToString();

            if (str != null && str.Length == 1)
            {
                switch (str[0])
                {
                    case '/':
                    case '\\':
                    case '"':
                    case '?':
                    case '*':
                    case ':':
                    case '|':
                    case '<':
                    case '>':
                        str = "_";
                        break;
                }
            }

            inputString = inputString.Replace("\\", str);
            inputString = inputString.Replace("/", str);
            inputString = inputString.Replace(":", str);
            inputString = inputString.Replace("*", str);
            inputString = inputString.Replace("?", str);
            inputString = inputString.Replace("<", str);
            inputString = inputString.Replace(">", str);
            inputString = inputString.Replace("\"", str);
            inputString = inputString.Replace("|", str);
            return inputString;
        }

        /// <summary>
        /// Shared by all compiler instances and passed to every StationInserter.
        /// </summary>
        private static int s_StationDistance = 20000;

        /// <summary>
        /// Get a string as little endian or big endian
        /// </summary>
        /// <param name="pattern">The pattern to encode as little endian</param>
        /// <param name="targetIsLittle">The pattern's target is little endian on True </param>
        /// <param name="lengthToAllocateAndPad">The length to pad</param>
        /// <returns>Returns a byte pattern with encoded prefix length</returns>
		public static byte[] GetWStringBytes(string pattern, bool targetIsLittle, int lengthToAllocateAndPad)
        {
            // The layout is a 2-byte capacity, then a 2-byte actual length, both in the target's
            // byte order, followed by capacity UTF-16 slots; text longer than the capacity is cut.
            // For example, "Motor" with 128 little-endian gives 260 bytes starting 128, 0, 5, 0.
            const int prefixLength = 2;
            const int charSize = 2;
            byte[] patternBuffer = new byte[prefixLength * 2 + lengthToAllocateAndPad * charSize];
            int length = lengthToAllocateAndPad < pattern.Length ? lengthToAllocateAndPad : pattern.Length;

            if (targetIsLittle)
            {
                // Encoding.Unicode writes UTF-16 little-endian, starting after the 4 header bytes;
                // the slots past the copied characters stay zero.
                Encoding.Unicode.GetBytes(pattern, 0, length, patternBuffer, prefixLength * 2);
                patternBuffer[0] = (byte)lengthToAllocateAndPad;
                patternBuffer[1] = (byte)(lengthToAllocateAndPad >> 8);
                patternBuffer[2] = (byte)length;
                patternBuffer[3] = (byte)(length >> 8);
            }
            else
            {
                // Encoding.BigEndianUnicode writes UTF-16 big-endian, and the header bytes are
                // swapped to match.
                Encoding.BigEndianUnicode.GetBytes(pattern, 0, length, patternBuffer, prefixLength * 2);
                patternBuffer[0] = (byte)(lengthToAllocateAndPad >> 8);
                patternBuffer[1] = (byte)lengthToAllocateAndPad;
                patternBuffer[2] = (byte)(length >> 8);
                patternBuffer[3] = (byte)length;
            }

            return patternBuffer;
        }

    }
}
