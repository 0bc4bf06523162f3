// Stands in for the host framework's Siemens.Automation.CommonServices class LocalSelectionProvider, as the PLC languages name it:
// a selection of its own (the selected components, the first of them primary) that derived providers set and that tells its
// listeners when it changed.
using System;
using System.Collections;
using System.Linq;

namespace Siemens.Automation.CommonServices
{
    public class LocalSelectionProvider : ILocalSelectionProvider, IDisposable, IEnumerable
    {
        private object[] m_SelectedComponents = new object[0];

        private object m_WorkedOnObject;

        public LocalSelectionProvider()
        {
        }

        /// <summary>A provider whose selection tells by the support which selected objects are read-only.</summary>
        public LocalSelectionProvider(IReadOnlySelectionSupport readOnlySelectionSupport)
        {
            ReadOnlySelectionSupport = readOnlySelectionSupport;
        }

        /// <summary>Tells which selected objects are read-only; null where the provider was made without one.</summary>
        public IReadOnlySelectionSupport ReadOnlySelectionSupport { get; }

        public event EventHandler SelectionChanging;

        public event EventHandler SelectionChanged;

        public event EventHandler DelayedSelectionChanged;

        public virtual object WorkedOnObject => m_WorkedOnObject;

        public IDomainSelectionProvider DomainSelection => this;

        public bool IsPrimaryBasedMultiSelection { get; private set; }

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
            SelectionChanging?.Invoke(this, EventArgs.Empty);
            m_SelectedComponents = components == null ? new object[0] : components.Cast<object>().ToArray();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            DelayedSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        public void SetSelectedComponents(ICollection components, System.ComponentModel.Design.SelectionTypes selectionType) => SetSelectedComponents(components);

        /// <summary>Adds the component to the selection (after those selected) and raises SelectionChanged; callers also fill a new provider so.</summary>
        public void Add(object component) => SetSelectedComponents(m_SelectedComponents.Concat(new[] { component }).ToArray());

        /// <summary>The selected components, the primary one first.</summary>
        public IEnumerator GetEnumerator() => m_SelectedComponents.GetEnumerator();

        /// <summary>Selects the components with the primary one first, and keeps the object worked on.</summary>
        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents) =>
            SetSelection(primarySelection, workedOnObject, selectedComponents, false);

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
        {
            m_WorkedOnObject = workedOnObject;
            IsPrimaryBasedMultiSelection = isPrimaryBasedMultiSelection;
            var components = selectedComponents == null ? new object[0] : selectedComponents.Cast<object>().ToArray();
            SetSelectedComponents(primarySelection == null ? components : new[] { primarySelection }.Concat(components.Where(component => !Equals(component, primarySelection))).ToArray());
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
                m_WorkedOnObject = null;
                SelectionChanging = null;
                SelectionChanged = null;
                DelayedSelectionChanged = null;
            }
        }
    }
}
