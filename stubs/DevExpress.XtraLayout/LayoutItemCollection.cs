// Stands in for the DevExpress control library (no registry serves it): the items of a layout group.
using System.Collections;
namespace DevExpress.XtraLayout
{
    public class LayoutItemCollection : CollectionBase
    {
        public BaseLayoutItem this[int index]
        {
            get { return (BaseLayoutItem)List[index]; }
        }

        public int Add(BaseLayoutItem item)
        {
            return List.Add(item);
        }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items)
            {
                List.Add(item);
            }
        }
    }
}
