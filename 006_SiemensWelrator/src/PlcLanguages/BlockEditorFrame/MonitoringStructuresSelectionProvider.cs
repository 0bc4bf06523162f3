/*
 * Wraps another selection provider and forwards almost every member to it unchanged. The one
 * change is the public PrimarySelection getter: when the original primary selection is an
 * IServiceProvider that supplies IMonitoringStructuresInfo, that service object is returned in its
 * place. The explicit ISelectionService.PrimarySelection returns the original object without
 * unwrapping, so callers see different objects depending on the interface they use. Events are
 * attached directly to the wrapped provider. Every SetSelectedComponents and SetSelection overload
 * throws, while the PrimarySelection setter still forwards.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
	/// <summary>
	/// A selection provider to unwrap the monitoring structures object if it is part of the primary selection.
	/// </summary>
	internal class MonitoringStructuresSelectionProvider : ISelectionProvider, ISelectionService
	{
		/// <summary>
		/// Holds all selection state; this wrapper keeps none of its own, so counts, events and the
		/// worked-on object always reflect the wrapped provider.
		/// </summary>
		private readonly ISelectionProvider m_OriginalSelectionProvider;

		public MonitoringStructuresSelectionProvider(ISelectionProvider originalSelectionProvider)
		{
			if (originalSelectionProvider == null)
			{
				throw new ArgumentNullException("originalSelectionProvider");
			}
			m_OriginalSelectionProvider = originalSelectionProvider;
		}

		#region implementation of ISelectionProvider
		public IDomainSelectionProvider DomainSelection
		{
			get { return m_OriginalSelectionProvider.DomainSelection; }
		}

		public bool IsPrimaryBasedMultiSelection
		{
			get { return m_OriginalSelectionProvider.IsPrimaryBasedMultiSelection; }
		}

		public object PrimarySelection
		{
			get
			{
				object originalPrimarySelection = m_OriginalSelectionProvider.PrimarySelection;
				IServiceProvider serviceProvider = originalPrimarySelection as IServiceProvider;

				// Falls back to the original object in two cases: it is not a service provider, or
				// GetService returns null. A selection without monitoring info therefore passes
				// through unchanged.
				return serviceProvider == null ?
						originalPrimarySelection :
						serviceProvider.GetService(typeof (IMonitoringStructuresInfo)) ?? (originalPrimarySelection);
			}
			set
			{
				m_OriginalSelectionProvider.PrimarySelection = value;
			}
		}

		public int SelectionCount
		{
			get { return m_OriginalSelectionProvider.SelectionCount; }
		}

		public object WorkedOnObject
		{
			get { return m_OriginalSelectionProvider.WorkedOnObject; }
		}

		/// <summary>
		/// Explicit interface implementation that skips the unwrapping, so code holding this object
		/// as ISelectionService gets the raw primary selection.
		/// </summary>
		object ISelectionService.PrimarySelection
		{
			get { return m_OriginalSelectionProvider.PrimarySelection; }
		}

		/// <summary>
		/// Handlers are added to and removed from the wrapped provider itself, so each subscription
		/// lives there rather than in this class.
		/// </summary>
		public event EventHandler DelayedSelectionChanged
		{
			add
			{
				m_OriginalSelectionProvider.DelayedSelectionChanged += value;
			}
			remove
			{
				m_OriginalSelectionProvider.DelayedSelectionChanged -= value;
			}
		}

		public event EventHandler SelectionChanged
		{
			add
			{
				m_OriginalSelectionProvider.SelectionChanged += value;
			}
			remove
			{
				m_OriginalSelectionProvider.SelectionChanged -= value;
			}
		}

		public event EventHandler SelectionChanging
		{
			add
			{
				m_OriginalSelectionProvider.SelectionChanging += value;
			}
			remove
			{
				m_OriginalSelectionProvider.SelectionChanging -= value;
			}
		}

		public bool GetComponentSelected(object component)
		{
			return m_OriginalSelectionProvider.GetComponentSelected(component);
		}

		public ICollection GetSelectedComponents()
		{
			return m_OriginalSelectionProvider.GetSelectedComponents();
		}

		[Obsolete("This method cannot be implemented in a reliable way.")]
		public bool IsTypeSelected(Type type)
		{
			return m_OriginalSelectionProvider.IsTypeSelected(type);
		}

		/// <summary>
		/// Changing the selection through these methods is refused. Only the PrimarySelection
		/// setter reaches the wrapped provider.
		/// </summary>
		public void SetSelectedComponents(ICollection components)
		{
			throw new NotSupportedException("Setting the selection is not supported.");
		}
		public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
		{
			throw new NotSupportedException("Setting the selection is not supported.");
		}

		public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents)
		{
			throw new NotSupportedException("Setting the selection is not supported.");
		}
		public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
		{
			throw new NotSupportedException("Setting the selection is not supported.");
		}
		#endregion
	}
}
