// Stands in for the host framework's Siemens.Automation.CommonServices interface ISelectionProvider, as the PLC languages name it.
using System;
using System.Collections;
using System.ComponentModel.Design;
namespace Siemens.Automation.CommonServices
{
    public interface ISelectionProvider : IDomainSelectionProvider
    {
        new bool GetComponentSelected(object component);

        new ICollection GetSelectedComponents();

        new int SelectionCount { get; }

        void SetSelectedComponents(ICollection components);

        void SetSelectedComponents(ICollection components, SelectionTypes selectionType);

        void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents);

        void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection);

        /// <summary>The selected component shown first (e.g. in the properties); null for none.</summary>
        new object PrimarySelection { get; set; }

        /// <summary>The selection as the domain sees it.</summary>
        IDomainSelectionProvider DomainSelection { get; }

        bool IsPrimaryBasedMultiSelection { get; }

        event EventHandler SelectionChanging;

        event EventHandler SelectionChanged;

        /// <summary>Raised after SelectionChanged, once the selection has settled.</summary>
        event EventHandler DelayedSelectionChanged;
    }
}
