// Stands in for the Syncfusion control library (no registry serves it): ties a style to its
// TreeViewAdv: the style's BaseStyle names its base style among the tree's BaseStyles.
using Syncfusion.Styles;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TreeViewAdvStyleInfoIdentity : StyleInfoIdentityBase
    {
        public TreeViewAdvStyleInfoIdentity(TreeViewAdv treeView)
        {
            TreeView = treeView;
        }

        public TreeViewAdv TreeView { get; }

        public override StyleInfoBase[] GetBaseStyles(StyleInfoBase thisStyleInfo)
        {
            string name = (thisStyleInfo as TreeNodeAdvStyleInfo)?.BaseStyle;
            if (!string.IsNullOrEmpty(name) && TreeView.BaseStyles[name] is TreeNodeAdvStyleInfo baseStyle && baseStyle != thisStyleInfo)
            {
                return new StyleInfoBase[] { baseStyle };
            }
            return new StyleInfoBase[0];
        }
    }
}
