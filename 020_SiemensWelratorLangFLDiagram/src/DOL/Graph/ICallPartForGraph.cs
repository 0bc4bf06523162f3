namespace Siemens.Welrator.Lang.FLDiagram.DOL.Graph
{
    /// <summary>
    /// A call part (a box that calls a block or an instruction) as seen from the sequence-control side.
    /// </summary>
    public interface ICallPartForGraph
    {
    }
}
