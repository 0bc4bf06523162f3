// Stands in for the DevExpress control library (no registry serves it): a group of layout items, with an
// optional border.
using System.Collections.Generic;
using DevExpress.Utils;
namespace DevExpress.XtraLayout
{
    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutItemCollection Items { get; } = new LayoutItemCollection();

        public DefaultBoolean EnableIndentsWithoutBorders { get; set; } = DefaultBoolean.Default;

        public bool GroupBordersVisible { get; set; } = true;

        // The control items of the group and of its nested groups.
        public IEnumerable<LayoutControlItem> ControlItems
        {
            get
            {
                foreach (BaseLayoutItem item in Items)
                {
                    LayoutControlItem controlItem = item as LayoutControlItem;
                    if (controlItem != null)
                    {
                        yield return controlItem;
                    }
                    LayoutControlGroup group = item as LayoutControlGroup;
                    if (group != null)
                    {
                        foreach (LayoutControlItem nested in group.ControlItems)
                        {
                            yield return nested;
                        }
                    }
                }
            }
        }
    }
}
