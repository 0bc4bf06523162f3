namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces
{
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

    /// <summary>
    /// This interface contains the method for checking the syntax and sanity of the given node.
    /// </summary>
    internal interface INodeCheck
    {
        /// <summary>
        /// The sanity check.
        /// </summary>
        /// <param name="node">
        /// The node.
        /// </param>
        /// <returns>
        /// True if the node overall states are fine.
        /// </returns>
        bool SanityCheckForNode(IFLDNode node);
    }
}
