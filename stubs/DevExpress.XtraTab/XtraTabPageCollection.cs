// Stands in for the DevExpress control library (no registry serves it): the pages of a tab control; adding
// and removing shows them in the control.
using System.Collections;
namespace DevExpress.XtraTab
{
    public class XtraTabPageCollection : CollectionBase
    {
        private readonly XtraTabControl owner;

        public XtraTabPageCollection(XtraTabControl owner)
        {
            this.owner = owner;
        }

        public XtraTabPage this[int index]
        {
            get { return (XtraTabPage)List[index]; }
        }

        public int Add(XtraTabPage page)
        {
            return List.Add(page);
        }

        public void Remove(XtraTabPage page)
        {
            List.Remove(page);
        }

        public bool Contains(XtraTabPage page)
        {
            return List.Contains(page);
        }

        public int IndexOf(XtraTabPage page)
        {
            return List.IndexOf(page);
        }

        protected override void OnInsertComplete(int index, object value)
        {
            owner.OnPageAdded((XtraTabPage)value);
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            owner.OnPageRemoved((XtraTabPage)value);
        }
    }
}
