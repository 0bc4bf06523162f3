namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current
{
    /// <summary>
    /// The call part, as its users call it.
    /// </summary>
    public interface ICallPart
    {
    }
}
