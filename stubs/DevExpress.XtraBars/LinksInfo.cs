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

        public int Add(LinkPersistInfo info)
        {
            return List.Add(info);
        }
    }
}
