// Stands in for the DevExpress control library (no registry serves it): the items of a combo box editor.
using System.Collections;
namespace DevExpress.XtraEditors.Controls
{
    public class ComboBoxItemCollection : CollectionBase
    {
        public object this[int index]
        {
            get { return List[index]; }
            set { List[index] = value; }
        }

        public int Add(object item)
        {
            return List.Add(item);
        }

        public void AddRange(object[] items)
        {
            foreach (object item in items)
            {
                List.Add(item);
            }
        }

        public void Insert(int index, object item)
        {
            List.Insert(index, item);
        }

        public void Remove(object item)
        {
            List.Remove(item);
        }

        public bool Contains(object item)
        {
            return List.Contains(item);
        }

        public int IndexOf(object item)
        {
            return List.IndexOf(item);
        }
    }
}
