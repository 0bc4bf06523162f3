// Stands in for the DevExpress control library (no registry serves it): a list of bar item links, with the
// order of recent use of a menu's links (RecentIndex 0: the most recently used).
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

        // Shows the item here through a new link, at the end.
        public virtual BarItemLink Add(BarItem item)
        {
            BarItemLink link = item.CreateLinkCore(this, null);
            item.Links.InternalAdd(link);
            Add(link);
            return link;
        }

        // The links as a list that is only read.
        public static implicit operator BarItemLinkReadOnlyCollection(BarItemLinks links)
        {
            return links == null ? null : new BarItemLinkReadOnlyCollection(links);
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

        // Removes a link of the item's own list, where a bar or menu no longer shows the item through it.
        public void InternalRemove(object link)
        {
            if (List.Contains(link))
            {
                List.Remove(link);
            }
        }

        // The recent order becomes the order of the list.
        public void ResetRecentIndexes()
        {
            for (int i = 0; i < Count; i++) this[i].RecentIndex = i;
        }

        // Forgets how often the links were used.
        public void ClearRecentIndexes()
        {
            for (int i = 0; i < Count; i++)
            {
                this[i].ClickCount = 0;
                this[i].MostRecentlyUsed = true;
            }
        }

        // The link was used: it becomes the most recent one (and, when counted, one more use).
        public void UpdateMostRecentlyUsed(BarItemLink link, bool count)
        {
            if (!Contains(link)) return;
            if (count) link.ClickCount++;
            UpdateRecentIndex(link, 0, false, false);
            link.MostRecentlyUsed = true;
        }

        // Puts the link at the place in the recent order; the links between move by one.
        public void UpdateRecentIndex(BarItemLink link, int index, bool count, bool mostRecentlyUsed)
        {
            if (!Contains(link)) return;
            int old = link.RecentIndex < 0 ? Count : link.RecentIndex;
            for (int i = 0; i < Count; i++)
            {
                BarItemLink other = this[i];
                if (other == link || other.RecentIndex < 0) continue;
                if (index <= other.RecentIndex && other.RecentIndex < old) other.RecentIndex++;
                else if (old < other.RecentIndex && other.RecentIndex <= index) other.RecentIndex--;
            }
            link.RecentIndex = index;
            if (count) link.ClickCount++;
            if (mostRecentlyUsed) link.MostRecentlyUsed = true;
        }

        // Numbers the recent order 0, 1, 2 ... without gaps, links without a place last.
        public void UpdateRecentIndexes()
        {
            System.Collections.Generic.List<BarItemLink> links = new System.Collections.Generic.List<BarItemLink>();
            for (int i = 0; i < Count; i++) links.Add(this[i]);
            links.Sort((a, b) => (a.RecentIndex < 0 ? int.MaxValue : a.RecentIndex).CompareTo(b.RecentIndex < 0 ? int.MaxValue : b.RecentIndex));
            for (int i = 0; i < links.Count; i++) links[i].RecentIndex = i;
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
