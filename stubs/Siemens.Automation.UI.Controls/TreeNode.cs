// Stands in for the host framework's Siemens.Automation.UI.Controls control TreeNode, as the PLC languages name it: a node
// of the framework's tree view with its text in all languages, how it is drawn and what it stands for.
namespace Siemens.Automation.UI.Controls
{
    public class TreeNode : System.Windows.Forms.TreeNode
    {
        public TreeNode()
        {
        }

        public TreeNode(Siemens.Automation.Basics.MultiLanguageString text, StyleInfo style, TreeViewNodeType type)
            : base(text?.ToString() ?? string.Empty)
        {
            Style = style;
            Type = type;
            if (style != null)
            {
                NodeFont = style.Font;
                ForeColor = style.FontColor;
            }
        }

        public StyleInfo Style { get; }

        public TreeViewNodeType Type { get; }
    }
}
