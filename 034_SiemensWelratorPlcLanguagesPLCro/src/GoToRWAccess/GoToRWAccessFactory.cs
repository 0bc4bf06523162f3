/*
 * Feeds the rows of the read/write access dialog's domain grid from a list of GoToXRefPair
 * objects. GetRootItems stores the grid, takes the context as that list and returns the factory
 * itself as the row collection. ExecuteQuery then wraps each pair in a GoToRWItem and appends it
 * to a private helper list, which the grid indexer reads. SetCurrentCell and MouseDoubleClick
 * climb from the grid control to the dialog and pass on the selected row or the OK action. Many
 * other collection members throw NotSupportedException.
 */
namespace Siemens.Welrator.PlcLanguages.PLCrossRef.GoToRWAccess
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using Siemens.Automation.DomainServices;
  using Siemens.Automation.DomainServices.DomainGrid;
  using Siemens.Automation.ObjectFrame;
  using Siemens.Automation.UI.Controls.ObjectFrame;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
  using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
  using SortOrder = Siemens.Automation.Basics.Browsing.SortOrder;

  /// <summary>
  /// Implementation of the DomainGridObjectFactory for the RW-Access dialog.
  /// </summary>
  public class GoToRWAccessFactory : AbstractDlc, IDomainGridObjectFactory, IDomainGridObjectCollection, IList, ICollection, IEnumerable
  {
    #region IDomainGridObjectFactory Member

    object IDomainGridObjectFactory.CreateSortCondition(SortOrder[] sortOrders, object context, string policy)
    {
      throw new System.NotSupportedException();
    }

    IDomainGridObjectCollection IDomainGridObjectFactory.GetRootItems(object context, string policy, IDomainGridObjectCollectionContext domainGridContext)
    {
      // Each of the three null checks returns null instead of a collection, so no rows are
      // produced and the fields stay unchanged.
      if (context == null)
      {
        return null;
      }

      if (domainGridContext == null)
      {
        return null;
      }

      if (domainGridContext.AssociatedDomainGrid == null)
      {
        return null;
      }

      m_DomainGrid = domainGridContext.AssociatedDomainGrid as IDomainGrid;
      // The context must be the List<GoToXRefPair> that holds the accesses to show. A non-null
      // context of any other type makes this cast throw.
      m_Filter = (List<GoToXRefPair>)context;

      // Returning this lets ExecuteQuery, Count and the indexer all work on the grid and list
      // stored just above.
      return this;
    }

    void IDomainGridObjectFactory.Initialize(string policy)
    {
      // Emptying the helper list keeps a later ExecuteQuery from appending its rows after those of
      // an earlier run.
      if (m_HelperCollection != null)
      {
        m_HelperCollection.Clear();
      }
    }

    bool IDomainGridObjectFactory.IsResponsibleForItem(IDomainGridObject item)
    {
      throw new System.NotSupportedException();
    }

    IDomainGridObject IDomainGridObjectFactory.Lookup(object context, object id)
    {
      throw new System.NotSupportedException();
    }

    #endregion

    #region IDomainGridObjectCollection Member

    bool IDomainGridObjectCollection.Contains(IDomainGridObject value)
    {
      throw new System.NotSupportedException();
    }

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

    void IDomainGridObjectCollection.CopyTo(IDomainGridObject[] array, int index)
    {
      throw new System.NotSupportedException();
    }

    public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
    {
      throw new System.NotSupportedException();
    }

    IDomainGridObject IDomainGridObjectCollection.CreateNewItem(int index)
    {
      throw new System.NotSupportedException();
    }

    void IDomainGridObjectCollection.ExecuteQuery()
    {
      if (m_Filter != null)
      {
        // Rows follow the order of m_Filter. If the helper list starts empty, row i wraps
        // m_Filter[i]. For example, two pairs give rows 0 and 1.
        foreach (GoToXRefPair goToXRefPair in m_Filter)
        {
          var item = new GoToRWItem(goToXRefPair, WorkingContext);
          Add(item);
        }
      }
    }

    object IDomainGridObjectCollection.Filter
    {
      get
      {
        return null;
      }
      set
      {
      }
    }

    int IDomainGridObjectCollection.FindDeep(object value)
    {
      return 0;
    }

    System.Type IDomainGridObjectCollection.GetAttributeType4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    IList IDomainGridObjectCollection.GetSupportedAttributeValues4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    int IDomainGridObjectCollection.IndexOf(IDomainGridObject value)
    {
      throw new System.NotSupportedException();
    }

    bool IDomainGridObjectCollection.IsAttributeReadOnly4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    bool IDomainGridObjectCollection.IsAttributeSupported4NewItem(int index, string attributeId)
    {
      throw new System.NotSupportedException();
    }

    IDomainGridObject IDomainGridObjectCollection.Lookup(object id)
    {
      throw new System.NotSupportedException();
    }

    void IDomainGridObjectCollection.Remove(IDomainGridObject value)
    {
      throw new System.NotSupportedException();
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
      get
      {
        // Reads the helper list, which only ExecuteQuery fills. Before that query runs, any index
        // throws ArgumentOutOfRangeException.
        return m_HelperCollection[index];
      }
    }

    #endregion

    #region IList Members

    public int Add(object value)
    {
      // A non-null value is stored through an "as" cast, so an object that is not a GoToRWItem is
      // added as a null row. The return value is 1 for a stored value and 0 for null, not the
      // index.
      if (value != null)
      {
        m_HelperCollection.Add(value as GoToRWItem);
        return 1;
      }

      return 0;
    }

    public void Clear()
    {
      throw new System.NotSupportedException();
    }

    public bool Contains(object value)
    {
      throw new System.NotSupportedException();
    }

    public int IndexOf(object value)
    {
      throw new System.NotSupportedException();
    }

    public void Insert(int index, object value)
    {
      throw new System.NotSupportedException();
    }

    public bool IsFixedSize
    {
      get { return false; }
    }

    public bool IsReadOnly
    {
      get { return false; }
    }

    public void Remove(object value)
    {
      throw new System.NotSupportedException();
    }

    public void RemoveAt(int index)
    {
      throw new System.NotSupportedException();
    }

    object IList.this[int index]
    {
      get
      {
        throw new System.NotSupportedException();
      }
      set
      {
        throw new System.NotSupportedException();
      }
    }

    #endregion

    #region ICollection Members

    public void CopyTo(System.Array array, int index)
    {
      throw new System.NotSupportedException();
    }

    public int Count
    {
      get
      {
        // Count is taken from the source pairs, not from the helper rows. Three pairs give a Count
        // of 3 even before ExecuteQuery has built any row.
        if (m_Filter == null)
        {
          return 0;
        }

        return m_Filter.Count;
      }
    }

    public bool IsSynchronized
    {
      get
      {
        return false;
      }
    }

    public object SyncRoot
    {
      get
      {
        return new object();
      }
    }

    #endregion

    #region IEnumerable Members

    public System.Collections.IEnumerator GetEnumerator()
    {
      throw new System.NotSupportedException();
    }

    #endregion

    #region Members

    /// <summary>
    /// Rows shown in the grid, one GoToRWItem per pair, filled by ExecuteQuery and emptied by
    /// Initialize.
    /// </summary>
    private readonly List<GoToRWItem> m_HelperCollection = new List<GoToRWItem>();
    /// <summary>
    /// Source pairs passed in as the GetRootItems context; it is null until that call.
    /// </summary>
    private List<GoToXRefPair> m_Filter;
    /// <summary>
    /// Set only by GetRootItems, so both mouse and cell handlers need that call to have happened
    /// first.
    /// </summary>
    private IDomainGrid m_DomainGrid;

    #endregion


    public void SetCurrentCell(string colId, string rowId, object curRowDomainGridObject)
    {
      if (curRowDomainGridObject == null)
      {
        return;
      }

      // A row object that is not a GoToRWItem becomes null here and clears the dialog's selection.
      var goToRWItem = curRowDomainGridObject as GoToRWItem;

      var domainGridControl = m_DomainGrid.GetBaseControl();
      if (domainGridControl == null || domainGridControl.Parent == null || domainGridControl.Parent.Parent == null)
      {
        return;
      }
      // The dialog is expected two parent levels above the grid's base control. If a level is
      // missing, the method returns without selecting anything.
      domainGridControl = domainGridControl.Parent.Parent; // get RWAccessDialog

      // The direct cast throws if the control two levels up is not an RWAccessDialog.
      var rwAccessDialog = (RWAccessDialog)domainGridControl;
      rwAccessDialog.SelectedDomainGridObject = goToRWItem;
    }

    /// <summary>
    /// A double-click on any non-null row confirms the dialog in the same way as its OK action. The
    /// row that SetCurrentCell last stored is the one used.
    /// </summary>
    public void MouseDoubleClick(string colId, string rowId, object curRowDomainGridObject)
    {
      if (curRowDomainGridObject == null)
      {
        return;
      }

      var domainGridControl = m_DomainGrid.GetBaseControl();
      if (domainGridControl == null || domainGridControl.Parent == null || domainGridControl.Parent.Parent == null)
      {
        return;
      }
      domainGridControl = domainGridControl.Parent.Parent; // get RWAccessDialog

      var rwAccessDialog = (RWAccessDialog)domainGridControl;
      rwAccessDialog.DoOkAction();
    }
  }
}
