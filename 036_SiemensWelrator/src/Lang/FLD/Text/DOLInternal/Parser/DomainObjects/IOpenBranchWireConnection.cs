namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text network that ends in an open branch.
    /// </summary>
    public interface IOpenBranchWireConnection : IConnection
    {
    }
}
