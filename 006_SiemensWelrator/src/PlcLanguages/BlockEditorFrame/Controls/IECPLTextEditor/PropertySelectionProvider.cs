/*
 * Wraps the text editor's selection provider. Events, setters and most queries pass straight
 * through to it, while primary-selection and component queries are redirected to property-page
 * services offered by the editor's primary selection. When that primary selection is an
 * IServiceProvider with a multi-selection service, GetSelectedComponents and SelectionCount come
 * from that service; otherwise they come from the editor. PrimarySelection returns the
 * property-page selection service rather than the raw selection, and it is null when the primary
 * selection offers no services.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.IECPLTextEditor
{
    internal class PropertySelectionProvider : ILocalSelectionProvider
    {
        private IECPLTextEditor m_TextView;
        /// <summary>
        /// Last value returned by PrimarySelection. A new lookup replaces it only when it is null
        /// or not equal, so equal results keep returning the same cached instance.
        /// </summary>
        private Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.IPropertyPageSelection m_CurrentPropertyPageSelection;

        public ISelectionProvider OriginalSelectionProvider
        {
            get { return m_TextView; }
        }

        public PropertySelectionProvider(IECPLTextEditor textView)
        {
            // Every member reads through m_TextView, so a null editor is rejected here.
            if(textView == null)
                throw new ArgumentNullException(nameof(textView));

            m_TextView = textView;
        }

        /// <summary>
        /// Handlers are added to and removed from the editor's own event, so subscribing here is
        /// the same as subscribing on the editor.
        /// </summary>
        public event EventHandler DelayedSelectionChanged
        {
            add { OriginalSelectionProvider.DelayedSelectionChanged += value; }
            remove { OriginalSelectionProvider.DelayedSelectionChanged -= value; }
        }

        public event EventHandler SelectionChanged
        {
            add { OriginalSelectionProvider.SelectionChanged += value; }
            remove { OriginalSelectionProvider.SelectionChanged -= value; }
        }

        public event EventHandler SelectionChanging
        {
            add { OriginalSelectionProvider.SelectionChanging += value; }
            remove { OriginalSelectionProvider.SelectionChanging -= value; }
        }

        public IDomainSelectionProvider DomainSelection
        {
            get { return OriginalSelectionProvider.DomainSelection; }
        }

        public bool GetComponentSelected(object component)
        {
            return OriginalSelectionProvider.GetComponentSelected(component);
        }

        public ICollection GetSelectedComponents()
        {
            var propertyPageMultiSelection = GetPropertyPageMultiSelection();
            if (propertyPageMultiSelection == null)
            {
                return OriginalSelectionProvider.GetSelectedComponents();
            }
            // The `as` cast yields null rather than falling back to the editor when the service's
            // result is not an ICollection.
            return propertyPageMultiSelection.GetAllSelectedComponents() as ICollection;
        }

        /// <summary>
        /// Null when the primary selection is not a service provider or does not offer the
        /// multi-selection service; callers then fall back to the editor.
        /// </summary>
        private IPropertyPageMultiSelectionProvider GetPropertyPageMultiSelection()
        {
            var primarySelectionService = OriginalSelectionProvider.PrimarySelection as IServiceProvider;

            if (primarySelectionService == null)
                return null;

            return primarySelectionService.GetService(typeof(IPropertyPageMultiSelectionProvider)) as IPropertyPageMultiSelectionProvider;
        }
        public bool IsPrimaryBasedMultiSelection
        {
            get { return OriginalSelectionProvider.IsPrimaryBasedMultiSelection; }
        }

        [Obsolete("This method cannot be implemented in a reliable way.")]
        public bool IsTypeSelected(System.Type type)
        {
            return OriginalSelectionProvider.IsTypeSelected(type);
        }

        public object PrimarySelection
        {
            get
            {
                var primarySelectionService = OriginalSelectionProvider.PrimarySelection as IServiceProvider;
                if (primarySelectionService == null)
                    return null;

                var propertyPageSelection = primarySelectionService.GetService(typeof(Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.IPropertyPageSelection)) as 
                    Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.PropertyPageSelection.IPropertyPageSelection;

                // Each read asks the service again; the cached field changes only on a null or
                // unequal result.
                if(propertyPageSelection == null || !propertyPageSelection.Equals(m_CurrentPropertyPageSelection))
                {
                    m_CurrentPropertyPageSelection = propertyPageSelection;
                }

                return m_CurrentPropertyPageSelection;
            }
            // The setter writes to the editor unchanged, so a later read returns the service found
            // on the new selection, not the value that was set.
            set { OriginalSelectionProvider.PrimarySelection = value; }
        }

        public int SelectionCount
        {
            get
            {
                var allCompUnitTypesPropertyPageMultiSelectionProvider = GetPropertyPageMultiSelection();
                if (allCompUnitTypesPropertyPageMultiSelectionProvider == null)
                {
                    return OriginalSelectionProvider.SelectionCount; 
                }
                // Counts the multi-selection service's components, so the count matches
                // GetSelectedComponents in the same case.
                return allCompUnitTypesPropertyPageMultiSelectionProvider.GetAllSelectedComponents().Count;
            }
        }

        public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            OriginalSelectionProvider.SetSelectedComponents(components, selectionType);
        }

        public void SetSelectedComponents(ICollection components)
        {
            OriginalSelectionProvider.SetSelectedComponents(components);
        }

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
        {
            OriginalSelectionProvider.SetSelection(primarySelection, workedOnObject, selectedComponents, isPrimaryBasedMultiSelection);
        }

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents)
        {
            OriginalSelectionProvider.SetSelection(primarySelection, workedOnObject, selectedComponents);
        }

        public object WorkedOnObject
        {
            get { return OriginalSelectionProvider.WorkedOnObject; }
        }

        public void Destroy() { }
    }
}
