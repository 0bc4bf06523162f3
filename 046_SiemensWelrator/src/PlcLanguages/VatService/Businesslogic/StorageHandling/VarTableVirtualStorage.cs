using System;
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.IdentAccess;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;
using Siemens.Welrator.PlcLanguages.VatService.Layout;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
  /// <summary>
  /// This class handles the storage of a watch table in memory.
  /// It is just a container that stores the information as long as they are not saved in the database.
  /// </summary>
  internal class VarTableVirtualStorage : IVirtualVarTableStorage
  {
    #region Fields

    private readonly ICoreObject m_ControllerTarget;
    private string m_Name;
    private readonly string m_Author;
    private MonOptLevel m_MonOptLevel;
    private Dictionary<CultureInfo, string> m_Comments = null;
    private readonly DateTime m_Created;
    private DateTime m_LastChanged = DateTime.MinValue;
    private VarTableLayout m_Layout;
    private bool m_IsForceTable;
    private IVarLineCollectionStorage m_VarLineCollectionStorage;
    private IIdentAccessFactory m_IdentAccessFactory;
    private bool m_IsReadOnly;

    VatIdManager m_VatIdManager;

    #endregion

    #region Construction

    /// <summary>
    ///  Initializes a new instance of the <see cref="VarTableVirtualStorage"/> class.
    /// </summary>
    /// <param name="controllerTarget">ControllerTarget is a reference to the core object of the controller target to which the watch table is connected.
    /// <example>
    /// When creating a new watch table, this reference must be passed.
    /// <para>
    /// When loading a watch table with which was already assigned to a cpu, the attribute is written in the watch table document and with it also to the instance of this class
    /// by loading the information of the storage.</para></example></param>
    /// <param name="name">The name of the watch table.</param>
    /// <param name="author">The author that will be written in the persistence.</param>
    /// <param name="isForceTable">Creates ForceTable if true, WatchTable otherwise</param>
    public VarTableVirtualStorage(ICoreObject controllerTarget, string name, string author = "", bool isForceTable = false)
    {
      // The controller target is the one required argument; it must be a controller target core
      // object, because the default name and the table's link to a CPU both come from it.
      if (controllerTarget == null)
      {
        throw new ArgumentNullException("controllerTarget");
      }

      if (!controllerTarget.IsTypeOf(ControllerTargetData.FullName))
      {
        throw new ArgumentException("Invalid object type: expected:" + ControllerTargetData.FullName + " but was:" + controllerTarget.GetType() + ".", "controllerTarget");
      }

      // A null or empty name falls back to "Virtual_WatchTable_" followed by the controller
      // target's name, so a controller named "PLC_1" gives "Virtual_WatchTable_PLC_1".
      if (string.IsNullOrEmpty(name))
      {
        var controllerSourceAttributes = (ICoreAttributes)controllerTarget.GetAttributeSet(typeof(ICoreAttributes));
        name = "Virtual_WatchTable_" + controllerSourceAttributes.Name;
      }

      m_ControllerTarget = controllerTarget;
      m_Name = name;
      m_Author = author;
      // The creation time is taken once in UTC and never changes afterwards, whereas LastChanged
      // stays DateTime.MinValue until the first Flush.
      m_Created = DateTime.UtcNow;
      m_IsForceTable = isForceTable;

      // The id manager must exist before the ident access factory is built, because that factory
      // receives this instance and the id-related members read m_VatIdManager directly without a
      // null check.
      LoadVatIdManager();

      m_IdentAccessFactory = new VirtualIdentAccessFactory(this);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Stores the name of the watch/force table in the virtual storage.
    /// </summary>
    /// <param name="name">Name of the watch/force table.</param>
    /// <returns>The changed name.</returns>
    public string StoreName(string name)
    {
      // No validation is done here, so null or empty names are accepted, unlike in the
      // constructor, which replaces them with a default.
      return m_Name = name;
    }

    /// <summary>
    /// Stores the monitor/optimize level in the virtual storage.
    /// </summary>
    /// <param name="optimzeLevel">Level of optimization</param>
    public void StoreMonitorOptimzeLevel(MonOptLevel optimzeLevel)
    {
      m_MonOptLevel = optimzeLevel;
    }

    /// <summary>
    /// Returns the comment of the table in the requested language.
    /// </summary>
    /// <param name="projectLanguage">The project language</param>
    /// <returns>The comment of the table as text in the requested language.</returns>
    public string GetComment(CultureInfo projectLanguage)
    {
      // The comment dictionary is created only on the first SetComment, so before that, and for
      // any language never set, the result is an empty string rather than null.
      if ((m_Comments != null) &&
          (m_Comments.ContainsKey(projectLanguage)))
      {
        return m_Comments[projectLanguage];
      }

      // always return an empty string and not null
      return string.Empty;
    }


    /// <summary>
    /// Returns the comment in the default language of the project
    /// </summary>
    /// <returns>comment in default language</returns>
    public string GetCommentOfDefaultLanguage()
    {
      // CoreObject always returns null in this class, so the default language is taken from the
      // context of the controller target instead.
      return GetComment(m_ControllerTarget.Context.DefaultLanguage);
    }

    /// <summary>
    /// Sets the comment to the language of the project
    /// </summary>
    /// <param name="value">Value of the comment</param>
    /// <param name="projectLanguage">Language of the project</param>
    /// <param name="coreObjectFactory">CoreObjectFactory for adding new text sources to container</param>
    public void SetComment(string value, CultureInfo projectLanguage, IVatCoreObjectFactory coreObjectFactory)
    {
      // Null is rejected so that GetComment can keep its rule of never returning null; an empty
      // string is allowed.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      if (m_Comments == null)
      {
        m_Comments = new Dictionary<CultureInfo, string>();
      }
      // The indexer overwrites any earlier comment for the same language instead of throwing on a
      // duplicate key. The factory argument is not used for in-memory comments.
      m_Comments[projectLanguage] = value;
    }

    /// <summary>
    /// Reloads Vat Id Manager
    /// </summary>
    public void UpdateVatIdManagerFromStorage()
    {
      // nothing to do here
    }

    /// <summary>
    /// Creates a collection that contains lines.
    /// </summary>
    /// <param name="parent">Parent of a variable line, normally the enclosing table</param>
    /// <returns>Returns a instance of a var line collection.</returns>
    public IVarLineCollection CreateVarLineCollection(IVatParent parent)
    {
      // The line storage is created lazily and shared, so every collection created here works on
      // the same set of lines.
      this.CreateVarLineCollectionStorage();
      return new VarLineCollection(parent, m_VarLineCollectionStorage);
    }

    /// <summary>
    /// Gets the storage object for var line collection.
    /// </summary>
    /// <returns>Returns a var line collection storage.</returns>
    public IVarLineCollectionStorage GetVarLineCollectionStorage()
    {
      this.CreateVarLineCollectionStorage();
      return m_VarLineCollectionStorage;
    }

    public IIdentAccess CreateIdentAccess(bool withEventing)
    {
      return m_IdentAccessFactory.CreateIdentAccess(withEventing);
    }

    /// <summary> Creates the container that stores the lines. </summary>
    private void CreateVarLineCollectionStorage()
    {
      if (m_VarLineCollectionStorage == null)
      {
        // The storage receives a delegate that returns this table instead of a direct reference.
        m_VarLineCollectionStorage = new VirtualVarLineCollectionStorage(() => this);
      }
    }

    /// <summary>
    /// Stores the new layout of the table in the storage.
    /// </summary>
    public void StoreLayout()
    {
      // for the virtual storage, there is nothing to store.
    }

    #endregion

    #region IVarTableStorage Members


    /// <summary>
    /// A virtual table has no backing core object and always returns null; CompareTo depends on
    /// this to tell virtual tables from persisted ones.
    /// </summary>
    public ICoreObject CoreObject
    {
      get { return null; }
    }

    /// <summary>
    /// Gets the controller target core object
    /// </summary>
    public ICoreObject ControllerTarget
    {
      get { return m_ControllerTarget; }
    }

    /// <summary>
    /// Gets the author.
    /// </summary>
    public string Author
    {
      get { return m_Author; }
    }

    /// <summary>
    /// Gets the web server properties.
    /// </summary>
    public long WebServerProperties
    {
      get
      {
        // The value -1 is the fixed result for a table that has no stored web server settings.
        return -1;
      }
    }

    /// <summary>
    /// Gets the name of the watch/force table.
    /// </summary>
    public string Name
    {
      get { return m_Name; }
    }

    /// <summary>
    /// Gets Monitor/Optimize level
    /// </summary>
    public MonOptLevel MonitorOptimizeLevel
    {
      get { return m_MonOptLevel; }
    }

    /// <summary>
    /// Gets the date time when the table was created.
    /// </summary>
    public DateTime Created
    {
      get { return m_Created; }
    }

    /// <summary>
    /// Gets the last changed.
    /// </summary>
    public DateTime LastChanged
    {
      get { return m_LastChanged; }
    }

    /// <summary>
    /// Gets the layout (Width, Resolution, FilterState and Column order and visibility) of the table.
    /// </summary>
    public VarTableLayout Layout
    {
      get
      {
        // Create a new layout instance if we have none
        if (m_Layout == null)
        {
          // The layout is created on first read, so callers never get null, and later reads return
          // the same instance.
          m_Layout = new VarTableLayout();
        }
        return m_Layout;
      }
    }

    /// <summary>
    /// Reference to VatIdManager which manages the viewer ids of watch/forcetable entries
    /// </summary>
    public VatIdManager IdManager
    {
      get { return m_VatIdManager; }
    }

    /// <summary>
    /// Gets the ForceTableExtension flag. Returns true if this table was an force table in a previous release.
    /// </summary>
    public bool IsForceTable
    {
      get { return m_IsForceTable; }
    }

    /// <summary>
    /// Shows the next Position Id to be used. If there is no free Id the last Id +1 will be used.
    /// </summary>
    public int PositionCurrentId
    {
      // These members assume LoadVatIdManager has run, which the constructor always does.
      get { return m_VatIdManager.NextFreeId; }
    }

    /// <summary>
    /// Gets the free Ids collection from the storage
    /// </summary>
    public IEnumerable<int> FreeIds
    {
      get { return m_VatIdManager.FreeIds; }
    }

    /// <summary>
    /// Gets or sets the IsReadOnly attribute.
    /// </summary>
    public bool IsReadOnly
    {
      get
      {
        return m_IsReadOnly;
      }

      set
      {
        m_IsReadOnly = value;
      }
    }

    public bool MunichMode
    {
      get
      {
        return true;
      }
    }

    public bool IsPersistent
    {
      get
      {
        return false;
      }
    }

    #endregion

    #region IFlushable Members

    /// <summary>
    /// Flushes the current version of the table. For Virtual Storage only the changed date will be updated.
    /// </summary>
    public void Flush()
    {
      // Flush keeps nothing anywhere; it only records when the table last changed.
      m_LastChanged = DateTimeExtensions.EnhancedUtcNow;
    }

    /// <summary>
    /// Sets the external 'TableContent' changed handling
    /// </summary>
    /// <param name="tableNotifier">Reference to notifier</param>
    public void SetTableNotifier(INotifyTable tableNotifier)
    {
      // nothing to do for virtual watch/ force tables
    }

    /// <summary>
    /// Gets the line number of an IVarLineStorage.
    /// </summary>
    /// <param name="varLineStorage">The storage</param>
    /// <returns>The position of a varLineStorage in a watch table. Starts at 1. Throws if IVarLineStorage is not found in watch table.
    /// </returns>
    public int GetLineNumber(IVarLineStorage varLineStorage)
    {
      IVarLineCollectionStorage allVarLineStorages = GetVarLineCollectionStorage();
      int index = allVarLineStorages.IndexOf(varLineStorage);

      // Positions are 1-based for display, so the first line in the storage reports 1; a line that
      // is not in this table throws instead of returning 0.
      if (index == -1)
      {
        throw new VatServiceInvalidOperationException("The given IVarLineStorage instance is not contained in the storage.");
      }

      return index + 1;
    }

    /// <summary>
    /// Recycle an object id so that this  object id  can be reused.
    /// </summary>
    /// <param name="value">Id value that must be recycled</param>
    public void RecycleObjectId(int value)
    {
      this.IdManager.AddDeletedId(value);
    }

    /// <summary>
    /// Gets the next free Id from the storage
    /// </summary>
    /// <returns>Id or -1 if there is no more id available</returns>
    public int GetNextFreeId()
    {
      // Determine the new id via the idmanager.
      if (IdManager != null
          && IdManager.Capacity > 0)
      {
        var freeId = IdManager.GetNextFreeId();
        return freeId;
      }
      return VatIdManager.OutOfRangeVal;
    }

    #endregion

    #region IComparable<IVarTableStorage> Members

    /// <summary>
    /// Compares the current instance with <paramref name="other"/> and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position as other instance in the sort order.
    /// </summary>
    /// <param name="other">Instance to compare</param>
    /// <returns>
    /// A 32-bit signed integer that indicates the relative order of the comparands.
    /// The return value has these meanings:
    ///   Less than zero:This instance precedes other in the sort order.
    ///   Zero:This instance occurs in the same position in the sort order as other.
    ///   Greater than zero:This instance follows other in the sort order.
    /// </returns>
    public int CompareTo(IVarTableStorage other)
    {
      if (other == null)
      {
        throw new ArgumentNullException("other");
      }

      // A table that has a core object always sorts after this virtual table, no matter what the
      // names are, so virtual tables come first.
      if (other.CoreObject != null)
      {
        return -1;
      }

      // Same instance
      if (this.Equals(other))
      {
        return 0;
      }

      // Names are compared ordinally and ignoring case, so "Table1" and "TABLE1" compare equal
      // even when they are different instances.
      return string.Compare(Name, other.Name, StringComparison.OrdinalIgnoreCase);
    }

    #endregion

    /// <summary>
    /// Loads the vat id manager.
    /// </summary>
    internal void LoadVatIdManager()
    {
      // Each call replaces the id manager with a new one, so free and recycled ids from the
      // earlier manager are lost.
      m_VatIdManager = new VatIdManager(new CommonUIdProvider());
    }
  }
}
