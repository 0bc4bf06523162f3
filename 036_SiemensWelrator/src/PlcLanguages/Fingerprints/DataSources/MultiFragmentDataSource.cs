namespace Siemens.Welrator.PlcLanguages.Fingerprints.DataSources
{
    /// <summary>
    /// Provides a data-source for the fingerprint framework.
    /// </summary>
    public sealed class MultiFragmentDataSource : SpecializedDataSource
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MultiFragmentDataSource"/> class.
        /// </summary>
        public MultiFragmentDataSource()
        {
        }
    }
}
