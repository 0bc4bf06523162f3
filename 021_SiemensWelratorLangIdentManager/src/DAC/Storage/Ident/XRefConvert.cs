namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident
{
    /// <summary>
    /// The xref convert, as its users build and read it.
    /// </summary>
    public class XRefConvert
    {
    }
}
