// Stands in for the host framework's Siemens.Automation.CommonServices class LocalSelectionProvider, as the PLC languages name it:
// a selection of its own (the selected components, the first of them primary) that derived providers set and that tells its
// listeners when it changed.
using System;
using System.Collections;
using System.Linq;

namespace Siemens.Automation.CommonServices
{
    public class LocalSelectionProvider : ILocalSelectionProvider, IDisposable
    {
        private object[] m_SelectedComponents = new object[0];

        public event EventHandler SelectionChanged;

        public virtual object WorkedOnObject => null;

        public object PrimarySelection => m_SelectedComponents.Length > 0 ? m_SelectedComponents[0] : null;

        public int SelectionCount => m_SelectedComponents.Length;

        public bool GetComponentSelected(object component) => m_SelectedComponents.Contains(component);

        public ICollection GetSelectedComponents() => (object[])m_SelectedComponents.Clone();

        public bool IsTypeSelected(Type type) => type != null && m_SelectedComponents.Any(type.IsInstanceOfType);

        /// <summary>Replaces the selection (null empties it) and raises SelectionChanged.</summary>
        public void SetSelectedComponents(ICollection components)
        {
            m_SelectedComponents = components == null ? new object[0] : components.Cast<object>().ToArray();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_SelectedComponents = new object[0];
                SelectionChanged = null;
            }
        }
    }
}
