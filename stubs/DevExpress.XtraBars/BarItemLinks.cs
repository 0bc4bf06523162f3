// Stands in for the DevExpress control library (no registry serves it): a list of bar item links.
using System.Collections;
namespace DevExpress.XtraBars
{
    public class BarItemLinks : CollectionBase
    {
        public BarItemLink this[int index]
        {
            get { return (BarItemLink)List[index]; }
        }

        public int Add(BarItemLink link)
        {
            return List.Add(link);
        }

        public void Insert(int index, BarItemLink link)
        {
            List.Insert(index, link);
        }

        public void Remove(BarItemLink link)
        {
            if (List.Contains(link))
            {
                List.Remove(link);
            }
        }

        public bool Contains(BarItemLink link)
        {
            return List.Contains(link);
        }

        public int IndexOf(BarItemLink link)
        {
            return List.IndexOf(link);
        }

        // Adds a link of the item's own list, where the item is told of a link shown elsewhere.
        public void InternalAdd(BarItemLink link)
        {
            if (!List.Contains(link))
            {
                List.Add(link);
            }
        }
    }
}
