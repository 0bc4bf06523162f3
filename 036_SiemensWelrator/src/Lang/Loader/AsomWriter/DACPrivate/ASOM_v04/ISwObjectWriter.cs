namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v04
{
    /// <summary>
    /// The SwObjectWriter of the AS object model (version 4), as its users name it.
    /// </summary>
    public interface ISwObjectWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetLastUserModified(System.DateTime lastUserModified);
    }
}
