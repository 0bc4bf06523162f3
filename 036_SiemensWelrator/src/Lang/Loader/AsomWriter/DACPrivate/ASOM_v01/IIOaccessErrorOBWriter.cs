namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The IOaccessErrorOBWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface IIOaccessErrorOBWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetIOaccessError(uint eventRid);
    }
}
