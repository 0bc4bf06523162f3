// Stands in for the host framework's Siemens.Automation.UI.Controls class ListBoxAccessibleObject, as the PLC languages name it:
// the accessible object of a list box, whose children are the accessible objects of its items.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ListBoxAccessibleObject : Control.ControlAccessibleObject
    {
        private readonly Control m_ListBox;

        public ListBoxAccessibleObject(Control listBox, ListBoxType listBoxType, IListBoxMeasurements listBoxMeasurements, int firstItemIndex)
            : base(listBox)
        {
            m_ListBox = listBox;
            ListBoxType = listBoxType;
            FirstItemIndex = firstItemIndex;
        }

        public ListBoxType ListBoxType { get; }

        /// <summary>The index of the first item that has an accessible child.</summary>
        public int FirstItemIndex { get; }

        public override int GetChildCount()
        {
            var listBox = m_ListBox as ISupportListBoxAccessibleObject;
            return listBox == null ? 0 : System.Math.Max(0, listBox.Items.Count - FirstItemIndex);
        }

        public override AccessibleObject GetChild(int index)
        {
            return CreateItemAccessibleObject(FirstItemIndex + index);
        }

        /// <summary>Creates the accessible object of the item at the index (null: none).</summary>
        protected virtual AccessibleObject CreateItemAccessibleObject(int itemIndex)
        {
            var listBox = m_ListBox as ISupportListBoxAccessibleObject;
            if (listBox == null || itemIndex < 0 || itemIndex >= listBox.Items.Count)
            {
                return null;
            }
            return new ListBoxItemAccessibleObject(this, listBox, itemIndex, ListBoxType);
        }
    }
}
