// Stands in for the OPC UA interface library's OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension class
// OpcUaFeedbackResult: the state of a check or compile step and its feedback entries; Add folds another result in.
using System.Collections.Generic;
using System.Linq;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.Services;

namespace OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension
{
    public class OpcUaFeedbackResult
    {
        private readonly List<OpcUaFeedbackMeta> m_FeedbackMetas = new List<OpcUaFeedbackMeta>();

        public OpcUaCheckState State { get; private set; }

        public IEnumerable<OpcUaFeedbackMeta> FeedbackMetas => m_FeedbackMetas;

        /// <summary>A new result in state Ok with no feedback (callers add to it).</summary>
        public static OpcUaFeedbackResult Ok => From(OpcUaCheckState.Ok);

        public static OpcUaFeedbackResult From(OpcUaCheckState state, params OpcUaFeedbackMeta[] feedbackMetas)
        {
            return From(state, (IEnumerable<OpcUaFeedbackMeta>)feedbackMetas);
        }

        public static OpcUaFeedbackResult From(OpcUaCheckState state, IEnumerable<OpcUaFeedbackMeta> feedbackMetas)
        {
            var result = new OpcUaFeedbackResult { State = state };
            result.m_FeedbackMetas.AddRange((feedbackMetas ?? Enumerable.Empty<OpcUaFeedbackMeta>()).Where(m => m != null));
            return result;
        }

        /// <summary>Takes the other result's feedback and the more severe of the two states.</summary>
        public void Add(OpcUaFeedbackResult other)
        {
            if (other == null)
            {
                return;
            }
            if (other.State > State)
            {
                State = other.State;
            }
            m_FeedbackMetas.AddRange(other.m_FeedbackMetas);
        }
    }
}
