namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// Entrance point for the sanity check.
    /// </summary>
    internal interface ITreeSanityCheck
    {
        /// <summary>
        /// Check the given tree.
        /// </summary>
        /// <param name="tree">
        /// The tree .
        /// </param>
        /// <returns>
        /// True if everything is fine.
        /// </returns>
        bool Check(IFLDTree tree);

        /// <summary>
        /// Check the given node.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// True if the node overall states are fine.
        /// </returns>
        bool Check(IFLDNode node);
    }
}
