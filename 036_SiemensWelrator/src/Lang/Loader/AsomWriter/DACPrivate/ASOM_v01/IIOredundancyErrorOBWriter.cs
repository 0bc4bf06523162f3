namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The IOredundancyErrorOBWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface IIOredundancyErrorOBWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetIOredundancyError(uint eventRid);
    }
}
