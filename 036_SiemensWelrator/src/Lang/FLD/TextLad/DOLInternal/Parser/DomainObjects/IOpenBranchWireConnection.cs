namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text ladder network that ends in an open branch.
    /// </summary>
    public interface IOpenBranchWireConnection : IConnection
    {
    }
}
