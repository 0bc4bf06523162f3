/*
 * Forwards every selection query and command to an exchangeable parent selection provider, so
 * consumers keep one object while the source of the selection is swapped. Consumers subscribe to
 * this instance's SelectionChanging, SelectionChanged and DelayedSelectionChanged events. Private
 * handlers attached to the current parent re-raise the parent's events to those subscribers.
 * ReplaceParentProvider moves the handlers to the new parent and raises the events itself around
 * the swap. The class also reports read-only state through IReadOnlySelectionSupport, driven only
 * by the UMAC read-only flag, and hands that support out through GetService.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication;
using Siemens.Welrator.Safety.UI.AccessControl.UMAC;

namespace Siemens.Welrator.Safety.UI.AccessControl
{
    /// <summary>
    ///  This instance wraps another <see cref="ISelectionProvider"/> and allows replacing it at runtime.
    ///  
    ///  When the parent provider is replaced, this instance will raise the corresponding events.
    /// </summary>
    internal class RoutingSelectionProvider : ILocalSelectionProvider, ISelectionService, IReadOnlySelectionSupport, IServiceProvider
    {
        /// <summary>
        /// Source of the flag returned by IsReadOnly, read anew on each call.
        /// </summary>
        private readonly ISafetyUmacUI m_SafetyUmacUi;
        /// <summary>
        /// Target of every delegated call; the constructor and ReplaceParentProvider both reject
        /// null, so it is set from construction on.
        /// </summary>
        private ILocalSelectionProvider m_ParentProvider;
        /// <summary>
        /// Subscribers through ISelectionProvider.SelectionChanged and
        /// ISelectionService.SelectionChanged share this one delegate, so a single raise reaches
        /// both groups.
        /// </summary>
        private EventHandler m_SelectionChanged;
        /// <summary>
        /// Shared in the same way by the SelectionChanging events of both interfaces.
        /// </summary>
        private EventHandler m_SelectionChanging;

        public RoutingSelectionProvider(ILocalSelectionProvider parentProvider, ISafetyUmacUI safetyUmacUi)
        {
            if (parentProvider == null)
            {
                throw new ArgumentNullException(nameof(parentProvider));
            }

            if (safetyUmacUi == null)
            {
                throw new ArgumentNullException(nameof(safetyUmacUi));
            }

            m_SafetyUmacUi = safetyUmacUi;

            // Uses the same path as a later replacement: m_ParentProvider is still null, so
            // Unregister skips it, and the events raised here reach no subscribers yet.
            ReplaceParentProvider(parentProvider);
        }

        /// <summary>
        /// The Changing event is raised before the swap, so subscribers can still read the old
        /// selection. Changed and DelayedSelectionChanged are raised after the swap, so they read
        /// the new one. All three use this wrapper as sender.
        /// </summary>
        public void ReplaceParentProvider(ILocalSelectionProvider parentProvider)
        {
            if (parentProvider == null)
            {
                throw new ArgumentNullException(nameof(parentProvider));
            }

            m_SelectionChanging?.Invoke(this, EventArgs.Empty);

            ReAssignEvents(parentProvider);

            m_SelectionChanged?.Invoke(this, EventArgs.Empty);
            DelayedSelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The new parent is subscribed before the old one is dropped. If the same provider is
        /// passed again, its handlers are added a second time and one copy is then removed, so it
        /// stays subscribed exactly once.
        /// </summary>
        private void ReAssignEvents(ILocalSelectionProvider parentProvider)
        {
            Register(parentProvider);
            Unregister(m_ParentProvider);

            m_ParentProvider = parentProvider;
        }

        /// <summary>
        /// Accepts null because on the first call, from the constructor, there is no previous
        /// parent.
        /// </summary>
        private void Unregister(ILocalSelectionProvider parentProvider)
        {
            if (parentProvider != null)
            {
                parentProvider.SelectionChanged -= ParentProviderOnSelectionChanged;
                parentProvider.SelectionChanging -= ParentProviderOnSelectionChanging;
                parentProvider.DelayedSelectionChanged -= ParentProviderOnDelayedSelectionChanged;
            }
        }

        private void Register(ILocalSelectionProvider parentProvider)
        {
            parentProvider.SelectionChanged += ParentProviderOnSelectionChanged;
            parentProvider.SelectionChanging += ParentProviderOnSelectionChanging;
            parentProvider.DelayedSelectionChanged += ParentProviderOnDelayedSelectionChanged;
        }

        /// <summary>
        /// Sender and args from the parent are passed on unchanged, so for these events subscribers
        /// see the parent, not this wrapper, as sender.
        /// </summary>
        private void ParentProviderOnDelayedSelectionChanged(object sender, EventArgs eventArgs)
        {
            DelayedSelectionChanged?.Invoke(sender, eventArgs);
        }

        private void ParentProviderOnSelectionChanging(object sender, EventArgs eventArgs)
        {
            m_SelectionChanging?.Invoke(sender, eventArgs);
        }

        private void ParentProviderOnSelectionChanged(object sender, EventArgs eventArgs)
        {
            m_SelectionChanged?.Invoke(sender, eventArgs);
        }

        #region ISelectionService

        /// <summary>
        /// The ISelectionService and ISelectionProvider members with matching names delegate to the
        /// same parent member, so both interfaces report the same selection.
        /// </summary>
        bool ISelectionService.GetComponentSelected(object component)
        {
            return m_ParentProvider.GetComponentSelected(component);
        }

        ICollection ISelectionProvider.GetSelectedComponents()
        {
            return m_ParentProvider.GetSelectedComponents();
        }

        void ISelectionProvider.SetSelectedComponents(ICollection components)
        {
            m_ParentProvider.SetSelectedComponents(components);
        }

        void ISelectionProvider.SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            m_ParentProvider.SetSelectedComponents(components, selectionType);
        }

        object ISelectionProvider.PrimarySelection
        {
            get => m_ParentProvider.PrimarySelection;
            // Only the ISelectionProvider view can set the primary selection;
            // ISelectionService.PrimarySelection below is get-only.
            set => m_ParentProvider.PrimarySelection = value;
        }

        int ISelectionProvider.SelectionCount => m_ParentProvider.SelectionCount;

        event EventHandler ISelectionProvider.SelectionChanged
        {
            add => m_SelectionChanged += value;
            remove => m_SelectionChanged -= value;
        }

        #endregion

        public event EventHandler DelayedSelectionChanged;

        #region ILocalSelectionProvider

        /// <summary>
        /// Returns this wrapper. Domain queries therefore go through the IDomainSelectionProvider
        /// members below, which look up the parent's DomainSelection at call time and follow a
        /// replaced parent.
        /// </summary>
        public IDomainSelectionProvider DomainSelection => this;

        public bool IsPrimaryBasedMultiSelection => m_ParentProvider.IsPrimaryBasedMultiSelection;

        event EventHandler ISelectionProvider.SelectionChanging
        {
            add => m_SelectionChanging += value;
            remove => m_SelectionChanging -= value;
        }

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents)
        {
            m_ParentProvider.SetSelection(primarySelection, workedOnObject, selectedComponents);
        }

        public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents,
            bool isPrimaryBasedMultiSelection)
        {
            m_ParentProvider.SetSelection(primarySelection, workedOnObject, selectedComponents,
                isPrimaryBasedMultiSelection);
        }

        public bool IsTypeSelected(Type type)
        {
            return m_ParentProvider.IsTypeSelected(type);
        }

        #endregion

        #region Internal wrapper implementations

        bool ISelectionProvider.GetComponentSelected(object component)
        {
            return m_ParentProvider.GetComponentSelected(component);
        }

        ICollection ISelectionService.GetSelectedComponents()
        {
            return m_ParentProvider.GetSelectedComponents();
        }

        void ISelectionService.SetSelectedComponents(ICollection components)
        {
            m_ParentProvider.SetSelectedComponents(components);
        }

        void ISelectionService.SetSelectedComponents(ICollection components, SelectionTypes selectionType)
        {
            m_ParentProvider.SetSelectedComponents(components, selectionType);
        }

        object ISelectionService.PrimarySelection => m_ParentProvider.PrimarySelection;

        public object WorkedOnObject => m_ParentProvider.WorkedOnObject;

        int ISelectionService.SelectionCount => m_ParentProvider.SelectionCount;

        event EventHandler ISelectionService.SelectionChanged
        {
            add => m_SelectionChanged += value;
            remove => m_SelectionChanged -= value;
        }

        event EventHandler ISelectionService.SelectionChanging
        {
            add => m_SelectionChanging += value;
            remove => m_SelectionChanging -= value;
        }

        /// <summary>
        /// These members read the parent's DomainSelection, not the parent's own selection members
        /// used by the other interfaces.
        /// </summary>
        int IDomainSelectionProvider.SelectionCount => m_ParentProvider.DomainSelection.SelectionCount;

        bool IDomainSelectionProvider.GetComponentSelected(object component)
        {
            return m_ParentProvider.DomainSelection.GetComponentSelected(component);
        }

        ICollection IDomainSelectionProvider.GetSelectedComponents()
        {
            return m_ParentProvider.DomainSelection.GetSelectedComponents();
        }

        object IDomainSelectionProvider.PrimarySelection => m_ParentProvider.DomainSelection.PrimarySelection;

        #endregion

        #region IReadOnlySelectionSupport Members

        /// <summary>
        ///     Is object readonly because the umac mechanism is active
        /// </summary>
        /// <param name="selectedObject">The selected <see cref="object" />.</param>
        /// <returns><code>true</code> if object is readonly, otherwise <code>false</code>.</returns>
        bool IReadOnlySelectionSupport.IsReadOnly(object selectedObject)
        {
            // The argument is ignored, so every object is reported read-only exactly while UMAC
            // read-only mode is active.
            return m_SafetyUmacUi.IsUmacReadOnlyActive;
        }

        /// <summary>
        /// Only IReadOnlySelectionSupport is served, by this instance; every other service type
        /// yields null.
        /// </summary>
        object IServiceProvider.GetService(Type serviceType)
        {
            if (serviceType == typeof(IReadOnlySelectionSupport))
            {
                return this;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// Detaches the handlers from the current parent so it no longer references this wrapper.
        /// Subscribers to this wrapper's own events are left in place.
        /// </summary>
        public void Dispose()
        {
            Unregister(m_ParentProvider);
        }
    }
}
