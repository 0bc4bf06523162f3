/*
 * Compiles the expanded statement list of a plus code block into a loadable binary and records
 * block attributes derived from the generated code. PreCompile prepares the immediate long table
 * held by the compile context: it adds the block-name entry, an optional version entry, and then
 * splits the table. PostCompile expands boolean macros and builds a chain of instruction stages
 * that ends at the binary writer. One of three optimizer variants then pushes m_ExpandedList
 * through that chain, after which the detector results are copied into block attributes and the
 * code bytes, table parts, optimization info and signature go into the loadable. Expected compiler
 * errors are logged to the block's feedback context and reported as false, and PostCompile then
 * runs the final cleanup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.SettingsService;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.Blocks.DOLExternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.Blocks.DOLInternal.Blocks.IECPlus;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.Block.Compiler;
using Siemens.Welrator.Lang.CodeBlockMetaInfo.DOLInternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOL;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.LongJumpCollector;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.IndependentFragments;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.SingleAttributes;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer;
using Siemens.Welrator.Lang.Compiler.DOL;
using Siemens.Welrator.Lang.Compiler.DOL.AuxiliaryGeneration;
using Siemens.Welrator.Lang.Compiler.DOL.BlockLogic;
using Siemens.Welrator.Lang.Hwcn.Itf;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.KnowHowProtection.DOLExternal;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.ModelAccess;
using Siemens.Welrator.Lang.Model.ModelAccess.Blocks;
using Siemens.Welrator.Lang.MC7plus.Internal.DOLExternal;
using Siemens.Welrator.Lang.Platform.DOLExternal.PlcLanguages;
using Siemens.Welrator.Lang.Platform.DOLInternal;
using Siemens.Welrator.Lang.PLInterface;
using Siemens.Welrator.Lang.PLInterface.SSTExternal;
using Siemens.Welrator.Lang.PLInternal;
using Siemens.Welrator.Lang.PLInternal.TypeProcessing;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionCheck;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ProdiagGeneration;
using Siemens.Welrator.PlcLanguages.BlockLogic.CrossReference;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.LoadableWriter;
using Siemens.Welrator.PlcLanguages.BlockLogic.NamedValueTypeAccess;
using Siemens.Welrator.PlcLanguages.KnowHowProtection;
using Siemens.Welrator.PlcLanguages.MC7plus.CodeGenerator;
using Siemens.Welrator.PlcLanguages.NamedValueTypes.Internal.DOLInternal;
using Siemens.Welrator.PlcLanguages.NamedValueTypes.Internal.DOLInternal.Named;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PortalCore.ContentTypes.ComCategories.BlocksAccess;
using Siemens.Welrator.PortalCore.ContentTypes.ComCategories.BlocksAccess.Internal;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using Siemens.Welrator.Lang.Block.Compiler.Internal;
using Siemens.Welrator.PlcLanguages.MC7plus.Internal.DOLInternal;
using Siemens.Welrator.PlcLanguages.BlockLogic.NamedValueTypeAccess.Internal;
using System.Text;
using Siemens.Welrator.PlcLanguages.PlusOptimizer;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.ArrayLength;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.GrapLoadBilder;
using Siemens.Welrator.PortalCore.FeatureService.Swap.DOLInternal;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ProjectManager.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.TIA.Internal;
using System.Xml.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic.NamedValueTypeAccess.Plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.LongJumpCollector;
using ExpectedErrorException = Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.PlusOptimizer.ExpectedErrorException;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Base for foreground compilers of plus code blocks. Subclasses adjust behaviour through the
    /// virtual hooks, such as the PLC type, the optimizer switch, the custom debug info integrator,
    /// and the binding and copy protection checks.
    /// </summary>
    public abstract class ForegroundSimaticPlusBlockCompilerBase : ForegroundSimaticBlockCompilerBase, IIECPLPlusCodeBlockCompiler
    {
        /// <summary>
        /// Distance handed to StationInserter. That stage is only chained in when the block's
        /// language level is 3 or higher.
        /// </summary>
        private static int s_StationDistance = 20000;

        /// <summary>
        /// Statement list that the optimizer consumes in PostCompileInternal. It is cleared after a
        /// successful optimization and set to null by Detach.
        /// </summary>
        private IList<IBaseStatement> m_ExpandedList;

        /// <summary>
        /// Incremented by the PenaltyBytesCollector count after a successful optimization, then
        /// written into the loadable by CreateAndFillPlusLoadableBinary.
        /// </summary>
        protected int PenaltyBytes { get; set; }

        /// <summary>
        /// True from language level 3 on. In that case PostCompileInternal makes
        /// RegularToIndexIntructionsTransformer the outermost stage of the instruction chain.
        /// </summary>
        protected bool UseCallNaddrIndex
        {
            get { return GetLanguageLevel() >= 3; }
        }

        protected IList<IBaseStatement> ExpandedList
        {
            get
            {
                return this.m_ExpandedList;
            }
            set
            {
                this.m_ExpandedList = value;
            }
        }

        /// <summary>
        /// Returns false only when the block has general binding data with a copy protection mode
        /// other than None while its core attributes show no protection. Missing binding data or
        /// mode None count as acceptable. PostCompileInternal logs BL_COPYPROTECTION_NO_KHP for a
        /// false result, but the compile still succeeds.
        /// </summary>
        internal static bool CheckCopyProtection(IBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            ICoreObject coreObject = codeBlock.CoreObject;
            ICoreAttributes coreAttributes = coreObject.GetCoreAttributes();
            IGeneralBindingData generalBindingData = coreObject.GetAttributeSet<IGeneralBindingData>();
            if (generalBindingData != null)
            {
                if (generalBindingData.CopyProtectionMode != BindingMode.None)
                {
                    if (coreAttributes.Protection == ProtectionMode.None)
                    {
                        // The block is not know-how protected ==> copy protection not possible
                        return false;    
                    } 
                }
            }

            return true;
        }

        /// <summary>
        /// No capability is needed when the block has no binding data or its copy protection mode
        /// is None. Otherwise the PLC's plus download attributes must report a BindingCapability
        /// above zero, and BindingCheck logs BL_ERROR_BINDING_V1 when this returns false.
        /// </summary>
        internal static bool CheckBindingCapability(IBlock blockObject)
        {
            IGeneralBindingData generalBindingData = blockObject.CoreObject.GetAttributeSet<IGeneralBindingData>();
            if (generalBindingData == null || generalBindingData.CopyProtectionMode == BindingMode.None)
            {
                return true;
            }

            IMDDPlusServiceDownload mddServiceDownload = (IMDDPlusServiceDownload) blockObject.PLC.MDD.DownloadAttributes;
            return mddServiceDownload.BindingCapability > 0;
        }

        /// <summary>
        /// The settings entry overrides defaultValue only when it exists. Example: with no entry
        /// and defaultValue true, GetOptimizerInterface picks an optimizing variant, while an entry
        /// set to false selects the translation path without optimization.
        /// </summary>
        internal static bool GetOptimizerEnabled(IWorkingContext workingContext, bool defaultValue = true)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }

            // Fallback if some settings are missing (indluding del/set handling)
            bool optiEnabled = defaultValue;

            ISettingsService settingsService = WorkingContextExtensionFacade.Instance.GetCommonService<ISettingsService>(workingContext);
            if (settingsService.SettingExists("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled"))
            {
                optiEnabled = settingsService.GetValue<bool>("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled");
            }

            return optiEnabled;
        }

        /// <summary>
        /// Used as the callback of UnrenumberableBlocksDetector. A null ident throws, an ident with
        /// a negative RefId is ignored, and without a compile context nothing is logged.
        /// </summary>
        protected void AddNumberChangeBlockingIdent(IIdent ident)
        {
            if (ident == null)
            {
                throw new ArgumentException("A valid ident must be passed!", "ident");
            }
            
            if (ident.RefId < 0)
            {
                return;
            }

            this.CompileContext?.LogNumberBlockingIdent(ident);
        }
        
        /// <summary>
        /// Logs BL_ERROR_BINDING_V1 to the block's feedback context when the binding capability
        /// check fails. The base compiler receives false in that case.
        /// </summary>
        protected override bool BindingCheck()
        {
            if (!this.CheckBindingCapabilityInternal(CodeBlock))
            {
                CodeBlock.FeedbackContext.Log(
                    "FeedbackBlocklogic",
                    "BL_ERROR_BINDING_V1",
                    default(DisplayStrategy));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Releases the statement list so that it is not held beyond the compile run.
        /// </summary>
        protected override void Detach()
        {
            this.m_ExpandedList = null;
        }

        /// <summary>
        /// The order matters. BlockNameOffset is reset to -1 before StoreBlockName may overwrite
        /// it, so blocks without a GetBlockName ident keep -1. When constant protection is allowed,
        /// the name entry and the version entry are both added before Split is called, and only
        /// then does the base class run.
        /// </summary>
        protected override bool PreCompile()
        {
            this.ResetBlockNameOffset();

            this.StoreBlockName();

            // When this is true, the version is stored in the table here. Otherwise
            // PostCompileInternal appends it to the serialized table bytes, so each compile stores
            // it through one of the two paths, provided both checks see the same MDD attributes
            // and VersionInfo.Unveiled value.
            if (IsProtectionOfImmediateLongAllowed())
            {
                // Save the compiler version so that it can be checked later.
                this.SaveCompilerVersionImmediateLongTable();

                this.SplitImmediateLongTable();
            }

            return base.PreCompile();
        }

        /// <summary>
        /// On failure the final cleanup runs before false is returned, so the caller does not need
        /// to clean up after a failed post-compile.
        /// </summary>
        protected override bool PostCompile()
        {
            bool success = this.PostCompileInternal();
            if (!success)
            {
                this.CompileFinalCleanUp();
            }

            return success;
        }

        /// <summary>
        /// Requires plus download attributes that report SupportsEncryptedConstants, and
        /// VersionInfo.Unveiled must be false. Any other download attribute type yields false.
        /// </summary>
        private bool IsProtectionOfImmediateLongAllowed()
        {
            var plcCheck = this.CodeBlock.PLC.MDD.DownloadAttributes as IMDDPlusServiceDownload;
            if (plcCheck == null)
            {
                return false;
            }

            return plcCheck.SupportsEncryptedConstants && !VersionInfo.Unveiled;
        }

        /// <summary>
        /// Runs the whole code generation. The steps are expansion, optimization into a stage chain
        /// ending at the binary writer, evaluation of the detectors, writing of the loadable
        /// streams, and filling of the loadable object. Returns false after logging when a caught
        /// compiler error occurs or a later check fails. Throws BlockLogicException when the ident
        /// depository cannot be loaded.
        /// </summary>
        private bool PostCompileInternal()
        {
            // Do macro expansion before optimization, because optimization is cancelled, if a macro expansion error is logged here!
            this.BBoolExpand();

            // Publishes the expanded list through the command processor before optimization
            // consumes and clears it. The flags request line numbers and TCS output but no UIDs.
            this.FireCommand("IECPL.BlockLogic.CodeBlock.Compiled", this.m_ExpandedList, true, false, true);

            // Get the genuine ident manager
            var identDepository = this.GetIdentDepository();
            if (identDepository == null)
            {
                throw new BlockLogicException("IdentDepository unavailable");
            }

            // Receives the code bytes from the binary writer. It is read back with ToArray only
            // after the writer's scope has ended.
            MemoryStream memoryStreamOfBlockLoadable = new MemoryStream();

            // The binary writer gets the inner table rather than the splitting wrapper.
            // GetSplittableImmediateLongTable later fetches the same service as ISplittable to cut
            // the serialized bytes into parts.
            var immediateLongTable = this.CompileContext.GetService<IImmediateLongTable>();
            // a splittable implementation is used at the moment
            // unwrap it again
            if (immediateLongTable is SplittableImmediateLongTable)
            {
                immediateLongTable = ((SplittableImmediateLongTable) immediateLongTable).ImmediateLongTable;
            }

            // The optimization info collects fragments, lifetimes, single attributes and array
            // lengths during code generation. It is written as its own stream inside the
            // WriteLoadableBinary callback.
            using (var optimizationInfo = this.CreateOptimizationInfoInstance())
            {
                byte[] signatureBinary;
                // The block's core object is registered in the depository only while code is
                // generated. The registration ends before the loadable data is written below.
                using (identDepository.Register(CodeBlock.CoreObject))
                {
                    // The code bytes are taken from memoryStreamOfBlockLoadable only after this
                    // writer's scope has closed.
                    using (var instructionsWriter =
                        this.GetMC7plusFactory().CreateMC7plusBinaryWriter(memoryStreamOfBlockLoadable, immediateLongTable))
                    {
                        var independentFragments = optimizationInfo.GetIndependentFragments();

                        // chain starts as the writer itself. Each stage below is constructed
                        // around the one built before it, so the final value of chain is what the
                        // optimizer writes into, and every instruction passes inward until it
                        // reaches this writer.
                        IMC7plusExchange2 chain = instructionsWriter;
                        independentFragments.TISHint(0, true, false);
                        // A limit of 0, which is returned when the target has no plus compile
                        // attributes, leaves out the LongJumpCollector. Otherwise each long jump
                        // it collects is reported to the independent fragments exchanger.
                        uint distanceLimit = this.GetShortJumpDistanceLimit();
                        if (distanceLimit != 0)
                        {
                            chain = new LongJumpCollector(chain, distanceLimit, instructionsWriter,
                                    jmp => independentFragments.LongJump(jmp));
                        }

                        // The signature is computed over the instruction stream that passes
                        // between TISHintCollector and the long jump stage or writer. It is read
                        // once through CreateBinarySignature after a successful optimization.
                        var signatureCreator = new SignatureCreator(chain);
                        // The collector is given a callback that flushes the writer, along with
                        // the independent fragments exchanger that receives its hints.
                        var idepchain = new TISHintCollector(signatureCreator, instructionsWriter, independentFragments,
                                () => instructionsWriter.Flush());

                        // Debug info receives its own copy of the instruction stream through the
                        // distributor below. It uses the writer as its SAC provider.
                        IBlockDebugInfoIntegrator blockDebugInfoIntegrator = this.GetBlockDebugInfoIntegrator(instructionsWriter);

                        // The sink returned by the BinaryGenerated command is disposed when this
                        // scope ends. If the command returns no exchanger, PlusExchange is null
                        // and the distributor is built without the sink.
                        using (var optiOutputSink = this.GetOptiOutputSink(instructionsWriter))
                        {
                            var outputOrFeedbackSinkOrNullSink = optiOutputSink.PlusExchange;

                            // After optimization, the detector's HighestLanguageLevel is stored as
                            // the block language level.
                            IMC7plusUsedLanguageLevelDetector languageLevelDetector = this.CreateLanguageLevelDetector();

                            // Fans every instruction out to the signature path, the debug info
                            // exchanger and the language level detector, and also to the external
                            // sink when one exists.
                            var detectorChain = outputOrFeedbackSinkOrNullSink == null
                                    ? new MC7plusDistributor(idepchain, blockDebugInfoIntegrator.Mc7PlusExchanger,
                                            languageLevelDetector)
                                    : new MC7plusDistributor(idepchain, blockDebugInfoIntegrator.Mc7PlusExchanger,
                                            languageLevelDetector, outputOrFeedbackSinkOrNullSink);

                            // Hook in virtual pstl to tsl conversion
                            var virtualToTsl = new PSTLVirtualToTsl(CreateStationInserterIfNecessary(detectorChain), IdentManager);

                            // Hook in Penalty Calculator
                            var penaltyBytesCollector = new PenaltyBytesCollector(virtualToTsl);
                            // Penalty bytes counted by this collector are added to PenaltyBytes
                            // only after the optimizer has finished without an exception.
                            var offsetCheck = new OffsetCheck(penaltyBytesCollector);

                            // Hook in external dependency calculator
                            var libConformant = new LibraryConformant(offsetCheck);

                            // Hook in language changeable check
                            var languageChangeableCheck = new LanguageChangeableCheck(libConformant,
                                    CodeBlock.CoreObject.Context.DefaultLanguage);

                            // Hook in unrenumberable block detect helper
                            UnrenumberableBlocksDetector unrenumberableDetector = new UnrenumberableBlocksDetector(
                                    this.AddNumberChangeBlockingIdent, IdentManager, languageChangeableCheck);

                            // Hook Local Error Handling selection detector
                            var localErrorHandlingDetector = this.GetLocalErrorHandlingDetector(unrenumberableDetector);

                            // Hook usesSignature detector
                            InstructionDetector usesSignatureDetector = null;
                            // The signature detector is chained only for optimization info version
                            // 0x01000003 or higher. Otherwise usesSignatureDetector stays null and
                            // the attribute step after optimization is skipped.
                            if (this.NeedsTargetSignatureKnowledge())
                            {
                                usesSignatureDetector = this.GetUsesSignatureDetector(localErrorHandlingDetector);
                                chain = usesSignatureDetector;
                            }
                            else
                            {
                                chain = localErrorHandlingDetector;
                            }

                            // Wraps chain only when the target supports array length coding and
                            // the optimization info version is at least 0x01000004. The returned
                            // detector, or null, is evaluated after optimization.
                            var arrayLengthRelevantStatementDetector = this.CreateArrayLengthRelevantStatementDetectorAndChangeOutput(CompileContext, instructionsWriter, ref chain);

                            // Chain in the ICI Check if it is no native-22.1 optimization
                            if (!IdentInfo.CheckLanguageLevel(CodeBlock, PlcLanguageLevel.V11))
                            {
                                // Added only when the block does not pass the V11 language level
                                // check. It reports offending instructions through
                                // LogCheckInstructionError.
                                chain = new CheckInstructions(chain, this.LogCheckInstructionError);
                            }

                            // At language level 3 or higher, regular instructions are turned into
                            // index instructions before they reach the other stages. The
                            // transformer uses the AddInfoManager and a resolver built from the
                            // SDT list of the PLC edit attributes.
                            if (this.UseCallNaddrIndex)
                            {
                                chain = new RegularToIndexIntructionsTransformer(chain,
                                    (this.CodeBlock.IdentManager as ICompileIdentManagerInternalBase).AddInfoManager as IAddInfoManagerInternal,
                                    new RIDResover( (this.CodeBlock.IdentManager as ICompileIdentManagerInternalBase).AddInfoManager as IAddInfoManagerInternal, CodeBlock as IPlusCodeBlock, this.GetSDTList()));
                            }

                            // Whichever variant runs pushes the statements into the outermost
                            // stage. From there they pass through the index transformer,
                            // instruction check, array length detector and signature detector
                            // (each only if added), then local error handling, renumbering,
                            // language, library, offset and penalty stages, virtual-to-TSL
                            // conversion, and the optional station inserter, before reaching the
                            // distributor.
                            var optimizerInterface = this.GetOptimizerInterface(optimizationInfo);
                            
                            try
                            {
                                // Consumes m_ExpandedList, which is cleared afterwards. Any of the
                                // four caught exception types ends the compile with a logged
                                // message and false; other exceptions propagate.
                                optimizerInterface.Optimize(this.m_ExpandedList, chain);
                                this.m_ExpandedList.Clear();

                                // If expand, optimize, translate were successful, adapt the code page.
                                (this.CodeBlock as IIECPLObject).CodePage = languageChangeableCheck.CodePage;

                                // A false result of IsRenumberingPossible for this code page makes
                                // SetCalleeRenumberingPossibility mark the block as not
                                // renumberable.
                                this.SetCalleeRenumberingPossibility(libConformant.IsRenumberingPossible(
                                    languageChangeableCheck.CodePage));
                                // Global DB and global tag access seen by the library conformance
                                // stage are recorded as external dependencies.
                                this.SetHasExternalDependencies(libConformant.HasGlobalDbAccess,
                                    libConformant.HasGlobalTagAccess);

                                // If both expand and optimize were successful, we can set the "local error handling" library type
                                this.SetLocalErrorHandling(localErrorHandlingDetector.IsDetected);

                                // Set uses signature attribute in optimization info
                                if (usesSignatureDetector != null && usesSignatureDetector.IsDetected
                                        && optimizationInfo != null)
                                {
                                    // When signature detection was chained and triggered, a
                                    // boolean attribute is added to the single attributes of the
                                    // optimization info.
                                    var singleAttributesExchanger = optimizationInfo?.GetSingleAttributes();
                                    singleAttributesExchanger?.AddBooleanAttribute(3u);
                                }

                                // Write how many elements are Sort arrays
                                this.EvaluateArrayLengthRelevantStatementDetector(arrayLengthRelevantStatementDetector, optimizationInfo);

                                // Adding number of bytes needed for possible local error handling to PenaltyBytes.
                                this.PenaltyBytes += (int) penaltyBytesCollector.GetPenaltyBytes();

                                // Save language level of block.
                                BlockLogicExtension.SetBlockLanguageLevel((IIECPLObject) CodeBlock,
                                    ToLanguageLevel(languageLevelDetector.HighestLanguageLevel), true);

                                // Creating and saving signature.
                                // It has no contribution of data needed for checking copy protection offline.
                                signatureBinary = signatureCreator.CreateBinarySignature();

                                // Integration serializes the collected debug info into the block,
                                // then runs any custom integrator supplied by
                                // GetCustomBlockDebugInfoIntegrator.
                                blockDebugInfoIntegrator.Integrate();
                            }
                            catch (ExpectedErrorException exc)
                            {
                                // Optimizer errors carry a reason id. For reasons whose parameters
                                // include an MC7plus UID, the message gets a navigator to the
                                // matching language element; otherwise the navigator stays null.
                                ILocationNavigator navigator = null;
                                int tryMC7PlusUid;
                                if (TryToGetUIdFromException(exc, out tryMC7PlusUid))
                                {
                                    navigator = this.GetLocationNavigator(tryMC7PlusUid);
                                }

                                MessageCellParameters messageCellParameters = new MessageCellParameters(navigator,
                                    exc.Parameters.ToArray());
                                CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", exc.reason, default(DisplayStrategy),
                                    messageCellParameters);
                                return false;
                            }
                            catch (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException exc)
                            {
                                // Compiler-side expected errors are logged by message id without a
                                // location, with Parameters passed as a single message argument.
                                // One example is BL_COMPILE, thrown by the old optimizer path when
                                // it yields no statements.
                                MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                                    new object[] {exc.Parameters});
                                CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", exc.MessageId, default(DisplayStrategy),
                                    messageCellParameters);
                                return false;
                            }
                            catch (Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus.MC7plusException exc)
                            {
                                // MC7plus exceptions and compiler exceptions are both reported as
                                // BL_INT_ERROR, with the exception message as the only parameter.
                                MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                                    new object[] {exc.Message});
                                CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR",
                                    default(DisplayStrategy), messageCellParameters);
                                return false;
                            }
                            catch (Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.CompilerException exc)
                            {
                                MessageCellParameters messageCellParameters = new MessageCellParameters(null,
                                    new object[] {exc.Message});
                                CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_INT_ERROR",
                                    default(DisplayStrategy), messageCellParameters);
                                return false;
                            }
                        }
                    }
                }

                // Handle the loadable data. 
                byte[] codeBinary = memoryStreamOfBlockLoadable.ToArray();

                // The inner immediate long table is serialized to bytes. When constant protection
                // is allowed, these bytes are later cut into an open part and a closed part.
                MemoryStream loadableWriter = new MemoryStream();
                immediateLongTable.Write(loadableWriter);

                var longBinary = loadableWriter.ToArray();

                // Without constant protection, the version bytes are appended to the serialized
                // table, or become the whole binary if it is null.
                if (!this.IsProtectionOfImmediateLongAllowed())
                {
                    // Save the compiler version so that it can be checked later.
                    // Only if the loadable long table is not split up!
                    this.SaveCompilerVersionImmediateLongTable(ref longBinary);
                }

                // The ident manager's post-compile procedures run before the L-stack check. A
                // false result from either stops the compile before anything is written to the
                // loadable.
                if (!this.IdentManager.DoPostCompileProcedures())
                {
                    return false;
                }

                if (!this.CheckLStack())
                {
                    return false;
                }

                // The callback fills four streams. Example: with protection allowed and GetParts
                // returning two arrays, the first goes to immLong and the second to closedImmLong,
                // and a non-empty second part raises the block language level to V12. Without
                // protection, both parts go to immLong in order.
                if (!this.WriteLoadableBinary(delegate(Stream binary, Stream optiInfo, Stream immLong, Stream closedImmLong)
                {
                    // Use longBinary
                    var splittable = GetSplittableImmediateLongTable(this.CompileContext);
                    // GetParts works on the serialized bytes, not on the table object. Only the
                    // first two parts are written.
                    var parts = splittable.GetParts(longBinary).ToArray();
                    immLong.Write(parts[0], 0, parts[0].Length);
                    if (parts.Length > 1)
                    {
                        if (this.IsProtectionOfImmediateLongAllowed())
                        {
                            closedImmLong.Write(parts[1], 0, parts[1].Length);

                            // Set encrypted data flag to block header if there is encrypted data.
                            if (parts[1].Length != 0)
                            {
                                BlockLogicExtension.SetBlockLanguageLevel((IIECPLObject) CodeBlock, PlcLanguageLevel.V12, false);
                            }
                        }
                        else
                        {
                            immLong.Write(parts[1], 0, parts[1].Length);
                        }
                    }

                    // The optimization info is written here, after code generation has filled all
                    // of its exchangers.
                    optimizationInfo.Write(optiInfo);

                    binary.Write(codeBinary, 0, codeBinary.Length);

                    return true;
                }))
                {
                    (immediateLongTable as IDisposable)?.Dispose();
                    // The table is disposed on both paths when it implements IDisposable. On this
                    // path, WriteLoadableBinary has already logged its errors.
                    return false; // Errors are already logged
                }

                (immediateLongTable as IDisposable)?.Dispose();

                // Binary creation is finished, so set attributes
                if (!this.CreateAndFillPlusLoadableBinary(signatureBinary))
                {
                    return false;
                }

                this.IdentManager.Purge();

                // A missing know-how protection under copy protection is only reported; the
                // compile still returns true.
                if (!CheckCopyProtectionInternal())
                {
                    CodeBlock.FeedbackContext.Log("FeedbackBlocklogic", "BL_COPYPROTECTION_NO_KHP",
                        DisplayStrategy.Direct | DisplayStrategy.HasHelp);
                }

                InstructionsImplementationDetails.UpdateAndCheckImplementationDetails(this.IdentManager);
            }

            return true;
        }

        /// <summary>
        /// Station insertion applies only from language level 3 on. Below that, the distributor
        /// itself is returned and the virtual-to-TSL stage writes directly into it.
        /// </summary>
        private IMC7plusExchange2 CreateStationInserterIfNecessary(MC7plusDistributor output)
        {
            if (GetLanguageLevel() >= 3)
            {
                return new StationInserter(output, s_StationDistance);
            }

            return output;
        }

        /// <summary>
        /// TryLoadDlc can yield null, which PostCompileInternal turns into a BlockLogicException.
        /// </summary>
        private IIdentDepository GetIdentDepository()
        {
            return WorkingContextExtensionFacade.Instance.TryLoadDlc<IIdentDepository>(this.WorkingContext, "PlcLanguages.IdentManager.IdentDepository");
        }
        
        /// <summary>
        /// The cast through byte keeps only the low 8 bits of the detected level. For example, 3
        /// maps to the enum value 3.
        /// </summary>
        private static PlcLanguageLevel ToLanguageLevel(int highestLanguageLevel)
        {
            // MC7PlusProcessor checked value ranges
            return (PlcLanguageLevel) (byte) highestLanguageLevel;
        }

        private IMC7plusUsedLanguageLevelDetector CreateLanguageLevelDetector()
        {
            return this.GetMC7plusFactory().CreateMc7PlusUsedLanguageLevelDetector();
        }

        /// <summary>
        /// Called only after a successful optimization, with true when a DB_NO or DI_NO instruction
        /// passed the local error handling detector.
        /// </summary>
        private void SetLocalErrorHandling(bool isOn)
        {
            ((IBlockBase) this.CodeBlock).SetBlockAttribute(BlockAttribute.UsesLocalErrorHandling, isOn);
        }

        private static CoreBlob WriteCoreBlob(Action<Stream> writeAction)
        {
            var blob = new CoreBlob();

            using (var stream = blob.GetStream(BlobMode.ReadWrite))
            {
                writeAction(stream);
            }

            return blob;
        }

        private ILoadableDependentDataAccess CreatePlcLoadableAccess()
        {
            return LoadableDependentDataAccess.PlcLoadableFromCodeBlock(this.CodeBlock.CoreObject).CreateIfNecessary();
        }

        private bool IsSimulationLoadableAllowed()
        {
            bool simToolchainenabled = ((IPlusCodeBlock) this.CodeBlock).IsSimulationBinaryDesired();
            return simToolchainenabled;
        }

        private ILoadableDependentDataAccess CreateSimulationLoadableAccess()
        {
            if (IsSimulationLoadableAllowed())
            {
                return LoadableDependentDataAccess
                    .SimulationLoadableFromCodeBlock(this.CodeBlock.CoreObject).CreateIfNecessary();
            }

            return BlindLoadableDependentDataAccess.SimulationLoadableFromCodeBlock(this.CodeBlock.CoreObject);
        }

        private ILoadableDependentDataAccess CreateVPlcLoadableAccess()
        {
            if (AdditionalBinaryHelper.IsVPlcBinaryAdaptionNeeded(this.CodeBlock.CoreObject))
            {
                return LoadableDependentDataAccess.VPlcLoadableFromCodeBlock(this.CodeBlock.CoreObject).CreateIfNecessary();
            }

            return BlindLoadableDependentDataAccess.VPlcLoadableFromCodeBlock(this.CodeBlock.CoreObject);
        }

        private CrcStream CreateCrcStream(Stream origStream)
        {
            return this.GetMC7plusFactory().CreateCrcStream(origStream, 1);
        }

        private Stream WrapStream(Stream origStream, object pubId, object targetId, int csiMode, ref byte[] tag)
        {
            if (csiMode == 0)
            {
                // Short cut
                return origStream;
            }

            var wrappedStream = this.CreateCsiStream(origStream, pubId, targetId, csiMode, tag); 

            if (tag == null)
            {
                tag = wrappedStream.GetMac();
            }

            return wrappedStream;
        }

        private CsiStream CreateCsiStream(Stream origStream, object pubId, object targetId, int csiMode, byte[] tag)
        {
            return this.GetMC7plusFactory().CreateCsiStream(origStream, pubId, targetId, csiMode, tag);
        }
        
        /// <summary>
        /// Loaded through the working context on each call. It supplies the binary writer and the
        /// language level detector.
        /// </summary>
        private IFactory GetMC7plusFactory()
        {
            return WorkingContextExtensionFacade.Instance.LoadDlc<IFactory>(WorkingContext, "Siemens.Simatic.PlcLanguages.MC7plus.Factory");
        }

        /// <summary>
        /// Casts the compile context's immediate long table service to ISplittable. PreCompile uses
        /// it to add the version entry and to split, and the WriteLoadableBinary callback uses it
        /// to cut the serialized bytes into parts.
        /// </summary>
        private static ISplittable GetSplittableImmediateLongTable(ICompileContext compileContext)
        {
            return (ISplittable) compileContext.GetService<IImmediateLongTable>();
        }

        /// <summary>
        /// Does nothing here. Debug info is collected by the integrator built in
        /// GetBlockDebugInfoIntegrator during PostCompileInternal.
        /// </summary>
        protected override void InitializeDebugInformationCreators(ICodeBlock block)
        {
        }

        /// <summary>
        /// Runs before FireCommand and optimization, and rewrites m_ExpandedList through
        /// SimaticPlusBlockBBOOLExpand, but only for the Simulator and V63S scopes. Any other scope
        /// leaves the list unchanged.
        /// </summary>
        protected virtual void BBoolExpand()       
        {
            if (this.GetPlcType() != PlcScope.Simulator && this.GetPlcType() != PlcScope.V63S)
            {
                // Only for SIMULATION and V63S!!
                return;
            }

            var baseStatementEnumerator = new SimaticPlusBlockBBOOLExpand(this.m_ExpandedList);
            baseStatementEnumerator.Expand();
        }

        /// <summary>
        /// PostCompileInternal passes LibraryConformant.IsRenumberingPossible here. A false
        /// argument calls SetCalleeRenumberingNotPossible on the library conformance provider,
        /// while true changes nothing.
        /// </summary>
        protected virtual void SetCalleeRenumberingPossibility(bool isCalleeRenumberingNotPossible)
        {
            if (!isCalleeRenumberingNotPossible)
            {
                ((ICodeBlockInternal) this.CodeBlock).LibraryConformanceProvider.SetCalleeRenumberingNotPossible();
            }
        }

        /// <summary>
        /// Only sets flags on the library conformance provider; this method never clears them. Each
        /// flag is set independently of the other.
        /// </summary>
        protected virtual void SetHasExternalDependencies(bool hasDbAccess, bool hasTagAccess)
        {
            if (hasDbAccess)
            {
                ((ICodeBlockInternal) this.CodeBlock).LibraryConformanceProvider.SetAccessToGlobalDB();
            }

            if (hasTagAccess)
            {
                ((ICodeBlockInternal) this.CodeBlock).LibraryConformanceProvider.SetAccessToGlobalTag();
            }
        }

        /// <summary>
        /// Example: MaxLCycle 64000, MaxLEvent 16000 and MaxLperBlock 32000 give a limit of
        /// min(64000, 32000) = 32000, so 20000 classic plus 13000 typesafe bytes fail. Without a
        /// controller target or edit attributes the limit stays 0, so any local data fails. A
        /// MaxLperBlock of 0 sets no per-block cap.
        /// </summary>
        protected virtual bool CheckLStack()
        {
            // Check if the block has too much LStack
            uint classicDataLength = this.CodeBlock.LocalClassicDataLength;
            uint nenaDataLength = this.CodeBlock.LocalTypesafeDataLength;

            int maxLStack = 0;
            var controllerTarget = this.CodeBlock.ControllerTarget;
            if (controllerTarget != null)
            {
                IMDDService mddService = this.CodeBlock.PLC.MDD;
                IMDDServiceEdit mddServiceEdit = mddService.EditAttributes;
                if (mddServiceEdit != null)
                {
                    maxLStack = Math.Max(mddServiceEdit.MaxLCycle, mddServiceEdit.MaxLEvent);

                    IMDDPlusServiceEdit mddPlusServiceEdit = mddService.EditAttributes as IMDDPlusServiceEdit;
                    if (mddPlusServiceEdit != null && mddPlusServiceEdit.MaxLperBlock > 0)
                    {
                        maxLStack = Math.Min(maxLStack, mddPlusServiceEdit.MaxLperBlock);
                    }
                }
            }

            if (classicDataLength + nenaDataLength > maxLStack)
            {
                this.LogLStackError();
                return false;
            }

            // Check Inout-Params: In case of AT's only 8 Byte are on Lstack 
            foreach (IIdent ident in this.CodeBlock.IdentManager.GetIdentsByType(typeof (IInterfaceAccess), true, IdentSearchMode.StaticAndNonStatic))
            {
                // Any interface access ident, static or not, with IsConnected set fails the check
                // and logs the same L-stack message as an oversized stack.
                if ((((IInterfaceAccess)ident).IdentState & IdentStates.IsConnected) == IdentStates.IsConnected)
                {
                    this.LogLStackError();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Logs BL_ERROR_BLOCK_LSTACK_SIZE_EXCEEDED_S71500 with a navigator from
        /// StandardLocationNavigator.SelectInPNV. Nothing is logged when the block or its feedback
        /// context is null.
        /// </summary>
        private void LogLStackError()
        {
            var feedBackContext = this.CodeBlock?.FeedbackContext;
            if (feedBackContext != null)
            {
                MessageCellParameters messageCellParameters = new MessageCellParameters(
                    StandardLocationNavigator.SelectInPNV(this.CodeBlock, ""), "", "");

                IMessageCell cell = feedBackContext.Log("FeedbackBlocklogic",
                    "BL_ERROR_BLOCK_LSTACK_SIZE_EXCEEDED_S71500", default(DisplayStrategy), messageCellParameters);
            }
        }        
        
        /// <summary>
        /// Returns true as soon as an IGlobalAccess or IAufDBBlock ident with a RefId above 0 has
        /// DBNumberLinkAllowed set. SetAvailableSlots then leaves out the replaced pointer range
        /// properties.
        /// </summary>
        private bool IsThereAnyUnlinkedDBIdent()
        {
            List<System.Type> dbLinkableIdents = new List<System.Type>
            {
                typeof(IGlobalAccess),
                typeof(IAufDBBlock),
            };

            foreach (var idenType in dbLinkableIdents)
            {
                foreach (IIdent ident in this.CodeBlock.IdentManager.GetIdentsByType(idenType, true,
                    IdentSearchMode.None))
                {
                    // If the ident is used anyway 
                    if (ident.RefId > 0 && (ident.IdentState & IdentStates.DBNumberLinkAllowed) != 0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Maps an MC7plus UID to the first language element the debug info creator knows for it.
        /// Returns false, with both ids set to 0, when there is no debug info service or no
        /// element.
        /// </summary>
        private bool TryToGetLanguageElement(int uid, out int netId, out int elementId)
        {
            netId = 0;
            elementId = 0;

            IDebugInfoCompilerService debugInfoCompilerService = this.CompileContext?.GetService<IDebugInfoCompilerService>();
            if (debugInfoCompilerService == null)
            {
                return false;
            }

            var debugInfoCreator = debugInfoCompilerService.GetDebugInfoCreator();
            var languageElements = debugInfoCreator.GetLanguageElements(uid);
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
        /// Falls back to a navigator to the whole block when the UID has no language element. The
        /// UIDs come from optimizer errors and from CheckInstructions.
        /// </summary>
        protected ILocationNavigator GetLocationNavigator(int mc7PlusUid)
        {
            int netId, elementId;
            if (this.TryToGetLanguageElement(mc7PlusUid, out netId, out elementId))
            {
                return StandardLocationNavigator.Create(this.CodeBlock, netId, elementId, 1);
            }

            return StandardLocationNavigator.Create(this.CodeBlock);
        }

        /// <summary>
        /// Builds the navigator directly from a known compile unit and editor UID, without a debug
        /// info lookup.
        /// </summary>
        protected ILocationNavigator GetLocationNavigator(int editorUId, int compileUnitId)
        {
            return StandardLocationNavigator.Create(this.CodeBlock, compileUnitId, editorUId, 1);
        }

        /// <summary>
        /// Passes the language level and the instruction subset to the optimizer as strings.
        /// GetInstructionsSubset throws for scopes other than S71500, Simulator and V63S, so the
        /// new optimizer path fails on those.
        /// </summary>
        private void SetLanguageLevel(IMC7PlusOptimizer optimizer)
        {
            optimizer.SetProperty("instructions/languagelevel",
                this.GetLanguageLevel().ToString());

            optimizer.SetProperty("instructions/subset",
                this.GetInstructionsSubset().ToString());
        }

        /// <summary>
        /// Maps S71500 to 2 and both Simulator and V63S to 5. Any other scope throws
        /// InvalidOperationException.
        /// </summary>
        private uint GetInstructionsSubset()
        {
            switch (this.GetPlcType())
            {
                case PlcScope.S71500:
                    return 2u;
                case PlcScope.Simulator:
                case PlcScope.V63S:
                    return 5u;
                default:
                    throw new InvalidOperationException(String.Format("A subset is not defined for {0}", this.GetPlcType()));
            }
        }

        /// <summary>
        /// Maps NativeSlotsLocal by position onto seven register properties, so the array must have
        /// at least seven entries. For example, localSlots[2] becomes registers/slot16. A rejected
        /// property throws BlockLogicException.
        /// </summary>
        protected void SetAvailableSlots(IMC7PlusOptimizer optimizer)
        {
            var mddService = this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit;
            if (mddService == null)
            {
                throw new BlockLogicException("plusMDDService = null");
            }

            byte[] localSlots = mddService.NativeSlotsLocal;
            string[] slotTypes = new[] {"slotbit", "slot8", "slot16", "slot32", "slot64", "slotreal", "pointer" };
            for (int ii = 0; ii < slotTypes.Length; ii++)
            {
                string propertyName = "registers/" + slotTypes[ii];
                if (!optimizer.SetProperty(propertyName, localSlots[ii].ToString()))
                {
                    throw new BlockLogicException("Setting of optimizer property '" + propertyName + "' failed");
                }
            }

            // When an unlinked DB ident is in use, the replaced pointer range is not passed to the
            // optimizer at all.
            if (this.IsThereAnyUnlinkedDBIdent())
            {
                return;
            }        
            
            // Zero counts as the optimizer's default here, so a minimum or maximum of 0 is not
            // sent.
            if (mddService.ReplacedPointerMin != 0)
            {
                // 0 is default. Only set it if it is differnt.
                if (!optimizer.SetProperty("registers/replacedpointermin", mddService.ReplacedPointerMin.ToString()))
                {
                    throw new BlockLogicException("Setting of optimizer property 'registers/replacedpointermin' failed");
                }
            }

            if (mddService.ReplacedPointerMax != 0)
            {
                // 0 is default. Only set it if it is differnt.
                if (!optimizer.SetProperty("registers/replacedpointermax", mddService.ReplacedPointerMax.ToString()))
                {
                    throw new BlockLogicException("Setting of optimizer property 'registers/replacedpointermax' failed");
                }
            }
        }

        /// <summary>
        /// Passes the dynamic DB number range from the plus edit attributes, maximum first. Missing
        /// plus attributes or a rejected property throw BlockLogicException.
        /// </summary>
        private void SetDynDbRange(IMC7PlusOptimizer optimizer)
        {
            var mddService = this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit;
            if (mddService == null)
            {
                throw new BlockLogicException("plusMDDService = null");
            }

            MDDMinMax MinMax = mddService.DBnumberDynRange;
            string propertyMaxName = "DBnumberDynRange/Max";
            if (!optimizer.SetProperty(propertyMaxName, MinMax.MaxValue.ToString()))
            {
                throw new BlockLogicException("Setting of optimizer property '" + propertyMaxName + "' failed");
            }
            string propertyMinName = "DBnumberDynRange/Min";
            if (!optimizer.SetProperty(propertyMinName, MinMax.MinValue.ToString()))
            {
                throw new BlockLogicException("Setting of optimizer property '" + propertyMinName + "' failed");
            }
        }

        /// <summary>
        /// Callback of CheckInstructions. It logs BL_CHECK_1044 at the language element of the UID,
        /// with the fixed parameters 0 and "(W)String Array".
        /// </summary>
        private void LogCheckInstructionError(int uid)
        {
            var navigator = this.GetLocationNavigator(uid);
            var belt = new MessageCellParameters(navigator, 0, "(W)String Array");
            this.CodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_CHECK_1044", default(DisplayStrategy), belt);
        }

        private IEnumerable<int> GetSDTList()
        {
            return (this.CodeBlock.PLC.MDD.EditAttributes as IMDDPlusServiceEdit).SDTList;
        }

        /// <summary>
        /// Returns one of three deferred optimizations, chosen when the interface is built. A
        /// disabled optimizer translates without optimizing, S71500 below level 3 uses the old plus
        /// optimizer, and everything else uses the new MC7plus optimizer. All three run their
        /// statements through PSTLReader and the same switcher and cropper stages.
        /// </summary>
        private OptimizerInterface GetOptimizerInterface(IOptimizationInfo optimizationInfo)
        {
            // Optimization switched off?
            if (!this.GetOptimizerEnabled())
            {
                // Without optimization, the statements go straight through the reader and the
                // pattern stages into the output chain.
                return new OptimizerInterface((stmts, output) =>
                {
                    new PSTLReader(new ImmediateLongToImmediateSwitcher(
                        new TimerCounterToImmediateSwitcher(
                            new RealLRealSwitcher(
                                new ImmediateCropper(
                                    output))))).Run(stmts);
                });
            }

            // Some optimizations are to check in the optimizer module.
            // For down-level target and 52 controller there are no optimizations to check.
            if (PlcScope.S71500 == this.GetPlcType() && this.GetLanguageLevel() < 3)
            {
                // The old optimizer returns a new statement array through stmtHelper, and that
                // array is what gets translated, not the input list.
                return new OptimizerInterface((stmts, output) =>
                {
                    // "Old plus"
                    IPlusOptimize optimizer = this.GetPlusOptimizer();
                    IBaseStatement[] stmtHelper;
                    optimizer.Optimize(null, stmts, out stmtHelper, new PlusStatementFactory(), this.IdentManager);
                    // A null result means the old optimizer failed. It is reported as BL_COMPILE
                    // through the compiler's ExpectedErrorException, which PostCompileInternal
                    // logs.
                    if (stmtHelper != null)
                    {
                        new PSTLReader(new ImmediateLongToImmediateSwitcher(
                                new TimerCounterToImmediateSwitcher(
                                        new RealLRealSwitcher(
                                                new ImmediateCropper(
                                                    output)))))
                                                    .Run(stmtHelper);
                    }
                    else
                    {
                        // Access violations are NOT detected by old MC7 Optimizer and TranslatePlus!
                        // But write protection will be done by the 1500 PLC hardware!
                        throw new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException("BL_COMPILE");
                    }
                });
            }

            // New optimizer
            return new OptimizerInterface((stmts, output) =>
            {
                // The optimizer and the before-optimization sink live only for this call. Slots,
                // DB range and language level are set, and the statements are read into the
                // optimizer input, before Optimize runs with the output chain.
                using (var optimizer = CreateMC7PlusOptimizer())
                {
                    using (var optiInputSink = this.GetBeforeOptiOutputSink())
                    {
                        var detailsFeedbackSink = optiInputSink.PlusExchange;
                        this.SetAvailableSlots(optimizer);
                        this.SetDynDbRange(optimizer);
                        this.SetLanguageLevel(optimizer);

                        // Create PSTL generator at end of optimizer
                        var patternCropper = new ImmediateLongToImmediateSwitcher(
                            new TimerCounterToImmediateSwitcher(
                                new RealLRealSwitcher(
                                    new ImmediateCropper(
                                        optimizer.GetInputExchanger()))));

                        // The sink returned by the BeforeOpti command, which may be null, is
                        // combined with the pattern stages by InsertNotNullElementBeforeTheChain
                        // before the statements are read.
                        PSTLReader psReader = new PSTLReader(
                            Mc7PlusExchangeAdapter.InsertNotNullElementBeforeTheChain(detailsFeedbackSink,
                                    patternCropper));
                        psReader.Run(stmts);

                        // The optimizer's output passes through a second PSTLVirtualToTsl before
                        // it enters the compile chain, which contains its own instance further in.
                        output = new PSTLVirtualToTsl(output, this.IdentManager);

                        // Setup and run optimizer
                        var optijobs = this.GetOptimizations();
                        string tempOutput = this.GetOptimizerTempOutput();

                        // Lifetimes produced by the optimizer are written into the optimization
                        // info that is later stored in the loadable.
                        var lifetimeSink = optimizationInfo.GetLifeTimes();
                        optimizer.SetLifeTimesExchanger(lifetimeSink);

                        optimizer.Optimize(output, optijobs, tempOutput);
                    }
                }
            });
        }

        /// <summary>
        /// TryLoadDlc may return null when the module cannot be loaded.
        /// </summary>
        private IPlusOptimize GetPlusOptimizer()
        {
            return WorkingContextExtensionFacade.Instance.TryLoadDlc<IPlusOptimize>(this.WorkingContext, "Siemens.Simatic.PlcLanguages.PlusOptimizer");
        }
        
        /// <summary>
        /// Creates a new optimizer instance per call; the caller disposes it. Throws
        /// BlockLogicException when the factory module cannot be loaded.
        /// </summary>
        private IMC7PlusOptimizer CreateMC7PlusOptimizer()
        {
            var optimizer =
                WorkingContextExtensionFacade.Instance
                    .TryLoadDlc<IMC7PlusOptimizerFactory>(this.WorkingContext,
                            "Siemens.Simatic.PlcLanguages.MC7PlusOptimizerFactory");
            if (optimizer == null)
            {
                throw new BlockLogicException("Can't load Siemens.Simatic.PlcLanguages.MC7PlusOptimizerFactory");
            }

            return optimizer.CreateMC7PlusOptimizer();
        }
    
        /// <summary>
        /// The UID position depends on the reason: index 0 for endless loop, nil pointer and
        /// resource insufficiency, index 1 for an unknown violation, and index 2 for a DB
        /// violation. Example: BL_ACCESS_VIOLATION_DB with parameters "a", "b", "17" yields 17.
        /// Other reasons, too few parameters or a non-numeric value yield false.
        /// </summary>
        protected static bool TryToGetUIdFromException(ExpectedErrorException expectedErrorException, out int mc7PlusUid)
        {
            switch (expectedErrorException.reason)
            {
                case "BL_ENDLESS_LOOP_DETECTED":
                case "BL_ACCESS_VIOLATION_NIL_POINTER":
                    if (expectedErrorException.Parameters.Any())
                    {
                        return int.TryParse((string) expectedErrorException.Parameters.ElementAt(0), out mc7PlusUid);
                    }
                    break;
                case "BL_ACCESS_VIOLATION_UNKNOWN":
                    if (expectedErrorException.Parameters.Count() > 1)
                    {
                        return int.TryParse((string) expectedErrorException.Parameters.ElementAt(1), out mc7PlusUid);
                    }
                    break;
                case "BL_ACCESS_VIOLATION_DB":
                    if (expectedErrorException.Parameters.Count() > 2)
                    {
                        return int.TryParse((string) expectedErrorException.Parameters.ElementAt(2), out mc7PlusUid);
                    }
                    break;
                case "BL_RESOURCE_INSUFFICIENCY":
                    if (expectedErrorException.Parameters.Any())
                    {
                        return int.TryParse((string)expectedErrorException.Parameters.ElementAt(0), out mc7PlusUid);
                    }
                    break;
            }

            mc7PlusUid = 0;
            return false;
        }

        /// <summary>
        /// Expects the net id at position 0 and the UID at position 1, both as boxed ints. The
        /// method returns true whenever it returns; fewer parameters or other types make ElementAt
        /// or the cast throw.
        /// </summary>
        protected static bool TryToGetUIdNetIdFromException(
            Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.ExpectedErrorException expectedErrorException, out int uid, out int netId)
        {
            netId = (int)expectedErrorException.Parameters.ElementAt(0);
            uid = (int)expectedErrorException.Parameters.ElementAt(1);

            return true;
        }

        /// <summary>
        /// Subclass hook. A non-null integrator receives the same instruction stream as the
        /// standard one and is integrated after the standard debug info.
        /// </summary>
        protected virtual IBlockDebugInfoIntegrator GetCustomBlockDebugInfoIntegrator(IMC7plusSACProvider sacProvider)
        {
            return null;
        }

        /// <summary>
        /// The standard integrator queries the current SAC through the lambda, so it gets the
        /// writer's position at the time of each query. With a custom integrator, both exchangers
        /// are fed through one distributor.
        /// </summary>
        private IBlockDebugInfoIntegrator GetBlockDebugInfoIntegrator(IMC7plusSACProvider sacProvider)
        {
            var customDebugInfoIntegrator = GetCustomBlockDebugInfoIntegrator(sacProvider);

            var debugInfoCompilerService = GetDebugInfoCompilerService();
            var debugInfoIntegrator = debugInfoCompilerService.GetDebugInfoIntegrator(() => sacProvider.GetCurrentSAC());

            var chain = debugInfoIntegrator.Mc7PlusExchanger;
            if (customDebugInfoIntegrator != null)
            {
                chain = new MC7plusDistributor(chain, customDebugInfoIntegrator.Mc7PlusExchanger);
            }
            
            return new BlockDebugInfoIntegrator(chain, () =>
            {
                SerializeDebugInfo(debugInfoIntegrator.Integrate());
                if (customDebugInfoIntegrator != null)
                {
                    customDebugInfoIntegrator.Integrate();
                }
            });
        }

        /// <summary>
        /// Returns false when the block's loadable is not a plus loadable. The AddInfoManager is
        /// initialised from the code block, supplies the combined signature and the callee list,
        /// and is cleared once the loadable holds the data, together with PenaltyBytes and both
        /// local data lengths.
        /// </summary>
        protected virtual bool CreateAndFillPlusLoadableBinary(byte[] signatureBinary)
        {
            var plusLoadableData = ((IBlockBase) this.CodeBlock).GetOrCreateLoadableBinary() as IPlusLoadableCodeBlockBinary;
            if (plusLoadableData == null)
            {
                return false;
            }

            AddInfoManager manager = (AddInfoManager) this.IdentManager.AddInfoManager;
            manager.InitLStackFromCodeBlock();
            plusLoadableData.SetCommonBinaryData(
                null, // We don't have a "object management section"
                manager.CombineBinarySignature(signatureBinary, this.DoGenerateEnhancedOwnSignature()),
                manager.CreateBinaryCalleeList(),
                this.PenaltyBytes);

            var plusCodeBlock = (IPlusCodeBlock) this.CodeBlock;
            plusLoadableData.LocalNenaDataLength = (int) plusCodeBlock.LocalTypesafeDataLength;
            plusLoadableData.LocalClassicDataLength = (int) plusCodeBlock.LocalClassicDataLength;

            manager.Clear();

            return true;
        }

        /// <summary>
        /// Returns null unless copy protection is on, the serial number assignment is
        /// ByCopyProtection and a loadable exists. A plus loadable without a MAC yields a new
        /// 16-byte array; otherwise the stored MAC is returned.
        /// </summary>
        protected virtual byte[] GetMac()
        {
            var generalBindingData = ((ICodeBlockInternal) (IPlusCodeBlockInternal) this.CodeBlock).GeneralBindingData;
            if (generalBindingData.CopyProtectionMode == BindingMode.None)
            {
                return null;
            }

            if (generalBindingData.CopyProtectionAssignment != AssignSerialNumber.ByCopyProtection)
            {
                return null;
            }

            if (this.CodeBlock.LoadableBinary == null)
            {
                return null;
            }

            var plusOwnLoadableData = this.CodeBlock.LoadableBinary as IPlusLoadableCodeBlockBinaryInternal;
            if (plusOwnLoadableData?.MAC == null)
            {
                return new byte[16];
            }

            return plusOwnLoadableData.GetMAC(null);
        }

        /// <summary>
        /// Subclass hook. It defaults to the settings entry, or to true when the entry is absent.
        /// </summary>
        protected virtual bool GetOptimizerEnabled()
        {
            return GetOptimizerEnabled(this.WorkingContext, true);
        }

        protected virtual PlcScope GetPlcType()
        {
            var plcType = this.CodeBlock.PLC.PlcScope;     
            
            return plcType;
        }

        /// <summary>
        /// Executes the BinaryGenerated command with the project, block and PLC names plus the SAC
        /// provider. The return value is used as an extra output sink and, if it is disposable, it
        /// is disposed together with the controller.
        /// </summary>
        private OptiSinkLifetimeController GetOptiOutputSink(IMC7plusSACProvider sacProvider)
        {
            var cb = this.CodeBlock;
            ICommandProcessor commandProcessor = this.GetCommandProcessor();
            var optiTargetCommand =
                commandProcessor.CreateCommand("IECPL.BlockLogic.CodeBlock.BinaryGenerated");
            optiTargetCommand.CommandObjects = new List<object> {BlockUtilities.GetProjectName(this.CodeBlock), cb.Name, cb.PLC.Name, sacProvider};
            var cmdResult = commandProcessor.Execute(optiTargetCommand).CommandResult;

            return new OptiSinkLifetimeController(cmdResult.ReturnValue as IMC7plusExchange2,
                cmdResult.ReturnValue as IDisposable);
        }

        /// <summary>
        /// Same as GetOptiOutputSink but runs the BeforeOpti command without a SAC provider. The
        /// sink sees the statements on their way into the optimizer.
        /// </summary>
        private OptiSinkLifetimeController GetBeforeOptiOutputSink()
        {
            var cb = this.CodeBlock;
            ICommandProcessor commandProcessor = this.GetCommandProcessor();
            var optiTargetCommand =
                commandProcessor.CreateCommand("IECPL.BlockLogic.CodeBlock.BeforeOpti");
            optiTargetCommand.CommandObjects = new List<object> { BlockUtilities.GetProjectName(this.CodeBlock), cb.Name, cb.PLC.Name };
            var cmdResult = commandProcessor.Execute(optiTargetCommand).CommandResult;

            return new OptiSinkLifetimeController(cmdResult.ReturnValue as IMC7plusExchange2,
                cmdResult.ReturnValue as IDisposable);
        }

        /// <summary>
        /// The command objects are positional: getXMLForNotExpandedStatements comes before showTCS
        /// in the list, unlike in the parameter list, and slot 6 is always false. Receivers depend
        /// on this order. A null statement list skips the command entirely.
        /// </summary>
        protected virtual void FireCommand(string cmdName, IList<IBaseStatement> baseStatement, bool writeLineNumbers,
            bool writeUIds, bool showTCS = false, bool getXMLForNotExpandedStatements = false,
            bool writeRealStatIDs = false)
        {
            if (baseStatement == null)
            {
                return;
            }

            var cb = this.CodeBlock;
            ICommandProcessor commandProcessor = this.GetCommandProcessor();
            var commands = commandProcessor.CreateCommand(cmdName);
            commands.CommandObjects = new List<object>
                {
                    baseStatement,
                    writeLineNumbers,
                    writeUIds,
                    getXMLForNotExpandedStatements,
                    showTCS,
                    false,
                    writeRealStatIDs,
                    BlockUtilities.GetProjectName(this.CodeBlock),
                    cb.Name,
                    cb.PLC.Name
                };

            var longBinary = ((IPlusLoadableCodeBlockBinary)this.CodeBlock.LoadableBinary)?.ImmediateLongTable;
            // The loadable's immediate long table is attached as a named argument only when the
            // loadable exists and has such a table.
            if (longBinary != null)
            {
                commands.Arguments.Add("ImmediateLongTable", longBinary);
            }

            commandProcessor.Execute(commands);
        }

        private ICommandProcessor GetCommandProcessor()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<ICommandProcessor>(this.WorkingContext);
        }

        protected virtual bool CheckBindingCapabilityInternal(IBlock blockObject)
        {
            return CheckBindingCapability(blockObject);
        }

        protected virtual bool CheckCopyProtectionInternal()
        {
            return CheckCopyProtection(this.CodeBlock);
        }

        /// <summary>
        /// -1 stands for no block name entry. It stays in place unless StoreBlockName adds the
        /// name.
        /// </summary>
        protected virtual void ResetBlockNameOffset()
        {
            ((ICodeBlockInternal) this.CodeBlock).BlockNameOffset = -1;
        }

        /// <summary>
        /// Adds the block name to the immediate long table only when the ident manager knows a
        /// GetBlockName ident.
        /// </summary>
        protected void StoreBlockName()
        {
            if (this.IdentManagerContainsGetBlockNameInstruction())
            {
                SetBlockNameToImmediateLongTable(this.CodeBlock as IPlusCodeBlock);
            }
        }

        /// <summary>
        /// Stores the block name, wrapped in double quotes, as a WString entry of the immediate
        /// long table and records its offset in BlockNameOffset. Example: block Main becomes
        /// "\"Main\"", 6 characters, encoded into a 260-byte buffer with 128 as the maximum length.
        /// Throws PlusExpandException when no compile context exists.
        /// </summary>
        public static int SetBlockNameToImmediateLongTable(IPlusCodeBlock plusCodeBlock)
        {
            string unprocessedBlockName = "\"" + plusCodeBlock.Name + "\"";

            var compileContext = InternalUtilities.GetLanguageService<ICompileContext>((IIECPLObject)plusCodeBlock);
            if (compileContext == null)
            {
                throw new PlusExpandException("Expect valid CompileContext");
            }

            // The byte order of the length header and the characters follows the target's
            // endianness from its TIS attributes.
            bool isLittle = plusCodeBlock.PLC.MDD.TisAttributes.LittleEndian;
            byte[] nameBuffer = GetWStringBytes(unprocessedBlockName, isLittle, 128);

            var immediateLongtable = compileContext.GetService<IImmediateLongTable>();
            immediateLongtable.SetSearchPoint();
            int offsetItl = (int)immediateLongtable.Add(nameBuffer, (byte)IecTargetVariableClass.STRING);
            immediateLongtable.SetSearchPoint();

            ((ICodeBlockInternal) plusCodeBlock).BlockNameOffset = offsetItl;
            return offsetItl;
        }

        /// <summary>
        /// Called by PreCompile only when constant protection is allowed, after the name and
        /// version entries have been added.
        /// </summary>
        protected void SplitImmediateLongTable()
        {
            var splittable = GetSplittableImmediateLongTable(this.CompileContext) as SplittableImmediateLongTable;
            (splittable as ISplittable).Split();
        }
        
        /// <summary>
        /// Adds the portal version bytes as an INT class entry to the splittable table, before it
        /// is split.
        /// </summary>
        protected void SaveCompilerVersionImmediateLongTable()
        {
            var splittable = GetSplittableImmediateLongTable(this.CompileContext) as SplittableImmediateLongTable;
            var version = Compiler.AssemblyVersion.PortalVersionInfoProvider.Instance.GetVersionInfo(true);
            var type = (byte) IecTargetVariableClass.INT;
            splittable.Add(version, type);
        }

        /// <summary>
        /// Used when the table is not split. A null binary becomes the version bytes alone;
        /// otherwise the version bytes are appended at the end.
        /// </summary>
        protected void SaveCompilerVersionImmediateLongTable(ref byte[] immediateLongBinary)
        {
            if (immediateLongBinary == null)
            {
                immediateLongBinary = Compiler.AssemblyVersion.PortalVersionInfoProvider.Instance.GetVersionInfo(true);
                return;
            }
            
            immediateLongBinary = immediateLongBinary.Concat(Compiler.AssemblyVersion.PortalVersionInfoProvider.Instance.GetVersionInfo(true)).ToArray();
        }

        /// <summary>
        /// A nonzero result of FindIdentByName counts as found.
        /// </summary>
        protected bool IdentManagerContainsGetBlockNameInstruction()
        {
            return CodeBlock.IdentManager.FindIdentByName("GetBlockName", OperandScope.Codeblock, IdentSearchMode.None) != 0;
        }

        protected uint GetLanguageLevel()
        {
            return GetLanguageLevel(this.CodeBlock);
        }

        /// <summary>
        /// Only DB blocks that use implicit register passing get the enhanced own signature, which
        /// CreateAndFillPlusLoadableBinary combines with the generated signature.
        /// </summary>
        protected bool DoGenerateEnhancedOwnSignature()
        {
            return CodeBlock.Blocktype == BlockClass.DB &&
                   PlusExpand.UsesImplicitRegisterPassing(this.CodeBlock as ICodeBlock);
        }

        /// <summary>
        /// Reads Target.LanguageLevel from the compiler settings. A missing or empty value gives 1,
        /// while a non-numeric value gives 0 because uint.TryParse sets the out value to 0 on
        /// failure. Level 3 or higher enables station insertion, index instructions and, on S71500,
        /// the new optimizer.
        /// </summary>
        internal static uint GetLanguageLevel(ICodeBlock codeBlock)
        {
            if (codeBlock == null)
            {
                throw new ArgumentNullException("codeBlock");
            }

            uint result = 1;
            ICompilerSettings compilerSettings = ((IBlock) codeBlock).GetCompilerSettings();
            string element = compilerSettings.Get("Target.LanguageLevel");
            if (string.IsNullOrEmpty(element))
            {
                return result;
            }

            uint.TryParse(element, out result);
            return result;
        }

        /// <summary>
        /// Splits the 32-bit version from GetOptiInfoVersionFromMdd into four bytes, most
        /// significant first. For example, 0x01000004 becomes 1, 0, 0, 4.
        /// </summary>
        protected virtual IOptimizationInfo CreateOptimizationInfoInstance()
        {
            var factory = WorkingContextExtensionFacade.Instance.LoadDlc<IFactory>(this.WorkingContext, "Siemens.Simatic.PlcLanguages.MC7plus.Factory");

            int version = GetOptiInfoVersionFromMdd();

            return factory.CreateOptimizationInfo((byte) ((version >> 24) & 0xff),
                (byte) ((version >> 16) & 0xff), (byte) ((version >> 8) & 0xff), (byte) ((version >> 0) & 0xff));
        }

        /// <summary>
        /// Uses the same settings key and the same S71500 below-level-3 test that decide the
        /// optimizer variant. In those cases NativeIdentAllocator runs on the list, and its failure
        /// is returned as false; otherwise nothing is allocated here.
        /// </summary>
        protected virtual bool AllocateVirtualIdents(IList<IBaseStatement> plusStatementList)
        {
            ISettingsService settings = this.GetSettingsService();
            bool allocageNativeIdents = false;

            // PlausOptimizer disabled?
            if (settings.SettingExists("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled") &&
                !settings.GetValue<bool>("Simatic/Lang/IecplPlugin/PlusOptimizer.enabled"))
            {
                allocageNativeIdents = true;
            }
            else if (3 > this.GetLanguageLevel() && this.GetPlcType() == PlcScope.S71500)
            {
                allocageNativeIdents = true;
            }

            if (allocageNativeIdents)
            {
                IList<KeyValuePair<IBaseStatement, IIdent>> warningList = new List<KeyValuePair<IBaseStatement, IIdent>>();
                if (!NativeIdentAllocator.Run(plusStatementList, IdentManager, warningList))
                {
                    return false;
                }
            }

            return true;
        }

        private ISettingsService GetSettingsService()
        {
            return WorkingContextExtensionFacade.Instance.GetCommonService<ISettingsService>(this.WorkingContext);
        }

        /// <summary>
        /// Returns 0 for WithDebug and WithDebugLimitedWithInterpreter, 2 for
        /// NoDebugWithInterpreter, and 1 for other switches or for blocks that are not plus code
        /// blocks.
        /// </summary>
        protected int GetDebugMode()
        {
            int mode = 1;

            if (this.CodeBlock is IPlusCodeBlock)
            {
                switch (((IPlusCodeBlock) this.CodeBlock).DebugSwitch)
                {
                    case DebugSwitch.WithDebug:
                    case DebugSwitch.WithDebugLimitedWithInterpreter:
                        mode = 0; // "nodebug";
                        break;
                    case DebugSwitch.NoDebugWithInterpreter:
                        mode = 2; // "nodebugrtoe2";
                        break;
                    default:
                        mode = 1; // "debug";
                        break;
                }
            }

            return mode;
        }

        /// <summary>
        /// Returns 0 when there is no core object, no controller target, or no plus compile
        /// attributes. PostCompileInternal treats 0 as no limit and leaves out the long jump
        /// collector.
        /// </summary>
        protected uint GetShortJumpDistanceLimit()
        {
            uint distanceLimit = 0;

            var coreObject = this.CodeBlock.CoreObject;
            if (coreObject == null)
            {
                return distanceLimit;
            }

            var controllerTarget = this.CodeBlock.ControllerTarget;
            if (controllerTarget != null)
            {
                IMDDPlusServiceCompile mddPlusServiceCompile = this.CodeBlock.PLC.MDD.CompileAttributes as IMDDPlusServiceCompile;
                if (mddPlusServiceCompile != null)
                {
                    distanceLimit = (uint) mddPlusServiceCompile.ShortJumpDistanceLimit;
                }
            }

            return distanceLimit;
        }

        /// <summary>
        /// Checks if the instructions this detector receives allow or do not allow the length of an already existing structure to be changed.
        /// </summary>
        internal InstructionDetector CreateArrayLengthRelevantStatementDetectorAndChangeOutput(ICompileContext compileContext, IMC7plusSACProvider sacProvider, ref IMC7plusExchange2 output)
        {
            // Returns null when the target does not need array length info; in that case output is
            // left as passed in.
            InstructionDetector arrayLengthRelevantStatementDetector = null;
            if (this.TargetNeedsArrayLengthInfo())
            {
                arrayLengthRelevantStatementDetector = GetArrayLengthRelevantStatementDetector(output, compileContext, sacProvider);
                output = arrayLengthRelevantStatementDetector;
            }
            return arrayLengthRelevantStatementDetector;
        }

        /// <summary>
        /// Runs after a successful optimization. Each SAC entry the detector collected is passed
        /// with its array element count to the optimization info's array length exchanger; nothing
        /// is written when the detector is null or saw no trigger.
        /// </summary>
        internal void EvaluateArrayLengthRelevantStatementDetector(InstructionDetector arrayLengthRelevantStatementDetector, IOptimizationInfo optimizationInfo)
        {
            if (arrayLengthRelevantStatementDetector != null && arrayLengthRelevantStatementDetector.IsDetected)
            {
                var exchanger = optimizationInfo?.GetArrayLength();
                IList<SacListEntry> sacListlist = (arrayLengthRelevantStatementDetector as ArrayLengthRelevantStatementDetector)?.Entries;
                if (sacListlist != null)
                {
                    for (int i = 0; i < sacListlist.Count; i++)
                    {
                        if (exchanger != null)
                        {
                            exchanger.AddArrayElementCount(sacListlist[i].Sac, sacListlist[i].ArrayElements);
                        }
                    }
                }
            }
        }

        private IDebugInfoCompilerService GetDebugInfoCompilerService()
        {
            IDebugInfoCompilerService debugInfoCompilerService =
                this.CompileContext.GetService<IDebugInfoCompilerService>();
            return debugInfoCompilerService;
        }

        private void SerializeDebugInfo(IDebugInfoSerializer diSerializer)
        {
            CodeBlock.DebugBlockInformation.Serialize(diSerializer.Serialize, diSerializer.DataVersion);
        }

        /// <summary>
        /// Defaults to 0x01000000 when the optimize attributes are not plus attributes or report 0.
        /// NeedsTargetSignatureKnowledge and TargetNeedsArrayLengthInfo compare this value with
        /// 0x01000003 and 0x01000004.
        /// </summary>
        private int GetOptiInfoVersionFromMdd()
        {
            int version = 0x01000000;

            var mddPlusServiceOptimize = this.CodeBlock.PLC.MDD.OptimizeAttributes as IMDDPlusServiceOptimize;
            if (mddPlusServiceOptimize != null)
            {
                int tmpVersion = mddPlusServiceOptimize.OptiInfoVersion;
                if (tmpVersion != 0)
                {
                    return tmpVersion;
                }
            }

            return version;
        }

        /// <summary>
        /// Example: a reported version 0x01000002 returns false, while 0x01000003 or any higher
        /// value returns true.
        /// </summary>
        private bool NeedsTargetSignatureKnowledge()
        {
            int version = GetOptiInfoVersionFromMdd();
            if (version >= 0x01000003)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The detector reports IsDetected once a DB_PTR or DI_PTR instruction has passed through
        /// it; PostCompileInternal then sets the boolean attribute in the optimization info.
        /// </summary>
        private InstructionDetector GetUsesSignatureDetector(IMC7plusExchange2 output)
        {
            HashSet<Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator> usesSignatureTriggerList =
                new HashSet<PlusOperator>
                {
                    PlusOperator.DB_PTR,
                    PlusOperator.DI_PTR,
                };

            return new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionDetector(output, usesSignatureTriggerList);
        }

        /// <summary>
        /// DB_NO and DI_NO instructions set IsDetected, which becomes the block's
        /// UsesLocalErrorHandling attribute.
        /// </summary>
        private InstructionDetector GetLocalErrorHandlingDetector(IMC7plusExchange2 output)
        {
            HashSet<PlusOperator> localErrorHandlingTriggerList = new HashSet<PlusOperator>
            {
                PlusOperator.DB_NO,
                PlusOperator.DI_NO,
            };
            return new Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionDetector(output, localErrorHandlingTriggerList);
        }

        private bool IsTargetSupportingArrayLengthCodingInOptimizationInfo()
        {
            var featureSetProvider = this.CodeBlock.PLC.FeatureSetProvider;
            var internalFeatureSet =
                featureSetProvider.GetFeatureSet<IInternalFeatureSet>();
            var result = internalFeatureSet.IsLanguageFeatureSupported(
                LanguageFeature.LibraryOrInstructionsArrayLength);
            return result;
        }

        /// <summary>
        /// Both conditions must hold: the feature set must support LibraryOrInstructionsArrayLength
        /// and the optimization info version must be at least 0x01000004.
        /// </summary>
        private bool TargetNeedsArrayLengthInfo()
        {
            if (!this.IsTargetSupportingArrayLengthCodingInOptimizationInfo())
            {
                return false;
            }

            int version = this.GetOptiInfoVersionFromMdd();
            if (version >= 0x01000004)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The detector watches the AR2 and block class call operators listed below, and uses the
        /// compile context and the SAC provider to record array element counts per SAC.
        /// </summary>
        private static InstructionDetector GetArrayLengthRelevantStatementDetector(IMC7plusExchange2 output, ICompileContext context, IMC7plusSACProvider sacProvider)
        {
            HashSet<PlusOperator> arrayLengthRelevantStatementList = new HashSet<PlusOperator>
            {
                PlusOperator.AR2_OLD,
                PlusOperator.AR2_NEW,
                PlusOperator.AR2_LAR1,
                PlusOperator.AR2_LAR2,
                PlusOperator.CALL_BLK_CLASS,
                PlusOperator.CALLREF8_BLK_CLASS,
            };

            return new ArrayLengthRelevantStatementDetector(output, arrayLengthRelevantStatementList, context,
                sacProvider);
        }
        
        #region PlusOptimizer
        /// <summary>
        /// Every MC7PlusOptimization value is enabled unless the compiler setting
        /// "MC7PlusOptimizations.&lt;name&gt;" is false. For example,
        /// MC7PlusOptimizations.EliminateOnTheFly set to false removes that one value. For S71500
        /// below level 3, EliminateOnTheFly is removed regardless of the setting. Throws when the
        /// block is not a plus code block.
        /// </summary>
        private HashSet<MC7PlusOptimization> GetOptimizations()
        {
            IPlusCodeBlock plusCodeBlock = this.CodeBlock as IPlusCodeBlock;
            if (plusCodeBlock == null)
            {
                throw new BlockLogicException("Expect plus code block");
            }

            var compilerSettings = plusCodeBlock.GetCompilerSettings();
            HashSet<MC7PlusOptimization> optis = new HashSet<MC7PlusOptimization>();

            // Scan known-how enum for available options
            string[] names = Enum.GetNames(typeof (MC7PlusOptimization));
            foreach (string optimizationName in names)
            {
                if (!compilerSettings.GetBooleanValue("MC7PlusOptimizations." + optimizationName, true))
                {
                    continue;
                }

                optis.Add((MC7PlusOptimization)Enum.Parse(typeof(MC7PlusOptimization), optimizationName));
            }

            // S7-1500 does not like OnTheFly with "SET"
            if (PlcScope.S71500 == this.GetPlcType() && 3 > this.GetLanguageLevel())
            {
                optis.Remove(MC7PlusOptimization.EliminateOnTheFly);
            }

            return optis;
        }

        private string GetOptimizerTempOutput()
        {
            return String.Empty;
        }
        #endregion

        #region Copy from BBOOLExpandPlus

        private static string MakeFileAndFolderNameCompatible(string inputString, string replaceString)
        {
            if (inputString == null)
            {
                throw new ArgumentNullException("inputString");
            }

            string replaceStringEx = "";
            if (!string.IsNullOrEmpty(replaceString))
            {
                replaceStringEx = replaceString[0].ToString();
            }

            switch (replaceStringEx)
            {
                case "*":
                case "/":
                case ":":
                case "<":
                case ">":
                case "?":
                case "\\":
                case "|":
                case "\"":
                    replaceStringEx = "_";
                    break;
            }

            inputString = inputString.Replace("\\", replaceStringEx);
            inputString = inputString.Replace("/", replaceStringEx );
            inputString = inputString.Replace(":", replaceStringEx );
            inputString = inputString.Replace("*", replaceStringEx );
            inputString = inputString.Replace("?", replaceStringEx );
            inputString = inputString.Replace("<", replaceStringEx );
            inputString = inputString.Replace(">", replaceStringEx );
            inputString = inputString.Replace("\"", replaceStringEx );
            inputString = inputString.Replace("|", replaceStringEx );

            return inputString;
        }
        #endregion

        /// <summary>
        /// Builds a WString image: a 4-byte header holding the maximum and actual length in the
        /// target byte order, followed by UTF-16 characters and zero padding. Example: "\"Main\""
        /// with length 128 gives 260 bytes and the little-endian header 128, 0, 6, 0. Strings
        /// longer than the maximum are clipped to it.
        /// </summary>
        public static byte[] GetWStringBytes(string pattern, bool targetIsLittle, int lengthToAllocateAndPad)
        {
            byte[] wstrBuffer = new byte[4 + lengthToAllocateAndPad * 2];

            // adapt to a clipped string
            int lengthToTransfer = lengthToAllocateAndPad < pattern.Length ? lengthToAllocateAndPad : pattern.Length;

            if (targetIsLittle)
            {
                Encoding.Unicode.GetBytes(pattern, 0, lengthToTransfer, wstrBuffer, 4);
                wstrBuffer[0] = (byte)lengthToAllocateAndPad;
                wstrBuffer[1] = (byte)( lengthToAllocateAndPad >> 8 );
                wstrBuffer[2] = (byte)lengthToTransfer;
                wstrBuffer[3] = (byte)( lengthToTransfer >> 8 );
            }
            else
            {
                Encoding.BigEndianUnicode.GetBytes(pattern, 0, lengthToTransfer, wstrBuffer, 4);
                wstrBuffer[0] = (byte)( lengthToAllocateAndPad >> 8 );
                wstrBuffer[1] = (byte)lengthToAllocateAndPad;
                wstrBuffer[2] = (byte)( lengthToTransfer >> 8 );
                wstrBuffer[3] = (byte)lengthToTransfer;
            }

            return wstrBuffer;
        }

        /// <summary>
        /// Pairs the sink returned by a command with its disposable side, so that a using block can
        /// release it even when the command returned nothing.
        /// </summary>
        private struct OptiSinkLifetimeController : IDisposable
        {
            private readonly IDisposable m_Disposable;

            public OptiSinkLifetimeController(IMC7plusExchange2 plusExchange,
                IDisposable disposable)
            {
                this.PlusExchange = plusExchange;
                this.m_Disposable = disposable;
            }

            public IMC7plusExchange2 PlusExchange { get; }

            void IDisposable.Dispose()
            {
                this.m_Disposable?.Dispose();
            }
        }

        /// <summary>
        /// Wraps one of the three optimization variants built by GetOptimizerInterface, so that
        /// PostCompileInternal calls them all the same way.
        /// </summary>
        private class OptimizerInterface
        {
            private readonly Action<IList<IBaseStatement>, IMC7plusExchange2> m_OptimizeAction;

            public OptimizerInterface(Action<IList<IBaseStatement>, IMC7plusExchange2> optimizeAction)
            {
                this.m_OptimizeAction = optimizeAction;
            }

            public void Optimize(IList<IBaseStatement> statements, IMC7plusExchange2 output)
            {
                this.m_OptimizeAction(statements, output);
            }
        }

        /// <summary>
        /// Adapts the combined debug info exchanger and the integration callback built in
        /// GetBlockDebugInfoIntegrator to IBlockDebugInfoIntegrator.
        /// </summary>
        private class BlockDebugInfoIntegrator : IBlockDebugInfoIntegrator
        {
            private readonly Action m_OnIntegrateAction;

            public BlockDebugInfoIntegrator(IMC7plusExchange2 output, Action onIntegrateAction)
            {
                this.Mc7PlusExchanger = output;
                this.m_OnIntegrateAction = onIntegrateAction;
            }

            public IMC7plusExchange2 Mc7PlusExchanger { get; }

            public void Integrate()
            {
                this.m_OnIntegrateAction();
            }
        }
    }
}
