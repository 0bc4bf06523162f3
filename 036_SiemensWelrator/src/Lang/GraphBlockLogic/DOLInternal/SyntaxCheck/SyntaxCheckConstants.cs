namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    /// <summary>
    /// Feedback service id; callers match on this exact string.
    /// </summary>
    public class SyntaxCheckConstants
    {
        /// <summary>
        /// Constant for GraphBlockLogic syntax check feedback service
        /// </summary>
        public const string GraphBlockLogicFeedbackServiceID = "FeedbackGraphBlocklogic";
    }
}
