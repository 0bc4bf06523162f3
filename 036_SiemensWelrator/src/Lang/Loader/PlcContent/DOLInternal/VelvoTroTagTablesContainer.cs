namespace Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal
{
    /// <summary>
    /// The velvo tro tag tables container, as its users build and read it.
    /// </summary>
    public class VelvoTroTagTablesContainer
    {
    }
}
