namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate
{
    /// <summary>
    /// The data access result, as its users call it.
    /// </summary>
    public interface IDataAccessResult
    {
    }
}
