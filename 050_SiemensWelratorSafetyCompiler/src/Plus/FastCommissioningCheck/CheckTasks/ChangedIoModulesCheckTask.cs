/*
 * Runs before compilation and decides whether a hardware change can be accepted. It first compares
 * the CPU's expected and actual functional hardware signatures. On a match it returns no entries;
 * otherwise it compares, for each F-module with an instance data block and function block, a
 * signature calculated from that block with the stored signature for the module's name. Changed
 * modules are reported as changed if the F-program references them, and as added if it does not.
 * When no module explains the mismatch, one CPU configuration error is reported instead, so any
 * run past the quick check returns at least one entry. Each error also sends a telemetry event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    internal class ChangedIoModulesCheckTask : IFastCommissioningCheckTask
    {
        private readonly IoBlockReferenceUsageDetector m_ReferenceUsageDetector;
        private readonly ICompileTelemetry m_CompileTelemetry;
        
        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.PreCompile;

        /// <summary>
        /// Supplies the stored functional hardware signatures of the modules, keyed by module name.
        /// </summary>
        private IFCpuSigning FCpuSigning { get; }

        private IFailsafeSignatureService SignatureService { get; }

        public ChangedIoModulesCheckTask(IoBlockReferenceUsageDetector referenceUsageDetector, ICompileTelemetry fastCommissioningTelemetry, IFailsafeSignatureService signatureService, IFCpuSigning fCpuSigning)
        {
            m_ReferenceUsageDetector = referenceUsageDetector ?? throw new ArgumentNullException(nameof(referenceUsageDetector));
            m_CompileTelemetry = fastCommissioningTelemetry ?? throw new ArgumentNullException(nameof(fastCommissioningTelemetry));

            SignatureService = signatureService ?? throw new ArgumentNullException(nameof(signatureService));
            FCpuSigning = fCpuSigning ?? throw new ArgumentNullException(nameof(fCpuSigning));
        }

        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            // Quickcheck FHC
            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();
            // An expected value of zero never takes the shortcut. For example, expected 5 and
            // actual 5 return no entries, while expected 5 and actual 7, or expected 0 and actual
            // 0, go on to the per-module comparison.
            if (context.FCpu.FunctionalHardwareSignatureExpected != 0 && context.FCpu.FunctionalHardwareSignatureExpected == context.FCpu.FunctionalHardwareSignatureActual)
            {
                return feedbackEntries;
            }

            HashSet<IFModule> modules = context.FCpu.FModules.ToHashSet();
            // The modules that the F-program references decide which of the two module messages is
            // used.
            HashSet<IFModule> idbsUsedInFProgram = m_ReferenceUsageDetector.DetectFModulesReferencedInFProgram(context.FCpu, modules);
            IDictionary<string, uint> signatureDictionary = FCpuSigning.GetFunctionalHardwareSignaturesOfModules(context.FCpu.ExtractEncapsulatedCoreObject());
            // The explicit cast throws InvalidCastException if the injected service does not
            // implement ICodedFunctionalSignatureService.
            IDictionary<IFBlock, uint> blockSignatureDictionary =  ((ICodedFunctionalSignatureService)SignatureService).CalculateAllModuleFunctionalHardwareSignatures(context.FCpu);

            // Modules without an instance data block or function block are never compared, so they
            // can only show up through the CPU-level fallback.
            foreach (var fModule in modules.Where(t => t.HasIdb && t.Idb.HasFunctionBlock))
            {
                // If the block has no static members, the module is reported without any signature
                // lookup. Otherwise both indexers throw KeyNotFoundException when a dictionary has
                // no entry for the module, so each dictionary must cover every module that passes
                // the filter.
                if (!HasCoverInstanceWithStaticMembers(fModule) || blockSignatureDictionary[fModule.Idb] != signatureDictionary[fModule.Name])
                {
                    if (IsModuleReferencedInFProgram(idbsUsedInFProgram, fModule))
                    {
                        CreateFeedbackEntryForChangedModuleConfig(feedbackEntries, context, fModule.Name);
                        
                    }
                    else
                    {
                        CreateFeedbackEntryForNotReferencedModule(feedbackEntries, context, fModule.Name);
                    }
                }
            }

            // The expected and actual signatures differ, but no module accounts for it, so the
            // change is attributed to the CPU configuration itself.
            if (!feedbackEntries.Any())
            {
                CreateFeedbackEntryForChangedCpuConfig(feedbackEntries, context);
            }
            
            return feedbackEntries;
        }

        private bool IsModuleReferencedInFProgram(IEnumerable<IFModule> fModulesUsedInFProgram, IFModule fModule)
        {
            return fModulesUsedInFProgram.Contains(fModule);
        }

        /// <summary>
        /// True only when the function block's interface has a statics section with at least one
        /// child member.
        /// </summary>
        private bool HasCoverInstanceWithStaticMembers(IFModule fModule)
        {
            var blockInterface = fModule.Idb.FunctionBlock.BlockInterface;
            return blockInterface.HasStatics && blockInterface.Statics.Children.Any();
        }

        private void CreateFeedbackEntryForNotReferencedModule(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context, string fModuleName)
        {
            // Each of the three feedback methods sends a telemetry event with its own description
            // before adding its error entry.
            m_CompileTelemetry.FastCommissioningHardwareConfigurationChanged(new PlcInformation(context.FCpu.TypeInformation.TargetFamily), "Tried to add module");
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot, MessageClass.Error, FeedbackMessage.FastCommissioningNotApplyableChangeError, context.FCpu, fModuleName));
        }

        private void CreateFeedbackEntryForChangedModuleConfig(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context, string fModuleName)
        {
            m_CompileTelemetry.FastCommissioningHardwareConfigurationChanged(new PlcInformation(context.FCpu.TypeInformation.TargetFamily), "Tried to change module");
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot, MessageClass.Error, FeedbackMessage.FastCommissioningNotApplyableChangeError2, context.FCpu, fModuleName));
        }

        private void CreateFeedbackEntryForChangedCpuConfig(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context)
        {
            m_CompileTelemetry.FastCommissioningHardwareConfigurationChanged(new PlcInformation(context.FCpu.TypeInformation.TargetFamily), "Tried to change CPU configuration");
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot, MessageClass.Error, FeedbackMessage.FastCommissioningNotApplyableChangeError3, context.FCpu, context.FCpu.Name));
        }
    }
}
