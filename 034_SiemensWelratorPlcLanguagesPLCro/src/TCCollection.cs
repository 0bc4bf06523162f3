/*
 * Serves the timer or counter rows of the cross-reference grid. The grid first sets Filter to a
 * list of filter objects; ExecuteQuery turns that list into a TCFilter, asks the ident query
 * service for the used timer or counter tags, and wraps each tag in a TCItem. Items are added
 * through IList.Add, which merges a tag into an existing item with the same display address. All
 * items share one TCItemData that carries the address prefix, icon manager, retain flag and retain
 * memory size.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Siemens.Automation.DomainModel;
  using Siemens.Automation.Basics;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
  using Siemens.Welrator.Lang.Tags.LegacySupport;
  using Siemens.Welrator.Lang;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
  using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.Adapters;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

  [DebuggerDisplay("{DebuggerDisplay,nq}")]
  internal class TCCollection : IDomainGridObjectCollection
  {
    private readonly ICoreObject m_Scope;
    private readonly WelratorAddressRange m_AddressRange;
    private readonly List<IDomainGridObject> m_Children;
    private ArrayList m_OriginalFilterCollection;

    #region TCItemData
    /// <summary>
    /// One instance is handed to every TCItem, so changing a property here changes it for all items
    /// of the collection.
    /// </summary>
    internal class TCItemData
    {
      private string m_AddressPrefix;
      private IIconManager m_IconManager;
      private bool m_ShowRetain;
      private int m_MaxRetainMemory;

      public TCItemData(string addressPrefix, IIconManager iconManager, bool showRetain, int maxRetainMemory)
      {
        m_AddressPrefix = addressPrefix;
        m_IconManager = iconManager;
        m_ShowRetain = showRetain;
        m_MaxRetainMemory = maxRetainMemory;
      }

      public string AddressPrefix
      {
        set { m_AddressPrefix = value; }
        get { return m_AddressPrefix; }
      }

      public IIconManager IconManager
      {
        set { m_IconManager = value; }
        get { return m_IconManager; }
      }

      public bool ShowRetainSymbol
      {
        set { m_ShowRetain = value; }
        get { return m_ShowRetain; }
      }

      public int MaxRetainMemory
      {
        set { m_MaxRetainMemory = value; }
        get { return m_MaxRetainMemory; }
      }
    }
    #endregion

    private readonly TCItemData m_ItemDataContainer;
    private IIdentQueryService m_IdentQueryService;

    public TCCollection(FrameInformation frameInfo, string addressPrefix, WelratorAddressRange addressRange)
    {
      if (frameInfo == null)
      {
        throw new System.ArgumentNullException("frameInfo");
      }

      if (addressPrefix == null)
      {
        throw new System.ArgumentNullException("addressPrefix");
      }

      // Only the timer and counter ranges are accepted, which also keeps the default branch of
      // AdoptAssignmentFilterSettings from being reached through this class.
      if (addressRange != WelratorAddressRange.Timer && addressRange != WelratorAddressRange.Counter)
      {
        throw new System.ArgumentOutOfRangeException("addressRange");
      }

      m_IdentQueryService = frameInfo.IdentQueryService;

      m_Scope = frameInfo.TargetProgram;

      m_AddressRange = addressRange;

      // The tag service is loaded through the program's working context only to read the retain
      // memory size, which is fixed for the collection's lifetime.
      ITagService tagService = (ITagService)((IDlc)m_Scope.Context).WorkingContext.DlcManager.Load("Siemens.Automation.DomainServices.TagService");

      int retainMemory = tagService.GetRetainMemorySize(m_Scope, m_AddressRange);

      // The retain symbol starts hidden; ExecuteQuery sets it from the view filter.
      m_ItemDataContainer = new TCItemData(addressPrefix, frameInfo.IconManager, false, retainMemory);

      m_Children = new List<IDomainGridObject>();
    }

    #region IDomainGridObjectCollection
    #region IDomainGridObjectCollection Members

    /// <summary>
    /// The context is not kept: reads always return null and writes are ignored; SortCondition
    /// behaves the same way.
    /// </summary>
    object IDomainGridObjectCollection.Context
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    object IDomainGridObjectCollection.Filter
    {
      get
      {
        return m_OriginalFilterCollection;
      }
      set
      {
        // Any value that is not an ArrayList throws InvalidCastException here; a null value is
        // stored and makes ExecuteQuery throw when the list is walked.
        m_OriginalFilterCollection = (ArrayList)value;
      }
    }

    object IDomainGridObjectCollection.SortCondition
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    IDomainGridObject IDomainGridObjectCollection.this[int index]
    {
      get { return m_Children[index]; }
    }

    void IDomainGridObjectCollection.ExecuteQuery()
    {
      // A new TCFilter is built on each query from the current filter list, so settings never
      // carry over from one query to the next.
      TCFilter tcFilter = CreateFilter(m_OriginalFilterCollection, m_AddressRange);
      // When the filter is disabled or used addresses are hidden, the collection is left as it is.
      if (!tcFilter.IsFilterEnabled || !tcFilter.ShowUsedAddresses)
      {
        return;
      }

      m_ItemDataContainer.ShowRetainSymbol = tcFilter.ShowRetainedSymbol;

      IEnumerable tagObjects = null;

      bool tagsOfAddressRangeRetrieved = false;

      switch (m_AddressRange)
      {
        case WelratorAddressRange.Timer:
          tagsOfAddressRangeRetrieved = m_IdentQueryService.TryGetUsedTagsOfTypeTimer(tcFilter.FilterExpressions, out tagObjects);
          break;
        case WelratorAddressRange.Counter:
          tagsOfAddressRangeRetrieved = m_IdentQueryService.TryGetUsedTagsOfTypeCounter(tcFilter.FilterExpressions, out tagObjects);
          break;
      }

      if (!tagsOfAddressRangeRetrieved)
      {
        return;
      }

      // tagObjects is non-null only when the query reported success, which is why the failure
      // return comes first.
      foreach (ITag tag in tagObjects)
      {
        ICoreObject coreObject = CoreObjectResolver.ToCoreObject(tag);

        //If white box do not add to collection
        if (coreObject.IsTRef)
          continue;

        TCItem newItem = new TCItem(coreObject, m_ItemDataContainer);
        ((IList)this).Add(newItem);
      }
    }

    private static TCFilter CreateFilter(ArrayList originalFilterCollection, WelratorAddressRange addressRange)
    {
      var result = new TCFilter();
      AdoptFilterSettings(result, originalFilterCollection, addressRange);
      return result;
    }

    private static void AdoptFilterSettings(TCFilter tcFilter, ArrayList originalFilterList, WelratorAddressRange addressRange)
    {
      // Types are matched by their exact full name, so a subclass of either filter type is
      // ignored, as is any other object; a later entry of the same kind overwrites the earlier
      // one's settings.
      foreach (object temp in originalFilterList)
      {
        if (temp.GetType().FullName.Equals("Siemens.Welrator.PlcLanguages.PLCrossRef.ViewFilterOptions"))
        {
          AdoptViewFilterSettings(tcFilter, (ViewFilterOptions)temp);
        }
        else if (temp.GetType().FullName.Equals("Siemens.Welrator.PlcLanguages.PLCrossRef.AssignmentFilterObject"))
        {
          AdoptAssignmentFilterSettings(tcFilter, (AssignmentFilterObject)temp, addressRange);
        }
      }
    }

    /// <summary>
    /// Tranforms the format of the filtering expression to achieve processing of the filtering expression by the symbol service.
    /// </summary>
    private static void AdoptAssignmentFilterSettings(TCFilter tcFilter, AssignmentFilterObject filterObject, WelratorAddressRange addressRange)
    {
      // Only the Timer or Counter part of the assignment filter is used, chosen by the address
      // range.
      tcFilter.AddressRange = addressRange;
      tcFilter.IsOnlyAssigned = filterObject.OnlyAssignedFlag;

      switch (addressRange)
      {
        case WelratorAddressRange.Timer:
          tcFilter.IsFilterEnabled = filterObject.TimerChecked;
          tcFilter.SetFilterExpressions(filterObject.Timer.Values);
          break;
        case WelratorAddressRange.Counter:
          tcFilter.IsFilterEnabled = filterObject.CounterChecked;
          tcFilter.SetFilterExpressions(filterObject.Counter.Values);
          break;
        default:
          throw new System.ArgumentException("addressRange is of wrong type");
      }
    }

    private static void AdoptViewFilterSettings(TCFilter tcFilter, ViewFilterOptions filterObject)
    {
      tcFilter.ShowUsedAddresses = filterObject.UsedAddresses;
      tcFilter.ShowFreeHardwareAddresses = filterObject.FreeHardwareAddresses;
      tcFilter.ShowRetainedSymbol = filterObject.RetainToggleState;
    }

    /// <summary>
    /// Both overloads return null, so the grid cannot create new rows in this collection.
    /// </summary>
    IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
    {
      return null;
    }

    IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index, string attributeId, object value)
    {
      return null;
    }

    bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    System.Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }
    #endregion


    /// <summary>
    /// Lookup always returns null, whatever the id.
    /// </summary>
    IDomainGridObject IDomainGridObjectCollection.Lookup(object id)
    {
      return null;
    }

    void IDomainGridObjectCollection.Remove(IDomainGridObject item)
    {
      m_Children.Remove(item);
    }

    bool IDomainGridObjectCollection.Contains(IDomainGridObject item)
    {
      return m_Children.Contains(item);
    }

    int IDomainGridObjectCollection.IndexOf(IDomainGridObject item)
    {
      return m_Children.IndexOf(item);
    }

    void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
    {
      throw new System.NotSupportedException();
    }

    int IDomainGridObjectCollection.FindDeep(object value)
    {
      throw new System.NotSupportedException();
    }

    #endregion

    #region IList Members

    /// <summary>
    /// Merging is decided by a linear scan of DisplayAddress. Example: if an item for address T5
    /// exists, a second tag at T5 is added to that item's SharedAddressList and 1 is returned, with
    /// no new row. A new row returns 0, not its index. A non-TCItem value throws
    /// InvalidCastException; null returns 0 and adds nothing.
    /// </summary>
    int IList.Add(object value)
    {
      TCItem va = (TCItem)value;
      if(va == null)
      {
        return 0;
      }
      foreach (IDomainGridObject temp in m_Children)
      {
        if (((TCItem)temp).DisplayAddress == va.DisplayAddress)
        {
          ((TCItem)temp).SharedAddressList.Add(va.Tag);
          return 1;
        }
      }

      m_Children.Add((IDomainGridObject)value);
      return 0;
    }
    void IList.Clear()
    {
      m_Children.Clear();
    }

    bool IList.Contains(object value)
    {
      return m_Children.Contains(value as IDomainGridObject);
    }

    int IList.IndexOf(object value)
    {
      return m_Children.IndexOf(value as IDomainGridObject);
    }

    void IList.Insert(int index, object value)
    {
      IDomainGridObject obj = value as IDomainGridObject;
      m_Children.Insert(index, obj);
    }

    bool IList.IsFixedSize
    {
      get { return true; }
    }

    bool IList.IsReadOnly
    {
      get { return true; }
    }

    void IList.Remove(object value)
    {
      m_Children.Remove(value as IDomainGridObject);
    }

    void IList.RemoveAt(int index)
    {
      m_Children.RemoveAt(index);
    }

    object IList.this[int index]
    {
      get
      {
        return m_Children[index];
      }
      set
      {
        m_Children[index] = value as IDomainGridObject;
      }
    }

    #endregion

    #region IEnumerable Members

    IEnumerator IEnumerable.GetEnumerator()
    {
      return m_Children.GetEnumerator();
    }

    #endregion

    #region ICollection Members

    void ICollection.CopyTo(System.Array array, int index)
    {
      throw new System.NotSupportedException();
    }

    /// <summary>
    /// Count is the number of rows, so tags merged into a shared address list are not counted.
    /// </summary>
    int ICollection.Count
    {
      get { return m_Children.Count; }
    }

    bool ICollection.IsSynchronized
    {
      get { return ((ICollection)m_Children).IsSynchronized; }
    }

    object ICollection.SyncRoot
    {
      get { return ((ICollection)m_Children).SyncRoot; }
    }

    #endregion
  }
}
