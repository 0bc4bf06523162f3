// Stands in for the Syncfusion control library (no registry serves it): the named base styles of
// a TreeViewAdv, as the designer saves them.
using System.Collections;

namespace Syncfusion.Windows.Forms.Tools
{
    public class StyleNamePairsList : CollectionBase
    {
        public StyleNamePairsList(TreeViewAdv treeView)
        {
        }

        public StyleNamePair this[int index] => (StyleNamePair)List[index];

        public int Add(StyleNamePair pair)
        {
            return List.Add(pair);
        }
    }
}
