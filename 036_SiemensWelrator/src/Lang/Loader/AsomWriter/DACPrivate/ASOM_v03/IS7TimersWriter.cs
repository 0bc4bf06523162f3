namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The S7TimersWriter of the AS object model (version 3), as its users name it.
    /// </summary>
    public interface IS7TimersWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetRemanence(ushort retainMemorySize);
    }
}
