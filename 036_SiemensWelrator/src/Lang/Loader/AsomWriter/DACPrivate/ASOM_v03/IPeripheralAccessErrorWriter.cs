namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v03
{
    /// <summary>
    /// The PeripheralAccessErrorWriter of the AS object model (version 3), as its users name it.
    /// </summary>
    public interface IPeripheralAccessErrorWriter : ASOM_v01.IASObjectSimpleWriter
    {
        IDataAccessResult SetAccessErrorMode(int accessErrorMode);
    }
}
