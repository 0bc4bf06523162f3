/*
 * Compares the largest local data size that any call stack in the context's plain trees may need
 * against the current CPU's maximum total local data, and reports one error when the need is
 * larger. Check stores the context in a field and builds a fresh result list on every call. An
 * empty list therefore means the program fits within the limit.
 */
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules.Common.Post
{
    internal class CheckTotalLocalData
        : ISemanticRule
    {
        /// <summary>
        /// Set at the start of every Check and read only within that call, to supply the section
        /// for the feedback entry.
        /// </summary>
        private ISemanticContext m_Context;
        private List<IFeedbackEntry> m_Result;

        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();
            IFCpu cpu = context.CurrentCpu;
            long availableLocalDelspaceTotal = context.CurrentCpu.MaxTotalLocalData;
            // The determiner receives the plain trees and computes the maximum local data needed
            // across their call stacks.
            MaxLocalDataSizeCallStackDeterminer callStackDeterminer =
                new MaxLocalDataSizeCallStackDeterminer(context.PlainTrees);
            long localDataNeeded = callStackDeterminer.DetermineMaxLocalDataSize();
            // The comparison is strict, so a need exactly equal to the limit (for example 1024 of
            // 1024) passes without an entry, while 1025 of 1024 produces the error.
            if (localDataNeeded > availableLocalDelspaceTotal)
            {
                // Both sizes are formatted with the invariant culture, so the message arguments do
                // not depend on the current culture. The first argument is the needed size and the
                // second is the available total. The editor definition points at the CPU's local
                // data setting.
                IFeedbackEntry fEntry =
                    FeedbackEntryFactory.CreateFeedbackEntry(m_Context.Section, MessageClass.Error,
                                                             FeedbackMessage.LocalDataWillExceedAvailableMemory,
                                                             context.CurrentCpu,
                                                             FeedbackEditorDefinitionFactory.
                                                                 CreateSAEDefinition(
                                                                     cpu,
                                                                     FailsafeLeaf.LocalData), new object[]
                                                                                                    {
                                                                                                        localDataNeeded.
                                                                                                            ToString(
                                                                                                                CultureInfo
                                                                                                                    .
                                                                                                                    InvariantCulture),
                                                                                                        availableLocalDelspaceTotal
                                                                                                            .ToString(
                                                                                                                CultureInfo
                                                                                                                    .
                                                                                                                    InvariantCulture)
                                                                                                    });
                m_Result.Add(fEntry);
            }
            // Holds either no entries or exactly the one error.
            return m_Result;
        }
    }
}
