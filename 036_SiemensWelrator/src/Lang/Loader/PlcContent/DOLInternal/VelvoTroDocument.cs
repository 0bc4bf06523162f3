namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro document, as its users build and read it.
    /// </summary>
    public class VelvoTroDocument
    {
    }
}
