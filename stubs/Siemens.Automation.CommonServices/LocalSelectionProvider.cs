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

        /// <summary>The first selected component; set, it becomes the first (the selection is the object alone when it held it not).</summary>
        public object PrimarySelection
        {
            get => m_SelectedComponents.Length > 0 ? m_SelectedComponents[0] : null;
            set => SetSelectedComponents(value == null ? null : new[] { value }.Concat(m_SelectedComponents.Contains(value) ? m_SelectedComponents.Where(component => !Equals(component, value)) : new object[0]).ToArray());
        }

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
