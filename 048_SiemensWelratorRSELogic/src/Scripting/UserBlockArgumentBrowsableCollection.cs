using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Rse.Logic.Scripting
{
  /// <summary>
  /// Holds a snapshot of the user block's arguments, each wrapped in a BlockArgumentBrowsable. The
  /// snapshot is built in the constructor and rebuilt only by Refresh.
  /// </summary>
  internal class UserBlockArgumentBrowsableCollection: IBrowsableCollection
  {
    #region Data
    private List<IBrowsable> m_BlockArguments;
    private IUserBlockDataCollection m_UserBlock;
    private bool m_IsDisposed;
    #endregion

    #region Properties
    private List<IBrowsable> BlockArguments
    {
      [System.Diagnostics.DebuggerStepThrough]
      get
      {
        return m_BlockArguments;
      }
    }
    #endregion
    
    #region c'tor, d'tor
    /// <summary>
    /// Initializes a new instance of the <see cref="UserBlockArgumentBrowsableCollection" /> class.
    /// </summary>
    /// <param name="blockArguments">The block arguments.</param>
    internal UserBlockArgumentBrowsableCollection(IUserBlockDataCollection blockArguments)
    {
      // store incoming arguments
      m_UserBlock = blockArguments;
      // initialize internal list
      InitializeList();
    }
    #endregion

    #region IBrowsableCollection Members

    /// <summary>
    /// Gets the browsable collection behavior.
    /// </summary>
    /// <value>
    /// The behavior.
    /// </value>
    public BrowsableCollectionBehavior Behavior
    {
      // All entries exist once construction ends, so no attributes need preloading.
      get { return BrowsableCollectionBehavior.Synchronous; }
    }

    /// <summary>
    /// Gets or sets the paging size of the collection, paging is enabled when PageSize > 0.
    /// </summary>
    /// <value>
    /// The size of the page.
    /// </value>
    public int PageSize
    {
      // One page always spans the whole list, e.g. 5 arguments give a PageSize of 5. An empty
      // block gives 0.
      get
      {
        //return default size
        return this.BlockArguments.Count;
      }
      set
      {
        throw new NotImplementedException();
      }
    }

    /// <summary>
    /// Gets the preload attributes.
    /// </summary>
    /// <returns>
    /// The preload attributes.
    /// </returns>
    public string[] GetPreloadAttributes()
    {
      //Not used for synchronous access
      return null;
    }

    /// <summary>
    /// Sets the preload attributes.
    /// </summary>
    /// <param name="attributes">The attributes.</param>
    public void SetPreloadAttributes(string[] attributes)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Gets the IBrowsable entity at the specified index.
    /// </summary>
    /// <value></value>
    public IBrowsable this[int index]
    {
      get
      {
        // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException.
        return this.BlockArguments[index];
      }
    }

    /// <summary>
    /// Applies the filter to the collection.
    /// </summary>
    /// <param name="filter">The filter.</param>
    /// <returns>
    /// A boolean indicating whether the collection was modified (i.e. filtered entities added or removed) or not.
    /// </returns>
    public bool ApplyFilter(IBrowsingFilter filter)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Applies the sorter to the collection.
    /// </summary>
    /// <param name="sorter">The sorter.</param>
    /// <returns>
    /// A boolean indicating whether the collection was modified (i.e. elements added or removed) or not.
    /// </returns>
    public bool ApplySorter(IBrowsingSorter sorter)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Returns the filter that is used in the collection.
    /// </summary>
    /// <returns></returns>
    public IBrowsingFilter CloneFilter()
    {
      return null;
    }

    /// <summary>
    /// Returns the sorter that is used in the collection.
    /// </summary>
    /// <returns></returns>
    public IBrowsingSorter CloneSorter()
    {
      return null;
    }

    /// <summary>
    /// Determines whether the collection contains a specific item.
    /// </summary>
    /// <param name="value">The item.</param>
    /// <returns>true, if value was found, otherwise false.</returns>
    public bool Contains(IBrowsable value)
    {
      // The argument is compared against the wrappers, not against the underlying property
      // containers.
      return this.BlockArguments.Contains(value);
    }

    /// <summary>
    /// Determines the index of a given item in the collection.
    /// </summary>
    /// <param name="value">The item.</param>
    /// <returns>The index of value if found in the collection; otherwise, -1.</returns>
    public int IndexOf(IBrowsable value)
    {
      return this.BlockArguments.IndexOf(value);
    }

    /// <summary>
    /// Refreshes this instance.
    /// </summary>
    public void Refresh()
    {
      // Changes to the user block stay invisible to the indexer, Count, Contains and IndexOf until
      // this runs.
      InitializeList();
    }

    #endregion

    #region ICollection Members

    /// <summary>
    /// Gets the number of elements contained in the ICollection.
    /// </summary>
    /// <value></value>
    public int Count
    {
      get { return BlockArguments.Count; }
    }

    /// <summary>
    /// Gets a value indicating whether access to the ICollection is synchronized (thread safe).
    /// </summary>
    /// <value></value>
    /// <returns>false</returns>
    public bool IsSynchronized
    {
      get { return false; }
    }

    /// <summary>
    /// Gets an object that can be used to synchronize access to the ICollection.
    /// </summary>
    /// <value></value>
    public object SyncRoot
    {
      // Callers get no lock object here and must synchronize by other means.
      get { return null; }
    }

    /// <summary>
    /// Copies the collection to an array.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="index">The index.</param>
    public void CopyTo(Array array, int index)
    {
      // The list is copied to an IBrowsable array first. Array.CopyTo throws if the target is too
      // short from index on, or if its element type cannot hold IBrowsable.
      this.BlockArguments.ToArray().CopyTo(array, index);
    }

    /// <summary>
    /// Returns an enumerator that can iterate through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator GetEnumerator()
    {
      return this.BlockArguments.GetEnumerator();
    }

    /// <summary>
    /// Gets an object by its type.
    /// </summary>
    /// <param name="serviceType">The type of the service to search for.</param>
    /// <returns>
    /// An object of the given type, if such object was found; otherwise, null.
    /// </returns>
    public object GetService(Type serviceType)
    {
      // Only these three interfaces are answered; any other type yields null.
      if (serviceType == typeof(IBrowsableCollection))
        return this;
      if (serviceType == typeof(IEnumerable))
        return this;
      if (serviceType == typeof(ICollection))
        return this;
      return null;
    }

    #endregion

    #region private
    /// <summary>
    /// Initializes the list.
    /// </summary>
    private void InitializeList()
    {
      // get the collection data
      var dc = (UserBlockDataCollectionCollection)(object)m_UserBlock;
      // The cast above throws InvalidCastException unless the collection given to the constructor
      // is a UserBlockDataCollectionCollection. Every call builds new wrapper objects in a fresh
      // list, so wrappers from before a Refresh are not the ones in the list afterwards.
      m_BlockArguments = new List<IBrowsable>(dc.Count);
      // add entries to internal list
      foreach (IPropertyContainer arg in dc)
      {
        m_BlockArguments.Add(new BlockArgumentBrowsable(arg));
      }
    }
    #endregion


    #region IDisposable members
    public void Dispose()
    {
      ///See .Net documentation about Dispose Pattern for Classes
      this.Dispose(true);
      // Keeps the finalizer from running again after an explicit Dispose.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Finalizes an instance of the <see cref="UserBlockArgumentBrowsableCollection"/> class.
    /// </summary>
    ~UserBlockArgumentBrowsableCollection()
    {
      Dispose(false);
    }

    /// <summary>
    /// The actual implementation
    /// </summary>
    /// <param name="userTriggered"></param>
    private void Dispose(Boolean userTriggered)
    {
      // Repeated calls do nothing. Disposing only sets the flag, whether called by user code or by
      // the finalizer.
      if (!this.m_IsDisposed)
      {
        m_IsDisposed = true;
      }
    }
    #endregion
  }
}
