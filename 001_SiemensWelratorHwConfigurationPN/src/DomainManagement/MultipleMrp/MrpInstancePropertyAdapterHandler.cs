using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp
{
  /// <summary>
  /// Handler to deal with regular (that is: no metadata promotion to domain items) openness property adapters of <see cref="IMrpInstance"/> domain item.
  /// </summary>
  /// <seealso cref="T:Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.MultipleMrp.IMrpInstancePropertyAdapterHandler"/>
  internal class MrpInstancePropertyAdapterHandler : IMrpInstancePropertyAdapterHandler
  {
    #region Fields

    private readonly IEomPropertyAdapterFactory m_EomPropertyAdapterFactory;

    private readonly OpennessUtilities m_OpennessUtilities;

    #endregion Fields

    /// <summary>
    /// Initializes a new instance of the <see cref="MrpInstancePropertyAdapterHandler"/> class.
    /// </summary>
    /// <param name="mrpInstance">The MRP instance.</param>
    public MrpInstancePropertyAdapterHandler(IConfigBase mrpInstance)
    {
      this.m_EomPropertyAdapterFactory = new MrpInstanceEomPropertyAdapterFactory(mrpInstance.CoreObject);
      m_OpennessUtilities = new OpennessUtilities();
    }

    /// <summary>
    /// Checks if the requested attribute is supported on the domain item, and returns the regular (that is: the ones that are not
    /// derived from meta data promotion) openness property adapter in this case.
    /// </summary>
    /// <param name="prioItems">The priority items.</param>
    /// <param name="editMode">The edit mode.</param>
    /// <param name="discoverAll">if set to <c>true</c> [discover all].</param>
    public void AddPropertyAdapters(IEnumerable<IActionDataItem> prioItems, string editMode, bool discoverAll = false)
    {
      // Cast is lazy, so an item that is not an IActionDataPrioEditItem throws
      // InvalidCastException only when the loop reaches it. Items before it have already been
      // processed by then.
      foreach (var prioItem in prioItems.Cast<IActionDataPrioEditItem>())
      {
        // Any other edit mode is ignored without error, and no adapters are added.
        switch (editMode)
        {
          case "AllReadableEomAttributes":
            AddSelectedPropertyAdapters(prioItem, false);
            break;

          case "SelectedReadableEomAttributes":
            // When discoverAll is set, the priority name list and OpennessUtilities are used
            // instead of the regular adapter path.
            if (discoverAll)
              AddAllRequestedPropertyAdapters(prioItem);
            else
              AddSelectedPropertyAdapters(prioItem, true);
            break;
        }
      }
    }

    #region Private Methods

    private void AddSelectedPropertyAdapters(IActionDataPrioEditItem prioItem, bool isSelectedProperty)
    {
      var adapterNames = prioItem.AdapterNames;
      // An empty request means "every adapter" only in the all-readable mode. In the selected mode
      // an empty request adds nothing.
      if (adapterNames.Count == 0 && !isSelectedProperty)
      {
        adapterNames = m_EomPropertyAdapterFactory.GetAllPropertyAdapterNames();
      }
      else
      {
        var filteredAdapterNames = new List<string>();
        var allAdapters = m_EomPropertyAdapterFactory.GetAllPropertyAdapterNames();

        // Names the factory does not know are dropped. Duplicate requested names are kept, so the
        // same adapter is offered to the item more than once.
        foreach(var requestedAdapter in adapterNames.Where(requestedAdapter => allAdapters.Contains(requestedAdapter)))
        {
          filteredAdapterNames.Add(requestedAdapter);  
        }
        adapterNames = filteredAdapterNames;
      }

      foreach (var adapterName in adapterNames)
      {
        var propertyAdapter = m_EomPropertyAdapterFactory.GetPropertyAdapter(adapterName);
        AddPropertyAdapter(prioItem, propertyAdapter);
      }
    }

    /// <summary>
    /// Adds a single property adapter.
    /// </summary>
    /// <param name="prioItem">The priority item.</param>
    /// <param name="propertyAdapter">The property adapter.</param>
    private static void AddPropertyAdapter(IActionDataPrioEditItem prioItem, IPropertyAdapter propertyAdapter)
    {
      // Unknown names can yield a null adapter, and those are skipped along with disabled
      // adapters.
      if (propertyAdapter != null && prioItem != null
        && propertyAdapter.Enable)
      {
        prioItem.TryAddPropertyAdapter(propertyAdapter, 42);
      }
    }

    /// <summary>
    /// Adds the property adapters.
    /// </summary>
    /// <param name="prioItem">The priority item.</param>
    private void AddAllRequestedPropertyAdapters(IActionDataPrioEditItem prioItem)
    {
      // Only names the factory lists for priority are honoured. Other requested names are skipped
      // silently.
      var supportedNames = m_EomPropertyAdapterFactory.GetAllPropertyAdapterNamesForPriority();
      //Add adapters on priority
      foreach (var adapterName in prioItem.AdapterNames.Where(requestedName => supportedNames.Contains(requestedName)))
      {
        var propertyAdapter = m_EomPropertyAdapterFactory.GetPropertyAdapter(adapterName);
        m_OpennessUtilities.AddPropertyAdapterForPriority(prioItem, propertyAdapter);
      }
    }

    #endregion Private Methods
  }
}
