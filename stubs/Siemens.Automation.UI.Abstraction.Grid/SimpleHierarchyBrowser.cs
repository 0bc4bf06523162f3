// Stands in for the host framework's Siemens.Automation.UI.Abstraction.Grid.SimpleHierarchyBrowser: a
// hierarchy of one level, the given rows below the given parent.
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.UI.Abstraction.Grid
{
    public class SimpleHierarchyBrowser : IHierarchyBrowser
    {
        private readonly IBrowsable m_Parent;
        private readonly IBrowsableCollection m_Children;

        public SimpleHierarchyBrowser(IBrowsable parent, IBrowsableCollection children)
        {
            m_Parent = parent;
            m_Children = children;
        }

        public IBrowsableCollection GetChildren(IBrowsable parent) => ReferenceEquals(parent, m_Parent) ? m_Children : null;
    }
}
