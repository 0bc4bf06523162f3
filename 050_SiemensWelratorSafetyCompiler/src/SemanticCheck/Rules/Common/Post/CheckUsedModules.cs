/*
 * Checks every F-module of the current CPU. A module the analyzer finds unused gets an information
 * entry. For each runtime group that uses the module, the check reports an error if the group
 * neither uses ACK_GL nor writes ACK_REI for the module's instance data block number. The safety
 * client service given at construction is forwarded to the editor definition of every entry.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.SafetyClient;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post
{
    /// <summary>
    /// Provides checks for use of safety modules.
    /// </summary>
    internal class CheckUsedModules : ISemanticRule
    {
        /// <summary>
        /// Required dependency; the constructor rejects null.
        /// </summary>
        private readonly ISafetyClientService m_SafetyClientService;

        public CheckUsedModules(ISafetyClientService safetyClientService)
        {
            if (safetyClientService == null)
                throw new ArgumentNullException("safetyClientService");

            m_SafetyClientService = safetyClientService;
        }

        /// <summary>
        /// Returns feedback entries regarding the check for use of modules.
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

            List<IFeedbackEntry> result = new List<IFeedbackEntry>();

            foreach (IFModule fModule in context.CurrentCpu.FModules)
            {
                // Check for modules not used at all
                if (!context.Analyzer.IsModuleUsed(fModule))
                {
                    // This is only an information entry, and it names the module by HwcnName. The
                    // runtime-group loop below still runs over whatever groups the analyzer
                    // returns for the module.
                    IFeedbackEntry fEntry =
                        FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Information,
                                                                 FeedbackMessage.ModuleXIsNotInUse, fModule,
                                                                 FeedbackEditorDefinitionFactory.
                                                                     CreateCommonEditorDefinition(
                                                                         fModule, m_SafetyClientService,
                                                                         FeedbackMessage.ModuleXIsNotInUse),
                                                                 new object[] { fModule.HwcnName });
                    result.Add(fEntry);
                }
                // Check if ACK_REI or ACK_NEC is missing in the runtime group
                foreach (IFRuntimegroup runtimegroup in context.Analyzer.GetRuntimegroupsModuleIsUsedIn(fModule))
                {
                    // A group passes if either condition holds. For example, if the module is used
                    // in G1 and G2, G1 uses ACK_GL and G2 writes nothing, the check reports one
                    // error, for G2.
                    if (!context.Analyzer.RuntimegroupsThatUseAckGl.Contains(runtimegroup) &&
                        !context.Analyzer.IsAckReiWrittenForIdbInRuntimegroup(runtimegroup, fModule.IDBNr))
                    {
                        IFeedbackEntry fEntry =
                            FeedbackEntryFactory.CreateFeedbackEntry(context.Section, MessageClass.Error,
                                                                     FeedbackMessage.ModuleXAckReiIsMissing, fModule,
                                                                     FeedbackEditorDefinitionFactory.
                                                                         CreateCommonEditorDefinition(
                                                                             fModule, m_SafetyClientService,
                                                                             FeedbackMessage.ModuleXAckReiIsMissing),
                                                                     new object[] { fModule.HwcnName });
                        result.Add(fEntry);
                    }
                }
            }
            return result;
        }
    }
}
