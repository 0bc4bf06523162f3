namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface
{
    using System.Collections.Generic;

    /// <summary>
    /// An interface for the printing a node to test what it contains
    /// </summary>
    internal interface INodePrinter
    {
        /// <summary>
        /// Gets OutputText.
        /// </summary>
        /// <value>
        /// The text this node contains
        /// </value>
        IList<string> OutputText { get; }

        /// <summary>
        /// Gets the level in which this node is placed within the tree
        /// </summary>
        int Level { get; }

        /// <summary>
        /// Gets the column in which this node is placed within the tree
        /// </summary>
        int Column { get; }

        /// <summary>
        /// Gets the First printable node from the current nodes member. It's the first child.
        /// </summary>
        /// <seealso cref="Parent()"/>
        /// <seealso cref="Right()"/>
        /// <seealso cref="Left()"/>
        INodePrinter First { get; }

        /// <summary>
        /// Gets the Last printable node from the current nodes member. It's the last child.
        /// </summary>
        /// <seealso cref="Parent()"/>
        /// <seealso cref="Right()"/>
        /// <seealso cref="Left()"/>
        INodePrinter Last { get; }

        /// <summary>
        /// Gets the Left printable node from the current nodes member.
        /// </summary>
        /// <seealso cref="Parent()"/>
        /// <seealso cref="Right()"/>
        /// <seealso cref="First()"/>
        INodePrinter Left { get; }

        /// <summary>
        /// Gets the Right printable node from the current nodes member. 
        /// </summary>
        /// <seealso cref="Parent()"/>
        /// <seealso cref="First()"/>
        /// <seealso cref="Left()"/>
        INodePrinter Right { get; }

        /// <summary>
        /// Gets the Parent printable node from the current nodes member. 
        /// </summary>
        /// <seealso cref="First()"/>
        /// <seealso cref="Right()"/>
        /// <seealso cref="Left()"/>
        INodePrinter Parent { get; }
    }
}
