using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
namespace Siemens.Welrator.Lang.FLDiagram.DOL
{
    /// <summary>
    /// Node in the generation dependency tree; Depth and Visited are meant to be set during
    /// Dependencies so nodes are ordered before Generate.
    /// </summary>
    internal interface IGenerate
    {
        /// <summary>
        /// Emits this node's statements into the fragment.
        /// </summary>
        void Generate(IFLDPlusFragment frag);

        /// <summary>
        /// Calculates the depth of the subtree below this generate node
        /// and adds the dependent generate nodes below this node to the list.
        /// </summary>
        /// <param name="genList"></param>
        /// <returns>the nodes dependency level in the tree</returns>
        int Dependencies(IFLDList<IGenerate> genList);
        /// <summary>
        /// Depth in the tree as computed by Dependencies.
        /// </summary>
        int Depth { get; set; }
        /// <summary>
        /// Marks a node already visited in the walk, so shared nodes are not walked twice.
        /// </summary>
        bool Visited { get; set; }
        /// <summary>
        /// Nodes whose generation is postponed after this node.
        /// </summary>
        IFLDList<IGenerate> Delays { get; set; }
    };

    /// <summary>
    /// Element types of the diagram content.
    /// </summary>
    internal enum OrigFldContentPartsType
    {
        /// <summary>
        /// content element type is not used
        /// </summary>
        None = 0,

        /// <summary>
        /// Represents a part.
        /// </summary>
        Part = 10,

        /// <summary>
        /// Represents a part negation.
        /// </summary>
        Part_Negation = 11,

        /// <summary>
        /// Represents a call box.
        /// </summary>
        CallBoxCodeBlock = 12,

        /// <summary>
        /// Represents a reference (for example constant or symbol).
        /// </summary>
        Reference = 13,

        /// <summary>
        /// Represents a wire coming out of a part.
        /// </summary>
        Wire_outOfThePart = 14,

        /// <summary>
        /// Represents a wire coming out of a reference.
        /// </summary>
        Wire_outOfTheReference = 15,

        /// <summary>
        /// Represents a wire coming out of a negation.
        /// </summary>
        Wire_outOfTheNegation = 16,
    }
}
