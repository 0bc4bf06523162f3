/*
 * Wraps the instruction taskcard's own selection provider and presents its selection as
 * cross-reference browsable items instead of browser line elements. Each read of the selection
 * asks the wrapped provider for its components, keeps only lines that are library instructions,
 * and maps each one through the cross-reference provider using the controller target and the
 * line's type and version GUIDs. Attempts to set the selection are ignored, while the worked-on
 * object, the domain selection and the primary-based multi-selection flag come straight from the
 * wrapped provider. Event handlers are attached both locally and to the wrapped provider, so
 * Refresh raises the local events while the wrapped provider keeps raising its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;

using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Provider.DomainGrid;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic.Blocks;
using Siemens.Welrator.PlcLanguages.BlockLogic.Elements;
using Siemens.Welrator.PlcLanguages.BlockLogic.Instructions;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Platform.DeviceConfiguration.Extensions.VersionNo;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Taskcards.Instruction.Selection
{

  /// <summary>
  /// The selection provider of the instruction taskcard, that provides <see cref="IBrowsable"/> elements instead of <see cref="IBrowserLineElement"/> elements.
  /// </summary>
  internal sealed class XRefSelectionProvider : ILocalSelectionProvider, ISelectionService
  {
    private readonly ICoreObject m_ControllerTarget;
    private readonly IXRefBrowsableProvider m_XRefBrowsableProvider;
    private readonly ISynchronizeInvoke m_SynchronizeInvoke;

    private readonly ILocalSelectionProvider m_OriginalSelectionProvider;

    private DelayedAction m_RaiseDelayedPropertyChanged;


    /// <summary>
    /// All four arguments are required, and a null one throws ArgumentNullException before any
    /// field is assigned.
    /// </summary>
    internal XRefSelectionProvider(ICoreObject controllerTarget, ILocalSelectionProvider originalSelectionProvider, IXRefBrowsableProvider xRefBrowsableProvider, ISynchronizeInvoke synchronizeInvoke)
    {
      if (controllerTarget == null)
      {
        throw new ArgumentNullException(nameof(controllerTarget));
      }

      if (originalSelectionProvider == null)
      {
        throw new ArgumentNullException(nameof(originalSelectionProvider));
      }

      if (xRefBrowsableProvider == null)
      {
        throw new ArgumentNullException(nameof(xRefBrowsableProvider));
      }

      if (synchronizeInvoke == null)
      {
        throw new ArgumentNullException(nameof(synchronizeInvoke));
      }


      m_ControllerTarget = controllerTarget;
      m_OriginalSelectionProvider = originalSelectionProvider;
      m_XRefBrowsableProvider = xRefBrowsableProvider;
      m_SynchronizeInvoke = synchronizeInvoke;

      // The delayed event is handed to a DelayedAction with a 1 ms delay and the given
      // ISynchronizeInvoke, so it is not raised directly inside Refresh the way SelectionChanged
      // is.
      m_RaiseDelayedPropertyChanged = new DelayedAction(() => DelayedSelectionChangedInternal?.Invoke(this, EventArgs.Empty), TimeSpan.FromMilliseconds(1), m_SynchronizeInvoke);


    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The delayed action is the only resource released here; afterwards the field is null, so
    /// Refresh must not be called once the provider is disposed.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_RaiseDelayedPropertyChanged?.Dispose();

        m_RaiseDelayedPropertyChanged = null;
      }
    }

    #region ILocalSelectionProvider

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public void Refresh()
    {
      RaiseSelectionChanged();
    }


    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public ICollection GetSelectedComponents()
    {
      // Each call converts the wrapped provider's current selection anew and returns it as a new
      // list.
      return ConvertSelectedComponents().ToList();
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public void SetSelectedComponents(ICollection components)
    {
      // Not supported
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public void SetSelectedComponents(ICollection components, SelectionTypes selectionType)
    {
      // Not supported
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public object PrimarySelection 
    {
      get
      {
        // Returns null when no selected line maps to a cross-reference item, even if the wrapped
        // provider has a selection.
        return ConvertSelectedComponents().FirstOrDefault();
      }
      set
      {
        // Not supported
      }
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public int SelectionCount
    {
      get
      {
        // Counts only the converted items, so it can be smaller than the wrapped provider's own
        // selection count.
        return ConvertSelectedComponents().Count;
      }
    }


    private event EventHandler SelectionChangedInternal;
    private event EventHandler DelayedSelectionChangedInternal;

    private void RaiseSelectionChanged()
    {
      // Only handlers attached through this wrapper are invoked here; the delayed event follows
      // once the delayed action fires.
      SelectionChangedInternal?.Invoke(this, EventArgs.Empty);
      m_RaiseDelayedPropertyChanged.Trigger();
    }


    /// <event cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</event>
    public event EventHandler SelectionChanged
    {
      add
      {
        SelectionChangedInternal += value;
        // Each handler is attached to both the local event and the wrapped provider, so it runs on
        // Refresh and on every change the wrapped provider reports; remove detaches it from both
        // to keep the two subscriptions paired.
        m_OriginalSelectionProvider.SelectionChanged += value;
      }
      remove
      {
        SelectionChangedInternal -= value;
        m_OriginalSelectionProvider.SelectionChanged -= value;
      }
    }

    /// <event cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</event>
    public event EventHandler DelayedSelectionChanged
    {
      add
      {
        DelayedSelectionChangedInternal += value;
        // The same dual subscription applies to the delayed event, which the wrapper raises
        // through the delayed action on Refresh.
        m_OriginalSelectionProvider.DelayedSelectionChanged += value;
      }
      remove
      {
        DelayedSelectionChangedInternal -= value;
        m_OriginalSelectionProvider.DelayedSelectionChanged -= value;
      }
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public bool IsPrimaryBasedMultiSelection 
    {
      get
      {
        return m_OriginalSelectionProvider.IsPrimaryBasedMultiSelection;
      }
    }

    /// <event cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</event>
    public event EventHandler SelectionChanging 
    { 
      add 
      {
        // There is no local backing event for SelectionChanging, so only the wrapped provider
        // raises it and Refresh never does.
        m_OriginalSelectionProvider.SelectionChanging += value;
      } 
      
      remove 
      {
        m_OriginalSelectionProvider.SelectionChanging -= value;
      } 
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents)
    {
      // Not supported
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public void SetSelection(object primarySelection, object workedOnObject, ICollection selectedComponents, bool isPrimaryBasedMultiSelection)
    {
      // Not supported
    }

    [Obsolete("This method cannot be implemented in a reliable way.")]
    public bool IsTypeSelected(Type type)
    {
       // Always returns false, whatever type is passed.
       return false;
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public bool GetComponentSelected(object component)
    {
      // Membership is checked against the converted browsable items, so passing one of the wrapped
      // provider's browser line elements returns false.
      return ConvertSelectedComponents().Contains(component);
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public object WorkedOnObject 
    {
      get
      {
        return m_OriginalSelectionProvider.WorkedOnObject;
      }
    }

    /// <interface cref="Siemens.Automation.Basics.Browsing.ISelectionProvider">ISelectionProvider</interface>
    public IDomainSelectionProvider DomainSelection 
    {
      get
      {
        return m_OriginalSelectionProvider.DomainSelection;
      }
    }

    #endregion

    #region ISelectionService Interface

    /// <summary>
    /// The ISelectionService members forward to the public members, so both interfaces report the
    /// same converted selection and share the same events.
    /// </summary>
    bool ISelectionService.GetComponentSelected(object component)
    {
      return GetComponentSelected(component);
    }

    ICollection ISelectionService.GetSelectedComponents()
    {
      return GetSelectedComponents();
    }

    void ISelectionService.SetSelectedComponents(ICollection components)
    {
      SetSelectedComponents(components);
    }

    void ISelectionService.SetSelectedComponents(ICollection components, SelectionTypes selectionType)
    {
      SetSelectedComponents(components, selectionType);
    }

    object ISelectionService.PrimarySelection
    {
      get { return PrimarySelection; }
    }

    int ISelectionService.SelectionCount
    {
      get { return SelectionCount; }
    }

    event EventHandler ISelectionService.SelectionChanged
    {
      add
      {
        SelectionChanged += value;
      }
      remove
      {
        SelectionChanged -= value;
      }
    }

    event EventHandler ISelectionService.SelectionChanging
    {
      add
      {
        SelectionChanging += value;
      }
      remove
      {
        SelectionChanging -= value;
      }
    }


    #endregion


    /// <summary>
    /// Converts out element to cross reference items
    /// </summary>
    private IList<IBrowsable> ConvertSelectedComponents()
    {
      // A null collection from the wrapped provider is handled by the conversion step, which
      // returns an empty list.
      var components = m_OriginalSelectionProvider?.GetSelectedComponents();
      
      IList<IBrowsable> convertedComponents = ConvertToXRefComponents(components);

      return convertedComponents;
    }

    /// <summary>
    /// Converts the given components to cross reference items.
    /// </summary>
    /// <param name="selectedComponents">The components to convert</param>
    /// <returns>A list of cross reference items obtained from the given components.</returns>
    private IList<IBrowsable> ConvertToXRefComponents(IEnumerable selectedComponents)
    {
      var convertedComponents = new List<IBrowsable>();

      if (selectedComponents == null)
      {
        return convertedComponents;
      }

      foreach (var selectedComponent in selectedComponents)
      {
        // Components that are not browser line elements, or whose Element is not an
        // IGuiElementNodeLine, yield null and are skipped.
        var guiElement = ((selectedComponent as IBrowserLineElement)?.Element) as IGuiElementNodeLine;

        if (guiElement != null && 
            guiElement.IsLibraryInstruction)
        {
          // The item is looked up by the controller target plus the instruction's type GUID and
          // version GUID.
          var xRefItem = m_XRefBrowsableProvider.GetXRefBrowsable(m_ControllerTarget, guiElement.TypeGUID, guiElement.VersionGUID);

          // Lines with no cross-reference item are dropped, so the result can be shorter than the
          // input: three selected lines, two of them library instructions and one of those mapping
          // to an item, give a list of one.
          if (xRefItem != null)
          {
            convertedComponents.Add(xRefItem);
          }
        }
      }

      return convertedComponents;
    }

  }

}
