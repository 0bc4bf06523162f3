using System;
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.Services;

namespace Siemens.Welrator.OpcUa.Base.Types
{
    /// <summary>
    /// The result of a node's consistency check: its state, the messages of that state and their feedback entries.
    /// Combine keeps the more severe state with its messages (both sets where the states are equal); the editor shows
    /// the messages of an error or warning.
    /// </summary>
    public class OpcUaNodeConsistencyCheckResult
    {
        private OpcUaNodeConsistencyCheckResult(OpcUaCheckState state, IEnumerable<string> messages, IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            State = state;
            Messages = (messages ?? Enumerable.Empty<string>()).ToList();
            FeedbackMetas = (feedbackMetas ?? Enumerable.Empty<OpcUaFeedbackMeta>()).ToList();
        }

        public OpcUaCheckState State { get; }

        public IReadOnlyList<string> Messages { get; }

        public IReadOnlyList<OpcUaFeedbackMeta> FeedbackMetas { get; }

        public string HighestLevelEditorErrorWarningDescriptions =>
            State >= OpcUaCheckState.Warning && Messages.Count > 0 ? string.Join(Environment.NewLine, Messages) : null;

        public static OpcUaNodeConsistencyCheckResult OkResult() => new OpcUaNodeConsistencyCheckResult(OpcUaCheckState.Ok, null, null);

        public static OpcUaNodeConsistencyCheckResult From(OpcUaCheckState state, IEnumerable<string> messages, IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            return new OpcUaNodeConsistencyCheckResult(state, messages, feedbackMetas);
        }

        /// <summary>
        /// The same for localized messages (the server check's feedback texts): each is taken in the current UI culture.
        /// </summary>
        public static OpcUaNodeConsistencyCheckResult From(OpcUaCheckState state, IEnumerable<global::Siemens.Automation.Basics.MultiLanguageString> messages, IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            return From(state, messages?.Select(m => m?.ToString()), feedbackMetas);
        }

        public OpcUaNodeConsistencyCheckResult Combine(OpcUaNodeConsistencyCheckResult other)
        {
            if (other == null || other.State < State)
            {
                return this;
            }
            if (other.State > State)
            {
                return other;
            }
            return new OpcUaNodeConsistencyCheckResult(State, Messages.Concat(other.Messages), FeedbackMetas.Concat(other.FeedbackMetas));
        }
    }
}
