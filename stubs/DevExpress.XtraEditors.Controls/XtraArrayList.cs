// Stands in for the DevExpress control library (no registry serves it): a list that turns what is added
// into its item type first (CreateFriendlyObject); what cannot be turned is not added.
using System.Collections;
namespace DevExpress.XtraEditors.Controls
{
    public class XtraArrayList : ArrayList
    {
        public override int Add(object item)
        {
            object friendly = CreateFriendlyObject(item);
            return friendly == null ? -1 : base.Add(friendly);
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
