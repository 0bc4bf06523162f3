namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The TimeErrorOBWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface ITimeErrorOBWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetTimeError(uint eventRid);
    }
}
