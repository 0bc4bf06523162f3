namespace Siemens.Welrator.Lang.Loader.AsomWriter.DAC.Omsp
{
    /// <summary>
    /// The asobject simple writer, as its users build and read it.
    /// </summary>
    public class ASObjectSimpleWriter : DACPrivate.ASOM_v01.IASObjectSimpleWriter
    {
    }
}
