namespace Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01
{
    /// <summary>
    /// The asobject simple writer, as its users call it.
    /// </summary>
    public interface IASObjectSimpleWriter
    {
    }
}
