using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;

namespace Siemens.Welrator.OpcUa.BusinessLogic.Feedback
{
    /// <summary>
    /// The answer a product extension gives to a business logic action (e.g. the nodes of a list were looked at):
    /// what the business logic is to do with it (the node is invalid for the list, the tree view is to be redrawn)
    /// and the feedback to show with it, if any.
    /// </summary>
    public class FeedbackResult : IFeedbackResult
    {
        public enum Options
        {
            Invalid,
            RedrawTreeView
        }

        public FeedbackResult(Options option)
            : this(option, null)
        {
        }

        public FeedbackResult(Options option, FeedbackArgs feedback)
        {
            Option = option;
            Feedback = feedback;
        }

        public Options Option { get; }

        public FeedbackArgs Feedback { get; }
    }
}
