namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A jump coil gate.
    /// </summary>
    internal interface IFLDJumpGate
    {
    }
}
