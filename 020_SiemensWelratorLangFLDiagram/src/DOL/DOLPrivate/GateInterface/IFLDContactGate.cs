namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// A contact gate (a gate on the left of a network: contacts, pre-gates).
    /// </summary>
    internal interface IFLDContactGate
    {
    }
}
