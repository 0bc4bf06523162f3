namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A coil gate (a gate at the end of a network branch).
    /// </summary>
    internal interface IFLDCoilGate
    {
    }
}
