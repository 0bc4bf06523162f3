namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An operand reference of a parsed text network.
    /// </summary>
    public interface IOperandReference : INetworkElement
    {
    }
}
