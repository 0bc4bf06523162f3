namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.NodeIterator
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Delegate. Called for every node in the FLD.
    /// </summary>
    /// <param name="thisNode">
    /// The node currently being visited.
    /// </param>
    /// <param name="extraData">
    /// Extra information required for the method's task.
    /// </param>
    /// <returns>
    /// True==continue iteration; false==stop iteration.
    /// </returns>
    internal delegate bool IterateNodeDelegate(IFLDNode thisNode, params object[] extraData);

    /// <summary>
    /// Delegate. Called for every node in the FLD starting with "thisNode".
    /// </summary>
    /// <param name="thisNode">
    /// The node currently being visited.
    /// </param>
    /// <param name="other">
    /// An additional node used in this method.
    /// </param>
    /// <param name="extraData">
    /// Extra information required for the method's task.
    /// </param>
    /// <returns>
    /// True==continue iteration; false==stop iteration.
    /// </returns>
    internal delegate bool IterateNodesDelegate(IFLDNode thisNode, IFLDNode other, params object[] extraData);
}
