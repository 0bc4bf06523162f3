namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// The meta data of an XML part of an ident container (what an ident XML part tells about itself).
    /// </summary>
    public class IdentXmlPart_Meta
    {
    }
}
