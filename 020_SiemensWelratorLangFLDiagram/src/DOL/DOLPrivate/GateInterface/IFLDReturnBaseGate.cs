namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// The base of the return coil gates.
    /// </summary>
    internal interface IFLDReturnBaseGate
    {
    }
}
