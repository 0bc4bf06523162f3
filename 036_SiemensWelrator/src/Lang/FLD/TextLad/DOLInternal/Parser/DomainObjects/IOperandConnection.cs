namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text ladder network to an operand reference.
    /// </summary>
    public interface IOperandConnection : IConnection
    {
        IOperandReference Reference { get; }
    }
}
