namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v07
{
    /// <summary>
    /// The LookAheadOBWriter of the AS object model (version 7), as its users name it.
    /// </summary>
    public interface ILookAheadOBWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetLookAheadEvent(uint eventRid);

        IDataAccessResult SetStartInfoType(int startInfoType);
    }
}
