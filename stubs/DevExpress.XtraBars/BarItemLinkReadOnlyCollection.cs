// Stands in for the DevExpress control library (no registry serves it): a read-only view of bar item links.
using System.Collections;
namespace DevExpress.XtraBars
{
    public class BarItemLinkReadOnlyCollection : ReadOnlyCollectionBase
    {
        public BarItemLinkReadOnlyCollection(ICollection links)
        {
            InnerList.AddRange(links);
        }

        public BarItemLink this[int index]
        {
            get { return (BarItemLink)InnerList[index]; }
        }
    }
}
