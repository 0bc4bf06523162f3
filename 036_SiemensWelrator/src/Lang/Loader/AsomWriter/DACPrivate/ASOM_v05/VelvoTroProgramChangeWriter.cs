namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v05
{
    /// <summary>
    /// The program change writer of the AS object model (version 5), as its users name it.
    /// </summary>
    public interface VelvoTroProgramChangeWriter : ASOM_v01.IASObjectSimpleWriter
    {
    }
}
