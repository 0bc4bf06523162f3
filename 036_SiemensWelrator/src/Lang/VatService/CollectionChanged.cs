namespace Siemens.Welrator.Lang.VatService
{
    /// <summary>
    /// The collection changed, as its users build and read it.
    /// </summary>
    public class CollectionChanged
    {
    }
}
