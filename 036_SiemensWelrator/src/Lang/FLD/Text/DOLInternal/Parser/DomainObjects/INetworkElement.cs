namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// The network element, as its users call it.
    /// </summary>
    public interface INetworkElement
    {
    }
}
