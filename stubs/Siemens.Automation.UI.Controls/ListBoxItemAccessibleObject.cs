// Stand-in for the host framework: Siemens.Automation.UI.Controls class ListBoxItemAccessibleObject, the accessible object
// of one item of a list box: its name is the item's text, its description the same unless a derived object adds to it.
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ListBoxItemAccessibleObject : AccessibleObject
    {
        private readonly AccessibleObject m_Parent;
        private readonly ISupportListBoxAccessibleObject m_ListBox;

        public ListBoxItemAccessibleObject(AccessibleObject parentAccessibleObject, ISupportListBoxAccessibleObject listBox, int index, ListBoxType listBoxType)
        {
            m_Parent = parentAccessibleObject;
            m_ListBox = listBox;
            ItemIndex = index;
            ListBoxType = listBoxType;
        }

        /// <summary>The index of the item in the list box.</summary>
        public int ItemIndex { get; }

        public ListBoxType ListBoxType { get; }

        public override AccessibleObject Parent
        {
            get { return m_Parent; }
        }

        public override AccessibleRole Role
        {
            get { return AccessibleRole.ListItem; }
        }

        public override string Name
        {
            get { return ItemIndex >= 0 && ItemIndex < m_ListBox.Items.Count ? m_ListBox.Items[ItemIndex]?.ToString() : null; }
        }

        public override string Description
        {
            get { return Name; }
        }
    }
}
