// Stands in for the DevExpress control library (no registry serves it): a list that turns what is added
// into its item type first (CreateFriendlyObject); what cannot be turned is not added. Its message center
// tells of items added, removed or cleared.
using System.Collections;
namespace DevExpress.XtraEditors.Controls
{
    public class XtraArrayList : ArrayList
    {
        private MessageCenter messageCenter;
        private readonly bool noMessageCenter;

        public XtraArrayList()
        {
        }

        // A list that tells of no changes (e.g. the list of the change messages themselves).
        public XtraArrayList(bool noMessageCenter)
        {
            this.noMessageCenter = noMessageCenter;
        }

        public MessageCenter MessageCenter
        {
            get { return noMessageCenter ? null : messageCenter ?? (messageCenter = new MessageCenter()); }
        }

        public override int Add(object item)
        {
            object friendly = CreateFriendlyObject(item);
            if (friendly == null) return -1;
            int index = base.Add(friendly);
            messageCenter?.RaiseChanged(this, "Add");
            return index;
        }

        public override void Remove(object item)
        {
            base.Remove(item);
            messageCenter?.RaiseChanged(this, "Remove");
        }

        public override void RemoveAt(int index)
        {
            base.RemoveAt(index);
            messageCenter?.RaiseChanged(this, "Remove");
        }

        public override void Clear()
        {
            base.Clear();
            messageCenter?.RaiseChanged(this, "Clear");
        }

        public override void AddRange(ICollection items)
        {
            foreach (object item in items)
            {
                Add(item);
            }
        }

        protected virtual object CreateFriendlyObject(object item)
        {
            return item;
        }
    }
}
