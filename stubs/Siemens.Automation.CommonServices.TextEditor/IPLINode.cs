// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLINode, as the PLC languages name it.
using Siemens.Automation.CommonServices.TextEditor.Compare;

namespace Siemens.Automation.CommonServices.TextEditor
{
    /// <summary>A node of a PL tree; as a change node it stands for the position at its start.</summary>
    public interface IPLINode : IChangeNode
    {
        int UId { get; }

        string Text { get; }

        int TextLength { get; }

        bool IsRoot { get; }

        bool IsBlank { get; }

        /// <summary>Whether the node's text is white space only (spaces, tabs, line ends).</summary>
        bool IsWhitespace { get; }

        /// <summary>Whether the node stands in for text still to be written (e.g. an operand not given yet).</summary>
        bool IsPlaceHolder { get; }

        /// <summary>Whether the node is the end of the text.</summary>
        bool IsEoT { get; }

        int LineNumber { get; }

        int VisibleLineNumber { get; }

        bool HasGap { get; }

        int GapLines { get; }

        CompareStatus LineStatus { get; set; }

        bool CompareModified { get; set; }

        string TestNodeSignature { get; }

        string TestTreeString { get; }

        bool IsChildOf(IPLINode parent);

        IPLINode NextEditNode();

        IPLINode PrevEditNode();

        IPLINode NextEditVisibleNode();

        IPLINode LastLineNode();
    }
}
