/*
 * Reports an error for each F-module of the current CPU whose cover driver concept module lacks
 * base ID support. This check runs only when the CPU itself supports base IDs and has a nonzero
 * FBaseId. The safety client service given at construction is kept and passed to the editor
 * definition of every entry. A constructed rule can therefore run Check repeatedly, and each call
 * returns a new list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post
{
    /// <summary>
    /// Provides check for the initialization of FBaseId in F-Cpu.
    /// </summary>
    internal class CheckUnsupportedBaseIdFModule
        : ISemanticRule
    {
        /// <summary>
        /// Required dependency; the constructor rejects null, so Check uses it without testing it.
        /// </summary>
        private readonly ISafetyClientService m_SafetyClientService;

        public CheckUnsupportedBaseIdFModule(ISafetyClientService safetyClientService)
        {
            if (safetyClientService == null)
            {
                throw new ArgumentNullException("safetyClientService");
            }

            m_SafetyClientService = safetyClientService;
        }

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
            // An FBaseId of zero is treated as unset, so no module is examined in that case. The
            // same holds when the CPU itself does not support base IDs.
            if (cpu.IsBaseIdSupported &&
                cpu.FBaseId != 0)
            {
                // The cover module is read from every module without a null test, so each module
                // is expected to provide one. Each module that does not support a base ID yields
                // one error, and the message names the module.
                foreach (IFModule fModule in cpu.FModules.Where(
                             module => !module.GetDriverConceptModule<ICoverModule>().IsBaseIdSupported))
                {
                    IFeedbackEntry fEntry =
                        FeedbackEntryFactory.CreateFeedbackEntry(context.Section,
                                                                 MessageClass.Error,
                                                                 FeedbackMessage.BaseIdNotSupportedByFModule,
                                                                 cpu,
                                                                 FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition(
                                                                     fModule, m_SafetyClientService,
                                                                     FeedbackMessage.BaseIdNotSupportedByFModule), 
                                                                 new object[] { fModule.Name });
                    fEntries.Add(fEntry);
                }
            }

            return fEntries;
        }
    }
}
