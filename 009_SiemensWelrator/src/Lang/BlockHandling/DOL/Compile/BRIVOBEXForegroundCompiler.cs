/*
 * Compiles one code block in the foreground and records the outcome on the block. The block is
 * marked as compiling, its ident manager is registered for characteristic changes, and a compile
 * context is opened for the whole run. Plus blocks first get a symbol recount and copy-protection
 * checks. The block compiler resolved for the block's working context then runs through attach,
 * compile, post-compile and detach. On success the context stores its results and the binary is
 * checked, after which PostCompile sets the compile state, the timestamp, events and fingerprints.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Blocks.DOLInternal;
using Siemens.Welrator.Lang.BlockHandling.DOLInternal.CompileSupport;
using Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler.ParallelCompile;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DOLExternal.BlockInterface;
using TimestampType = Siemens.Welrator.PlcLanguages.BlockLogic.TimestampType;
using StandardLocationNavigator = Siemens.Welrator.PlcLanguages.BlockLogic.StandardLocationNavigator;
namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// A foreground compiler implementation for BRIVOBEX code blocks.
    /// </summary>
    public class BRIVOBEXForegroundCompiler : DlcBase, ISCLForegroundCompiler
    {
        /// <summary>
        /// The fingerprint instances that are relevant for code.
        /// </summary>
        private static readonly FingerprintId[] s_AllCodeRelevantFingerprintArtifacts = { FingerprintId.Code, FingerprintId.ProgramCodeWithOutComments, FingerprintId.Comments };

        /// <summary>
        /// Compiles the specified block.
        /// </summary>
        /// <param name="block">The block to compile.</param>
        /// <param name="updateDependencies">Flag to decide whether block dependency information is to be updated.</param>
        public void CompileBlock(IBlock block, bool updateDependencies)
        {
            // The updateDependencies argument is passed on to the block compiler. A
            // block that is not an ICodeBlockInternal makes the cast throw.
            CompileCodeBlock((ICodeBlockInternal)block, updateDependencies);
        }

        /// <summary>
        /// Compiles the code block with the given block compiler.
        /// </summary>
        /// <param name="codeBlock">The block to compile.</param>
        /// <param name="updateDependencies">Flag to decide whether block dependency information is to be updated.</param>
        /// <returns>True for success, otherwise false.</returns>
        private bool CompileCodeBlock(ICodeBlockInternal codeBlock, bool updateDependencies)
        {
            // CompileBlock casts without `as`, so a null block reaches this method as null and is
            // rejected here rather than by the cast.
            if (codeBlock == null)
            {
                throw new System.ArgumentNullException("codeBlock");
            }

            // The same instance is later handed to CheckRenumberingBlockingIdents, which insists
            // on reference equality with the block's ident manager; passing any other instance
            // would make it throw.
            IIdentManager identManager = (IIdentManager)codeBlock.IdentManager;
            // All three scopes close in reverse order on every exit, including the early `return
            // false`, and PostCompile runs while they are still open.
            using (codeBlock.IndicateCompiling())
            using (identManager.Register(IdentManagerRegisterMode.RegisterForCharacteristicsChanges))
            using (var context = CreateCompileContext(codeBlock))
            {
                PrepareCompile(codeBlock);

                // Blocks that are not plus blocks become null through `as` and pass. A false
                // result skips both the compile and PostCompile, so the block's compile state and
                // timestamp are left as they were.
                if (!PreparePlusCodeBlock(codeBlock as IPlusCodeBlockInternal, identManager))
                {
                    return false;
                }

                DateTime compileTime;
                // compileTime stays DateTimeExtensions.Empty unless a classic PLC code block
                // compiled successfully.
                bool isSuccessful = this.CompileBlockWithBlockCompiler(codeBlock, updateDependencies, out compileTime);
                if (isSuccessful)
                {
                    // Results are stored as soon as the compiler succeeds, before the binary
                    // checks below, so a later failed check does not undo them.
                    context.StoreResults();

                    var binaryInternal = codeBlock.LoadableBinary as IClassicLoadableBinaryInternal;
                    if (binaryInternal != null)
                    {
                        // A classic binary is only length-checked; the branch below runs for every
                        // other binary, and blocks that are not plus blocks skip the binary
                        // lengths step.
                        isSuccessful = binaryInternal.ValidateBinaryLength(codeBlock.FeedbackContext);
                    }
                    else
                    {
                        // The ident manager comes from the block itself, so the reference check
                        // inside cannot fail here; any inoperable renumbering or blocking ident
                        // fails the compile.
                        isSuccessful = CheckRenumberingBlockingIdents(codeBlock, identManager);
                        if (isSuccessful)
                        {
                            // For blocks that are not plus blocks, the null-conditional yields
                            // null and `?? true` keeps the result successful.
                            isSuccessful = (codeBlock as IPlusCodeBlockInternal)?.CalculateAndStoreBinaryLengths() ?? true;
                        }

                        if (isSuccessful)
                        {
                            // PostCompile raises the same LoadableBinary event again if the
                            // overall result is still successful after its low-latency check.
                            codeBlock.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");

                            IOBEventManager obEventManager = codeBlock.GetLanguageService<IOBEventManager>();
                            // A missing OB event manager service skips the adaptation.
                            obEventManager?.CheckAndAdaptOBInstance(codeBlock as IPlusCodeBlock, true);
                        }
                    }

                    // This runs whenever the block compiler succeeded, even if a binary check
                    // above has just turned the result into a failure.
                    codeBlock.GetLanguageService<IUpdateCompileInformation>()?.SetControllerTargetChanged(false);
                }

                // This also runs on failure, so a failed compile ends with CompileState Error and
                // an updated compile timestamp.
                return PostCompile(codeBlock, isSuccessful, compileTime);
            }
        }

        /// <summary>
        /// Returns true for a null block, so only plus blocks are prepared; a copy-protection
        /// failure stops the compile.
        /// </summary>
        private static bool PreparePlusCodeBlock(IPlusCodeBlockInternal plusCodeBlock, IIdentManager identManager)
        {
            if (plusCodeBlock == null)
            {
                return true;
            }

            RecountSymbolInformation(plusCodeBlock, identManager);

            if (!VerifyCopyPrototectionMode(plusCodeBlock))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Plus blocks get a PlusCompileContext and all other code blocks a
        /// CodeBlockCompileContext.
        /// </summary>
        private static ICompileContext CreateCompileContext(ICodeBlockInternal codeBlock)
        {
            var plusCodeBlock = codeBlock as IPlusCodeBlock;

            if (plusCodeBlock == null)
            {
                return new CodeBlockCompileContext(codeBlock);
            }

            return new PlusCompileContext(plusCodeBlock);
        }

        /// <summary>
        /// Only writes expando attributes on the block's core object, ahead of every compile.
        /// </summary>
        internal static void PrepareCompile(IIECPLObject block)
        {
            var expando = (block).CoreObject.GetIECPLExpandoData();

            // store current target family in core object, to adapt on target change
            expando.SetAttribute("TargetFamily", block.ControllerTargetFamily);

            // The cast to long? gives both branches a common type, so plus PLCs store
            // long.MaxValue and other PLCs store null.
            expando.SetAttribute("BlockLanguageLevel", block.PLC.IsPlusPLC ? (long?)long.MaxValue : null);
        }

        /// <summary>
        /// The checks run in a fixed order: unsupported binding fails with a modal message, then
        /// the password binding may be removed, then a memory-card binding on a target without
        /// SD-card support fails.
        /// </summary>
        private static bool VerifyCopyPrototectionMode(IPlusCodeBlockInternal plusCodeBlock)
        {
            var featureSet = plusCodeBlock.PLC.GetFeatureSet<IInternalFeatureSet>();
            var generalBindingData = plusCodeBlock.GeneralBindingData;

            // check copy prototection with respect to the target
            BindingMode copyProtectionMode = generalBindingData.CopyProtectionMode;
            // For example, a MemoryCard mode on a target without binding support fails here,
            // before the memory-card check is reached.
            if (copyProtectionMode != BindingMode.None && !featureSet.IsBindingSupported())
            {
                // The message's location runs a command that opens the block's properties dialog
                // at CopyProtectionAssignment.
                var cellParameters = new MessageCellParameters(
                    new CommandLocationNavigator(plusCodeBlock.PLC.Services.Get<ICommandProcessor>().CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[] { plusCodeBlock.CoreObject }, new NameObjectCollection { { "PropertyName", "CopyProtectionAssignment" } })),
                    plusCodeBlock.Name);
                var messageCell = plusCodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_NOT_SUPPORTED", DisplayStrategy.Modal, cellParameters);
                plusCodeBlock.FeedbackContext?.FlushDelayed(messageCell, DisplayStrategy.Modal);
                return false;
            }

            // The password binding is kept only when a mode is set, the target supports dynamic
            // password binding and the assignment is Password. This removal can still happen when
            // the memory-card check below then fails.
            if (copyProtectionMode == BindingMode.None ||
                !featureSet.IsDynamicBindingWithPasswordSupported() ||
                generalBindingData.CopyProtectionAssignment != AssignSerialNumber.Password)
            {
                plusCodeBlock.RemoveDynamicBindingWithPassword();
            }

            if (copyProtectionMode == BindingMode.MemoryCard && !featureSet.IsBindingToSDCardSupported())
            {
                plusCodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_TO_MC_NOT_SUPPORTED", DisplayStrategy.Immediately, (MessageCellParameters)null);
                return false;
            }

            return true;
        }

        private static void RecountSymbolInformation(IPlusCodeBlockInternal codeBlock, IIdentManager identManager)
        {
            var expandoData = codeBlock.CoreObject.GetIECPLExpandoData();
            // The flag defaults to false when absent. It is cleared before the recount, so each
            // request triggers a single recount.
            if (expandoData.GetAttribute("RecountSymbolInformation", false))
            {
                expandoData.SetAttribute("RecountSymbolInformation", null);
                identManager.RecountSymbolInformation();
            }
        }

        /// <summary>
        /// A missing compiler logs a language-not-supported message, while a failed Attach returns
        /// false without a message. Once attached, the finally block always detaches.
        /// </summary>
        private bool CompileBlockWithBlockCompiler(IBlock block, bool updateDependencies, out DateTime compileTime)
        {
            compileTime = DateTimeExtensions.Empty;
            var blockCompiler = block.GetWorkingContext().DlcResolver.Get<IForegroundCompiler>();

            if (blockCompiler == null)
            {
                block.FeedbackContext?.Log("FeedbackBlocklogic", "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC", DisplayStrategy.Immediately, new MessageCellParameters((ILocationNavigator)null, block.Language));
                return false;
            }

            if (!blockCompiler.Attach(block))
            {
                return false;
            }

            try
            {
                // The binary is fetched or created before compiling, so it exists to receive the
                // compile time.
                var loadableBinary = block.GetOrCreateLoadableBinary();
                blockCompiler.UpdateDependencies(updateDependencies);

                bool isSuccessful = blockCompiler.Compile();

                if (isSuccessful)
                {
                    // Only classic PLC code blocks get a real compile time here; for all other
                    // blocks Empty is later written as the Compile timestamp.
                    if (block is ICodeBlock && block.PLC.IsClassicPLC)
                    {
                        compileTime = DateTimeExtensions.EnhancedUtcNow;
                        loadableBinary.CompileTime = compileTime;
                    }

                    // The compiler's own post-compile step runs only after a successful compile,
                    // and its result becomes the final one.
                    isSuccessful = blockCompiler.PostCompile();
                }

                return isSuccessful;
            }
            finally
            {
                blockCompiler.Detach();
            }
        }

        /// <summary>
        /// Checks if declared renumbering or blocking idents are not in an inoperable state.
        /// </summary>
        /// <param name="plusCodeBlock">The plus core code block with list of renumbering and blocking idents declared.</param>
        /// <param name="identManager">The ident manager.</param>
        /// <returns><c>true</c> if every declared renumbering or blocking ident is not in an operation inoperable state, <c>false</c> otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="plusCodeBlock" /> or <paramref name="identManager" /> is <c>null</c>.
        /// </exception>
        /// <exception cref="BlockLogicException"><paramref name="plusCodeBlock" /> has different <see cref="IIdentManager" /> instance registered than <paramref name="identManager" /> ist.</exception>
        public static bool CheckRenumberingBlockingIdents(IBlock plusCodeBlock, IBaseIdentManager identManager)
        {
            if (plusCodeBlock == null)
            {
                throw new System.ArgumentNullException("plusCodeBlock");
            }

            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }

            if (!object.ReferenceEquals(plusCodeBlock.IdentManager, identManager))
            {
                throw new BlockLogicException("Invalid arguments - ident manager at code block doesn't match handed over instance");
            }

            ICompileInformation compileInformation = plusCodeBlock.GetLanguageService<ICompileInformation>();
            // Stops at the first ident whose block has the OperationInoperable flag among possibly
            // combined states. Idents that do not resolve to an IDepDBBlock are skipped, and an
            // empty list yields true.
            foreach (var renumberingBlockingIdent in compileInformation.RenumberBlockingIdentsList)
            {
                IDepDBBlock block = identManager.Get(renumberingBlockingIdent) as IDepDBBlock;
                if (block != null && block.IdentState.HasFlag(IdentStates.OperationInoperable))
                {
                    return false;
                }
            }

            return true;
        }

        internal static bool PostCompile(IBlockInternal block, bool isSuccessful, DateTime compileTime)
        {
            // `&=` does not short-circuit, so the low-latency check and its message also occur
            // when the compile already failed, but it can never turn a failure into success.
            isSuccessful &= CheckLowLatency(block);
            block.CompileState = isSuccessful ? CompileNeededFor.None : CompileNeededFor.Error;
            // The timestamp is set even on failure, taking whatever value the caller passes.
            block.TimeStamps.Set(TimestampType.Compile, compileTime);
            block.FirePropertyChangedEvent(typeof(IGeneralBlockResultData).FullName, "CompileTime");

            block.RefreshLibraryTypeConformance();

            // The success flag is passed on, so the cached load memory size reflects a failed
            // compile as well.
            block.CacheLoadMemorySize(isSuccessful);
            block.GetRetentiveMemoryLength();

            if (isSuccessful)
            {
                block.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");

                // Fingerprints are recomputed only after a successful compile.
                UpdateCompileRelevantFingerprints(block);
            }

            return isSuccessful;
        }

        private static bool CheckLowLatency(IBlockInternal block)
        {
            // Fails only when the block uses a low-latency resource and the target does not
            // support it; the message is shown modally.
            if (block.Has(ResourceType.LowLatency) && !block.IsLowLatencySupported())
            {
                var messageCellParameters = new MessageCellParameters(StandardLocationNavigator.Create(block), block.Name);
                block.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_LOW_LATENCY_NOT_SUPPORTED", DisplayStrategy.Modal, messageCellParameters);
                return false;
            }

            return true;
        }

        private static void UpdateCompileRelevantFingerprints(IBlockInternal block)
        {
            var fingerprintContainer = block.CoreObject.GetService<IFingerprintContainer>();
            // Recomputes the Code, ProgramCodeWithOutComments and Comments fingerprints together.
            fingerprintContainer.ComputeFingerprints(s_AllCodeRelevantFingerprintArtifacts);
        }
    }
}
