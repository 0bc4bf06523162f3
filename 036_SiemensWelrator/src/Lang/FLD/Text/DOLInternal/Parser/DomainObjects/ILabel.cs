namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A jump label of a parsed text network.
    /// </summary>
    public interface ILabel : INetworkElement
    {
        string Name { get; }
    }
}
