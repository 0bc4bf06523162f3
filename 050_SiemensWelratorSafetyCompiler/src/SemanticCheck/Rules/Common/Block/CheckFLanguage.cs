/*
 * Semantic rule that reports one safety error when an original block is not written in a fail-safe
 * programming language, as decided by the injected know-how service; it keeps no state between
 * calls.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using System.Collections.Generic;
using System;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Block
{
    /// <summary>
    /// Checks if the F-block is written in F-language
    /// </summary>
    // SP-?.? The programming language for F-blocks must be F
    internal class CheckFLanguage : ISemanticRule
    {
        private readonly IFailsafeKnowHow m_FailsafeKnowHow;

        public CheckFLanguage(IFailsafeKnowHow failsafeKnowHow)
        {
            // Null is rejected here, so Check can call the know-how service without testing it.
            m_FailsafeKnowHow = failsafeKnowHow ?? throw new ArgumentNullException(nameof(failsafeKnowHow));
        }

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            if (context.CurrentFBlock == null)
            {
                throw new ArgumentException(@"context.CurrentFBlock must not be null!");
            }

            var entries = new List<IFeedbackEntry>();
            IFBlock fBlock = context.CurrentFBlock;

            // Only blocks whose role is OriginalBlock are judged; blocks with any other role pass
            // even when their language is not fail-safe.
            if (fBlock.FBlockExtension.Role == FBlockExtensions.BlockMainRole.OriginalBlock &&
                !m_FailsafeKnowHow.IsFailsafeProgLanguage(fBlock.Language))
            {
                // The entry uses the context's own section and passes the block name as the
                // message parameter.
                var entry = FeedbackEntryFactory.CreateFeedbackEntry(
                    context.Section,
                    MessageClass.SafetyError,
                    FeedbackMessage.Not_F_Block,
                    fBlock,
                    FeedbackEditorDefinitionFactory.CreateCommonEditorDefinition((IOfflineBlockBase)fBlock),
                    fBlock.Name);

                entries.Add(entry);
            }

            // A passing block yields an empty list, not null.
            return entries;
        }
    }
}
