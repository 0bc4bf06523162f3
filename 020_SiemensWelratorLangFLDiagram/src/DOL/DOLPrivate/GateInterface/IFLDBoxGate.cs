namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// The fldbox gate, as its users call it.
    /// </summary>
    public interface IFLDBoxGate
    {
    }
}
