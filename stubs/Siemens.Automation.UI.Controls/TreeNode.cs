// Stands in for the host framework's Siemens.Automation.UI.Controls control TreeNode, as the PLC languages name it: a node
// of the framework's tree view with its text in all languages, how it is drawn and what it stands for.
namespace Siemens.Automation.UI.Controls
{
    public class TreeNode : System.Windows.Forms.TreeNode
    {
        public TreeNode()
        {
        }

        public TreeNode(object tag, TreeViewNodeType type)
        {
            Tag = tag;
            Type = type;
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

        public StyleInfo Style { get; set; }

        public TreeViewNodeType Type { get; }

        /// <summary>The node's text in all languages; the label shows it in the current language.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
        }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>Whether the node shows its status icon (the style's StatusIconIndex).</summary>
        public bool ShowStatusIcon { get; set; }

        /// <summary>Whether the node shows its extra icon.</summary>
        public bool ShowExtraIcon { get; set; }
    }
}
