namespace Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface
{
    /// <summary>
    /// Extensions of the gate interfaces.
    /// </summary>
    internal static class GateExtensions
    {
    }
}
