// Stands in for the Syncfusion control library (no registry serves it): a base style of a
// TreeViewAdv with its name, as the designer saves it.
namespace Syncfusion.Windows.Forms.Tools
{
    public class StyleNamePair
    {
        public StyleNamePair(string name, TreeNodeAdvStyleInfo style)
        {
            Name = name;
            Style = style;
        }

        public string Name { get; }

        public TreeNodeAdvStyleInfo Style { get; }
    }
}
