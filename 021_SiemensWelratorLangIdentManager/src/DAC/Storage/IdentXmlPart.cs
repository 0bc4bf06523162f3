namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    /// <summary>
    /// The ident xml part, as its users build and read it.
    /// </summary>
    public class IdentXmlPart
    {
    }
}
