/*
 * Compares, during the main compile and for each runtime group, the F-modules the plain tree uses
 * with those the IO-block detector finds referenced in the group's FOB. A module used by the tree
 * but not found in the FOB is reported as changed. A module found in the FOB but not used by the
 * tree is reported as deleted. Each error also sends a hardware-configuration-changed telemetry
 * event carrying the CPU's target family.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks.ReferenceInconsistencyDetection;
using Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.Context;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Telemetry;
using Siemens.Welrator.Safety.Telemetry.Dto;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.FastCommissioningCheck.CheckTasks
{
    /// <summary>
    /// Tests, whether the F-modules accessed by a runtime group were added or removed
    /// </summary>
    internal class FioChangedAccessCheckTask : IFastCommissioningCheckTask
    {
        /// <summary>
        /// Receives one telemetry event for every error this task creates.
        /// </summary>
        private ICompileTelemetry m_CompileTelemetry;
        private readonly IoBlockReferenceUsageDetector m_ReferenceUsageDetector;

        /// <inheritdoc />
        public FastCommissioningCheckLocation CheckLocation => FastCommissioningCheckLocation.MainCompile;

        public FioChangedAccessCheckTask(IoBlockReferenceUsageDetector referenceUsageDetector, ICompileTelemetry fastCommissioningTelemetry)
        {
            m_CompileTelemetry = fastCommissioningTelemetry ?? throw new ArgumentNullException(nameof(fastCommissioningTelemetry));
            m_ReferenceUsageDetector = referenceUsageDetector ?? throw new ArgumentNullException(nameof(referenceUsageDetector));
        }

        /// <inheritdoc />
        public IEnumerable<IFeedbackEntry> Check(IFastCommissioningCheckContext context)
        {
            // Plain trees with their used F-modules are only available on the source-tree context,
            // so other context types are rejected.
            if (!(context is IFastCommissioningCheckContextWithSourceTree contextWithSourceTree))
            {
                throw new ArgumentException("Check expected the context to be of type 'IFastCommissioningCheckContextWithSourceTree'");
            }

            IList<IFeedbackEntry> feedbackEntries = new List<IFeedbackEntry>();

            // Built once per check and passed to the detector for every runtime group as the set
            // of modules it may find referenced.
            HashSet<IFModule> allProjectFModules = context.FCpu.FModules.ToHashSet();

            foreach (IPlainTree plainTree in contextWithSourceTree.PlainTrees)
            {
                IFRuntimegroup rtg = plainTree.Runtimegroup;

                HashSet<IFModule> allReferencedFModulesInFob = m_ReferenceUsageDetector.DetectFModulesReferencedInFob(rtg, allProjectFModules);

                // First direction: modules used by the tree but not referenced in the FOB count as
                // newly accessed.
                foreach (UsedFModule usedFModule in plainTree.UsedFModules)
                {
                    if (!allReferencedFModulesInFob.Contains(usedFModule.FModule))
                    {
                        // create error
                        CreateNewAccessErrorMessage(feedbackEntries, context, usedFModule.FModule.Name, rtg.RuntimegroupName);
                    }
                }

                // Second direction: modules referenced in the FOB but no longer used by the tree
                // count as deleted. Any scans all used modules for each one, so the cost grows
                // with the product of both counts.
                foreach (IFModule module in allReferencedFModulesInFob)
                {
                    if (!plainTree.UsedFModules.Any(t => t.FModule.Equals(module)))
                    {
                        CreateDeletedAccessErrorMessage(feedbackEntries, context, module.Name, rtg.RuntimegroupName);
                    }
                }
            }

            return feedbackEntries;
        }

        private void CreateNewAccessErrorMessage(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context, string fModuleName, string rtgName)
        {
            // Telemetry is sent before the feedback entry is added; both error kinds send the same
            // description text.
            m_CompileTelemetry.FastCommissioningHardwareConfigurationChanged(new PlcInformation(context.FCpu.TypeInformation.TargetFamily), "Tried to change module");
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot,
                Siemens.Automation.CommonServices.MessageClass.Error,
                Interface.FeedbackMessage.FastCommissioningFioModuleHasChanged,
                context.FCpu,
                fModuleName,
                rtgName));
        }

        /// <summary>
        /// Mirrors CreateNewAccessErrorMessage except for the message, which reports the module as
        /// deleted from the runtime group.
        /// </summary>
        private void CreateDeletedAccessErrorMessage(IList<IFeedbackEntry> feedbackEntries, IFastCommissioningCheckContext context, string fModuleName, string rtgName)
        {
            m_CompileTelemetry.FastCommissioningHardwareConfigurationChanged(new PlcInformation(context.FCpu.TypeInformation.TargetFamily), "Tried to change module");
            feedbackEntries.Add(FeedbackEntryFactory.CreateFeedbackEntry(context.FeedbackEntryRoot,
                Siemens.Automation.CommonServices.MessageClass.Error,
                Interface.FeedbackMessage.FastCommissioningFioModuleDeleted,
                context.FCpu,
                fModuleName,
                rtgName));
        }
    }
}
