namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The MAreaWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface IMAreaWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetRemanence(uint retainMemorySize);
    }
}
