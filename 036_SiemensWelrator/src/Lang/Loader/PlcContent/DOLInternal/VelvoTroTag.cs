namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro tag, as its users build and read it.
    /// </summary>
    public class VelvoTroTag
    {
    }
}
