using System;
using System.Collections;
using System.ComponentModel.Design;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
  /// <summary>
  /// Provides a Distributor which distributes the current selection immediately and delayed to the listening controls.
  /// </summary>
  /// <remarks>
  /// Added selection distributor needed for property dialog
  /// </remarks>
  public class SelectionDistributor : ILocalSelectionProvider, IDisposable, IServiceProvider, ISelectionProvider, ISelectionService
  {
    private ISelectionProvider m_SelectionProvider;
    private TimerDelayedEvent m_SelectionProviderTimerDelayedEvent;
    private bool m_Disposed;
    private int m_SuspendCounter;
    /// <summary>
    /// Starts as an empty array so the fallbacks return an empty collection rather than null until
    /// a default is set.
    /// </summary>
    private IList m_DefaultSelection = new object[0];
    private object m_WorkedOnObject;
    private readonly bool m_PropertyPageRelated;
    private readonly IReadOnlySelectionSupport m_ReadOnlySelectionSupport;

    /// <summary>
    /// Gets or sets the default selection.
    /// </summary>
    public IList DefaultSelection
    {
      get { return m_DefaultSelection; }
      set { m_DefaultSelection = value; }
    }

    /// <summary>
    /// Gets or sets the selection provider.
    /// </summary>
    public ISelectionProvider SelectionProvider
    {
      get { return m_SelectionProvider; }
      set
      {
        // Assigning the same provider again neither re-raises the events nor subscribes the
        // handlers twice.
        if (!ReferenceEquals(m_SelectionProvider, value))
        {
          // de-initialize old selection provider
          SelectionProvider_SelectionChanging(m_SelectionProvider, new System.EventArgs());

          if(m_SelectionProvider != null)
          {
            // Removing a freshly created delegate works because delegates with the same target and
            // method compare equal.
            m_SelectionProvider.SelectionChanged -= new EventHandler(SelectionProvider_SelectionChanged);
            m_SelectionProvider.SelectionChanging -= new EventHandler(SelectionProvider_SelectionChanging);
          }

          m_SelectionProvider = value;

          // initialize new selection provider
          if(m_SelectionProvider != null)
          {
            m_SelectionProvider.SelectionChanged += new EventHandler(SelectionProvider_SelectionChanged);
            m_SelectionProvider.SelectionChanging += new EventHandler(SelectionProvider_SelectionChanging);
          }

          // Raised after the swap even when the new provider is null, so listeners re-read the
          // selection, which may now be the default or null.
          SelectionProvider_SelectionChanged(m_SelectionProvider, new System.EventArgs());
        }
      }
    }

    /// <summary>
    /// Creates a new Distributor.
    /// </summary>
    public SelectionDistributor(bool propertyPageRelated = false)
    {
      m_PropertyPageRelated = propertyPageRelated;
    }

    public SelectionDistributor(IReadOnlySelectionSupport readOnlySelectionSupport, bool propertyPageRelated = false) : this(propertyPageRelated)
    {
      // This overload requires the support object so GetService can always return it.
      if (readOnlySelectionSupport == null)
      {
        throw new ArgumentNullException(nameof(readOnlySelectionSupport));
      }
      m_ReadOnlySelectionSupport = readOnlySelectionSupport;
    }

    /// <summary>
    /// Suspends the <see cref="ISelectionProvider.SelectionChanged"/> event. 
    /// </summary>
    public void SuspendChangedEvent()
    {
      m_SuspendCounter++;
    }

    /// <summary>
    /// Resumes the <see cref="ISelectionProvider.SelectionChanged"/> event. 
    /// </summary>
    public void ResumeChangedEvent()
    {
      m_SuspendCounter--;
      // The counter is clamped at zero, so an unmatched resume does not push it negative. After
      // two suspends the first resume leaves it at 1 and raises nothing; the second raises
      // SelectionChanged once. Changes during suspension are not queued, and a resume that reaches
      // zero raises the event even if nothing changed.
      if (m_SuspendCounter <= 0)
      {
        m_SuspendCounter = 0;
        SelectionProvider_SelectionChanged(this, System.EventArgs.Empty);
      }
    }

    #region ISelectionProvider Members

    /// <summary>
    /// Gets or sets the primary selection.
    /// </summary>
    public object PrimarySelection
    {
      get
      {
        if (m_Disposed)
        {
          return null;
        }

        if (m_SelectionProvider != null)
        {
          // if a properties is requested, the returned primary selection is checked because of the double click feature
          // otherwise often no containing properties are available for display
          var primarySelection =  m_SelectionProvider.PrimarySelection;
        
          // A null primary selection also fails the container check, so on a property page it is
          // replaced by the first default entry as well. The default is used only when it holds at
          // least one item.
          if(m_PropertyPageRelated && SupportsPropertyContainer(primarySelection) == false && m_DefaultSelection != null && m_DefaultSelection.Count > 0)
          {
            return m_DefaultSelection[0];
          }

          return primarySelection;
        }

        return null;
      }
      set
      {
        if (m_SelectionProvider != null)
        {
          m_SelectionProvider.PrimarySelection = value;
        }
      }
    }

    /// <summary>
    /// Occurs before the selection changes.
    /// </summary>
    public event EventHandler SelectionChanging;


    /// <summary>
    /// Determines whether the component is selected.
    /// </summary>
    /// <param name="component">The component.</param>
    public bool GetComponentSelected(object component)
    {
      return (m_SelectionProvider != null && m_SelectionProvider.GetComponentSelected(component));
    }

    /// <summary>
    /// Sets the selected components.
    /// </summary>
    /// <param name="components">The components.</param>
    /// <param name="selectionType">Type of the selection.</param>
    public void SetSelectedComponents(ICollection components,SelectionTypes selectionType)
    {
      if (m_SelectionProvider != null)
      {
        m_SelectionProvider.SetSelectedComponents(components, selectionType);
      }
    }

    void ISelectionProvider.SetSelectedComponents(ICollection components)
    {
      if (m_SelectionProvider != null)
      {
        m_SelectionProvider.SetSelectedComponents(components);
      }
    }

    /// <summary>
    /// Gets the seigneuries of the selected objects.
    /// </summary>
    /// <returns>The sigeneuries or <c>null</c></returns>
    /// <remarks>
    /// If the collection is empty than the primary selection or the default selection is returned. Otherwise the property dialog would not visible.
    /// </remarks>
    public ICollection GetSelectedComponents()
    {
      // Normally you want to have the seigneuries of the primary selection for the property dialog
      if (m_Disposed)
      {
        return null;
      }

      if (m_SelectionProvider != null)
      {
        ICollection collection = m_SelectionProvider.GetSelectedComponents();
        // Fallback order: the provider's components if non-empty, then its raw primary selection
        // as a one-element array, then the default selection. The raw primary selection skips the
        // property-page substitution done by PrimarySelection.
        if (collection != null && collection.Count > 0)
        {
          return collection;
        }
        else if (m_SelectionProvider.PrimarySelection != null)
        {
          // return the seigneuries of the proimary selection
          return new[] { m_SelectionProvider.PrimarySelection };
        }
      }

      // Also reached when no provider is attached; returns null if DefaultSelection was set to
      // null.
      return m_DefaultSelection;
    }

    /// <summary>
    /// Gets or sets the worked on object.
    /// </summary>
    public object WorkedOnObject
    {
      get
      {
        if (m_SelectionProvider != null)
        {
          return m_SelectionProvider.WorkedOnObject;
        }

        // The locally stored value is only read while no provider is attached; the setter never
        // reaches the provider.
        return m_WorkedOnObject;
      }

      set
      {
        m_WorkedOnObject = value;
      }
    }

    /// <summary>
    /// Gets the selection count.
    /// </summary>
    public int SelectionCount
    {
      get
      {
        // The default selection is never counted: with no provider, or an empty selection and no
        // primary selection, the count is 0.
        if (m_SelectionProvider != null)
        {
          ICollection collection = m_SelectionProvider.GetSelectedComponents();
          if (collection != null && collection.Count > 0)
          {
            return m_SelectionProvider.SelectionCount;
          }
          else
          {
            return (m_SelectionProvider.PrimarySelection == null) ? 0 : 1;
          }
        }

        return 0;
      }
    }

    /// <summary>
    /// Determines whether [is type selected] [the specified type].
    /// </summary>
    /// <param name="type">The type.</param>
    [Obsolete("Marked as obsolete in ISelectionProvider: This method cannot be implemented in a reliable way.")]
    public bool IsTypeSelected(Type type)
    {
      return (m_SelectionProvider != null && m_SelectionProvider.IsTypeSelected(type));
    }

    /// <summary>
    /// Occurs after the selection changes.
    /// </summary>
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Sets the selection.
    /// </summary>
    /// <param name="primarySelection">The primary selection.</param>
    /// <param name="workedOnObject">The worked on object.</param>
    /// <param name="selectedComponents">The selected components.</param>
    public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents)
    {
      if (m_SelectionProvider != null)
      {
        m_SelectionProvider.SetSelection(primarySelection, workedOnObject, selectedComponents);
      }
    }

    /// <summary>
    /// Occurs delayed after the selection is changed.
    /// </summary>
    public event EventHandler DelayedSelectionChanged
    {
      add
      {
        // The timer is created on the first subscription, so SelectionProvider_SelectionChanged
        // feeds it only when someone listens.
        if (m_SelectionProviderTimerDelayedEvent == null)
        {
          m_SelectionProviderTimerDelayedEvent = new TimerDelayedEvent();
        }
        m_SelectionProviderTimerDelayedEvent.DelayedEvent += value;
      }
      remove
      {
        // After disposal the timer is already disposed and nulled, so removals are ignored.
        if (m_SelectionProviderTimerDelayedEvent != null && m_Disposed == false)
        {
          m_SelectionProviderTimerDelayedEvent.DelayedEvent -= value;
        }
      }
    }
    #endregion

    #region IDomainSelectionProvider Members

    /// <summary>
    /// Gets the domain selection.
    /// </summary>
    public IDomainSelectionProvider DomainSelection
    {
      get
      {
        return this;
      }
    }

    /// <summary>
    /// Gets if selection should be interpreted as primary-selection-based-multi-selection
    /// </summary>
    public bool IsPrimaryBasedMultiSelection { get { return false; } }

    /// <summary>
    /// Sets the domain selection. Not supported.
    /// </summary>
    /// <param name="primarySelection">The primary selection.</param>
    /// <param name="workedOnObject">The worked on object.</param>
    /// <param name="selectedComponents">The selected components.</param>
    /// <param name="isPrimaryBasedMultiSelection">see property <see cref="IsPrimaryBasedMultiSelection"/></param>
    public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
    {
      // Always throws; only the three-argument overload forwards to the provider.
      throw new NotSupportedException();
    }

    #endregion

    #region ISelectionService Members

    object ISelectionService.PrimarySelection
    {
      get
      {
        // Unlike the public PrimarySelection, this returns the provider's value without the
        // disposed check or the default fallback.
        if (m_SelectionProvider != null)
        {
          return m_SelectionProvider.PrimarySelection;
        }
        return null;
      }
    }

    void ISelectionService.SetSelectedComponents(ICollection components)
    {
      if (m_SelectionProvider != null)
      {
        m_SelectionProvider.SetSelectedComponents(components);
      }
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or
    /// resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">Determines whether unmanaged resources this control's are to be disposed of as well as
    /// this control's managed ones. Set to false only if this method is being explicitly called by 
    /// the control's code.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The provider reference is kept; only the subscriptions are removed.
        if(m_SelectionProvider != null)
        {
          m_SelectionProvider.SelectionChanged -= new EventHandler(SelectionProvider_SelectionChanged);
          m_SelectionProvider.SelectionChanging -= new EventHandler(SelectionProvider_SelectionChanging);
        }

        if (m_SelectionProviderTimerDelayedEvent != null)
        {
          m_SelectionProviderTimerDelayedEvent.Dispose();
          m_SelectionProviderTimerDelayedEvent = null;
        }

        // From here on PrimarySelection and GetSelectedComponents return null.
        m_Disposed = true;
      }
    }

    #endregion

    bool IDomainSelectionProvider.GetComponentSelected(object component)
    {
      return (m_SelectionProvider != null && m_SelectionProvider.DomainSelection.GetComponentSelected(component));
    }

    ICollection IDomainSelectionProvider.GetSelectedComponents()
    {
      if (m_SelectionProvider != null)
      {
        ICollection collection = m_SelectionProvider.DomainSelection.GetSelectedComponents();
        // Uses the provider's domain selection and falls back to the default when it is empty;
        // with no provider this returns null, unlike the public GetSelectedComponents.
        if (collection == null || collection.Count == 0)
        {
          return m_DefaultSelection;
        }
        return collection;
      }

      return null;
    }

    private bool SupportsPropertyContainer(object o)
    {
      if (o is IBrowsable)
      {
        return true;
      }

      // A service provider is decided by its services alone: if it offers no IPropertyContainer it
      // yields false even when it implements IPropertyContainer itself. Null yields false.
      var sp = o as IServiceProvider;
      if (sp != null)
      {
        if (sp.GetService<IPropertyContainer>() != null)
        {
          return true;
        }

        return false;
      }

      if (o is IPropertyContainer)
      {
        return true;
      }

      return false;
    }

    [Obsolete("This method cannot be implemented in a reliable way.")]
    bool IDomainSelectionProvider.IsTypeSelected(Type type)
    {
      return (m_SelectionProvider != null && m_SelectionProvider.DomainSelection.IsTypeSelected(type));
    }

    object IDomainSelectionProvider.PrimarySelection
    {
      get
      {
        if (m_SelectionProvider != null)
        {
          return m_SelectionProvider.DomainSelection.PrimarySelection;
        }
        return null;
      }
    }

    int IDomainSelectionProvider.SelectionCount
    {
      get
      {
        if (m_SelectionProvider != null)
        {
          return m_SelectionProvider.DomainSelection.SelectionCount;
        }
        return 0;
      }
    }

    object IDomainSelectionProvider.WorkedOnObject
    {
      get
      {
        if (m_SelectionProvider != null)
        {
          return m_SelectionProvider.DomainSelection.WorkedOnObject;
        }
        return null;
      }
    }

    #region IServiceProvider Members

    public object GetService(Type serviceType)
    {
      // Only IReadOnlySelectionSupport is served; it is null when the parameterless-style
      // constructor was used.
      if (serviceType == typeof (IReadOnlySelectionSupport))
      {
        return m_ReadOnlySelectionSupport;
      }
      return null;
    }

    #endregion

    #region event handlers

    /// <summary>
    /// Handles the SelectionChanged event of the SelectionProvider object.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">Event data.</param>
    private void SelectionProvider_SelectionChanged(object sender, System.EventArgs e)
    {
      // While suspended, changes are dropped for both the immediate and the delayed event.
      if (m_SuspendCounter > 0)
      {
        return;
      }

      // Notify consumers via normal event
      if (SelectionChanged != null)
      {
        SelectionChanged(this, e);
      }

      // Notify consumers via delayed event
      if (m_SelectionProviderTimerDelayedEvent != null)
      {
        // Hands the latest sender and arguments to the delayed event after the immediate one has
        // been raised.
        m_SelectionProviderTimerDelayedEvent.UpdateEventData(this, e);
      }
    }

    /// <summary>
    /// Handles the SelectionChanging event of the SelectionProvider object.
    /// </summary>
    /// <param name="sender">Source of the event.</param>
    /// <param name="e">Event data.</param>
    private void SelectionProvider_SelectionChanging(object sender, System.EventArgs e)
    {
      if (SelectionChanging != null)
      {
        SelectionChanging(this, e);
      }
    }
    #endregion
  }
}
