namespace Siemens.Welrator.Lang.Online.DomainModel
{
    /// <summary>
    /// The connect result, as its users build and read it.
    /// </summary>
    public class ConnectResult
    {
    }
}
