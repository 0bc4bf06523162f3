// Stands in for the DevExpress control library (no registry serves it): a list of saved properties, found
// by name.
using System.Collections;
namespace DevExpress.Utils.Serializing.Helpers
{
    public class XtraPropertyCollection : CollectionBase, IXtraPropertyCollection
    {
        public XtraPropertyInfo this[int index]
        {
            get { return (XtraPropertyInfo)List[index]; }
        }

        // The property of that name, or null.
        public XtraPropertyInfo this[string name]
        {
            get
            {
                foreach (XtraPropertyInfo info in List)
                {
                    if (info.Name == name)
                    {
                        return info;
                    }
                }
                return null;
            }
        }

        public int Add(XtraPropertyInfo info)
        {
            return List.Add(info);
        }
    }
}
