namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo
{
    /// <summary>
    /// The debug information tree, as its users call it.
    /// </summary>
    public interface IDebugInformationTree
    {
    }
}
