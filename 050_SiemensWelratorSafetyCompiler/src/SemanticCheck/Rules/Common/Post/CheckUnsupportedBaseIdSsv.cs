/*
 * Warns when the current CPU has a nonzero FBaseId but the safety system version chosen in its
 * F-program settings lacks the base ID feature. A call yields at most one entry, and the entry is
 * a warning rather than an error.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.KnowHow;
using Siemens.Welrator.Safety.Flx.Tia.KnowHow;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post
{
    /// <summary>
    /// Provides check for the initialization of FBaseId in F-Cpu.
    /// </summary>
    internal class CheckUnsupportedBaseIdSsv : ISemanticRule
    {
        /// <summary>
        /// Returns feedback entries regarding the check of the F-Cpu attribute FBaseId .
        /// </summary>
        /// <param name="context"> The semantic context of the safety Compiler </param>
        /// <returns> A list of feedback-entries.</returns>
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            // A context without a CPU is rejected with an exception instead of producing an empty
            // result.
            if (context.CurrentCpu == null)
            {
                throw new ArgumentException("context.CurrentCpu must not be null!");
            }
            List<IFeedbackEntry> fEntries = new List<IFeedbackEntry>();

            IFCpu cpu = context.CurrentCpu;

            // All three conditions must hold. The attribute must exist, its value must not be
            // zero, and program settings must be present, because the next step reads
            // FProgramSettings.
            if (cpu.HasFBaseId &&
                cpu.FBaseId != 0 &&
                cpu.HasFProgramSettings)
            {
                // The chosen version is looked up for the base ID feature id. That same version is
                // the single message argument, and the editor definition points at the CPU's
                // safety system version setting.
                if (!SafetySystemAttributesAccess.DoesSafetySystemVersionSupportsFeature(cpu.FProgramSettings.SafetySystemVersion, FCpuFeatureSetIds.FeatureBaseIdSupport))
                {
                    IFeedbackEntry fEntry =
                        FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                 MessageClass.Warning,
                                                                 FeedbackMessage.BaseIdNotSupportedByChosenSsv,
                                                                 cpu,
                                                                 FeedbackEditorDefinitionFactory.CreateSAEDefinition(
                                                                     cpu,
                                                                     FailsafeLeaf.SafetySystemVersion),
                                                                 new object[] { cpu.FProgramSettings.SafetySystemVersion });
                    fEntries.Add(fEntry);

                }
            }

            return fEntries;
        }
    }
}
