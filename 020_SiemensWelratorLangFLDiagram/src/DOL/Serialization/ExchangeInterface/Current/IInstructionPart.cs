namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
    /// <summary>
    /// The instruction part, as its users call it.
    /// </summary>
    public interface IInstructionPart
    {
    }
}
