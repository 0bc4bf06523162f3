namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v06
{
    /// <summary>
    /// Writes a data interface of the AS object model (version 6).
    /// </summary>
    public interface IDataInterfaceWriter : ASOM_v01.IASObjectSimpleWriter
    {
    }
}
