namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface
{
    /// <summary>
    /// A interface to define the behavior of the tree printing. 
    /// </summary>
    internal interface ITreePrinter
    {
        /// <summary>
        /// The Implementation should be able to print a split tree in a specific way.
        /// </summary>
        /// <returns>The output of the tree</returns>
        /// <seealso cref="INodePrinter"/>
        string PrintTree();
    }
}
