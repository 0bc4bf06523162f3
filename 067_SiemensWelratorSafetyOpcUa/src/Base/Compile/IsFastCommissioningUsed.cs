/*
 * Semantic rule on the current CPU that reports one error when OPC UA is in use while fast
 * commissioning is enabled in the F-program settings, and returns an empty list otherwise. Check
 * resets the context and result fields on each call, and SetFeedbackContext reads both, so it must
 * only run after they are set.
 */
using System.Collections.Generic;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Compiler.SemanticCheck;
using Siemens.Welrator.Safety.Compiler.SemanticCheck.Rules;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.OpcUa.Base.Compile
{
    /// <summary>
    /// Proceed checks based on the <see cref="FastCommissioningMode"/>.
    /// </summary>
    internal class IsFastCommissioningUsed : ISemanticRule
    {
        private List<IFeedbackEntry> m_Result;
        private ISemanticContext m_Context;

        /// <inheritdoc />
        public List<IFeedbackEntry> Check(ISemanticContext context)
        {
            m_Context = context;
            m_Result = new List<IFeedbackEntry>();

            // Without a CPU neither the setting nor OPC UA use can be read, so a null CPU is an
            // argument error.
            if (m_Context.CurrentCpu == null)
            {
                throw new System.ArgumentException("context.CurrentCpu must not be null!");
            }

            bool isFastCommissioningSelected = m_Context.CurrentCpu.FProgramSettings.FastCommissioningEnabled;

            // Add feedback entry if fast commissioning is selected.
            if (m_Context.CurrentCpu.IsOpcUaInUse() & isFastCommissioningSelected)
            {
                SetFeedbackContext();
            }

            return m_Result;
        }

        private void SetFeedbackContext()
        {
            // The entry is attached to the CPU in the context's section, and at most one entry is
            // produced per call.
            IFeedbackEntry feedbackEntry = FeedbackEntryFactory.CreateFeedbackEntry(
                m_Context.Section,
                MessageClass.kMsgClassError,
                FeedbackMessage.FastCommissioningBecauseOpcUaInUse,
                m_Context.CurrentCpu);

            m_Result.Add(feedbackEntry);
        }
    }
}
