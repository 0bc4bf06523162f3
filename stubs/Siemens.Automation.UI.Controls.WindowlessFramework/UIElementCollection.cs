// Stands in for the host framework's Siemens.Automation.UI.Controls.WindowlessFramework class UIElementCollection:
// the child elements of a windowless element, in their order; an element added becomes the owner's child.
using System.Collections.Generic;

namespace Siemens.Automation.UI.Controls.WindowlessFramework
{
    public class UIElementCollection : List<UIElement>
    {
        private readonly UIElement m_Owner;

        public UIElementCollection()
        {
        }

        public UIElementCollection(UIElement owner)
        {
            m_Owner = owner;
        }

        public UIElement GetItemAtIndex(int index) => this[index];

        public new void Add(UIElement element)
        {
            base.Add(element);
            if (m_Owner != null) element?.SetParent(m_Owner);
        }

        public new bool Remove(UIElement element)
        {
            if (!base.Remove(element)) return false;
            if (m_Owner != null && element?.Parent == m_Owner) element.SetParent(null);
            return true;
        }
    }
}
