/*
 * Compiles one code block in the foreground. Compile runs CompileCodeBlock and then always passes
 * the outcome to PostCompile, which records change state, timestamps and memory sizes and, only on
 * success, recomputes fingerprints. CompileCodeBlock opens nested scopes: the compiling indicator,
 * ident allocation registration, the compile context and unit compiler activation. Inside them it
 * prepares the block and hands the translation to a language-specific foreground compiler that is
 * loaded by type name. Blocks implementing IPlusCodeBlockInternal also get a symbol recount,
 * copy-protection checks and binary-length calculation. A false result from any stage skips the
 * later stages, and errors are reported through the block's feedback context.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Build.DOLInternal.TIA.EntityCompiler;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal;
using Siemens.Welrator.Lang.Compiler.DOLInternal.DOLInternal.Compiler.ParallelCompile;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.DOLExternal.BlockInterface;
using ProgrammingLanguage = Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage;
using StandardLocationNavigator = Siemens.Welrator.PlcLanguages.BlockLogic.StandardLocationNavigator;

namespace Siemens.Welrator.Lang.BlockHandling.DOL.Compile
{
    /// <summary>
    /// Holds no instance state, only a static readonly fingerprint array, so the instance methods
    /// depend on nothing but their arguments.
    /// </summary>
    public class TiaForegroundCodeBlockCompiler : IEntityForegroundCompiler
    {
        /// <summary>
        /// Casts block to ICodeBlockInternal and IBlockInternal, so an object lacking either
        /// interface throws InvalidCastException; dependencies are always updated, and rebuildAll
        /// is not consulted.
        /// </summary>
        public bool Compile(IIECPLObject block, bool rebuildAll)
        {
            if (block == null)
                throw new ArgumentNullException("block");

            bool isSuccessful = this.CompileCodeBlock((ICodeBlockInternal)block, true);
            // PostCompile runs even when compilation failed, so change state and timestamps are
            // recorded for both outcomes; its low-latency check can still turn a success into a
            // failure.
            return PostCompile((IBlockInternal)block, isSuccessful);
        }

        private bool CompileCodeBlock(ICodeBlockInternal codeBlock, bool updateDependencies)
        {
            IIdentManager identManager = (IIdentManager)codeBlock.IdentManager;

            // The using scopes are disposed in reverse order of opening, also on the early return
            // false paths, so the allocation registration and compile context end with this call.
            using (codeBlock.IndicateCompiling())
            {
                // open allocation phase
                using (((IBaseIdentManager)identManager).Register(IdentManagerRegisterMode.Allocation))
                {
                    using (ICompileContext compileContext = CreateCompileContext(codeBlock))
                    {
                        using (new ActivateUnitCompiler((ICodeBlock)codeBlock))
                        {
                            PrepareCompile(codeBlock);

                            // Blocks that are not plus blocks pass straight through; a failed
                            // copy-protection check returns false here before any language
                            // compiler is loaded, so StoreResults and the target-changed reset are
                            // skipped.
                            if (!PreparePlusCodeBlock(codeBlock as IPlusCodeBlockInternal, identManager))
                            {
                                return false;
                            }

                            bool isSuccessful = this.CompileBlockWithBlockCompiler(codeBlock, updateDependencies);

                            if (isSuccessful)
                            {
                                // Results are stored only after the language compiler's Compile
                                // and PostCompile both succeeded, but before the renumbering and
                                // binary-length checks, so a failure in those checks still leaves
                                // the stored results in place.
                                compileContext.StoreResults();

                                // isSuccessful is true at this point, so the &= simply takes the
                                // result of the renumbering check.
                                isSuccessful &= CheckRenumberingBlockingIdents(codeBlock, identManager);

                                if (isSuccessful)
                                {
                                    // The binary lengths are only calculated once the renumbering
                                    // check passes; blocks that do not implement
                                    // IPlusCodeBlockInternal skip this step.
                                    isSuccessful &= (codeBlock as IPlusCodeBlockInternal)?.CalculateAndStoreBinaryLengths() ?? true;
                                }

                                // The LoadableBinary change event and the OB instance adaptation
                                // happen only when the compiler, renumbering and binary-length
                                // stages all passed.
                                if (isSuccessful)
                                {
                                    ((IBlockInternal)codeBlock).FirePropertyChangedEvent(
                                        "PlcLanguages.BlockLogic.Block", "LoadableBinary");
                                    codeBlock.GetLanguageService<IOBEventManager>()?.CheckAndAdaptOBInstance(
                                        codeBlock as IPlusCodeBlock, true);
                                }

                                // The controller-target-changed flag is reset whenever the
                                // language compiler succeeded, even if the renumbering or
                                // binary-length check failed afterwards.
                                InternalUtilities.SetControllerTargetChanged(codeBlock, false);
                            }

                            return isSuccessful;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Null means the block does not implement IPlusCodeBlockInternal and yields true;
        /// otherwise the symbol recount runs before the copy-protection check, so it happens even
        /// when that check fails.
        /// </summary>
        private static bool PreparePlusCodeBlock(IPlusCodeBlockInternal plusCodeBlock, IIdentManager identManager)
        {
            if (plusCodeBlock == null)
            {
                return true;
            }

            RecountSymbolInformation(plusCodeBlock, identManager);

            if (!VerifyCopyPrototectionMode(plusCodeBlock))
                return false;

            return true;
        }

        /// <summary>
        /// The context type is chosen by IPlusCodeBlock, while PreparePlusCodeBlock and the
        /// binary-length step test IPlusCodeBlockInternal; the caller's using disposes the returned
        /// context.
        /// </summary>
        private static ICompileContext CreateCompileContext(ICodeBlockInternal codeBlock)
        {
            IPlusCodeBlock plusCodeBlock = codeBlock as IPlusCodeBlock;

            return plusCodeBlock == null ? new CodeBlockCompileContext(codeBlock) : (ICompileContext)new PlusCompileContext(plusCodeBlock);
        }

        /// <summary>
        /// Copies the block's current controller target family into its expando data under
        /// TargetFamily, so the value is stored before the language compiler is attached.
        /// </summary>
        internal static void PrepareCompile(IIECPLObject block)
        {
            block.CoreObject.GetIECPLExpandoData().SetAttribute("TargetFamily", block.ControllerTargetFamily);
        }

        /// <summary>
        /// Example: with BindingToMemoryConfiguration on a PLC that supports binding but not SD
        /// card binding, the first check passes, the dynamic password binding is removed unless
        /// password binding is supported and the assignment is ForEachModified, and the third check
        /// then logs an error and returns false.
        /// </summary>
        private static bool VerifyCopyPrototectionMode(IPlusCodeBlockInternal plusCodeBlock)
        {
            IInternalFeatureSet featureSet = plusCodeBlock.PLC.GetFeatureSet<IInternalFeatureSet>();
            IGeneralBindingData bindingData = plusCodeBlock.GeneralBindingData;
            BindingMode bindingMode = bindingData.CopyProtectionMode;

            // Any mode other than NoBinding fails on a PLC without binding support; the message
            // carries a command that opens the block's editor at the CopyProtectionAssignment
            // property, with the block name as parameter.
            if (bindingMode != BindingMode.NoBinding && !featureSet.IsBindingSupported())
            {
                NameObjectCollection parameters = new NameObjectCollection(){{"PropertyName", "CopyProtectionAssignment"}};
                MessageCellParameters messageCellParameters = new MessageCellParameters(new CommandLocationNavigator(plusCodeBlock.PLC.Services.Get<ICommandProcessor>().CreateCommand("IECPL.BlockLogic.OpenEditorAndShowPropertiesDialog", new ICoreObject[] { plusCodeBlock.CoreObject }, parameters)), new object[] {plusCodeBlock.Name });
                IMessageCell messageCell = plusCodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_NOT_SUPPORTED", DisplayStrategy.Flush, messageCellParameters);

                // Without a feedback context both Log and FlushDelayed are skipped by the
                // null-conditional calls, and the check still fails.
                plusCodeBlock.FeedbackContext?.FlushDelayed(messageCell, DisplayStrategy.Flush);
                return false;
            }

            // Dynamic binding with password is kept only when a binding mode is set, the feature
            // set supports it and the assignment is ForEachModified; in every other case it is
            // removed, including on the path that fails below.
            if (bindingMode == BindingMode.NoBinding ||
                !featureSet.IsDynamicBindingWithPasswordSupported() ||
                bindingData.CopyProtectionAssignment != AssignSerialNumber.ForEachModified)
            {
                plusCodeBlock.RemoveDynamicBindingWithPassword();
            }

            if (bindingMode == BindingMode.BindingToMemoryConfiguration && !featureSet.IsBindingToSDCardSupported())
            {
                plusCodeBlock.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_BINDING_TO_MC_NOT_SUPPORTED", DisplayStrategy.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs only when the RecountSymbolInformation expando flag reads true, with a missing
        /// value read as false; the flag is overwritten with null before the recount starts, so the
        /// flag is cleared even if the recount throws.
        /// </summary>
        private static void RecountSymbolInformation(IPlusCodeBlockInternal codeBlock, IIdentManager identManager)
        {
            IGenericAttributeSet genericAttributeSet = codeBlock.CoreObject.GetIECPLExpandoData();

            if (!genericAttributeSet.GetAttribute<bool>("RecountSymbolInformation", false))
                return;

            genericAttributeSet.SetAttribute("RecountSymbolInformation", null);
            identManager.RecountSymbolInformation();
        }

        /// <summary>
        /// Maps the block language to a foreground compiler type name loaded through the working
        /// context's DlcManager; CONT and the FBD variants share one compiler, as do STL and
        /// STL_MFP.
        /// </summary>
        private bool CompileBlockWithBlockCompiler(IBlock block, bool updateDependencies)
        {
            IIECPLBlockCompiler compiler = null;

            switch (block.Language)
            {
                case ProgrammingLanguage.BRIVOBEX:
                    compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.BrivobexPlusCompiler.BrivobexPlusCompiler.ParallelCompile.ForegroundBRIVOBEXBlockCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.CEM:
                    compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.Cem.Logic.DOL.Compile.ParallelCompile.ForegroundCemBlockCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.GRAPH:
                     compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.GraphBlockLogic.GraphCompiler.ParallelCompile.ForegroundGraphPlusCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.SPL_PRODIAG_FB:
                    compiler = block.GetWorkingContext().DlcManager.Load("SPL.ProDiag.Compiler.ForegroundProDiagFBCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.SPL_PRODIAG_OB:
                    compiler = block.GetWorkingContext().DlcManager.Load("SPL.ProDiag.Compiler.ForegroundProDiagOBCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.CONT:
                case ProgrammingLanguage.FBD:
                case ProgrammingLanguage.FBD_MFP:
                case ProgrammingLanguage.FBD_STLL:
                    compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.FLD.Compiler.ForegroundFLDBlockCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.STL:
                case ProgrammingLanguage.STL_MFP:
                    compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.STL.DOL.Compile.ParallelCompile.ForegroundSTLBlockCompiler") as IForegroundCompiler;
                    break;

                case ProgrammingLanguage.TDST:
                    compiler = block.GetWorkingContext().DlcManager.Load("Siemens.Welrator.Lang.ST.DOL.Compile.ParallelCompile.ForegroundSTBlockCompiler") as IForegroundCompiler;
                    break;
            }

            // A language without a case, a failed load or a loaded type that is not an
            // IForegroundCompiler all leave compiler null and end here with an error.
            if (compiler == null)
            {
                block.FeedbackContext?.Log("FeedbackBlocklogic", "BL_LANGUAGE_NOT_SUPPORTED_IN_PLC", DisplayStrategy.Error, new MessageCellParameters(null, block.Language));
                return false;
            }

            // When Attach fails, the method returns before the try block, so Detach runs only
            // after a successful Attach.
            if (!compiler.Attach(block))
            {
                return false;
            }

            try
            {
                // The loadable binary is obtained or created before dependencies are updated and
                // compilation starts; the compiler's PostCompile runs only after a successful
                // Compile.
                block.GetOrCreateLoadableBinary();
                compiler.UpdateDependencies(updateDependencies);
                bool isSuccessful = compiler.Compile();

                if (isSuccessful)
                {
                    isSuccessful = compiler.PostCompile();
                }

                return isSuccessful;
            }
            finally
            {
                // Runs on success, failure and exceptions alike, so the block never stays attached
                // to the compiler.
                compiler.Detach();
            }
        }

        /// <summary>
        /// Checks that no dependency ident blocking the renumbering is in the blocking error state,
        /// which would block the compile procedure
        /// </summary>
        public static bool CheckRenumberingBlockingIdents(IBlock plusCodeBlock, IBaseIdentManager identManager)
        {
            // Both arguments must be non-null, and identManager must be the very instance the
            // block holds, otherwise a BlockLogicException is thrown.
            if (plusCodeBlock == null)
            {
                throw new ArgumentNullException("plusCodeBlock");
            }
            if (identManager == null)
            {
                throw new ArgumentNullException("identManager");
            }

            if (!ReferenceEquals(plusCodeBlock.IdentManager, identManager))
            {
                throw new BlockLogicException("Invalid arguments - ident manager at code block doesn't match handed over instance");
            }

            // An empty list yields true; idents that are missing or not IDepDBBlock are skipped,
            // and the first one flagged DependencyDBNumberBlockingErrorInstance ends the loop with
            // false.
            foreach (int identId in plusCodeBlock.GetLanguageService<Siemens.Welrator.PlcLanguages.BlockLogic.BlockConsistency.ICompileInformation>().RenumberBlockingIdentsList)
            {
                IDepDBBlock depDBBlock = identManager.Get(identId) as IDepDBBlock;

                if (depDBBlock != null
                    && depDBBlock.IdentState.HasFlag(IdentStates.DependencyDBNumberBlockingErrorInstance))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// The low-latency check runs first, so the change state, compile timestamp and cached load
        /// memory size all see the final outcome; the library conformance refresh and the retentive
        /// memory length call run for both outcomes.
        /// </summary>
        internal static bool PostCompile(IBlockInternal block, bool isSuccessful)
        {
            isSuccessful &= CheckLowLatency(block);

            CompilerUtilities.UpdateCurrentChangeState(block, isSuccessful);
            CompilerUtilities.UpdateLastCompileTimestamp(block, isSuccessful);

            block.RefreshLibraryTypeConformance();
            OMSUtilities.CacheLoadMemorySize(block, isSuccessful);
            block.GetRetentiveMemoryLength();

            // The LoadableBinary change event and the fingerprint recomputation happen only for a
            // successful compile.
            if (isSuccessful)
            {
                block.FirePropertyChangedEvent("PlcLanguages.BlockLogic.Block", "LoadableBinary");
                UpdateCompileRelevantFingerprints(block);
            }

            return isSuccessful;
        }

        /// <summary>
        /// Fails only when the block uses the LowLatency resource and reports no support for it;
        /// the logged error carries a navigator to the block and its name.
        /// </summary>
        private static bool CheckLowLatency(IBlockInternal block)
        {
            if (block.Has(ResourceType.LowLatency) && !block.IsLowLatencySupported())
            {
                MessageCellParameters parameters = new MessageCellParameters(StandardLocationNavigator.Create(block), block.Name);
                block.FeedbackContext?.Log("FeedbackBlocklogic", "BL_ERROR_LOW_LATENCY_NOT_SUPPORTED", DisplayStrategy.Flush, parameters);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Fingerprint computation is triggered when the block is successfully compiled
        /// </summary>
        private static void UpdateCompileRelevantFingerprints(IBlockInternal block)
        {
            // Recomputes the code, code-without-comments and comments fingerprints in one call on
            // the core object's fingerprint container.
            block.CoreObject.GetService<IFingerprintContainer>().ComputeFingerprints(s_AllCodeRelevantFingerprintArtifacts);
        }

        /// <summary>
        /// One static array is shared by all calls.
        /// </summary>
        private static readonly FingerprintId[] s_AllCodeRelevantFingerprintArtifacts =
        {
            FingerprintId.Code,
            FingerprintId.ProgramCodeWithOutComments,
            FingerprintId.Comments
        };
    }
}
