namespace Siemens.Welrator.Lang.Documents.DOL
{
    /// <summary>
    /// Explicit values 0 and 1; keep them stable if these numbers are stored or compared.
    /// </summary>
    public enum MultiLanguageTextProcessingExceptionType
    {
        /// <summary>
        /// If Resource file contains the culture which doesn't have a mapping Culture Info object.
        /// </summary>
        UndefinedCulture = 0,

        /// <summary>
        /// Basically does not exist.
        /// </summary>
        UnknownMlcId = 1,
    }
}
