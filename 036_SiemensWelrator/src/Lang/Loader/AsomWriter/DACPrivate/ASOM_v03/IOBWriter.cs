namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The OBWriter of the AS object model (version 3), as its users name it.
    /// </summary>
    public interface IOBWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetPIP(ushort processImagePartition);

        IDataAccessResult SetStartInfoType(int startInfoType);
    }
}
