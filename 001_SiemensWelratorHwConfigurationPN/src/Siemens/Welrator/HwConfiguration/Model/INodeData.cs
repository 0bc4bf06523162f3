namespace Siemens.Welrator.HwConfiguration.Model
{
    /// <summary>The attribute set of a network node: the kind of node it is.</summary>
    public interface INodeData
    {
        /// <summary>The kind of node (e.g. a PROFINET node), as the model stores it.</summary>
        int NodeType { get; }
    }
}
