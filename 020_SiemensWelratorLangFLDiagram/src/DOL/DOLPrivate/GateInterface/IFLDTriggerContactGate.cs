namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A trigger (edge) contact gate.
    /// </summary>
    internal interface IFLDTriggerContactGate
    {
    }
}
