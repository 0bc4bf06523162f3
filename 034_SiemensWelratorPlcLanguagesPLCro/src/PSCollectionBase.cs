using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;
using System.Resources;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Assertion;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.Types.Interfaces;

using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.BrowsingInterfaces;
using Siemens.Automation.DomainServices.Implementation;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Automation.ObjectFrame.Navigation;

using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Polling;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Umac.UI.Wizard;
using Siemens.Automation.UI.Controls.ContextMenu;
using Siemens.Automation.FrameApplication;


using CctAccess = Siemens.Automation.FrameApplication.CctAccess;
using FinalBlockFilter = Siemens.Welrator.PlcLanguages.IdentManager.FinalBlockFilter;
using Poll = Siemens.Automation.UI.Controls.Polling.PollingBehaviorSkeleton;

using IXRefCallAccess = Siemens.Welrator.PlcLanguages.PLCrossRef.IXRefCallAccess;
using ILibraryBlockAccess = Siemens.Welrator.PlcLanguages.PLCrossRef.ILibraryBlockAccess;

using Siemens.Welrator.Lang.BlockHandling.DOLExternal.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.CrossReference;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.IdentManager;
using Siemens.Welrator.Lang.CrossReference;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Types;
using Siemens.Welrator.Lang.Model.DOLExternal.Block;
using Siemens.Welrator.Lang.Model.DOLExternal.DlcsUtilPLC;
using Siemens.Welrator.Lang.TagSystem.DOLInternal.BlocksFramework;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.PLInternal;
using Siemens.Welrator.PlcLanguages.Utilities;


namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  #region PSCollectionBase class
  /// <summary>
  /// Base class for all collections of program structure classes
  /// </summary>
  internal class PSCollectionBase : PSBase, IDomainGridObjectCollection
  {

    #region Declarations.
    /// <summary>
    /// The collection children grid objects.
    /// </summary>
    private List<IDomainGridObject> m_ChildrenCollection;

    /// <summary>
    /// The PSCollection factory.
    /// </summary>
    private IDomainGridObjectFactory m_Factory;

    /// <summary>
    /// The parent of the collection, set to null if there is no parent.
    /// </summary>
    private IDomainGridObject m_Parent = null;

    /// <summary>
    /// The grid managing the grid objects.
    /// </summary>
    private IDomainGridObjectCollectionContext m_GridCollection;

    /// <summary>
    /// the current depth of the children of a collection
    /// </summary>
    private int m_CurrentHierarchyLevel = 0;

    /// <summary>
    /// The ObjectQuery that the Collection takes its Objects from.
    /// </summary>
    internal string m_NoObQueryString = String.Empty;

    /// <summary>
    /// The ObjectQuery that the Collection takes its Objects from for FB with OB as caller.
    /// </summary>
    internal string m_ObQueryString = String.Empty;

    /// <summary>
    /// the Block object
    /// </summary>
    private ICoreObject m_Block = null;

    /// <summary>
    /// the filter object
    /// </summary>
    private object m_Filter = null;

    /// <summary>
    /// The Context object
    /// </summary>
    private object m_Context = null;
    private string m_Policy = null;

    /// <summary>
    /// A service to get location texts for usage and definition locations.
    /// </summary>
    private ILocationTextService m_LocationTextService;

    #region IDomainGridObjectCollection Members
    /// <summary>
    /// returns the indexed program structure (PS) object in the collection
    /// </summary>
    public virtual IDomainGridObject this[int index]
    {
      // The base has no indexed access and always returns null; derived collections that support
      // indexing must override this.
      get { return null; }
    }

    public object Context
    {
      get { return m_Context; }
      set { m_Context = value; }
    }

    /// <summary>
    /// Sorting is not supported, so the getter always returns null and assigned values are
    /// discarded.
    /// </summary>
    public object SortCondition
    {
      //returns null, as sorting is not suported by grid model.
      get { return null; }
      set { }
    }

    public virtual object Filter
    {
      get { return m_Filter; }
      set { m_Filter = value; }
    }

    /// <summary>
    /// Always read-only for the grid, even though the IList members below can still change
    /// ChildrenCollection.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return true;
      }
    }
    #endregion

    protected ILocationTextService LocationTextService
    {
      get
      {
        if (m_LocationTextService == null)
        {
          // Loaded on first use and cached; the second argument asks the loader to throw rather
          // than return null when the service cannot be loaded.
          m_LocationTextService = WorkingContext.DlcManager.LoadByDlcId<ILocationTextService>(DlcIds.Iecpl.CrossRef.LocationTextService, true);
        }

        return m_LocationTextService;
      }
    }

    #endregion

    #region constructors

    /// <summary>
    /// The constructor of the PSCollectionBase class.
    /// </summary>
    /// <param name="factory">The PSFactory of the calling collection.</param>
    /// <param name="parent">The parent of the Collection.</param>
    /// <param name="block">The block used to determine the program structure.</param>
    /// <param name="policy">The value from the policy parameter.</param>
    /// <param name="workingContext">The working context.</param>
    /// <param name="gridCollection">The grid context.</param>
    /// <param name="filter">additional filter object</param>
    internal PSCollectionBase(IDomainGridObjectFactory factory,
                                      IDomainGridObject parent,
                                      ICoreObject block,
                                      string policy,
                                      IWorkingContext workingContext,
                                      IDomainGridObjectCollectionContext gridCollection,
                                      Object filter)
      : base(workingContext)
    {
      // Goes through the property setters; Block is stored as given, and the deleted check only
      // happens when it is read.
      Factory = factory;
      Parent = parent;
      Block = block;
      Policy = policy;
      GridCollection = gridCollection;
      m_Filter = filter;
    }
    #endregion //Constructors

    #region IDomainGridObjectCollection Members
    /// <summary>
    /// Checks if a given value is contained in the collection.
    /// </summary>
    /// <param name="value">The data object to get checked for.</param>
    /// <returns>TRUE/FALSE.</returns>
    public virtual bool Contains(IDomainGridObject value)
    {
      return false;
    }

    /// <summary>
    /// Copies the items in the collection to an array of IDomainGridObjects.
    /// </summary>
    /// <param name="array">The array in which to copy elements in.</param>
    /// <param name="index">The starting index in the array.</param>
    public void CopyTo(IDomainGridObject[] array, int index)
    {
    }

    /// <summary>
    /// Try to find an item by deep search.
    /// </summary>
    /// <param name="value">Name or IDomainGridObject to find.</param>
    /// <returns>The index in the hole flat collection, NOT the relative position in this collection.</returns>
    public virtual int FindDeep(object value)
    {
      return 0;
    }

    /// <summary>
    /// Initializes the query object using a filter
    /// </summary>
    public virtual void ExecuteQuery()
    {
    }

    /// <summary>
    /// Determines the index of a specified data object in the collection.
    /// </summary>
    /// <param name="value">The object to locate in the collection.</param>
    /// <returns>The index of value if found in the list; otherwise, -1.</returns>
    public int IndexOf(IDomainGridObject value)
    {
      return ChildrenCollection.IndexOf(value);
    }

    /// <summary>
    /// Find an object found in the collection  by its unique ID.
    /// </summary>
    /// <param name="id">Id of the object.</param>
    /// <returns>The requested object if it's in the list.</returns>
    public virtual IDomainGridObject Lookup(object id)
    {
      return null;
    }


    /// <summary>
    /// Remove a data object from the collection.
    /// </summary>
    /// <param name="value">The object to remove from the collection.</param>
    /// <remarks>
    /// The default implementation does nothing. This method
    /// should be overriden by the derived class.
    /// </remarks>
    public virtual void Remove(IDomainGridObject value)
    {
    }
    #endregion IDomainGridObjectCollection Members


    #region IDomainGridObject Members

    /// <summary>
    /// creates a new item in the index position of a collection of type PSColleciton
    /// </summary>
    /// <param name="index">was not implemented for a collection of type PSCollection  => no reaction </param>
    /// <returns>the newly generated IDomainGridObject item as null if the collection is of type PSCollection</returns>
    public IDomainGridObject CreateNewItem(int index)
    {
      return null;
    }

    /// <summary>
    /// Creates a new item based on datasource type and adds it to  the requested position in the collection
    /// </summary>
    /// <param name="index">index where to add the list</param>
    /// <param name="attributeId">not implemented for a collection, leads to no reaction</param>
    /// <param name="value"></param>
    /// <returns>the newly generated IDomainGridObject item as null if the collection is of type PSCollection</returns>
    public IDomainGridObject CreateNewItem(int index, string attributeId, object value)
    {
      return null;
    }

    /// <summary>
    /// indicates whether the new item creation in a specific position is supported for the specified attribute
    /// </summary>
    /// <param name="index">not implemented for a collection, leads to no reaction</param>
    /// <param name="attributeId">not implemented for a collection, leads to no reaction</param>
    /// <returns>but for collection of type PSCollection it is not supported</returns>
    public bool IsAttributeSupported4NewItem(int index, string attributeId)
    {
      return false;
    }

    /// <summary>
    /// returns true if the attribute specified is readonly also for the when a new item is created
    /// </summary>
    /// <param name="index"></param>
    /// <param name="attributeId"></param>
    /// <returns></returns>
    public bool IsAttributeReadOnly4NewItem(int index, string attributeId)
    {
      return false;
    }

    /// <summary>
    /// Returns the data type of the attribute for the newly created object.
    /// </summary>
    /// <param name="index"></param>
    /// <param name="attributeId"></param>
    /// <returns>null for collecitons of type "PSCollection"</returns>
    public Type GetAttributeType4NewItem(int index, string attributeId)
    {
      return null;
    }

    /// <summary>
    /// returns possible values for an attribute of a new item created in an index Position of a collection
    /// </summary>
    /// <param name="index"></param>
    /// <param name="attributeId"></param>
    /// <returns></returns>
    public System.Collections.IList GetSupportedAttributeValues4NewItem(int index, string attributeId)
    {
      return null;
    }

    /// <summary>
    /// Releases the collection.
    /// </summary>
    public void Dispose()
    {
    }
    #endregion IDomainGridObject Members

    #region IList Member collection members

    /// <summary>
    /// Gets or sets the element at the specified index.
    /// </summary>
    /// <param name="index">zero-based index of the line in the collection to get the handle for</param>
    /// <returns>the program structure object at the position of the specified index</returns>
    #region IList Members

    Object IList.this[int index]
    {
      get
      {
        // Is there an object for this row yet?
        if (ChildrenCollection.Count - 1 >= index)
          return ChildrenCollection[index];

        return null;
      }
      set { }
    }
    #endregion

    /// <summary>
    /// gets a value indicating whether the collection has a fixed length.
    /// </summary>
    /// <returns>always true regarding IList.IsFixedSize</returns>
    public bool IsFixedSize { get { return true; } }

    /// <summary>
    /// gets a value indicating whether access to the collection is synchronized (thread safe).
    /// </summary>
    /// <returns>always false</returns>
    public bool IsSynchronized { get { return false; } }

    /// <summary>
    /// gets the number of children in the requested domain grid object collection
    /// </summary>
    /// <returns>the number of elements in the specific domain grid object</returns>
    public int Count
    {
      get { return (ChildrenCollection.Count); }
    }

    /// <summary>
    /// gets an object that can be used to synchronize access to the collection.
    /// </summary>
    /// <returns>the synchronization object of the children collection</returns>
    public Object SyncRoot { get { return ((ICollection)ChildrenCollection).SyncRoot; } }

    /// <summary>
    /// removes the item at a certain position
    /// </summary>
    /// <param name="index">the target position</param>
    public void RemoveAt(int index)
    {
      // Indices at or past Count are ignored without error.
      if (ChildrenCollection.Count - 1 >= index)
      {
        ChildrenCollection.RemoveAt(index);
      }
    }

    /// <summary>
    /// inserts an object at the requested position
    /// </summary>
    /// <param name="index">target position to insert the object</param>
    /// <param name="value">object to be inserted</param>
    public void Insert(int index, Object value)
    {
      // Insert only happens for an index below Count, so appending at index Count is silently
      // ignored.
      if (ChildrenCollection.Count - 1 >= index)
      {
        // A value that is not an IDomainGridObject is inserted as null.
        ChildrenCollection.Insert(index, value as IDomainGridObject);
      }
    }

    /// <summary>
    /// removes a specified entry in a collection
    /// </summary>
    /// <param name="value">object to be removed</param>
    void IList.Remove(Object value)
    {
      ChildrenCollection.Remove(value as IDomainGridObject);
    }

    /// <summary>
    /// Determines whether the IList contains a specific value.
    /// </summary>
    /// <param name="value">The object to search for</param>
    /// <returns></returns>
    bool IList.Contains(Object value)
    {
      return ChildrenCollection.Contains(value as IDomainGridObject);
    }

    /// <summary>
    /// clears a IList of the corresponding collection, namely: ChildrenCollection;
    /// </summary>
    public void Clear()
    {
      ChildrenCollection.Clear();
    }

    /// <summary>
    /// determines the index position of a specified value
    /// </summary>
    /// <param name="value">item to determine the index for</param>
    /// <returns>index containing the element to be found, -1 if it is not contained</returns>
    int IList.IndexOf(Object value)
    {
      return ChildrenCollection.IndexOf(value as IDomainGridObject);
    }

    /// <summary>
    /// adds an entry to the ChildrenCollection.
    /// </summary>
    /// <param name="value">object to be added to the collection</param>
    /// <returns>the position where the object has been added</returns>
    public int Add(Object value)
    {
      // A value that is not an IDomainGridObject becomes null and is still added once.
      IDomainGridObject domainGridObject = value as IDomainGridObject;
      // Adding an object already present does not duplicate it; the index of the existing entry is
      // returned. Each call is a linear search.
      if (ChildrenCollection.Contains(domainGridObject))
      {
        return ChildrenCollection.IndexOf(domainGridObject);
      }
      else
      {
        ChildrenCollection.Add(domainGridObject);
        return ChildrenCollection.Count - 1;
      }
    }

    /// <summary>
    /// copies a collection to an array
    /// </summary>
    /// <param name="array">object collection to be copied</param>
    /// <param name="index">start index</param>
    void ICollection.CopyTo(Array array, int index)
    {
      // Copies through the non-generic interface so any compatible array type is accepted.
      ((ICollection)ChildrenCollection).CopyTo(array, index);
    }

    /// <summary>
    /// returns the enumerator for the IEnumerable - interface
    /// </summary>
    /// <returns>enumerator</returns>
    public IEnumerator GetEnumerator()
    {
      return ChildrenCollection.GetEnumerator();
    }
    #endregion


    #region IDomainGridObjectCollection Member events

    /// <summary>
    /// event triggers when an object is added to the collection
    /// </summary>
    private event DomainGridObjectCollectionEventHandler m_ObjectAddedToCollectionEvent;

    /// <summary>
    /// event triggers when an object is added to the collection
    /// </summary>
    public event DomainGridObjectCollectionEventHandler ObjectAddedToCollectionEvent
    {
      add { m_ObjectAddedToCollectionEvent += value; }
      remove { m_ObjectAddedToCollectionEvent -= value; }
    }

    /// <summary>
    /// called if an object was deleted from the collection
    /// </summary>
    /// <param name="position">deleted object position</param>
    internal void FireItemDeletedEvent(int position)
    {
    }
    #endregion //IDomainGridObjectCollection Member events


    #region IDomainGridObjectCollection Member properties and methods

    public void ResumeEvents()
    {}

    public void SuspendEvents()
    {}
    #endregion //IDomainGridObjectCollection Member properties

    #region Properties
    /// <summary>
    /// gets a list of all member gridObjects
    /// </summary>
    internal List<IDomainGridObject> ChildrenCollection
    {
      get
      {
        // Created on first access, so the children list is never null for callers.
        if (m_ChildrenCollection == null)
        {
          m_ChildrenCollection = new List<IDomainGridObject>();
        }

        return m_ChildrenCollection;
      }
    }

    /// <summary>
    /// gets/sets the parent of all member gridObjects
    /// </summary>
    internal IDomainGridObject Parent
    {
      get { return m_Parent; }
      set { m_Parent = value; }
    }

    /// <summary>
    /// the current depth of the children of a collection
    /// </summary>
    internal int CurrentHierarchyLevel
    {
      get { return m_CurrentHierarchyLevel; }
      set { m_CurrentHierarchyLevel = value; }
    }

    /// <summary>
    /// the factory object that has created this collection
    /// </summary>
    internal IDomainGridObjectFactory Factory
    {
      get { return m_Factory; }
      set { m_Factory = value; }
    }

    /// <summary>
    /// the RootGrid containing this collection
    /// </summary>
    internal IDomainGridObjectCollectionContext GridCollection
    {
      get { return m_GridCollection; }
      set { m_GridCollection = value; }
    }

    /// <summary>
    /// The current block that the program structure interprets, null if it is deleted.
    /// </summary>
    internal ICoreObject Block
    {
      get
      {
        // Returns null once the block is being deleted or is deleted, so callers must check for
        // null even after a non-null block was set.
        if (m_Block != null && !m_Block.IsDeleting && !m_Block.IsDeleted)
        {
          return m_Block ;
        }

        return null;
      }
      set { m_Block = value; }
    }

    /// <summary>
    /// Gets and sets the policy of the collection
    /// </summary>
    internal string Policy
    {
      get { return m_Policy; }
      set { m_Policy = value; }
    }
    #endregion //Properties

    #region Protected methods
    /// <summary>
    /// Returns null when there is no linked library proxy, when the first location name is empty,
    /// or when it does not split into exactly four tab-separated fields.
    /// </summary>
    protected ICoreObject GetLibraryPartFromInstructionIdent(IInstruction instructionIdent)
    {
      // The cast is not checked; the argument must implement IInstructionInternal.
      var instructionInternal = instructionIdent as IInstructionInternal;
      ICoreObject linkedProxy = instructionInternal.GetLinkedLibraryProxy();
      if (linkedProxy == null)
      {
        return null;
      }

      // retrieves the information about the library part (Pn.V) from linked proxy crossref info
      var locationInfoContainer = instructionIdent.Locations.First();
      if (String.IsNullOrEmpty(locationInfoContainer.Name))
      {
        return null;
      }

      // Only a name with exactly four tab-separated fields is accepted; the fourth field is passed
      // on as the library name path.
      string[] infos = locationInfoContainer.Name.Split('\t');
      if (infos.Length == 4)
      {
        var contextObject = instructionIdent.IdentManager.ExternalContext.ContextObject.GetTarget();
        var dlc = contextObject.Context as IDlc;
        // The library service is looked up by name through the working context of the ident
        // manager's context object.
        var plclibraryService = dlc.WorkingContext.DlcManager.Load("BlockLogic.PLCLibraryService") as VELVOTROLibraryServiceInternal;

        var plcLibraryNamePath = infos[3];
        return plclibraryService.GetPartFromPnvInstructionProxy(linkedProxy, plcLibraryNamePath, contextObject);
      }

      return null;
    }
    #endregion

    /// <summary>
    /// True for the multi-instance kind and for the parameter kinds of instance DB, slave drive and
    /// technology object; false for every other access kind.
    /// </summary>
    protected bool IsAccessKindMultiOrParameterInstance(CrossRefAccessKind accessKind)
    {
      switch (accessKind)
      {
        case CrossRefAccessKind.MultiInstanceDB:
        case CrossRefAccessKind.ParametersInstanceDB:
        case CrossRefAccessKind.ParametersSlaveDrive:
        case CrossRefAccessKind.ParametersTechnologyObject:
          return true;
      }

      return false;
    }
  }
  #endregion
}
