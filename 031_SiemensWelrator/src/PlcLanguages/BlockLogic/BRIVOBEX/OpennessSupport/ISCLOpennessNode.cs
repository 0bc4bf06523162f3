namespace Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport
{
    /// <summary>
    /// Interface for simple (basic) openness element.
    /// </summary>
    internal interface ISCLOpennessNode
    {
        /// <summary>
        /// Type of node.
        /// </summary>
        BRIVOBEXOpennessNodeType NodeType { get; }

        /// <summary>
        /// Next openness node.
        /// </summary>
        ISCLOpennessNode Next { get; }

        /// <summary>
        /// Previous openness node.
        /// </summary>
        ISCLOpennessNode Previous { get; }

        /// <summary>
        /// Next sibling.
        /// </summary>
        ISCLOpennessNode NextSib { get; }

        /// <summary>
        /// Previous sibling.
        /// </summary>
        ISCLOpennessNode PrevSib { get; }

        /// <summary>
        /// Parent.
        /// </summary>
        ISCLOpennessNode Parent { get; }

        /// <summary>
        /// First child.
        /// </summary>
        ISCLOpennessNode FirstChild { get; }

        /// <summary>
        /// Last child.
        /// </summary>
        ISCLOpennessNode LastChild { get; }

        /// <summary>
        /// Additional text of the element.
        /// </summary>
        string Text { get; }

        /// <summary>
        /// Spaces and comments from given Text which should be exported behind the statement.
        /// Required for importing spaces and comments, which should be exported behind the last statement
        /// of a block. 
        /// </summary>
        string FinishText { get; }

        /// <summary>
        /// Number of blanks at the beginning of the node text.
        /// Required for importing spaces and comments in front of text.
        /// </summary>
        int NumBlanks { get; }

        /// <summary>
        /// Number of lines in text of node. Required for importing.
        /// </summary>
        int NumLines { get; }
    }
}
