// Stands in for the DevExpress control library (no registry serves it): the saved links of a bar or
// container item.
using System.Collections;
namespace DevExpress.XtraBars
{
    public class LinksInfo : CollectionBase
    {
        public LinkPersistInfo this[int index]
        {
            get { return (LinkPersistInfo)List[index]; }
        }

        // Forgets the saved state of the link's item.
        public void RemoveLink(BarItemLink link)
        {
            for (int i = List.Count - 1; i >= 0; i--)
            {
                if (((LinkPersistInfo)List[i]).Item == link.Item)
                {
                    List.RemoveAt(i);
                }
            }
        }

        public void Insert(int index, LinkPersistInfo info)
        {
            List.Insert(index, info);
        }

        public int Add(LinkPersistInfo info)
        {
            return List.Add(info);
        }
    }
}
