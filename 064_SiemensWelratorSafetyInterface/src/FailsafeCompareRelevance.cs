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
        NotRelevantForUser,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BlockType = 2,
        NotUserCompareRelevant = 3,
        Other = 4,
    }
}
