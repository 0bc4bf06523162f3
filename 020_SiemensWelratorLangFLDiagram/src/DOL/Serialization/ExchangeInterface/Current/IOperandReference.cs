namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
    /// <summary>
    /// The operand reference, as its users call it.
    /// </summary>
    public interface IOperandReference
    {
    }
}
