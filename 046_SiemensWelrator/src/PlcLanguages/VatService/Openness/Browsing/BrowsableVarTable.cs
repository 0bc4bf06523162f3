/*
 * Wraps a variable table as a browsable object whose lines are exposed as entries under one
 * relation name, while other relation queries, the deleted and link state, and several services
 * are passed to the table storage's core object. The constructor checks its inputs, captures the
 * core object and tries to open the table. Browsing that relation retries the open and builds one
 * entry per line through the factory. Dispose clears the lazily created property container, closes
 * the table's view if it allows closing, and disposes the table, after which relation queries are
 * forwarded to the core object.
 */
using System;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Drawing;
using Siemens.Welrator.PlcLanguages.Opns;
using Siemens.Welrator.PlcEnvironment.CommonObjectIds;
using Siemens.Welrator.PlcLanguages.Vat.Interfaces;
using Siemens.Welrator.PlcLanguages.VatService.Views;
using Siemens.Welrator.PlcLanguages.Vat;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.Browsing
{
  /// <summary>
  /// common browsable var table 
  /// </summary>
  internal abstract class BrowsableVarTable : BrowsableBase, IOpnsBrowsableVarTable
  {
    #region public properties

    /// <summary>
    /// Taken from the table's storage in the constructor, which rejects a missing storage or core
    /// object.
    /// </summary>
    public ICoreObject CoreObject { get; private set; }

    /// <summary>
    /// Gets the var table
    /// </summary>
    public IVarTableInternal Table { get; private set; }

    /// <summary>
    /// Gets the name of the var table
    /// </summary>
    public string Name
    {
      get
      {
        return Table.Name;
      }
    }

    #endregion

    #region private properties
    /// <summary>
    /// TableEntryFactory
    /// </summary>
    private ITableEntryFactory TableEntryFactory { get; set; }

    /// <summary>
    /// relation name of browsable table
    /// </summary>
    private string RelationName { get; set; }

    /// <summary>
    /// Created on the first IPropertyContainer request, reused afterwards, and cleared and reset in
    /// Dispose.
    /// </summary>
    TablePropertyContainer m_TablePropertyContainer;
    /// <summary>
    /// Once set, GetRelatedObjects stops building entries and Dispose does nothing more.
    /// </summary>
    private bool m_Disposed;
    private IBrowsable TableCoreObjectAsBrowsable
    {
      get
      {
        // Null when the core object does not implement IBrowsable, which IsDeleted reports as
        // deleted.
        return CoreObject as IBrowsable;
      }
    }
    #endregion

    #region CTOR

    /// <summary>
    /// Initializes a new instance of the <see cref="BrowsableVarTable"/> class.
    /// </summary>
    /// <param name="typeInfo">The type info.</param>
    /// <param name="table">The VAT.</param>
    /// <param name="tableEntryFactory">The table entry factory.</param>
    /// <param name="relationName">Name of the relation.</param>
    protected BrowsableVarTable(IBrowsableTypeInfo typeInfo, IVarTableInternal table, ITableEntryFactory tableEntryFactory, string relationName)
      : base(typeInfo)
    {
      // Storage and its core object are checked in that order because CoreObject is read through
      // both.
      if (table == null)
        throw new ArgumentNullException("table");
      if (table.Storage == null)
        throw new ArgumentException("Table has no storage.", "table");
      if (table.Storage.CoreObject == null)
        throw new ArgumentException("Table storage has no CoreObject.", "table");
      if (tableEntryFactory == null)
        throw new ArgumentNullException("tableEntryFactory");
      // An empty relation name is rejected too, reported as a null argument.
      if (string.IsNullOrEmpty(relationName))
        throw new ArgumentNullException("relationName");

      CoreObject = table.Storage.CoreObject;
      Table = table;
      TableEntryFactory = tableEntryFactory;
      RelationName = relationName;

      // Tries to load the lines so the first browse can return them; OpenTable does nothing when
      // its conditions fail.
      OpenTable();
    }
    //-------------------------------------------------------------------------
    private void OpenTable()
    {
      // A null service gives a null dlc and no open; a service that is not an IDlc throws
      // InvalidCastException.
      var dlc = (IDlc)Table.Service;
      IWorkingContext wc = (dlc != null) ? dlc.WorkingContext : null;
      // Opens only in Openness mode, for a consistent table that is not yet fully initialized, so
      // repeated calls leave a loaded table alone.
      if ((wc != null) &&
        OpnsStaticHelper.IsOpennessModeActive(wc) &&
      Table.IsConsistent &&
      !Table.IsInitializedCompletely)
        Table.Open();
    }
    //-------------------------------------------------------------------------
    private IWorkingContextProvider GetWorkingContextProvider()
    {
      return (IWorkingContextProvider)CoreObject.GetService(typeof(IWorkingContextProvider));
    }

    #endregion

    #region IBrowsable implementation

    public override bool IsDeleted
    {
      get
      {
        return (TableCoreObjectAsBrowsable == null)
          || TableCoreObjectAsBrowsable.IsDeleted;
      }
    }

    public override bool IsLink
    {
      get { return TableCoreObjectAsBrowsable.IsLink; }
    }

    public override bool SupportsMultiRelationQuery
    {
      get
      {
        return TableCoreObjectAsBrowsable.SupportsMultiRelationQuery;
      }
    }

    public override IBrowsableCollection GetRelatedObjects(
      string[] relationNames,
      IBrowsingFilter filter,
      IBrowsingSorter sorter,
      string[] preloadAttributes,
      BrowsableCollectionBehavior collectionBehavior)
    {
      // Only the first relation name is compared, so for {RelationName, "x"} the entries are
      // returned and "x" is ignored; filter, sorter and preload attributes are not applied to
      // these entries.
      if (!m_Disposed && relationNames[0] == RelationName)
      {
        BrowsableCollection tableEntries = new BrowsableCollection(collectionBehavior);

        OpenTable();
        // When the open was skipped or did not complete, an empty collection is returned rather
        // than a partial one.
        if (!Table.IsInitializedCompletely)
          return tableEntries;

        foreach (IVarLineInternal line in Table.VarLineCollection)
        {
          // The trailing empty row is left out, so a table with two lines plus that row yields two
          // entries.
          if (!line.IsLastEmptyRow())
            tableEntries.Add(TableEntryFactory.Create(line, this));
        }
        return tableEntries;
      }
      else
      {
        return TableCoreObjectAsBrowsable.GetRelatedObjects(relationNames, filter, sorter, preloadAttributes, collectionBehavior);
      }
    }

    #endregion

    #region IServiceProvider Members
    public object GetService(Type serviceType)
    {
      // Requests for common object id support go straight to the core object.
      if ((serviceType == typeof(Siemens.Automation.CommonServices.CommonObjectIdService.Provider.ICommonObjectIdSupport)) ||
          (serviceType == typeof(Siemens.Automation.CommonServices.CommonObjectIdService.Provider.IStrongCommonObjectIdSupport)))
        return CoreObject.GetService(serviceType);
      if (serviceType == typeof(ICoreObject))
        return CoreObject;
      if (serviceType == typeof(IPropertyContainer))
      {
        // Wraps the core object's own container together with the core object.
        if (m_TablePropertyContainer == null)
        {
          IPropertyContainer cont = (IPropertyContainer)CoreObject.GetService(serviceType);
          m_TablePropertyContainer = new TablePropertyContainer(cont, CoreObject);
        }
        return m_TablePropertyContainer;
      }
      else if (serviceType == typeof(IWorkingContextProvider))
      {
        return GetWorkingContextProvider();
      }
      // Any other service type gives null, without asking the core object.
      return null;
    }

    public IWorkingContext WorkingContext
    {
      get
      {
        // Looked up through the core object on each read, not cached.
        return GetWorkingContextProvider().WorkingContext;
      }
    }

    #endregion

    #region Dispose

    /// <summary>
    /// With cleanManagedResources false, only the disposed flag is set.
    /// </summary>
    protected virtual void Dispose(bool cleanManagedResources)
    {
      if (!m_Disposed)
      {
        if (cleanManagedResources)
        {
          if (m_TablePropertyContainer != null)
            m_TablePropertyContainer.Clear();
          m_TablePropertyContainer = null;

          IVarTableView view = Table.VarTableView;
          // The view is closed before the table is disposed; the cast requires the view to be a
          // VarTableViewDomainGridObjectFactory.
          if ((view != null) && (view.CanClose()))
          {
            VarTableViewDomainGridObjectFactory factory = (VarTableViewDomainGridObjectFactory)view;
            factory.DomainGrid.ViewFrame.Close();
          }

          Table.Dispose();
        }

        m_Disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    #endregion
  }
}
