namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// The data access result, as its users call it.
    /// </summary>
    public interface IDataAccessResult
    {
        /// <summary>Whether the write failed; the transformations then hand the result on unchanged.</summary>
        bool Failed { get; }
    }
}
