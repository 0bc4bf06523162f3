// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.ItemHashtable: a hash table that
// keeps the order its values were added in (the items of a combo box cell).
using System.Collections;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class ItemHashtable : Hashtable
    {
        public ArrayList ValueOrder { get; } = new ArrayList();

        public override void Add(object key, object value)
        {
            base.Add(key, value);
            ValueOrder.Add(value);
        }

        public override void Remove(object key)
        {
            ValueOrder.Remove(this[key]);
            base.Remove(key);
        }

        public override void Clear()
        {
            ValueOrder.Clear();
            base.Clear();
        }
    }
}
