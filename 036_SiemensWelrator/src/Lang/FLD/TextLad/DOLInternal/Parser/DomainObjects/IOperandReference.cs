namespace Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects
{
    /// <summary>
    /// An operand reference of a parsed text ladder network.
    /// </summary>
    public interface IOperandReference
    {
    }
}
