namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    /// <summary>
    /// The kind of node a connection of a sequence (graph) leads to.
    /// </summary>
    public enum ConnectionNodeType
    {
        Branch,
        Step,
        Transition
    }
}
