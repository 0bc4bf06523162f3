namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// A connection of a wire of a parsed text network to an operand reference.
    /// </summary>
    public interface IOperandConnection : IConnection
    {
        IOperandReference Reference { get; }
    }
}
