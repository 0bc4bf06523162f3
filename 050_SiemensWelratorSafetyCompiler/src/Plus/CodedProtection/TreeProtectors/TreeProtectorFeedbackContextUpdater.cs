/*
 * Protector step that changes no tree: each Protect call only reports its fixed message to the
 * progress feedback.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    using System;

    using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
    using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface;

    internal class TreeProtectorFeedbackContextUpdater : IProtector
    {
        private readonly IProgressFeedback m_ProgressFeedback;
        private readonly string m_Message;

        public TreeProtectorFeedbackContextUpdater(IProgressFeedback progressFeedback, string message)
        {
            if (progressFeedback == null)
            {
                throw new ArgumentNullException(nameof(progressFeedback));
            }

            // An empty message is rejected just like null, with ArgumentNullException.
            if (string.IsNullOrEmpty(message))
            {
                throw new ArgumentNullException(nameof(message));
            }
                
            m_ProgressFeedback = progressFeedback;
            m_Message = message;
        }

        public void Protect()
        {
            m_ProgressFeedback.UpdateProgress(m_Message);
        }
    }
}
