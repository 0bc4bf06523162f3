namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Compare Result Relevance.
    /// Defines if a compare result is relevant for the user
    /// </summary>
    public enum FailsafeCompareRelevance
    {
        /// <summary>
        /// The compare result is relevant for the user.
        /// </summary>
        Relevant,

        /// <summary>
        /// The compare result isn't relevant for the user.
        /// </summary>
        NotRelevantForUser
    }
}
