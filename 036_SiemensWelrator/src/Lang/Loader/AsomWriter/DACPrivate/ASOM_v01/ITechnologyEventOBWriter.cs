namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The TechnologyEventOBWriter of the AS object model (version 1), as its users name it.
    /// </summary>
    public interface ITechnologyEventOBWriter : IASObjectSimpleWriter
    {
        IDataAccessResult SetTechnologyEvent(uint eventRid);
    }
}
